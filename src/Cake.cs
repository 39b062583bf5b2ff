/*
 * Sets up the look of a base cake and counts the cakes stacked on it through trigger contacts.
 * Start reads the saved cake choice and the shop's mesh and colour data. After that,
 * OnTriggerEnter parents each new cake, grows the box collider upward, and awards coins and score
 * by stack height. It also counts "perfect" stacks and can stop the conveyor. All shared state
 * lives in static fields on GameControl, MissionsControl, Conveyor and ShopManager, and stacking
 * only runs while GameControl.GameCondition is 1.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Cake : MonoBehaviour {
    int CakesCount;
    BoxCollider BC;
    GameObject prevCake;
    public GameObject AddCoinTextPrefab;
    public  Sprite[] Powders=new Sprite[0];
    [HideInInspector]
    public int CakeMeshInd;
    void Start()
    {
        // The saved CurCake value is 1-based, so the default of 1 picks Powders[0]; the array
        // starts empty and must be filled in the inspector.
        transform.Find("Powder").GetComponent<SpriteRenderer>().sprite = Powders[PlayerPrefs.GetInt("CurCake",1)-1];
        BC = GetComponent<BoxCollider>();
        // Only build index 14 cycles through meshes by level, for example level 9 gives (9-1)%7 =
        // 1; every other scene uses mesh 0.
        if(SceneManager.GetActiveScene().buildIndex==14){
            CakeMeshInd = (PlayerPrefs.GetInt("Level", 1) - 1) % 7;
           }else{
            CakeMeshInd = 0;
        }

        // A property block changes this renderer's colour without creating a separate material
        // instance.
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        Renderer rend = GetComponent<Renderer>();
        rend.GetPropertyBlock(block);
        block.SetColor("_Color", ShopManager.CurCakeType.StartColor);
        rend.SetPropertyBlock(block);
        GetComponent<MeshFilter>().mesh = ShopManager.CakeMeshes[CakeMeshInd].Cake;

        rend = transform.Find("Cap").GetComponent<Renderer>();
        block = new MaterialPropertyBlock();
        rend.GetPropertyBlock(block);
        // The integer Random.Range excludes its upper bound, so the cap colour comes from
        // CapColors[0] through CapColors[5].
        block.SetColor("_Color", ShopManager.CapColors[Random.Range(0, 6)]);
        rend.SetPropertyBlock(block);
        rend.GetComponent<MeshFilter>().mesh = ShopManager.CakeMeshes[CakeMeshInd].Cap;

        rend = transform.Find("Additional").GetComponent<Renderer>();
        block = new MaterialPropertyBlock();
        rend.GetPropertyBlock(block);
        block.SetColor("_Color", ShopManager.CurCakeType.AddStartColor);
        rend.SetPropertyBlock(block);
        rend.GetComponent<MeshFilter>().mesh = ShopManager.CakeMeshes[CakeMeshInd].Additional;


        Transform Powder = transform.Find("Powder");
        Powder.localScale = new Vector3(1f,1f,1f) * ShopManager.CakeMeshes[CakeMeshInd].PowderScale;
        Powder.localPosition = new Vector3(0,ShopManager.CakeMeshes[CakeMeshInd].YPowderOffset,0.261f);
        transform.Rotate(0,0,90);
      }
    float BCHeight=0.26f;
    Transform[] CakesForPerfect=new Transform[10];
    void OnTriggerEnter(Collider coll)
    {

        // Each entry into OutOfScreen is counted, and the game ends (condition 2) once the count
        // reaches twice the maximum spawn count.
        if (coll.name == "OutOfScreen")
        {
            MissionsControl.CakesCountForEnd++;
            if(MissionsControl.CakesCountForEnd>=MissionsControl.MaxCakesSpawnCount*2)
                GameControl.GameCondition=2;
        }
        if (coll.tag == "Finish")
        { 
           if(GameControl.GameCondition==1)
             Destroy( gameObject);
        }
        else if (GameControl.GameCondition == 1 && coll.tag == "Cake" && prevCake!=coll.gameObject)
        {
          
            // The prevCake check keeps the same collider from being counted twice in a row, and
            // the new name "Cake_" is one CakeFromTube accepts as a surface to land on.
            coll.name = "Cake_";
            CakesCount++;
            // The size grows by 0.265 and the centre moves by half that, so the bottom stays put
            // and the top rises one cake: after two cakes size.z is +0.53 and centre.z is +0.265.
            BC.size = new Vector3(BC.size.x, BC.size.y, BC.size.z + 0.265f);
            BC.center = new Vector3(BC.center.x, BC.center.y, BC.center.z + 0.1325f);
            prevCake = coll.gameObject;
            coll.transform.parent = transform;

            // Only the first ten stacked cakes are kept for the perfect realignment.
            if (CakesCount - 1 < 10)
                CakesForPerfect[CakesCount - 1] = coll.transform;
            
            
            GameControl.CakesCounter = CakesCount;
            GameControl.CounterTextTimer = 0.2f;
            // The reward is 1 for the first cake and 3 for the second. From the third it is 5 ×
            // clamp(count,3,5), which gives 15, then 20, then 25 for every later cake. Coins are
            // saved to PlayerPrefs, and mission score grows only when TaskType is 0.
            if (GameControl.CakesCounter == 1)
            {
                GameControl.Score += 1;
                PlayerPrefs.SetInt("Coins",PlayerPrefs.GetInt("Coins",0)+1);
               // The "+N" popup appears at the collider's current height and is destroyed after
               // 0.45 seconds.
               GameObject ATS= Instantiate(AddCoinTextPrefab, new Vector3(-0.546f,BC.size.z, 0.3f), Quaternion.identity);
                ATS.transform.GetChild(0).GetComponent<Text>().text = "+" + 1;
                Destroy(ATS, 0.45f);
                if (MissionsControl.TaskType == 0)
                    MissionsControl.MissionScore += 1;



            } else if (GameControl.CakesCounter == 2)
            {
                GameControl.Score += 3;
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + 3);
                GameObject ATS = Instantiate(AddCoinTextPrefab, new Vector3(-0.546f, BC.size.z, 0.3f), Quaternion.identity);
                ATS.transform.GetChild(0).GetComponent<Text>().text = "+" + 3;
                Destroy(ATS, 0.45f);
                if (MissionsControl.TaskType == 0)
                    MissionsControl.MissionScore += 3;
            }
            else if (GameControl.CakesCounter >= 3)
            {
                GameControl.Score += 5*Mathf.Clamp(GameControl.CakesCounter,3,5);
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + 5 * Mathf.Clamp(GameControl.CakesCounter, 3, 5));
                GameObject ATS = Instantiate(AddCoinTextPrefab, new Vector3(-0.546f, BC.size.z, 0.3f), Quaternion.identity);
                ATS.transform.GetChild(0).GetComponent<Text>().text = "+" + 5 * Mathf.Clamp(GameControl.CakesCounter, 3, 5);
                Destroy(ATS, 0.45f);
                if(MissionsControl.TaskType==0)
                    MissionsControl.MissionScore += 5*Mathf.Clamp(GameControl.CakesCounter, 3, 5);
            }


            //Perfect
            if (GameControl.CakesCounter == MissionsControl.TallForPerfect)
            {
                // This runs only when the stack height equals TallForPerfect exactly, and TaskType
                // 1 turns each perfect into a mission point.
                if(MissionsControl.TaskType==1)
                    MissionsControl.MissionScore++;

                // The braces enclose the counter, the text timer and the realignment, so TaskType
                // 3 skips all three and only reaches the stop check below.
                if (MissionsControl.TaskType != 3)
                {
                    GameControl.PerfectCounter++;

                GameControl.PerfectTextTimer = 0.2f;
 

                // Because && binds tighter than ||, this fires on perfect counts 3, 5, 10, 15 and
                // so on. Each stored cake then takes this cake's rotation and sits BCHeight ×
                // (i+1) above it.
                if (MissionsControl.TaskType == 0)
                    if (GameControl.PerfectCounter == 3 || GameControl.PerfectCounter % 5 == 0 && GameControl.PerfectCounter != 0)
                        if (!Conveyor.CakesCrashed)
                            for (int i = 0; i < MissionsControl.TallForPerfect; i++)
                                if (CakesForPerfect[i] != null)
                                {
                                    CakesForPerfect[i].rotation = transform.rotation;
                                    CakesForPerfect[i].position = new Vector3(transform.position.x, transform.position.y + BCHeight * (i + 1), transform.position.z);
                                }
                   
                }

                    // When ExtraStopPerfectCounter is -1, the same 3-or-multiple-of-5 rule stops
                    // the conveyor; otherwise it stops only at that exact perfect count.
                    if (MissionsControl.CanStop)// if we have missions that participate stop
                {
                    if (MissionsControl.ExtraStopPerfectCounter == -1)
                    {
                        if (GameControl.PerfectCounter == 3 || GameControl.PerfectCounter % 5 == 0 && GameControl.PerfectCounter != 0)
                            Conveyor.StopConveyor = true;
                    } else
                    {
                        if (GameControl.PerfectCounter == MissionsControl.ExtraStopPerfectCounter)
                            Conveyor.StopConveyor = true;
                    }
                }
            }
        }
    }
}
