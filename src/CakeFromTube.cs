/*
 * Handles one cake dropped from the tube. Start tints it along a gradient driven by
 * Tube.CurCakesCountForColor and picks its meshes. When it lands on a lower cake named "Cake_0" or
 * "Cake_", it either snaps on top at slow conveyor speed or scores a precise drop. Hitting
 * anything else during play squashes it, shakes the camera and ends the game. OutOfScreen tracks
 * the screen-edge trigger, Crushed tracks leaving the base cake, and LateUpdate keeps a landed
 * cake over its support.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using EZCameraShake;

public class CakeFromTube : MonoBehaviour {
    bool OutOfScreen;
    public ParticleSystem PS;
    public Animator Anim;
    bool AnimPlayed;
    [HideInInspector]
    public bool Crushed;
    public Sprite[] Powders= new Sprite[0];
    MeshFilter CurMeshFilter;
    Vector3 localPos;
    int CakeMeshInd;
    Transform ParentGO;
    void Start()
    {
        transform.Find("Powder").GetComponent<SpriteRenderer>().sprite = Powders[PlayerPrefs.GetInt("CurCake",1) - 1];

        int CurCapCol;
        // Below five cakes the cap colour can be any of indices 0–5; after that index 5 is left
        // out.
        if (Tube.CurCakesCountForColor < 5)
            CurCapCol = Random.Range(0, 6);//we can used of all type
        else
            CurCapCol = Random.Range(0, 5);
        // t reaches 1 at 30 cakes, so 15 cakes gives 0.5; past 30, Color.Lerp clamps t to 1.
        float t = Tube.CurCakesCountForColor / 30f;

        if (SceneManager.GetActiveScene().buildIndex == 14)
        {
            CakeMeshInd = ShopManager.CurCakesFromTubeMeshInd;
        }
        else
        {
            CakeMeshInd = 0;
        }

        MaterialPropertyBlock block = new MaterialPropertyBlock();
        Renderer rend = GetComponent<Renderer>();
        rend.GetPropertyBlock(block);
        block.SetColor("_Color", Color.Lerp(ShopManager.CurCakeType.StartColor, ShopManager.CurCakeType.EndColor, t) );
        rend.SetPropertyBlock(block);
        CurMeshFilter = GetComponent<MeshFilter>();
        GetComponent<MeshFilter>().mesh = ShopManager.CakeMeshes[CakeMeshInd].CakeFromTube;


        rend = transform.Find("Cap").GetComponent<Renderer>();
        block = new MaterialPropertyBlock();
        rend.GetPropertyBlock(block);
        // The cap fades at most 25% toward white, because t is capped at 0.5 and then halved; for
        // example t = 0.2 gives 10%.
        block.SetColor("_Color", Color.Lerp(ShopManager.CapColors[CurCapCol], Color.white, Mathf.Clamp(t,0,0.5f) / 2f));
        rend.SetPropertyBlock(block);
        rend.GetComponent<MeshFilter>().mesh = ShopManager.CakeMeshes[CakeMeshInd].Cap;

        rend = transform.Find("Additional").GetComponent<Renderer>();
        block = new MaterialPropertyBlock();
        rend.GetPropertyBlock(block);
        block.SetColor("_Color", Color.Lerp(ShopManager.CurCakeType.AddStartColor, ShopManager.CurCakeType.AddEndColor, t));
        rend.SetPropertyBlock(block);
        rend.GetComponent<MeshFilter>().mesh = ShopManager.CakeMeshes[CakeMeshInd].Additional;


        Transform Powder = transform.Find("Powder");
        Powder.localScale = new Vector3(1f, 1f, 1f) * ShopManager.CakeMeshes[CakeMeshInd].PowderScale;
        Powder.localPosition = new Vector3(0, ShopManager.CakeMeshes[CakeMeshInd].YPowderOffset, 0.261f);
        transform.Rotate(0, 0, 90);
    }

    void LateUpdate()
    {//update pos on cake when it OnTop another
        // Once landed and while still parented, the cake follows its support's x and z, and its
        // own y is kept.
        if (ParentGO != null)
            if (transform.parent != null)
            {
             transform.position=new Vector3(ParentGO.transform.position.x, transform.position.y,ParentGO.transform.position.z);
            }
    }
    void OnCollisionEnter(Collision coll)
    {
        // Only a cake lower than this one counts, and AnimPlayed limits this landing logic to the
        // first qualifying contact.
        if (coll.gameObject.name == "Cake_0" || coll.gameObject.name == "Cake_")
            if (!Crushed && !AnimPlayed && coll.transform.position.y<transform.position.y)
            {
                float XDif = Mathf.Abs(coll.transform.position.x - transform.position.x);
                // Below speed 0.6 the cake snaps 0.26 above its support and freezes its rotation
                // and Y position so it stays on top.
                if (Conveyor.ConveyorSpeed < 0.6f)
                {
                    ParentGO = coll.transform;
                    PlayCircleAnim();
                    transform.position = new Vector3(coll.transform.position.x, coll.transform.position.y + 0.26f, coll.transform.position.z);
                    transform.rotation = coll.transform.rotation;
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX |
                                                            RigidbodyConstraints.FreezeRotationY |
                                                            RigidbodyConstraints.FreezeRotationZ|
                                                            RigidbodyConstraints.FreezePositionY;
                }
                // In TaskType 3, a drop within 0.05 on x onto the base cake "Cake_0" earns a
                // mission point and a perfect.
                if (MissionsControl.TaskType == 3 && XDif < 0.05f && coll.gameObject.name== "Cake_0")
                {
                    MissionsControl.MissionScore++;
                    GameControl.PerfectCounter++;
                    PlayCircleAnim();
                    transform.position = new Vector3(coll.transform.position.x, coll.transform.position.y + 0.26f, coll.transform.position.z);
                   }

             // This flag is set even when neither branch ran, so later cake contacts never retry
             // landing.
             AnimPlayed = true;
             }
        // A collision counts as a failure if the cake is already crushed or the other object isn't
        // tagged Cake. Hits on the Tube don't count, and neither does anything while the cake is
        // inside the OutOfScreen trigger.
        if (Crushed || coll.gameObject.tag!="Cake") {

      if(coll.gameObject.tag!="Tube")
          if (!OutOfScreen)
                if (GameControl.GameCondition == 1)
                {
                    // The squashed look comes from switching to the plain Cake mesh and flattening
                    // the z scale to 0.7.
                    CurMeshFilter.sharedMesh=ShopManager.CakeMeshes[CakeMeshInd].Cake;
                    transform.localScale = new Vector3(1.1f, 1.1f, 0.7f);
                        CameraShaker.Instance.ShakeOnce(8, 4, 0, 3);//not out and not crush right now

                    GameControl.GameCondition = 2;
                        // The device vibrates only when the saved Vibrate setting is 1, which is
                        // also the default.
                        if (PlayerPrefs.GetInt("Vibrate", 1) == 1)
                          Handheld.Vibrate();                    
                   }
        }
    }

 void OnTriggerExit(Collider coll)
    {
        // Leaving the base cake's trigger while on screen detaches this cake, frees the base
        // cake's rigidbody and flags a crash for the conveyor.
        if (coll.name == "Cake_0")
            if (!OutOfScreen)
            {
                Crushed = true;
                transform.parent = null;
                coll.gameObject.GetComponent<Rigidbody>().constraints =RigidbodyConstraints.None;
                Conveyor.CakesCrashed = true;
            }

        if (coll.name == "OutOfScreen")
        {
            // OutOfScreen is true only between entering and leaving that trigger.
            OutOfScreen = false;

        }
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.name == "OutOfScreen")
        {
            OutOfScreen = true;

        }
        if (coll.tag == "Finish")
        {
            // Unlike Cake, this destroys itself on Finish whatever the game state.
            Destroy(gameObject);

        }
    }

    public void PlayCircleAnim()
    {
        PS.Play();
        Anim.SetTrigger("PlayAnim");
    }
    }
