/*
 * Runs the conveyor. Start resets the static crash and stop flags, and the first cake spawns when
 * play begins. Every body touching the belt is pushed right, and the camera is tinted as speed
 * drops. Level progress uses two bars: score gains show at once on the white bar in scene 14.
 * ScoreLine eases the solid bar up to the white bar and commits those points; a full bar saves the
 * next level, recolours the UI and swaps backgrounds. RemoveWhite takes back uncommitted points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Conveyor : MonoBehaviour {
    public static bool StopConveyor;
    public static bool CakesCrashed;
    public GameObject CakePrefab;
    public Vector3 SpawnPosition;
    bool StartSpawn = true;
    public static float ConveyorSpeed;
    public static float ConveyorMaxSpeed = 1f;
    public Camera Cam;
    public GameObject Floor;
    public Color[] LevelColors;
    public Image CompleteSlider;
    public Image WhiteCompleteSlider;
    float prevScore;
    float levelScore;
    // The part of levelScore that ScoreLine has already moved onto the solid bar.
    float committedScore;
    public Image CurLevelCircle;
    public Image NextLevelCircle;
    public Text CurLevelText;
    public Text NextLevelText;
    int curLevelMaxPoints;
    bool CakeInTrigger;
    public GameObject[] BackGroundAdds=new GameObject[5];

    void Start () {
        CakesCrashed = false;
        StopConveyor = false;
        ConveyorSpeed = ConveyorMaxSpeed;
        CurLevelText.text = PlayerPrefs.GetInt("Level", 1)+"";
        NextLevelText.text= (PlayerPrefs.GetInt("Level", 1)+1).ToString();
        // Colours cycle by level: with five colours, level 7 uses index 1 for the current level
        // and index 2 for the next.
        CompleteSlider.color = LevelColors[(PlayerPrefs.GetInt("Level", 1)-1) % LevelColors.Length];
        CurLevelCircle.color= LevelColors[(PlayerPrefs.GetInt("Level", 1) - 1) % LevelColors.Length];
        NextLevelCircle.color = LevelColors[PlayerPrefs.GetInt("Level", 1)% LevelColors.Length];
        prevScore = GameControl.Score;
        // Filling the bar needs 500 points plus 100 for each level above 1, so level 3 needs 700.
        curLevelMaxPoints =500+ 100*(PlayerPrefs.GetInt("Level", 1)-1);

        // The main scene shows background (Level-1)%5, and other scenes choose by build index
        // minus 2; both need at least five BackGroundAdds entries.
        if(SceneManager.GetActiveScene().buildIndex == 14)//if its main game
        {
            for (int i = 0; i < 5; i++)
                if (i == (PlayerPrefs.GetInt("Level", 1) - 1) % 5)
                    BackGroundAdds[i].SetActive(true);
                else
                    BackGroundAdds[i].SetActive(false);
        }
        else
        {
            for (int i = 0; i < 5; i++)
                if (i == (SceneManager.GetActiveScene().buildIndex - 2) % 5)
                    BackGroundAdds[i].SetActive(true);
                else
                    BackGroundAdds[i].SetActive(false);
        }
    }

	void Update () {
        if (GameControl.GameCondition == 1)
        {
            // Only the first cake spawns here, on the first frame of play; later spawns come
            // through CallSpawn.
            if (StartSpawn)
            { CallSpawn();
                StartSpawn = false;
            }

            if (SceneManager.GetActiveScene().buildIndex == 14 && prevScore != GameControl.Score)
                if (levelScore <= curLevelMaxPoints)
                {
                    // The white bar width is levelScore/max × 230, so 350 of 700 points gives 115.
                    levelScore += GameControl.Score - prevScore;
                    WhiteCompleteSlider.rectTransform.sizeDelta = new Vector2(levelScore / curLevelMaxPoints * 230f, 11f);
                    prevScore = GameControl.Score;
                }

            // Below speed 0.1 the tint runs from white toward the cyan colour as speed rises from
            // 0.01; above that it moves from cyan back to white, halfway at speed 0.5 of 1.
            if (ConveyorSpeed != ConveyorMaxSpeed)
            {
                Color FCol = new Color(37f / 255f, 232f / 255f, 253f / 255f, 1);
                Color Col;
                if (ConveyorSpeed < 0.1f)
                    Col = Color.Lerp(Color.white, FCol, (ConveyorSpeed - 0.01f) * 10f);
                else
                    Col = Color.Lerp(FCol, Color.white, ConveyorSpeed / ConveyorMaxSpeed);
                Cam.backgroundColor = Col;
            }
        }
    }
    public void CallSpawn()
    {
        // No cake spawns while one named "Cake_0" is inside this trigger or once the mission's
        // spawn limit is reached.
        if (MissionsControl.CakesSpawnCount < MissionsControl.MaxCakesSpawnCount && !CakeInTrigger)
        {
            SpawnCake();
            MissionsControl.CakesSpawnCount++;
        }
    }

    void SpawnCake()
    {
        GameObject CakeGO=Instantiate(CakePrefab, SpawnPosition, CakePrefab.transform.rotation);
        CakeGO.name = "Cake_0";
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.name == "Cake_0")
            CakeInTrigger = true;
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.name == "Cake_0")
            CakeInTrigger = false;
    }
  
    void OnCollisionStay(Collision coll)
    {
        // Each physics step, every touching body moves right at the belt speed plus up to 0.15
        // more as the level fills; a half-full bar adds 0.075.
        coll.rigidbody.velocity = (Vector3.right) * (ConveyorSpeed+(levelScore/ curLevelMaxPoints)*0.15f);
    }

    public IEnumerator ScoreLine()
    {
        if (GameControl.GameCondition == 1 && !CakesCrashed)
        {
            prevScore = GameControl.Score;
            // The progress shown so far becomes committed here, so RemoveWhite only takes back
            // points gained after this moment.
            committedScore = levelScore;
            float t = 0;
            float StartX= CompleteSlider.rectTransform.sizeDelta.x;
            float EndX = WhiteCompleteSlider.rectTransform.sizeDelta.x;
            while (t<1)
            {
                // Advancing t by three times the frame time makes the animation take about a third
                // of a second.
                t += Time.deltaTime * 3;
                CompleteSlider.rectTransform.sizeDelta =new Vector2( easeOutQuart(StartX, EndX, t),11);
                yield return null;
            }

            if (levelScore > curLevelMaxPoints)
                CompleteSlider.rectTransform.sizeDelta = new Vector2(0f, 11f);
            // On completion, levelScore is reset to 0, so points above the target don't carry into
            // the next level.
            if (levelScore / curLevelMaxPoints >= 1f)//level compleet
            {
                PlayerPrefs.SetInt("Score", GameControl.Score);
                PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level", 1)+1);
                int LevIndex = PlayerPrefs.GetInt("Level", 1) % LevelColors.Length;
 
                // (LevIndex + length - 1) % length equals (new Level - 1) % length, which is the
                // new current level's colour.
                CompleteSlider.color = LevelColors[(LevIndex + LevelColors.Length - 1) % LevelColors.Length];
                CurLevelCircle.color = LevelColors[(PlayerPrefs.GetInt("Level", 1) - 1) % LevelColors.Length];
                NextLevelCircle.color = LevelColors[PlayerPrefs.GetInt("Level", 1) % LevelColors.Length];

                CurLevelText.text = PlayerPrefs.GetInt("Level", 1) + "";
                NextLevelText.text = (PlayerPrefs.GetInt("Level", 1) + 1).ToString();
                levelScore = 0f;
                committedScore = 0f;
                curLevelMaxPoints = 500 + 100 * (PlayerPrefs.GetInt("Level", 1) - 1);
                WhiteCompleteSlider.rectTransform.sizeDelta = new Vector2(0f, 11f);
                CompleteSlider.rectTransform.sizeDelta = new Vector2(0f, 11f);
                Cam.GetComponent<GameControl>().StopCoroutine("ShowLevelCompleteBanner");
                // Level has already been increased, so Level - 2 indexes the colour of the level
                // just finished.
                Cam.GetComponent<GameControl>().StartCoroutine("ShowLevelCompleteBanner", LevelColors[(PlayerPrefs.GetInt("Level", 1) - 2) % LevelColors.Length]);

                StartCoroutine(ChangeBackGroundStuff());

            }
        }
    }
    public IEnumerator RemoveWhite()
    {
        float t = 0;
        float StartX = WhiteCompleteSlider.rectTransform.sizeDelta.x;
        float EndX = CompleteSlider.rectTransform.sizeDelta.x;
        // Only uncommitted points are taken back: levelScore 420 with 300 committed lowers Score
        // by 120.
        GameControl.Score-= (int)(levelScore - committedScore);
        levelScore = committedScore;
        PlayerPrefs.SetInt("Score", GameControl.Score);
        while (t < 1)
        {
            t += Time.deltaTime * 3;
            WhiteCompleteSlider.rectTransform.sizeDelta = new Vector2(easeOutQuart(StartX, EndX, t), 11);
            yield return null;
        }
    }
    float easeOutQuart(float value1, float value2, float t)
    {
       // Quartic ease-out: fast at first, slowing to the end; t clamped to 0..1.
       t = t < 0 ? 0 : t;
       t = t > 1 ? 1 : t;      
       // For example t = 0.5 gives 1 - 0.0625 = 0.9375, so the bar covers most of the distance
       // early.
       return value1+(value2 - value1)*(1 - (1 - t) * (1 - t) * (1 - t) * (1 - t));
    }
    public IEnumerator ChangeBackGroundStuff()
    {
        float t = 0;
        while(t < 1)
        {
            t += Time.deltaTime;
            // During the first second the finished level's background sinks from y 0 to -3. The
            // next one is then activated and rises from -3 back to 0 over the second second.
            BackGroundAdds[(PlayerPrefs.GetInt("Level", 1) - 2) % 5].transform.position=new Vector3(0,EaseInOutBack(0,-3f,t),0);
            yield return null;
        }
        BackGroundAdds[(PlayerPrefs.GetInt("Level", 1) - 2)%5].SetActive(false);
        BackGroundAdds[(PlayerPrefs.GetInt("Level", 1) - 1) % 5].SetActive(true);
        while (t >= 1 && t < 2)
        {
            t += Time.deltaTime;
            BackGroundAdds[(PlayerPrefs.GetInt("Level", 1) - 1) % 5].transform.position = new Vector3(0, EaseInOutBack(-3,0f, t-1), 0);
            yield return null;
        }

    }
    /// <summary>
    /// This back ease overshoots slightly past both ends using s = 1.70158 × 1.525. At value 0.5 it
    /// returns exactly the midpoint between start and end.
    /// </summary>
    float EaseInOutBack(float start, float end, float value)
    {
        float s = 1.70158f;
        end -= start;

        value /= 0.5f;
        if (value < 1)
        {
           s *= 1.525f;
           return end * 0.5f * (value * value * (((s) + 1) * value - s)) + start;
        }
           value -= 2;
           s *= 1.525f;
           return end * 0.5f * ((value) * value * (((s) + 1) * value + s) + 2) + start;
       
    }
}
