/*
 * Spawns cakes from a tube that rises as the stack grows, counts the cakes resting in its trigger,
 * and tells the conveyor when the base cake arrives and leaves. When MissionsControl.TaskType is
 * not 3, holding the mouse spawns cakes continuously; when it is 3, each press spawns at most one.
 * The trigger handlers keep CakesCount and the static CurCakesCountForColor up to date, and
 * FixedUpdate turns CakesCount into tube height and camera zoom. The exit of the base cake, named
 * Cake_0, ends the stack and starts the conveyor's ScoreLine.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tube : MonoBehaviour {

    GameObject ConveyorGO;

    /// <summary>
    /// Static, so every instance shares it; Start and each handled base-cake exit reset it to 0,
    /// and each counted cake entering raises it.
    /// </summary>
    public static int CurCakesCountForColor;

    public GameObject CakePrefab;
    public GameObject FeverCakePrefab;
    GameObject CurCake;
    [HideInInspector]
    public int CakesCount;
    public Camera cam;
    float spawnDelay = 1;
    bool SpawnFeverCakes;

    public Rigidbody RB;
    bool Touching;

    /// <summary>
    /// The base cake last accepted, so the same Cake_0 re-entering does not trigger another
    /// conveyor spawn.
    /// </summary>
    GameObject CakeGO;
    bool ExitDefined;

    public Texture[] TubesTextures = new Texture[0];

    // Use this for initialization
    void Start () {
        ConveyorGO = GameObject.Find("/Conveyor_group/Conveyor");
        CurCakesCountForColor = 0;
        // The tube texture follows the 1-based CurTube choice saved by the shop.
        transform.Find("TubeModel").GetComponent<Renderer>().material.mainTexture = TubesTextures[PlayerPrefs.GetInt("CurTube",1)-1];
    }
	
	// Update is called once per frame
	void Update () {
        if (MissionsControl.TaskType != 3) {
            if (Input.GetMouseButtonDown(0)) {
                Touching = true;
            }
            if (Input.GetMouseButtonUp(0)) {
                Touching = false;
            }
            // While the button is held, a new cake spawns once the previous one is more than 0.35
            // away vertically or 0.3 away horizontally from the tube, which spaces out the stream.
            if (Touching && GameControl.GameCondition == 1) {
                if (CurCake != null) {
                    if (Mathf.Abs(CurCake.transform.position.y - transform.position.y) > 0.35f || Mathf.Abs(CurCake.transform.position.x - transform.position.x) > 0.3f) {
                        NewCake();
                    }
                } else {
                    NewCake();
                }
            }
        } else {
            if (Input.GetMouseButtonDown(0) && GameControl.GameCondition == 1) {
                // In tap mode each press needs only a 0.15 vertical gap from the last cake.
                if ((CurCake != null && Mathf.Abs(CurCake.transform.position.y - transform.position.y) > 0.15f) || CurCake == null) {
                    NewCake();
                }
            }
        }
	}

    void FixedUpdate() {
        // The target height is 1.8 plus 0.25 per counted cake, so 4 cakes give 2.8; inside
        // FixedUpdate Time.deltaTime returns the fixed step.
        RB.MovePosition(new Vector3(-0.8f, Mathf.Lerp(transform.position.y, 1.8f + CakesCount * 0.25f, Time.deltaTime * 10), 0));
        // The field of view widens by 1.4 per cake from 60 and is capped at 96, which is reached
        // at about 26 cakes.
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, Mathf.Clamp(60+CakesCount*1.4f,60,96),Time.deltaTime*7);
    }

    void NewCake() {
        // The fever prefab is used when the conveyor runs at 0.75 or slower or when fever spawning
        // is on; both branches use the normal prefab's rotation.
        if (Conveyor.ConveyorSpeed > 0.75f && !SpawnFeverCakes) {
            CurCake = Instantiate(CakePrefab, transform.position, CakePrefab.transform.rotation);
        } else {
            CurCake = Instantiate(FeverCakePrefab, transform.position, CakePrefab.transform.rotation);
        }
        CurCake.GetComponent<Rigidbody>().AddForce(Vector3.down * 2, ForceMode.Impulse);
        // Renamed so the trigger checks treat it as a stacked cake and never as the base Cake_0.
        CurCake.name = "Cake";
    }

    void OnTriggerEnter(Collider coll) {
        if (coll.gameObject.tag == "Cake" && coll.gameObject.name != "Cake_0") {
            CurCakesCountForColor++;
            CakesCount++;
            // A cake that enters while the conveyor runs below 0.2 turns on fever spawning, which
            // stays on until a base-cake exit turns it off.
            if (Conveyor.ConveyorSpeed < 0.2f) {
                SpawnFeverCakes = true;
            }
        } else if (coll.gameObject.name == "Cake_0") {
            if (coll.gameObject != CakeGO) {
                // A new base cake counts as arrived only after it has passed to the left of the
                // tube; it then records its mesh index for ShopManager and re-arms exit handling
                // before the conveyor spawns the next one.
                if (coll.gameObject.transform.position.x < transform.position.x) {
                    ShopManager.CurCakesFromTubeMeshInd = coll.GetComponent<Cake>().CakeMeshInd;
                    CakeGO = coll.gameObject;
                    ExitDefined = false;
                    ConveyorGO.GetComponent<Conveyor>().CallSpawn();
                }
            }
        }
    }

    void OnTriggerExit(Collider coll) {
        if (coll.gameObject.tag == "Cake" && coll.gameObject.name != "Cake_0") {
            CakesCount--;
        } 
        // ExitDefined makes a base cake's exit take effect once, ending the stack: counters reset,
        // the line is scored and the perfect streak breaks if the stack fell short.
        if (coll.gameObject.name == "Cake_0" && !ExitDefined) {
            CurCakesCountForColor = 0;
            if (GameControl.GameCondition == 1) {
                ConveyorGO.GetComponent<Conveyor>().StartCoroutine("ScoreLine");
            }
            if (GameControl.CakesCounter < MissionsControl.TallForPerfect) {
                GameControl.PerfectCounter = 0;
            }
            GameControl.CakesCounter = 0;
            // Fever spawning stays on while the conveyor is within 0.1 of its maximum speed.
            if (Conveyor.ConveyorSpeed < Conveyor.ConveyorMaxSpeed - 0.1f) {
                SpawnFeverCakes = false;
            }
            ExitDefined = true;
        }
    }

    float easeInOutQuad(float value1, float value2, float t) {
        t = (t < 0) ? 0 : t;
        t = (t > 1) ? 1 : t;
        if (t < .5) return value1 + (value2 - value1) * 2 * t * t;
        return value1 + (value2 - value1) * (-1 + (4 - 2 * t) * t);
    }
}
