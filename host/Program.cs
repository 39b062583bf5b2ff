using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        SceneManager.Layout = i => { if (i == 0) new GameObject("Init").AddComponent<Init>(); };
        Engine.LoadScene(0);
        for (int i = 0; i < 3; i++)
            Engine.Frame();
    }
}
