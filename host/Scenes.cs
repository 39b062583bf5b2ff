/*
 * Builds each scene in code when the engine loads it, filling the scripts' fields directly where
 * an editor scene would hold them. Layout first clears the previous scene's buttons and world
 * state, then creates the objects. Buttons register a press action in Buttons under their name.
 * Zone and the tube and conveyor colliders register in World.Zones, so World.Step can report their
 * edges. The main game and the twelve missions share Game; a mission then takes its task, target,
 * cake count, perfect height and stop flag from a row of MissionTable and adds its task panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EZCameraShake;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The scenes of the game as the engine's editor would hold them, by build index: 0 Init, 1 the missions
// menu, 2..13 the mission levels, 14 the main game, 15 the shop.
// Art is missing here: every sprite, mesh and texture is a blank placeholder with a name.
public static class Scenes
{
    // The buttons of the scene on screen: name, its object, and what a press calls.
    public static Dictionary<string, KeyValuePair<GameObject, Action>> Buttons = new Dictionary<string, KeyValuePair<GameObject, Action>>();

    /// <summary>
    /// Engine.LoadScene calls this after it has emptied the object list, so every load builds the
    /// scene afresh.
    /// </summary>
    public static void Layout(int buildIndex)
    {
        // Without these two clears, presses and zone reports would still reach objects of the
        // scene that was just destroyed.
        Buttons.Clear();
        World.Reset();
        // Every index other than 0, 1 and 15 goes to Game, the main game 14 as well as the
        // missions 2 to 13.
        if (buildIndex == 0)
            new GameObject("Init").AddComponent<Init>();
        else if (buildIndex == 1)
            MissionsMenu();
        else if (buildIndex == 15)
            Shop();
        else
            Game(buildIndex);
    }

    /// <summary>
    /// Numbering starts at 1, so Sprites("Powder", 12) gives Powder1 to Powder12.
    /// </summary>
    static Sprite[] Sprites(string name, int count)
    {
        return Enumerable.Range(1, count).Select(i => new Sprite(name + i)).ToArray();
    }

    static RectTransform Rect(string name, Transform parent, float x, float y, float width, float height, params Type[] parts)
    {
        // RectTransform is added to the requested components because the cast two lines down
        // expects the transform to be one.
        GameObject go = new GameObject(name, parts.Concat(new[] { typeof(RectTransform) }).ToArray());
        go.transform.SetParent(parent);
        RectTransform rect = (RectTransform)go.transform;
        // Positions are relative to the parent, so children of a button or circle sit at an offset
        // from it.
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    static Text Label(string name, Transform parent, float x, float y, string text = "")
    {
        // Every label is 600 by 100 units.
        Text label = Rect(name, parent, x, y, 600, 100, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, float x, float y, float width, float height, Sprite sprite)
    {
        Image image = Rect(name, parent, x, y, width, height, typeof(Image)).GetComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    // A press sends the method to the target, or to the button's own object when there is none.
    static GameObject Button(string name, Transform parent, float x, float y, GameObject target, string method, object value = null)
    {
        // Every button is a 200 by 100 picture whose sprite is named after the button.
        GameObject button = Picture(name, parent, x, y, 200, 100, new Sprite(name + "Button")).gameObject;
        // A later button with the same name replaces the earlier entry. The lambda keeps target
        // and value, so the message reaches whatever component the object holds at press time.
        Buttons[name] = new KeyValuePair<GameObject, Action>(button, () => (target ?? button).SendMessage(method, value));
        return button;
    }

    static Transform Canvas()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(GraphicRaycaster));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return canvas.transform;
    }

    /// <summary>
    /// Only x matters to World.Step. OutOfScreen at x 2.5 with centre 50 and width 100 spans x from
    /// 2.5 to 102.5, and Finish spans 4 to 104.
    /// </summary>
    static BoxCollider Zone(string name, float x, float centerX, float width)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, 0);
        BoxCollider zone = go.AddComponent<BoxCollider>();
        zone.center = new Vector3(centerX, 0, 0);
        zone.size = new Vector3(width, 10, 1);
        // A collider that is not in World.Zones never gets enter or exit reports.
        World.Zones.Add(zone);
        return zone;
    }

    // The renderer, mesh and the Powder, Cap and Additional children that both kinds of cake have.
    static GameObject CakeBody(string name)
    {
        // The tag is set on the root only; the children below are not tagged.
        GameObject cake = new GameObject(name, typeof(Renderer), typeof(MeshFilter), typeof(Rigidbody), typeof(Collider));
        cake.tag = "Cake";
        // World.Stack keeps only children that hold a CakeFromTube, so Powder, Cap and Additional
        // are never counted as stacked cakes.
        new GameObject("Powder", typeof(SpriteRenderer)).transform.SetParent(cake.transform);
        foreach (string part in new[] { "Cap", "Additional" })
            new GameObject(part, typeof(Renderer), typeof(MeshFilter)).transform.SetParent(cake.transform);
        return cake;
    }

    static GameObject BeltCakePrefab()
    {
        // The floating coin text is a separate object with its label at its centre; it is never
        // made a child of the cake.
        GameObject floating = new GameObject("AddCoinText");
        Label("Text", floating.transform, 0, 0);
        GameObject cake = CakeBody("Cake");
        // The trigger that grows with the stack; its z runs up once the cake is turned.
        cake.AddComponent<BoxCollider>().size = new Vector3(1, 1, World.CakeHeight);
        Cake script = cake.AddComponent<Cake>();
        script.Powders = Sprites("Powder", 12);
        // Both templates become assets, removed from the scene's objects, so their scripts never
        // run and they stay out of every listing.
        script.AddCoinTextPrefab = Engine.MakeAsset(floating);
        return Engine.MakeAsset(cake);
    }

    static GameObject TubeCakePrefab(string name)
    {
        GameObject cake = CakeBody(name);
        // The Circle child carries the particle system and animator that the script is given
        // below.
        GameObject circle = new GameObject("Circle", typeof(ParticleSystem), typeof(Animator));
        circle.transform.SetParent(cake.transform);
        CakeFromTube script = cake.AddComponent<CakeFromTube>();
        script.Powders = Sprites("Powder", 12);
        script.PS = circle.GetComponent<ParticleSystem>();
        script.Anim = circle.GetComponent<Animator>();
        // Only the fever prefab gets the FeverGlow sprite child.
        if (name == "FeverCake")
        {
            GameObject glow = new GameObject("FeverGlow", typeof(SpriteRenderer));
            glow.GetComponent<SpriteRenderer>().sprite = new Sprite("FeverGlow");
            glow.transform.SetParent(cake.transform);
        }
        return Engine.MakeAsset(cake);
    }

    static void Game(int buildIndex)
    {
        GameObject cameraGO = new GameObject("Main Camera", typeof(Camera), typeof(GameControl), typeof(CameraShaker));
        cameraGO.tag = "MainCamera";
        cameraGO.transform.position = new Vector3(0, 3, -10);
        Camera camera = cameraGO.GetComponent<Camera>();
        GameControl control = cameraGO.GetComponent<GameControl>();
        // The MissionsControl object is made before its component so that buttons can target it;
        // the component is added further down and is in place before any press.
        GameObject missionsGO = new GameObject("MissionsControl");
        Transform canvas = Canvas();

        control.ScoreText = Label("Score", canvas, 0, 700);
        control.BestScoreText = Label("BestScore", canvas, 0, 620);
        control.NewBest = Label("NewBest", canvas, 0, 560);
        control.CoinsText = Label("Coins", canvas, 400, 880);
        control.CounterText = Label("Counter", canvas, -300, 300);
        control.PrevCounterText = Label("PrevCounter", canvas, -300, 420);
        control.PerfectText = Label("Perfect", canvas, 0, 450);
        control.BuildText = Label("Build", canvas, 0, 350);
        // Play sends PlayButFunc to the camera object, which holds GameControl.
        control.PlayBut = Button("Play", canvas, 0, -400, cameraGO, "PlayButFunc");
        control.PlayButText = Label("PlayText", control.PlayBut.transform, 0, 0);
        // The value 1 matches the build index of the missions menu.
        control.MissionsBut = Button("Missions", canvas, -300, -700, missionsGO, "BackBut", 1);
        // The banner starts at x -1500 with zero width, far to the left of the screen.
        control.LevelCompleteBanner = Picture("LevelBanner", canvas, -1500, 152.9f, 0, 305, new Sprite("Banner")).rectTransform;
        control.LevelCompleteText = Label("LevelComplete", control.LevelCompleteBanner, 0, 0);

        // World.Step finds the belt by the path /Conveyor_group/Conveyor, so renaming either
        // object or reparenting the belt stops all belt movement.
        GameObject group = new GameObject("Conveyor_group");
        GameObject conveyorGO = new GameObject("Conveyor");
        conveyorGO.transform.SetParent(group.transform);
        control.ConveyorGO = conveyorGO;
        Conveyor conveyor = conveyorGO.AddComponent<Conveyor>();
        // The spawn trigger: one unit wide around the spawn point, left of the screen.
        World.Zones.Add(conveyorGO.AddComponent<BoxCollider>());
        conveyor.SpawnPosition = new Vector3(-4, 0, 0);
        // The conveyor object sits at the origin, so with the one-unit width the spawn zone spans
        // x from -4.5 to -3.5.
        conveyorGO.GetComponent<BoxCollider>().center = conveyor.SpawnPosition;
        conveyor.CakePrefab = BeltCakePrefab();
        conveyor.Cam = camera;
        conveyor.LevelColors = new Color[] { new Color(1, 0.4f, 0.4f), new Color(1, 0.7f, 0.2f), new Color(0.4f, 0.8f, 0.3f), new Color(0.3f, 0.6f, 1), new Color(0.7f, 0.4f, 1) };
        // Both progress bars start with zero width.
        conveyor.CompleteSlider = Picture("LevelBar", canvas, -115, 800, 0, 11, new Sprite("Bar"));
        conveyor.WhiteCompleteSlider = Picture("WhiteLevelBar", canvas, -115, 800, 0, 11, new Sprite("Bar"));
        conveyor.CurLevelCircle = Picture("CurLevelCircle", canvas, -170, 800, 60, 60, new Sprite("Circle"));
        conveyor.NextLevelCircle = Picture("NextLevelCircle", canvas, 170, 800, 60, 60, new Sprite("Circle"));
        conveyor.CurLevelText = Label("CurLevel", conveyor.CurLevelCircle.transform, 0, 0);
        conveyor.NextLevelText = Label("NextLevel", conveyor.NextLevelCircle.transform, 0, 0);
        // The background objects are scene objects, not assets.
        conveyor.BackGroundAdds = Enumerable.Range(1, 5).Select(i => new GameObject("Background" + i)).ToArray();

        // The tube's BoxCollider is also a zone, so cakes that pass under its x are reported as
        // entering and leaving it.
        GameObject tubeGO = new GameObject("Tube", typeof(Rigidbody), typeof(BoxCollider), typeof(Tube));
        tubeGO.tag = "Tube";
        tubeGO.transform.position = new Vector3(-0.8f, 1.8f, 0);
        World.Zones.Add(tubeGO.GetComponent<BoxCollider>());
        new GameObject("TubeModel", typeof(Renderer)).transform.SetParent(tubeGO.transform);
        Tube tube = tubeGO.GetComponent<Tube>();
        tube.RB = tubeGO.GetComponent<Rigidbody>();
        tube.cam = camera;
        // Eight tube textures, Tube1 to Tube8.
        tube.TubesTextures = Enumerable.Range(1, 8).Select(i => new Texture("Tube" + i)).ToArray();
        tube.CakePrefab = TubeCakePrefab("CakeFromTube");
        tube.FeverCakePrefab = TubeCakePrefab("FeverCake");

        ShopManager shop = new GameObject("ShopManager").AddComponent<ShopManager>();
        // A single cake type with start and end colours for the body and for the extra part.
        shop.CakesTypes = new[] { new CakeType { StartColor = new Color(1, 0.85f, 0.6f), EndColor = new Color(0.55f, 0.3f, 0.15f), AddStartColor = new Color(1, 1, 1), AddEndColor = new Color(1, 0.6f, 0.8f) } };
        // Seven mesh sets, each with the same powder scale and offset.
        shop.CakeMeshes_ = Enumerable.Range(1, 7).Select(i => new CakeMeshesClass { CakeFromTube = new Mesh("TubeCake" + i), Cake = new Mesh("Cake" + i), Cap = new Mesh("Cap" + i), Additional = new Mesh("Additional" + i), PowderScale = 1, YPowderOffset = 0.1f }).ToArray();
        shop.CapColors_ = new[] { new Color(1, 0, 0), new Color(1, 0.5f, 0), new Color(1, 1, 0), new Color(0, 0.8f, 0), new Color(0, 0.5f, 1), new Color(0.6f, 0, 1) };

        MissionsControl missions = missionsGO.AddComponent<MissionsControl>();
        Zone("OutOfScreen", 2.5f, 50, 100);
        Zone("Finish", 4, 50, 100).tag = "Finish";

        // Any index other than 14 that reaches here is a mission.
        if (buildIndex != 14)
        {
            // Build index 2 becomes level 1, which reads row 0 of MissionTable.
            Mission(buildIndex - 1, missions, control, canvas);
            return;
        }

        // The main game: a task that a round never reaches, and a perfect height of 4.
        missions.TaskType_ = 0;
        // Neither limit can be reached in practice, so the main game has no score target and no
        // cake limit.
        missions.MissionCompleteScore_ = float.MaxValue;
        missions.MaxCakesSpawnCount_ = float.MaxValue;
        missions.TallForPerfect_ = 4;
        missions.CanStop_ = true;
        // The shop button exists only in the main game; 15 is the shop's build index.
        control.ShopBut = Button("Shop", canvas, 300, -700, missionsGO, "BackBut", 15);
        control.VibrateButImg = Button("Vibrate", canvas, 400, 700, cameraGO, "VibrateBut").GetComponent<Image>();
        control.VibrateButImgs = new[] { new Sprite("VibrateOff"), new Sprite("VibrateOn") };
        // The Continue button starts inactive, so it is neither listed nor tappable until it is
        // shown.
        GameObject continueGO = Button("Continue", canvas, 0, -150, cameraGO, "ContinueGame");
        control.ContinueButGO = continueGO;
        continueGO.AddComponent<ContinueBut>().Slider = Picture("ContinueSlider", continueGO.transform, 0, 0, 238, 20, new Sprite("Slider")).rectTransform;
        continueGO.SetActive(false);

        GameObject clouds = new GameObject("Clouds", typeof(Clouds));
        clouds.transform.position = new Vector3(0, 6, 5);
        // Fifteen clouds at x -28, -24 and so on to 28, with heights cycling 0, 1, 2 around the
        // parent at y 6 and z 5.
        for (int i = 0; i < 15; i++)
        {
            GameObject cloud = new GameObject("Cloud" + (i + 1));
            cloud.transform.SetParent(clouds.transform);
            cloud.transform.localPosition = new Vector3(-28 + 4 * i, i % 3, 0);
        }
        new GameObject("FPS", typeof(FPS));

        // With no target, TutorialTap goes to the button's own object, where the Tutorial
        // component is added just below; its size is then widened to the full screen.
        GameObject tutorialGO = Button("Tutorial", canvas, 0, 0, null, "TutorialTap");
        ((RectTransform)tutorialGO.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        Tutorial tutorial = tutorialGO.AddComponent<Tutorial>();
        // The tutorial swaps the sprite of the button's own full-screen image.
        tutorial.TutorialImg = tutorialGO.GetComponent<Image>();
        tutorial.Tutorial_1 = new Sprite("Tutorial_1");
        tutorial.Tutorial_2 = new Sprite("Tutorial_2");
    }

    // The mission levels 1..12: task type (0 points, 1 perfects, 2 stack height, 3 one cake per tap landed
    // on the middle of a belt cake), target, cakes on the belt, perfect height, whether the belt may stop.
    static readonly int[,] MissionTable =
    {
        { 0, 100, 5, 4, 0 }, { 1, 2, 5, 3, 0 }, { 2, 6, 5, 4, 0 }, { 3, 2, 5, 4, 0 },
        { 0, 250, 6, 4, 1 }, { 1, 3, 6, 4, 1 }, { 2, 8, 6, 4, 0 }, { 3, 3, 6, 4, 0 },
        { 0, 400, 7, 5, 1 }, { 1, 4, 7, 4, 1 }, { 2, 10, 7, 4, 0 }, { 3, 4, 8, 4, 0 }
    };

    /// <summary>
    /// {0} is the target and {1} the perfect height; only the perfects text uses both.
    /// </summary>
    static readonly string[] TaskTexts = { "Score {0} points", "Make {0} perfect stacks of {1}", "Stack {0} cakes on one cake", "Drop {0} cakes right on the middle" };

    static void Mission(int level, MissionsControl missions, GameControl control, Transform canvas)
    {
        // Columns in order: task type, target, belt cakes, perfect height, and 1 when the belt may
        // stop. Level 5 (build index 6), for example, needs 250 points with 6 cakes, a perfect
        // height of 4, and a belt that may stop.
        missions.TaskType_ = MissionTable[level - 1, 0];
        missions.MissionCompleteScore_ = MissionTable[level - 1, 1];
        missions.MaxCakesSpawnCount_ = MissionTable[level - 1, 2];
        missions.TallForPerfect_ = MissionTable[level - 1, 3];
        missions.CanStop_ = MissionTable[level - 1, 4] == 1;
        control.Task = Picture("Task", canvas, 0, 200, 800, 300, new Sprite("TaskPanel")).gameObject;
        // Level 2, for example, reads "Make 2 perfect stacks of 3".
        Label("TaskText", control.Task.transform, 0, 0, string.Format(TaskTexts[missions.TaskType_], missions.MissionCompleteScore_, missions.TallForPerfect_));
        // Missions2 takes the place of Play, which the main game puts at the same position.
        control.MissionsBut_2 = Button("Missions2", canvas, 0, -400, missions.gameObject, "BackBut", 1);
        control.Confette = new GameObject("Confetti", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        control.CoinsReward = Label("CoinsReward", canvas, 0, 0);
        // The reward label exists from the start but stays hidden.
        control.CoinsReward.gameObject.SetActive(false);
    }

    static void MissionsMenu()
    {
        GameObject missionsGO = new GameObject("MissionsControl");
        Transform canvas = Canvas();
        MissionsControl missions = missionsGO.AddComponent<MissionsControl>();
        missions.LockIcon = new Sprite("LockIcon");
        missions.CompleteIcon = new Sprite("CompleteIcon");
        // One check mark for each of the twelve levels.
        missions.CheckMarks = new Image[12];
        for (int i = 0; i < 12; i++)
        {
            // Three columns at x -300, 0 and 300 and four rows from y 500 down to -250. Level5 (i
            // = 4), for example, sits at (0, 250) and passes build index 6.
            GameObject button = Button("Level" + (i + 1), canvas, -300 + 300 * (i % 3), 500 - 250 * (i / 3), missionsGO, "ChangeLevel", i + 2);
            // Check marks start with no sprite.
            missions.CheckMarks[i] = Picture("CheckMark" + (i + 1), button.transform, 60, 40, 40, 40, null);
        }
        missions.CompleteText = Label("CompleteText", canvas, 0, 800);
        // 14 is the main game's build index.
        Button("Back", canvas, 0, -700, missionsGO, "BackBut", 14);
    }

    // A list of icons, 155 units apart, that the player drags sideways; only the first item is open at first.
    static RectTransform List(string name, Transform canvas, float y, Sprite[] icons, string locked)
    {
        // Each strip sits inside a 155 by 150 view and is twice as wide as all its items: 12 cake
        // icons give 3720 units.
        RectTransform list = Picture(name, Rect(name + "View", canvas, 0, y, 155, 150), 0, 0, 155 * icons.Length * 2, 150, new Sprite("Strip")).rectTransform;
        for (int i = 0; i < icons.Length; i++)
            Picture(name + "Item" + (i + 1), list, 155 * i, 0, 140, 140, i == 0 ? icons[0] : new Sprite(locked));
        return list;
    }

    static void Shop()
    {
        Transform canvas = Canvas();
        // ShopScript sits on the canvas, which is why the canvas-targeted buttons below reach it.
        ShopScript shop = canvas.gameObject.AddComponent<ShopScript>();
        new GameObject("EventSystem", typeof(EventSystem));
        shop.CakeIcons = Sprites("CakeIcon", 12);
        shop.TubeIcons = Sprites("TubeIcon", 8);
        shop.AllCakes = List("ScrollCakes", canvas, 300, shop.CakeIcons, "LockedCake");
        shop.AllTubes = List("ScrollTubes", canvas, -200, shop.TubeIcons, "LockedTube");
        shop.Coins = Label("Coins", canvas, 400, 880);
        shop.OpenCakes = Label("OpenCakes", canvas, -300, 450);
        shop.OpenTubes = Label("OpenTubes", canvas, -300, -50);
        shop.UpgBut = Button("Upgrade", canvas, -200, -500, canvas.gameObject, "UpgradeBut");
        shop.UpgPrice = Label("Price", shop.UpgBut.transform, 0, -60);
        shop.FreeUpgBut = Button("FreeUpgrade", canvas, 200, -500, canvas.gameObject, "ShowAd");
        // Back in the shop sends ChangeLevel with 14, not BackBut as the other scenes do.
        Button("Back", canvas, 0, -750, canvas.gameObject, "ChangeLevel", 14);
    }
}
