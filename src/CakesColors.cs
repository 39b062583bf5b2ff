/*
 * Serializable inspector data: a start and end colour pair, and one cake style's meshes with its
 * powder scale and vertical offset.
 */
using UnityEngine;

[System.Serializable]
public  class CakesColors  {
    public Color StartColor;
    public Color EndColor;
}
[System.Serializable]
public class CakeMesh
{
    public Mesh Cake;
    public Mesh Cap;
    public Mesh Additional;
    public float YPowderOffset;
    public float PowderScale;
    public Mesh CakeFromTube;


}
