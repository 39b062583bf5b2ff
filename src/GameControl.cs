/*
 * Drives the UI of the endless scene (build index 14) and the level scenes (any other non-zero
 * index) from one shared state, GameCondition: 0 menu, 1 playing, 2 lose screen or mission end.
 * Update reapplies a scene's button and text layout only when GameCondition differs from the last
 * value applied. While playing, it also refreshes score and coins each frame and animates the
 * perfect-streak, cake-counter and build-fever texts. Other scripts drive it by writing the static
 * counters and timers. PlayButFunc, ContinueGame and VibrateBut change state or settings, and
 * level results are stored in PlayerPrefs as coins and the highest opened level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class GameControl : MonoBehaviour {

    //1 = GAME
    //0 = MENU
    public static int Score;
    /// <summary>
    /// MissionsControl sets this to 2 once the mission score is met; state 2 is the lose screen in
    /// the endless scene and the mission end in level scenes.
    /// </summary>
    public static int GameCondition;
    public GameObject Task;


    /// <summary>
    /// Pop-animation timer for CounterText, counted down at frame time in ShowPerfectText while
    /// positive.
    /// </summary>
    public static float CounterTextTimer;
    public static int CakesCounter;
    /// <summary>
    /// Last CakesCounter value rendered, so the counter texts are rebuilt only on frames where the
    /// count changes.
    /// </summary>
    int prevCakesCounterBuf;
    public Text CounterText, PrevCounterText;
    /// <summary>
    /// Counted down at twice the frame time while positive, driving the perfect-text pop scale.
    /// </summary>
    public static float PerfectTextTimer;
    public static int PerfectCounter;
    public Text PerfectText;
    public Text BuildText;
    /// <summary>
    /// Seconds left in the build-fever phase; zero or less means the next stopped conveyor starts a
    /// new phase.
    /// </summary>
    float BuildTime;
    public Image VibrateButImg;
    /// <summary>
    /// Indexed by the stored Vibrate flag: element 0 for off, element 1 for on.
    /// </summary>
    public Sprite[] VibrateButImgs;

    void Start(){

        PerfectCounter = 0;
        PerfectTextTimer = 0;

        GameCondition = 0;
        // Score is read back from PlayerPrefs on each scene start; the other statics keep their
        // values across scene loads, so each is reset here.
        Score = PlayerPrefs.GetInt("Score", 0);
        CounterTextTimer = 0;
        CakesCounter = 0;

        if (SceneManager.GetActiveScene().buildIndex == 14)//Menu
        {
            VibrateButImg.sprite = VibrateButImgs[PlayerPrefs.GetInt("Vibrate",1)];
        }

        // Seeds PrevScoreText with the same string Update will write, so the score pop does not
        // fire on the first playing frame.
        if (SceneManager.GetActiveScene().buildIndex == 14)
            PrevScoreText = Score.ToString();
        else if(SceneManager.GetActiveScene().buildIndex != 0)
            PrevScoreText = MissionsControl.MissionScore.ToString() + " / " + MissionsControl.MissionCompleteScore.ToString();

        CoinsText.text = PlayerPrefs.GetInt("Coins", 0).ToString();
    }

    /// <summary>
    /// Starts at -1 so the first Update always applies the layout for the current state.
    /// </summary>
    private int PrevGameCondition = -1;
    string PrevScoreText;

    // Update is called once per frame
    void Update() {

        if (GameCondition == 1)//GAME
        {
            if (SceneManager.GetActiveScene().buildIndex == 14)
                ScoreText.text = Score.ToString();
            else if (SceneManager.GetActiveScene().buildIndex != 0)
                ScoreText.text = MissionsControl.MissionScore.ToString() + " / " + MissionsControl.MissionCompleteScore.ToString();

            // Re-read every frame so coins written to PlayerPrefs show at once.
            CoinsText.text = PlayerPrefs.GetInt("Coins", 0).ToString();

            // Any change in the displayed text restarts the pop; each call starts a new coroutine,
            // so runs can overlap.
            if (PrevScoreText != ScoreText.text)
            {
                StartCoroutine("ScoreTextAnim");
                PrevScoreText = ScoreText.text;
            }

            ShowPerfectText();

            ShowBuildFeverText();
        }else
        {
            //BUTTON ANIMATION
            float scale = 0.9f + easeInOutQuad(0, 0.5f, Mathf.PingPong(Time.time, 0.5f + 0.125f) * 1.6f) / 2.5f;
            // PingPong over 0.625 s times 1.6 sweeps 0 to 1 and back, easing maps that to 0..0.5,
            // and dividing by 2.5 gives a scale of 0.9 to 1.1 that pulses the play text outside
            // play.
            PlayButText.rectTransform.localScale = new Vector3(scale, scale, scale);
        }
       

        //SETTING
        if(PrevGameCondition != GameCondition)
        {
            // Scene 0 gets no layout; both setting methods record PrevGameCondition themselves.
            if(SceneManager.GetActiveScene().buildIndex == 14)
            {
                SettingForGame();
            }else if (SceneManager.GetActiveScene().buildIndex != 0)
            {
                SettingForLevels();
            }
        }
    }
    /// <summary>
    /// After a lose screen this also reloads the active scene and resets Score and the shared
    /// counters for the new run.
    /// </summary>
    public void PlayButFunc()
    {
        GameCondition = 1;

        if(PrevGameCondition == 2)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

            PerfectCounter = 0;
            PerfectTextTimer = 0;

            Score = PlayerPrefs.GetInt("Score", 0);
            CounterTextTimer = 0;
            CakesCounter = 0;
        }

    }

    //----------SCENES SETTINGS----------

    void SettingForGame()
    {
        // In the menu, the score and menu buttons are shown. Playing hides them and reports an
        // analytics start with Score, and the lose state offers restart and continue and reports
        // completion with the final Score.
        if (GameCondition == 0)//MENU
        {
            VibrateButImg.gameObject.SetActive(true);

            ScoreText.text = Score.ToString();
            BestScoreText.text = "";
            NewBest.text = "";

            PlayButText.text = "Tap to play";

            MissionsBut.SetActive(true);
            ShopBut.SetActive(true);
            PlayBut.SetActive(true);
        }else if(GameCondition == 1)//GAME
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "level0", Score);

            VibrateButImg.gameObject.SetActive(false);

            ScoreText.text = Score.ToString();
            BestScoreText.text = "";
            NewBest.text = "";

            ShopBut.SetActive(false);
            ShopBut.SetActive(false);
            PlayBut.SetActive(false);
            MissionsBut.SetActive(false);
            ContinueButGO.SetActive(false);
        }else if(GameCondition == 2)//LOSE SCREEN
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "level0", Score);

            PerfectText.text = "";
            CounterText.text = "";
            PrevCounterText.text = "";
            BuildText.text = "";

            PlayButText.text = "Tap to restart";

            MissionsBut.SetActive(true);
            ShopBut.SetActive(true);

            PlayBut.SetActive(true);
            ContinueButGO.SetActive(true);

        }

        PrevGameCondition = GameCondition;

    }


    /// <summary>
    /// In level scenes the level number is the build index minus one, e.g. build index 4 reports
    /// "level3".
    /// </summary>
    void SettingForLevels()
    {
        if (GameCondition == 0)//MENU
        {
            ScoreText.text = "";
            Task.SetActive(true);

            PlayButText.text = "Tap to play";

            MissionsBut.SetActive(true);
            MissionsBut_2.SetActive(false);

            PlayBut.SetActive(true);
        }
        else if (GameCondition == 1)//GAME
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "level" + (SceneManager.GetActiveScene().buildIndex - 1).ToString(), 0);

            MissionsBut.SetActive(false);

            ScoreText.text = "";
            Task.SetActive(false);

            PlayBut.SetActive(false);
        }
        else if (GameCondition == 2)//LOSE SCREEN
        {

            ScoreText.text = MissionsControl.MissionScore.ToString() + " / " + MissionsControl.MissionCompleteScore.ToString();

            BuildText.text = "";
            PerfectText.text = "";
            CounterText.text = "";
            PrevCounterText.text = "";

            // The mission is met when the score reaches the target. The reward is 100 coins per
            // level number (build index 4 is level 3, so +300), and OpenedLevels keeps the highest
            // level finished, which MissionsControl uses to unlock levels.
            if (MissionsControl.MissionCompleteScore <= MissionsControl.MissionScore)
            {
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "level" + (SceneManager.GetActiveScene().buildIndex - 1).ToString(), MissionsControl.MissionScore);

                Confette.Play();
                CoinsReward.gameObject.SetActive(true);
                CoinsReward.text = "+" + ((SceneManager.GetActiveScene().buildIndex - 1) * 100).ToString();

                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + (SceneManager.GetActiveScene().buildIndex - 1) * 100);

                PlayBut.SetActive(false);
                MissionsBut_2.SetActive(true);

                PlayerPrefs.SetInt("OpenedLevels", Mathf.Max(PlayerPrefs.GetInt("OpenedLevels", 0), SceneManager.GetActiveScene().buildIndex - 1));

                // Stopped before starting, so a repeated finish restarts the banner instead of
                // running two animations on it.
                Camera.main.GetComponent<GameControl>().StopCoroutine("ShowLevelCompleteBanner");
                Camera.main.GetComponent<GameControl>().StartCoroutine("ShowLevelCompleteBanner", new Color(0.916f, 0f, 0.1326619f));
            }
            else
            {
                // Below target the run fails and only the restart button is offered.
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "level" + (SceneManager.GetActiveScene().buildIndex - 1).ToString(), MissionsControl.MissionScore);

                PlayButText.text = "Tap to restart";

                PlayBut.SetActive(true);
            }

        }

        PrevGameCondition = GameCondition;

    }

    //----------Effects----------

    void ShowPerfectText()
    {

        //----------PERFECT----------
        if (PerfectCounter > 0)
        {
            PerfectText.text = PerfectCounter.ToString() + "x PERFECT";

            // Colour tiers by streak: below 3, 3–4, 5–7, 8–9, 10–11, and 12 or more;
            // ShowBuildFeverText uses the same tiers for BuildText.
            if (PerfectCounter < 3)
            {
                PerfectText.color = new Color32(255, 162, 0, 255);
            }else if(PerfectCounter < 5)
            {
                PerfectText.color = new Color32(255, 133, 194, 255);
            }else if (PerfectCounter < 8)
            {
                PerfectText.color = new Color32(199, 0, 255, 255);
            }else if (PerfectCounter < 10)
            {
                PerfectText.color = new Color32(255, 133, 194, 255);
            }else if (PerfectCounter < 12)
            {
                PerfectText.color = new Color32(47, 234, 95, 255);
            }else if (PerfectCounter >= 12)
            {
                PerfectText.color = new Color32(255, 162, 0, 255);
            }

            if(PerfectTextTimer > 0)
            {
                PerfectTextTimer -= Time.deltaTime * 2f;

                // Scale grows as the timer falls and grows more for longer streaks: at timer 0.2
                // it is 1; at timer 0 with a streak of 2 it is 1 + 0.16 × 0.2 × 5 = 1.16.
                float scale = 1f + (0.1f + 0.03f * PerfectCounter) * (0.2f - PerfectTextTimer) * 10f/2f;

                PerfectText.rectTransform.localScale = new Vector3(scale, scale, scale);
            }

        }else
            PerfectText.text = "";


        //----------COUNTER----------
        if(CakesCounter > 0)
        {

            // Each step pushes the previous step's bonus onto PrevCounterText, so the history
            // reads right when the count rises one at a time.
            if (prevCakesCounterBuf != CakesCounter)
            {
                if(CakesCounter == 1)
                {
                    PrevCounterText.text = "";
                    // One cake shows +1 and clears the history.
                    CounterText.text = CakesCounter.ToString() + " Cakes" + " \n +" + (1).ToString();
                    CounterText.color = new Color32(255, 162, 0, 255);
                    PrevCounterText.color = new Color32(255, 162, 0, 200);
                }else if (CakesCounter == 2)
                {
                    CounterText.text = CakesCounter.ToString() + " Cakes" + " \n +" + (3).ToString();
                    PrevCounterText.text = "+" + (1).ToString() + "\n" + PrevCounterText.text;
                    CounterText.color = new Color32(255, 162, 0, 255);
                    PrevCounterText.color = new Color32(255, 162, 0, 255);
                }else if(CakesCounter >= 3)
                {
                    // The bonus is 5 × count clamped to 3..5: 3 cakes give +15, 4 give +20, and 5
                    // or more give +25.
                    CounterText.text = CakesCounter.ToString() + " Cakes" + " \n +" + (5 * Mathf.Clamp(CakesCounter, 3, 5)).ToString();

                    // Pushes the bonus the previous count showed: at 3 that is +3, at 4 it is 5 ×
                    // 3 = 15, at 5 it is 20, and from 6 on it is 25.
                    if(CakesCounter == 3)
                        PrevCounterText.text = "+" + (3).ToString() + "\n" + PrevCounterText.text;
                    else
                        PrevCounterText.text = "+" + (5 * (Mathf.Clamp(CakesCounter, 4, 6) - 1)).ToString() + "\n" + PrevCounterText.text;

                    if (CakesCounter < 5)
                    {
                        CounterText.color = new Color32(255, 0, 60, 255);
                        PrevCounterText.color = new Color32(255, 0, 60, 255);
                    }
                    else if (CakesCounter < 8)
                    {
                        CounterText.color = new Color32(199, 0, 255, 255);
                        PrevCounterText.color = new Color32(199, 0, 255, 255);
                    }
                    else if (CakesCounter < 10)
                    {
                        CounterText.color = new Color32(255, 133, 194, 255);
                        PrevCounterText.color = new Color32(255, 133, 194, 255);
                    }
                    else if (CakesCounter < 12)
                    {
                        CounterText.color = new Color32(47, 234, 95, 255);
                        PrevCounterText.color = new Color32(47, 234, 95, 255);
                    }
                    else if (CakesCounter >= 12)
                    {
                        CounterText.color = new Color32(255, 0, 60, 255);
                        PrevCounterText.color = new Color32(255, 0, 60, 255);
                    }
                }
                

                prevCakesCounterBuf = CakesCounter;
            }

            // Counts down at plain frame time, half the perfect timer's rate, with the same scale
            // formula keyed on CakesCounter.
            if (CounterTextTimer > 0)
            {
                CounterTextTimer -= Time.deltaTime;

                float scale = 1f + (0.1f + 0.03f * CakesCounter) * (0.2f - CounterTextTimer) * 10f / 2f;

                CounterText.rectTransform.localScale = new Vector3(scale, scale, scale);

            }

        }else
        {
            PrevCounterText.text = "";
            CounterText.text = "";
        }
        
    }

    /// <summary>
    /// While Conveyor.StopConveyor is set, the first frame drops the conveyor to 0.01 and arms a
    /// 5.5 s countdown; later frames ramp the speed back up and end the phase by clearing the flag.
    /// </summary>
    void ShowBuildFeverText()
    {
        if (Conveyor.StopConveyor)
        {

            if (BuildTime <= 0)
            {
                Conveyor.ConveyorSpeed = 0.01f;
                BuildTime = 5.5f;

                if (PerfectCounter < 3)
                {
                    BuildText.color = new Color32(255, 162, 0, 255);
                }
                else if (PerfectCounter < 5)
                {
                    BuildText.color = new Color32(255, 133, 194, 255);
                }
                else if (PerfectCounter < 8)
                {
                    BuildText.color = new Color32(199, 0, 255, 255);
                }
                else if (PerfectCounter < 10)
                {
                    BuildText.color = new Color32(255, 133, 194, 255);
                }
                else if (PerfectCounter < 12)
                {
                    BuildText.color = new Color32(47, 234, 95, 255);
                }
                else if (PerfectCounter >= 12)
                {
                    BuildText.color = new Color32(255, 162, 0, 255);
                }
            }
            else
            {
                BuildTime -= Time.deltaTime;
                BuildText.text = "BUILD! \n" + (Mathf.Round(BuildTime * 100f)/100f).ToString();
                BuildText.text = "BUILD!";

                // With 5.5 s left the speed is 0.01 + about 0.21 × max, and near 0 s it is about
                // 0.01 + max; dividing by 7 rather than 5.5 means the ramp does not start from the
                // floor.
                Conveyor.ConveyorSpeed = 0.01f + (1 - (BuildTime/7f)) * Conveyor.ConveyorMaxSpeed;

                // The text shows only during the first 2.5 s of the countdown.
                if (BuildTime <= 3)
                {
                    BuildText.text = "";
                }

                if (BuildTime <= 0)
                {
                    // The speed snaps to its maximum and BuildTime stays at or below zero, ready
                    // for the next stop.
                    Conveyor.ConveyorSpeed = Conveyor.ConveyorMaxSpeed;
                    Conveyor.StopConveyor = false;
                }
            }
        }
    }
    //----------COROUTINES----------

    public IEnumerator ScoreTextAnim()
    {
        // The timer advances at 5× frame time, so the pulse lasts about 0.2 s; PingPong(timer*2,
        // 1) runs 0→1→0, scaling the score 1 → 1.1 → 1. The coroutine is started by this name.
        float timer = 0;
        while(timer < 1)
        {
            yield return null;

            ScoreText.rectTransform.localScale = new Vector2(1, 1) * easeInOutQuad(1f, 1.1f, Mathf.PingPong(timer * 2, 1));

            timer += Time.deltaTime * 5;
        }
    }
    public Text ScoreText, BestScoreText, NewBest;
    public ParticleSystem Confette;
    public GameObject PlayBut;
    public Text PlayButText;

    public GameObject ConveyorGO;
    public GameObject ContinueButGO;

    public GameObject MissionsBut, MissionsBut_2;
    public GameObject ShopBut;

    public Text CoinsText;

    //Level Complete
    public RectTransform LevelCompleteBanner;
    public Text LevelCompleteText, CoinsReward;
    public IEnumerator ShowLevelCompleteBanner(Color BannerColor)
    {
        float timer = 0;
        LevelCompleteBanner.GetComponent<Image>().color = BannerColor;

        // The endless scene names the stored Level minus one; level scenes name the build index
        // minus one.
        if (SceneManager.GetActiveScene().buildIndex == 14)
            LevelCompleteText.text = "Level " + (PlayerPrefs.GetInt("Level", 1) - 1).ToString() + " Completed!";
        else if (SceneManager.GetActiveScene().buildIndex != 0)
            LevelCompleteText.text = "Level " + (SceneManager.GetActiveScene().buildIndex - 1).ToString() + " Completed!";

        // The first phase lasts about 0.83 s: width grows 0→2500 and x slides -1500→0 with
        // ease-in-out.
        while (timer < 1)
        {
            yield return null;

            LevelCompleteBanner.sizeDelta = new Vector2(easeInOutQuad(0, 2500, timer), 305f);
            LevelCompleteBanner.anchoredPosition = new Vector2(easeInOutQuad(-1500, 0, timer), 152.9f);

            timer += Time.deltaTime * 1.2f;
        }

        // The second phase starts at 0.3 and advances at frame time / 2.5, about 1.75 s.
        // Ease-in-quint keeps the banner almost full at first (0.3⁵ ≈ 0.0024), then collapses it
        // and slides it toward x 1500.
        timer = 0.3f;
        while (timer < 1)
        {
            yield return null;

            LevelCompleteBanner.sizeDelta = new Vector2(easeInQuint(2500, 0, timer), 305f);
            LevelCompleteBanner.anchoredPosition = new Vector2(easeInQuint(0, 1500, timer), 152.9f);

            timer += Time.deltaTime / 2.5f;
        }

    }

    //----------BUTTONS----------
    public void VibrateBut()
    {

        // Toggles the stored flag, default on, and shows the matching sprite.
        if (PlayerPrefs.GetInt("Vibrate", 1) == 1)
        {
            PlayerPrefs.SetInt("Vibrate", 0);
            VibrateButImg.sprite = VibrateButImgs[0];
        }
        else
        {
            PlayerPrefs.SetInt("Vibrate", 1);
            VibrateButImg.sprite = VibrateButImgs[1];
        }

        
    }

    //----------function----------

    float easeInOutQuad(float value1, float value2, float t)
    {
        // Clamps t to 0..1; the first half uses 2t² and the second -1 + (4 − 2t)t, e.g. t 0.25
        // gives 0.125 and t 0.75 gives 0.875 of the way from value1 to value2.
        t = t < 0.0f ? 0.0f : t;
        t = t > 1.0f ? 1.0f : t;

        if (t < 0.5f)
        {
            return value1 + (value2 - value1) * 2.0f * t * t;
        }else
        {
            return value1 + (value2 - value1) * ((-1.0f + (4.0f - 2.0f * t) * t));
        }
    }

    float easeInQuint(float value1, float value2, float t)
    {
        // Clamped t to the fifth power: at t 0.5 only about 3% of the distance is covered.
        t = t < 0.0f ? 0.0f : t;
        t = t > 1.0f ? 1.0f : t;

        return value1 + (value2-value1) * (t * t * t * t * t);
    }

    /// <summary>
    /// Returning to state 1 makes Update reapply the playing layout, which hides the continue
    /// button; streak counters and the Tube count are cleared and the conveyor's ScoreLine
    /// coroutine restarts.
    /// </summary>
    public void ContinueGame()
    {
        GameCondition = 1;

        Conveyor.CakesCrashed = false;

        GameObject[] CakesObjs = GameObject.FindGameObjectsWithTag("Cake");

        CounterTextTimer = 0;
        CakesCounter = 0;
        GameObject.Find("Tube").GetComponent<Tube>().CakesCount = 0;

        ConveyorGO.GetComponent<Conveyor>().StartCoroutine("ScoreLine");

        // Removes each Cake-tagged object except the one named Cake_0.
        for(int i = 0; i < CakesObjs.Length; i++)
        {
            if(CakesObjs[i].name != "Cake_0")
                Destroy(CakesObjs[i]);
        }
    }
}
