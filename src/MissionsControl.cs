/*
 * Holds a level's mission settings: Start copies the Inspector-set instance fields into statics
 * that GameControl reads and resets the per-run counts. Each frame, task type 2 mirrors
 * GameControl.CakesCounter into the mission score, and once the score reaches MissionCompleteScore
 * it sets GameControl to state 2, where the result is applied. In build index 1 it shows progress
 * from the stored OpenedLevels, and ChangeLevel loads only unlocked levels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

public class MissionsControl : MonoBehaviour
{
    public int ExtraStopPerfectCounter_ = -1;

    public int TaskType_ = 0;
    public static int TaskType = 0;

    public float MissionCompleteScore_ = 0;
    public static float MissionCompleteScore = 0;
    public static int MissionScore = 0;

    public static int CakesCountForEnd = 0;

    public static int ExtraStopPerfectCounter;

    public bool CanStop_;
    public static bool CanStop;
    public float MaxCakesSpawnCount_;
    public static float MaxCakesSpawnCount;
    public static int CakesSpawnCount;

    public int TallForPerfect_;
    public static int TallForPerfect = 0;

    public Image[] CheckMarks;
    public Sprite LockIcon, CompleteIcon;
    public Text CompleteText;

    void Start()
    {
        ExtraStopPerfectCounter = ExtraStopPerfectCounter_;

        CakesCountForEnd = 0;
        TaskType = TaskType_;
        CanStop = CanStop_;
        MissionCompleteScore = MissionCompleteScore_;
        CakesSpawnCount = 0;
        MissionScore = 0;

        TallForPerfect = TallForPerfect_;
        MaxCakesSpawnCount = MaxCakesSpawnCount_;

        // With OpenedLevels 2 and five marks, marks 0 and 1 show complete, 2 is hidden as the next
        // level, 3 and 4 show locks, and the text reads "2 / 5".
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            int CompleteLevels = 0;
            for(int i = 0; i < CheckMarks.Length; i ++)
            {
                if(i < PlayerPrefs.GetInt("OpenedLevels", 0))
                {
                    CheckMarks[i].sprite = CompleteIcon;
                    CompleteLevels++;
                }else if(i > PlayerPrefs.GetInt("OpenedLevels", 0))
                {
                    CheckMarks[i].sprite = LockIcon;
                }else if (i == PlayerPrefs.GetInt("OpenedLevels", 0))
                {
                    CheckMarks[i].enabled = false;
                }

            }
            CompleteText.text = CompleteLevels.ToString() + " / " + CheckMarks.Length.ToString();
        }
        


    }


    public void Update()
    {
        if (TaskType == 2)
            MissionScore = GameControl.CakesCounter;

        

        if (MissionCompleteScore <= MissionScore)
        {
            
            GameControl.GameCondition = 2;
        }

    }

    public void ChangeLevel(int SceneNumber)
    {
        // Scene n is level n−1, playable once level n−2 is finished: with OpenedLevels 2, scenes
        // up to 4 load.
        if (SceneNumber - 2 <= PlayerPrefs.GetInt("OpenedLevels",0))
        {
            SceneManager.LoadScene(SceneNumber);
        }
    }

    public void BackBut(int SceneNumber)
    {
        SceneManager.LoadScene(SceneNumber);
    }
}
