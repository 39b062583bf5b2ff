/*
 * Publishes shop data as statics in Awake: the first cake colour type, the cake mesh sets and the
 * cap colours from the Inspector arrays. It also picks the tube cake mesh index by cycling the
 * stored Level through 0..6, e.g. Level 9 gives 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class CakeType
{
    public Color StartColor, EndColor, AddStartColor, AddEndColor;

}

[System.Serializable]
public class CakeMeshesClass
{
    public Mesh CakeFromTube, Cake, Cap, Additional;
    public float PowderScale, YPowderOffset;
}

public class ShopManager : MonoBehaviour
{
    public CakeType[] CakesTypes = new CakeType[1];
    public static CakeType CurCakeType;


    public CakeMeshesClass[] CakeMeshes_ = new CakeMeshesClass[7];
    public static CakeMeshesClass[] CakeMeshes = new CakeMeshesClass[7];

    public Color[] CapColors_;
    public static Color[] CapColors = new Color[6];
    

    public static int CurCakesFromTubeMeshInd;

    public void Awake()
    {
        CapColors = CapColors_;

        CurCakeType = CakesTypes[0];
        CakeMeshes = CakeMeshes_;

        CurCakesFromTubeMeshInd = (PlayerPrefs.GetInt("Level", 1) - 1) % 7;
    }
}
