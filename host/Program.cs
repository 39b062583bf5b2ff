using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host: plays the engine's part for this game. It lays out the scenes, steps the world, and turns
// typed commands into the player's touches and button presses, printing the screen after each.
public static class Program
{
    public static void Main(string[] args)
    {
        // Both the default for new threads and the current thread use the invariant culture, so
        // numbers print and parse with a dot whatever the machine's locale is.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Boot();
        Console.WriteLine(Screen());
        string line;
        // The loop ends when ReadLine gives null at the end of input.
        while ((line = Console.ReadLine()) != null)
        {
            // The command is echoed so that each result in the transcript follows the line that
            // caused it.
            Console.WriteLine("> " + line);
            Console.WriteLine(Command(line));
        }
    }

    // Lays out scene 0, whose Init opens the main game, and runs until that game is on screen.
    public static void Boot()
    {
        // Both hooks must be set before LoadScene, because LoadScene calls SceneManager.Layout at
        // once and Frame calls WorldStep only when it is set.
        SceneManager.Layout = Scenes.Layout;
        Engine.WorldStep = World.Step;
        Engine.LoadScene(0);
        // 0.05 s rounds to 3 frames.
        Wait(0.05f);
    }

    public static void Wait(float seconds)
    {
        // The count is seconds times 60, rounded: 2/60 gives 2 frames, 0.05 gives 3, 1 gives 60,
        // and anything under 1/120 or negative gives none.
        for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
            Engine.Frame();
    }

    public static string Command(string line)
    {
        // Repeated spaces give no empty words, so "tap  Play" still finds Play.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        switch (words[0])
        {
            case "tap":
                KeyValuePair<GameObject, Action> button;
                // A press is refused when the name is missing, unknown in the current scene, or
                // its object is inactive, such as the Continue button while it is hidden.
                if (words.Length < 2 || !Scenes.Buttons.TryGetValue(words[1], out button) || !button.Key.activeInHierarchy)
                    return "no button " + (words.Length < 2 ? "" : words[1]) + " on screen";
                // The press action is called directly, with no touch position involved, and then
                // two frames run so its effects show.
                button.Value();
                Wait(2 / 60f);
                break;
            case "hold":
            case "release":
                // Only the touch flag changes; the pointer stays where the last drag left it.
                Input.touching = words[0] == "hold";
                Wait(1 / 60f);
                break;
            case "wait":
                // With no argument the wait is one second, which is 60 frames.
                Wait(words.Length < 2 ? 1 : float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "drag":
                // With fewer than three words no lookup is made, so the target stays null and the
                // not-on-screen message is returned.
                GameObject target = words.Length < 3 ? null : GameObject.Find(words[1]);
                if (target == null)
                    return "no " + (words.Length < 2 ? "object" : words[1]) + " on screen";
                Drag(target, float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "show":
                return Show();
            default:
                return "commands: tap NAME, hold, release, wait SECONDS, drag NAME DX, show";
        }
        // Every command that acts ends by printing the screen after its frames have run.
        return Screen();
    }

    // Presses on the object, slides dx units sideways over ten frames and lifts.
    static void Drag(GameObject target, float dx)
    {
        // The press starts at the object's own screen position and is held for one frame before it
        // moves.
        Input.mousePosition = GraphicRaycaster.ScreenPosition(target.transform);
        Input.touching = true;
        Wait(1 / 60f);
        for (int i = 0; i < 10; i++)
        {
            // Each step adds a tenth, so "drag X 300" moves 30 units a frame and ends 300 right of
            // the start; a negative dx drags left.
            Input.mousePosition.x += dx / 10;
            Wait(1 / 60f);
        }
        Input.touching = false;
        Wait(2 / 60f);
    }

    // A UI element is on screen when its place is inside the screen's width; world texts always are.
    static bool Visible(Behaviour part)
    {
        // The x position is taken from the screen's centre, so half the width either way counts as
        // visible.
        return part.enabled && Math.Abs(GraphicRaycaster.ScreenPosition(part.transform).x) <= UnityEngine.Screen.width / 2;
    }

    public static IEnumerable<Text> Texts()
    {
        // Objects yields only active objects, and empty texts are left out.
        return Engine.Objects.Select(go => go.GetComponent<Text>()).Where(t => t != null && t.text != "" && Visible(t));
    }

    public static string Screen()
    {
        StringBuilder screen = new StringBuilder("scene " + SceneManager.GetActiveScene().buildIndex + "\n");
        // Newlines are escaped so each text stays on one line, and the OnGUI labels of the last
        // frame follow the scene's texts.
        screen.Append("texts: " + string.Join(" | ", Texts().Select(t => t.name + " \"" + t.text.Replace("\n", "\\n") + "\"").Concat(GUI.labels)) + "\n");
        // Only buttons whose object is active in the hierarchy are listed, by their key in
        // Buttons.
        screen.Append("buttons: " + string.Join(" ", Scenes.Buttons.Where(b => b.Value.Key.activeInHierarchy).Select(b => b.Key)));
        // The belt line appears only when belt cakes exist, for example "x=-1.20 h=2" for a cake
        // carrying two tube cakes.
        Cake[] belt = Engine.Objects.Select(go => go.GetComponent<Cake>()).Where(c => c != null).ToArray();
        if (belt.Length > 0)
            screen.Append("\nbelt: " + string.Join(" | ", belt.Select(c => string.Format(CultureInfo.InvariantCulture, "x={0:0.00} h={1}", c.transform.position.x, World.Stack(c).Length))));
        return screen.ToString();
    }

    // Every visible element: texts, sprites, colours, list positions, textures, meshes and powder.
    public static string Show()
    {
        StringBuilder all = new StringBuilder("scene " + SceneManager.GetActiveScene().buildIndex + "\n");
        foreach (GameObject go in Engine.Objects)
        {
            List<string> parts = new List<string>();
            foreach (Component part in go.GetComponents<Component>())
            {
                // The else-if chain gives each component at most one entry; only Text and Image
                // are tested for visibility, while renderers, meshes and cameras are always
                // listed.
                if (part is Text && ((Text)part).text != "" && Visible((Text)part))
                    parts.Add("text \"" + ((Text)part).text.Replace("\n", "\\n") + "\" " + ((Text)part).color);
                else if (part is Image && Visible((Image)part))
                    parts.Add("sprite " + ((Image)part).sprite + " " + ((Image)part).color + " at " + GraphicRaycaster.ScreenPosition(part.transform) + " size " + ((Image)part).rectTransform.sizeDelta);
                else if (part is SpriteRenderer)
                    parts.Add("sprite " + ((SpriteRenderer)part).sprite);
                else if (part is Renderer)
                    parts.Add((((Renderer)part).material.mainTexture == null ? "" : "texture " + ((Renderer)part).material.mainTexture + " ") + string.Join(" ", ((Renderer)part).colors.Select(c => c.Key + "=" + c.Value)));
                else if (part is MeshFilter)
                    parts.Add("mesh " + ((MeshFilter)part).mesh);
                else if (part is Camera)
                    parts.Add("background " + ((Camera)part).backgroundColor + " fov " + ((Camera)part).fieldOfView.ToString("0.0") + " at " + part.transform.position);
            }
            // Objects with nothing to show are left out of the listing.
            if (parts.Count > 0)
                all.Append(go.name + ": " + string.Join("; ", parts) + "\n");
        }
        // The OnGUI labels come last, one per line.
        return all.Append(string.Join("\n", GUI.labels)).ToString();
    }
}
