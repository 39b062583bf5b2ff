/*
 * Runs the shop screen, where cakes and tubes are unlocked for coins in a fixed sequence and the
 * current cake and tube are chosen by dragging two horizontal strips. All progress is kept in
 * PlayerPrefs under Coins, OpenCakes, OpenTubes, CurCake and CurTube, and both open counts start
 * at 1. Start rebuilds the labels, strip positions and revealed icons from those keys. Update
 * turns mouse drags into strip scrolling and snaps the strip to a slot on release. UpgradeBut
 * spends coins on the next unlock and starts MoveScrollToObj, which slides the strip to the new
 * item and then reveals its icon; each strip slot is 155 units wide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ShopScript : MonoBehaviour {

    /// <summary>
    /// Item ids 1-12 are cakes and ids 13-20 are tubes, and ids 1 and 13 start unlocked, so these
    /// 18 entries are the purchase sequence; entry i is bought when OpenCakes + OpenTubes - 2
    /// equals i.
    /// </summary>
    int[] UnlockOrder = new int[]{3,15,4,8,14,5,19,20,10,6,16,2,18,11,7,17,9,12};

    /// <summary>
    /// Indexed by OpenCakes + OpenTubes - 2, so the first purchase costs 500; once all 20 items are
    /// open, the price label reads index 18.
    /// </summary>
    int[] ItemPrices = new int[] { 500,1500,2500,5000,7500,10000,15000,20000,25000,30000,35000,40000,45000,50000,55000,60000,75000,80000,85000,90000,95000,100000};

    private const int CakesTotal = 12;
    public Sprite[] CakeIcons = new Sprite[0];
    public Sprite[] TubeIcons = new Sprite[0];

    public Text UpgPrice;
    public Text OpenTubes;
    public Text OpenCakes;
    public RectTransform AllCakes;
    public RectTransform AllTubes;
    public GameObject UpgBut;
    public GameObject FreeUpgBut;
    public Text Coins;
    /// <summary>
    /// Number of open cakes plus open tubes, which is 2 before any purchase; the price index and
    /// the count of revealed UnlockOrder entries are both this value minus 2.
    /// </summary>
    int CurOpenCount;

    GraphicRaycaster m_Raycaster;
    EventSystem m_EventSystem;
    /// <summary>
    /// The strip being dragged; it is set when a drag starts and kept after release, so every later
    /// release snaps it again.
    /// </summary>
    RectTransform CurScrollRT;
    /// <summary>
    /// Vector2.zero means no drag is in progress; otherwise this holds the previous frame's mouse
    /// position.
    /// </summary>
    Vector2 StartScrollPos = Vector2.zero;

    // Use this for initialization
    void Start () {
        Coins.text = ""+PlayerPrefs.GetInt("Coins", 0);
        OpenCakes.text = "" + PlayerPrefs.GetInt("OpenCakes", 1) + " / " + CakesTotal;
        OpenTubes.text = "" + PlayerPrefs.GetInt("OpenTubes", 1) + " / 8";
        CurOpenCount = PlayerPrefs.GetInt("OpenCakes", 1) + PlayerPrefs.GetInt("OpenTubes", 1);
        // Below 20 open items something is still for sale; at 20 both purchase buttons are hidden
        // and the price label is left unchanged.
        if (CurOpenCount < 20) {
            UpgPrice.text = "" + ItemPrices[CurOpenCount - 2];
        } else {
            UpgBut.SetActive(false);
            FreeUpgBut.SetActive(false);
        }
        // Centres the selected slot, so CurCake 3 gives x = -310, two slots to the left.
        AllCakes.anchoredPosition = new Vector2(-155 * (PlayerPrefs.GetInt("CurCake", 1) - 1),0);
        AllTubes.anchoredPosition = new Vector2(-155 * (PlayerPrefs.GetInt("CurTube", 1) - 1),0);

        // Reveals the icon of each item already bought by replaying the first CurOpenCount - 2
        // unlock entries; id 15, for example, is a tube and maps to child and sprite index 15 - 12
        // - 1 = 2.
        for (int i = 0; i < CurOpenCount - 2; i++) {
            if (UnlockOrder[i] <= CakesTotal) {
                AllCakes.GetChild(UnlockOrder[i] - 1).GetComponent<Image>().sprite = CakeIcons[UnlockOrder[i] - 1];
            } else {
                AllTubes.GetChild(UnlockOrder[i] - CakesTotal - 1).GetComponent<Image>().sprite = TubeIcons[UnlockOrder[i] - CakesTotal - 1];
            }
        }

        // Both are found by name in the scene and are needed by Update to raycast the UI under the
        // mouse.
        m_EventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
        m_Raycaster = GameObject.Find("Canvas").GetComponent<GraphicRaycaster>();
    }
	
	// Update is called once per frame
	void Update () {
        // While the left button is held, the UI under the mouse is raycast every frame, and a hit
        // on either strip drags the strip horizontally.
        if (Input.GetKey(KeyCode.Mouse0)) {
            PointerEventData pointerData = new PointerEventData(m_EventSystem);
            pointerData.position = Input.mousePosition;

            List<RaycastResult> results = new List<RaycastResult>();

            m_Raycaster.Raycast(pointerData, results);

            foreach (RaycastResult result in results){
                if (result.gameObject.name == "ScrollCakes") {
                    // The first frame of a drag records the strip and the mouse position, so its
                    // delta is zero; later frames move the strip by 1.5 times the mouse movement,
                    // so 20 pixels to the right shifts it 30 units.
                    if(StartScrollPos == Vector2.zero) {
                        CurScrollRT = result.gameObject.GetComponent<RectTransform>();
                        StartScrollPos = Input.mousePosition;
                    }
                    CurScrollRT.anchoredPosition = new Vector2(CurScrollRT.anchoredPosition.x + (Input.mousePosition.x - StartScrollPos.x) * 1.5f, 0);
                    StartScrollPos = Input.mousePosition;
                } else if (result.gameObject.name == "ScrollTubes") {
                    if (StartScrollPos == Vector2.zero) {
                        CurScrollRT = result.gameObject.GetComponent<RectTransform>();
                        StartScrollPos = Input.mousePosition;
                    }
                    CurScrollRT.anchoredPosition = new Vector2(CurScrollRT.anchoredPosition.x + (Input.mousePosition.x - StartScrollPos.x) * 1.5f, 0);
                    StartScrollPos = Input.mousePosition;
                } 
            }
        }
        // On release the dragged strip snaps to the nearest slot, and the selection is saved only
        // when that slot is unlocked.
        if (Input.GetKeyUp(KeyCode.Mouse0)) {
            if (CurScrollRT != null) {
                StartScrollPos = Vector2.zero;
                if (CurScrollRT.name == "ScrollCakes") {
                    // x = -400 gives Num = round(2.58) = 3, which snaps to -465; the clamp keeps
                    // the cake strip within slots 0-11, down to -1705.
                    int Num = Mathf.RoundToInt(((-CurScrollRT.anchoredPosition.x)/155));
                    CurScrollRT.anchoredPosition = new Vector2(Mathf.Clamp(-Num * 155, -155 * 11, 0),0);
                    // Num + 1 is saved as CurCake only when Num matches a bought cake (id - 1) or
                    // is slot 0, the cake that starts open; with nothing bought the loop runs zero
                    // times and CurCake stays as it is.
                    for (int i = 0; i < PlayerPrefs.GetInt("OpenCakes", 1) + PlayerPrefs.GetInt("OpenTubes", 1) - 2; i++) {
                        if (UnlockOrder[i] <= CakesTotal || Num == 0) {
                            if (Num == UnlockOrder[i] - 1 || Num == 0) {
                                PlayerPrefs.SetInt("CurCake", Num + 1);
                            }
                        }
                    }
                } else if (CurScrollRT.name == "ScrollTubes") {
                    int Num = Mathf.RoundToInt(((-CurScrollRT.anchoredPosition.x) / 155));
                    // Tubes have 8 slots, so the clamp stops at -155 * 7 = -1085; tube ids are
                    // offset by CakesTotal, so id 15 sits in slot 2.
                    CurScrollRT.anchoredPosition = new Vector2(Mathf.Clamp(-Num * 155, -155 * 7, 0), 0);
                    for (int i = 0; i < PlayerPrefs.GetInt("OpenCakes", 1) + PlayerPrefs.GetInt("OpenTubes", 1)-2; i++) {
                        if (UnlockOrder[i] > CakesTotal || Num == 0) {
                            if (Num == UnlockOrder[i] - 1 - CakesTotal || Num == 0) {
                                PlayerPrefs.SetInt("CurTube", Num + 1);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spends the price for the current open count and unlocks UnlockOrder[open - 2]; if coins fall
    /// short, nothing changes.
    /// </summary>
    public void UpgradeBut() {
        if (PlayerPrefs.GetInt("Coins") >= ItemPrices[CurOpenCount-2]) {
            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") - ItemPrices[CurOpenCount - 2]);
            Coins.text = "" + PlayerPrefs.GetInt("Coins", 0);
            // Index of the item being bought; the first purchase takes entry 0 (id 3), sets
            // CurCake to 3 and slides the cake strip to -310.
            int CurOpenItem = PlayerPrefs.GetInt("OpenCakes", 1) + PlayerPrefs.GetInt("OpenTubes", 1) - 2;
            if (UnlockOrder[CurOpenItem] <= CakesTotal) {
                PlayerPrefs.SetInt("CurCake", UnlockOrder[CurOpenItem]);
                PlayerPrefs.SetInt("OpenCakes", PlayerPrefs.GetInt("OpenCakes", 1) + 1);
                // The icon stays locked until the slide coroutine finishes, and the coroutine then
                // swaps in the sprite.
                StartCoroutine(MoveScrollToObj(AllCakes, -155 * (UnlockOrder[CurOpenItem] - 1), CurOpenItem));
            } else {
                PlayerPrefs.SetInt("CurTube", UnlockOrder[CurOpenItem] - CakesTotal);
                PlayerPrefs.SetInt("OpenTubes", PlayerPrefs.GetInt("OpenTubes", 1) + 1);
                // Tube id 15 slides the tube strip to -155 * (15 - 13) = -310.
                StartCoroutine(MoveScrollToObj(AllTubes, -155 * (UnlockOrder[CurOpenItem] - (CakesTotal+1)), CurOpenItem));
            }
            if (PlayerPrefs.GetInt("OpenCakes", 1) + PlayerPrefs.GetInt("OpenTubes", 1) >= 20) {
                UpgBut.SetActive(false);
                FreeUpgBut.SetActive(false);
            }
            // Recomputed after the keys change, so the next price and the labels follow the new
            // counts.
            CurOpenCount = PlayerPrefs.GetInt("OpenCakes", 1) + PlayerPrefs.GetInt("OpenTubes", 1);
            UpgPrice.text = ""+ItemPrices[CurOpenCount - 2];
            OpenCakes.text = "" + PlayerPrefs.GetInt("OpenCakes", 1) + " / " + CakesTotal;
            OpenTubes.text = "" + PlayerPrefs.GetInt("OpenTubes", 1) + " / 8";
        }
    }

    /// <summary>
    /// Eases the strip from its current x toward ToXpos over roughly one second of frames, then
    /// sets the unlocked sprite for UnlockOrder[CurItemInd].
    /// </summary>
    public IEnumerator MoveScrollToObj(RectTransform ScrollableObj, float ToXpos, int CurItemInd) {
        float t = 0;
        float StartX = ScrollableObj.anchoredPosition.x;
        while (t < 1) {
            ScrollableObj.anchoredPosition = new Vector2(easeInOutQuad(StartX, ToXpos, t), 0);
            t += Time.deltaTime;
            yield return null;
        }
        if (UnlockOrder[CurItemInd] <= CakesTotal) {
            AllCakes.GetChild(UnlockOrder[CurItemInd] - 1).GetComponent<Image>().sprite = CakeIcons[UnlockOrder[CurItemInd] - 1];
        } else {
            AllTubes.GetChild(UnlockOrder[CurItemInd] - CakesTotal - 1).GetComponent<Image>().sprite = TubeIcons[UnlockOrder[CurItemInd] - CakesTotal - 1];
        }
    }

    /// <summary>
    /// Quadratic ease with t clamped to 0-1, accelerating through the first half and decelerating
    /// through the second; t = 0.5 gives the midpoint and t = 0.75 gives 87.5% of the way.
    /// </summary>
    float easeInOutQuad(float value1, float value2, float t) {
        t = (t < 0) ? 0 : t;
        t = (t > 1) ? 1 : t;
        if (t < .5) return value1 + (value2 - value1) * 2 * t * t;
        return value1 + (value2 - value1) * (-1 + (4 - 2 * t) * t);
    }

    /// <summary>
    /// Loads by build index, not by scene name.
    /// </summary>
    public void ChangeLevel(int SceneNumber) {
        SceneManager.LoadScene(SceneNumber);
    }

    public void ShowAd() {

    }

}
