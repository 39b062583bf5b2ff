using System.Linq;
using UnityEngine;

// Plays the game through the host as a player would: fresh saved values, the start, taps and holds.
public static class Player
{
    public static void Start(params (string key, int value)[] saved)
    {
        Input.touching = false;
        PlayerPrefs.FilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cake-tests-prefs.txt");
        PlayerPrefs.DeleteAll();
        foreach ((string key, int value) in saved)
            PlayerPrefs.SetInt(key, value);
        Program.Boot();
    }

    public static string Do(string command) { return Program.Command(command); }

    public static GameObject Find(string name) { return GameObject.Find(name); }

    public static string Text(string name) { return Find(name).GetComponent<UnityEngine.UI.Text>().text; }

    static Cake NextEmptyCake()
    {
        return Engine.Objects.Select(go => go.GetComponent<Cake>()).Where(c => c != null && World.Stack(c).Length == 0 && c.transform.position.x < -0.6f)
            .OrderByDescending(c => c.transform.position.x).FirstOrDefault();
    }

    // One tap timed so that the cake lands on the middle of the next belt cake (task type 3).
    public static void Drop()
    {
        while (NextEmptyCake() == null || NextEmptyCake().transform.position.x < -1.2f)
            Program.Wait(1 / 60f);
        Do("hold");
        Do("release");
        Do("wait 0.5");
    }

    static int Falling()
    {
        return Engine.Objects.Count(go => go.name == "Cake" && go.GetComponent<CakeFromTube>() != null);
    }

    // Waits for an empty belt cake to come near the tube, holds until n cakes have left the tube, lifts,
    // and lets them land.
    public static void Stack(int n)
    {
        while (NextEmptyCake() == null || NextEmptyCake().transform.position.x < -1.25f - 0.4f * Conveyor.ConveyorSpeed)
            Program.Wait(1 / 60f);
        Input.touching = true;
        while (GameControl.CakesCounter + Falling() < n)
            Program.Wait(1 / 60f);
        Input.touching = false;
        while (Falling() > 0 && GameControl.GameCondition == 1)
            Program.Wait(1 / 60f);
    }
}
