// The host's part: the build settings and what each scene file would hold, built in code.
// Blank sprites and animator controllers stand for the art.
using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the objects each scene holds and registers the menu and one level per map with
/// the host.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Names of the embedded map resources; a map's position sets its level's build index, so the
    /// first map is scene 1.
    /// </summary>
    public static readonly string[] Maps = { "level1.map", "level2.map" };

    /// <summary>Scene 0 is the menu, then a level for each map.</summary>
    public static void AddAll()
    {
        Host.AddScene("Menu", () => BuildMenu(Maps.Length));
        for (int i = 0; i < Maps.Length; i++)
        {
            // A name with no embedded resource gives a null stream, and the StreamReader
            // constructor throws on null. Each map is read once here; the closure keeps its rows,
            // so every reload of that level rebuilds from the same text.
            using var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(Maps[i]));
            string[] rows = reader.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries);
            Host.AddScene("Level" + (i + 1), () => BuildLevel(rows));
        }
    }

    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// With a parent the new object is moved onto the parent's origin; without one it keeps its
    /// default position.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (parent != null)
        {
            g.transform.SetParent(parent);
            g.transform.localPosition = Vector3.zero;
        }
        return g;
    }

    static GameObject Ui(string name, Transform parent, params Type[] components) => Make(name, parent, components.Append(typeof(RectTransform)).ToArray());

    static GameObject SpriteChild(string name, Transform parent)
    {
        GameObject g = Make(name, parent, typeof(SpriteRenderer));
        g.GetComponent<SpriteRenderer>().sharedMaterial = new Material { shader = Shader.Find("Sprites/Default") };
        return g;
    }

    static Animator Animated(GameObject g)
    {
        Animator a = g.AddComponent<Animator>();
        a.runtimeAnimatorController = new RuntimeAnimatorController { name = g.name };
        return a;
    }

    static AnimationCurve FadeCurve() => new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    static void BuildMenu(int levels)
    {
        // The MainCamera tag is what lets Camera.main find it, which Commands.Press relies on.
        Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        var menu = Ui("Menu", null, typeof(Menu_Controller)).GetComponent<Menu_Controller>();
        menu.levelList = new GameObject[levels];
        for (int i = 0; i < levels; i++)
        {
            // One button per level, named Level1Button onward, each starting with the open window
            // sprite.
            menu.levelList[i] = Ui("Level" + (i + 1) + "Button", menu.transform, typeof(Button), typeof(Image));
            menu.levelList[i].GetComponent<Image>().sprite = Art("window open");
        }
        menu.windowClosedSprite = Art("window closed");
        menu.fadeImage = Ui("Fade", null, typeof(Image)).GetComponent<Image>();
        menu.curve = FadeCurve();
    }

    /// <summary>A level from its map, one character a tile, the top row first (legend in the README).</summary>
    public static void BuildLevel(string[] rows)
    {
        // Width is the longest row; a shorter row simply has no tiles past its end.
        int height = rows.Length, width = rows.Max(r => r.Length);
        // The push demon prefab is made before the tiles because each pre-placed demon in the map
        // is a copy of it; the same prefab also goes to the build menu.
        GameObject neighbor = NeighborPrefab();
        GameObject pushDemon = DemonPrefab<PushDemon_Controller>("PushDemon", 3);

        var camera = Make("Main Camera", null, typeof(Camera), typeof(Camera_Controller));
        camera.tag = "MainCamera";
        // Frames the grid inside the playable area: left of the side panel, above the dead zone.
        float aspect = (float)Screen.width / Screen.height;
        // The size fits whichever axis needs more room: for an 8 by 6 map at aspect 2, the height
        // term (6 + 2) / 1.8 ≈ 4.44 beats the width term 10 / 3.4 ≈ 2.94.
        float size = Math.Max((height + 2) / 1.8f, (width + 2) / (1.7f * aspect));
        camera.GetComponent<Camera>().orthographicSize = size;
        // The camera sits right of and below the grid centre by fractions of the view, which
        // shifts the grid left and up on screen; with size 4.44 and aspect 2 it is at about (4.83,
        // 2.06). A z of -10 keeps it in front of tiles at 0 and demons at -0.5.
        camera.transform.position = new Vector3((width - 1) / 2f + .15f * size * aspect, (height - 1) / 2f - .1f * size, -10);

        var controller = Make("GameController", null, typeof(Game_Controller));
        controller.tag = "GameController";
        var game = controller.GetComponent<Game_Controller>();
        game.neighborPrefab = neighbor;
        // The three theme sources must exist before the first frame, since Game_Controller.Start
        // mutes them.
        game.tamamanomaeTheme = controller.AddComponent<AudioSource>();
        game.baphometTheme = controller.AddComponent<AudioSource>();
        game.maalikTheme = controller.AddComponent<AudioSource>();

        for (int y = 0; y < height; y++)
        {
            // Map rows run top first while y grows upward, so text row height - 1 - y gives cell
            // row y: in a 3-row map the first text row becomes y 2.
            for (int x = 0; x < rows[height - 1 - y].Length; x++)
            {
                Tile(rows[height - 1 - y][x], x, y, pushDemon);
            }
        }

        // Pull and push demons cost 3 and the throw demon 4.
        BuildGui(DemonPrefab<PullDemon_Controller>("PullDemon", 3), pushDemon, DemonPrefab<ThrowDemon_Controller>("ThrowDemon", 4));
        ActivePanel();
        // Commands.Show finds these two texts by exactly these names.
        Ui("ScoreText", null, typeof(Text), typeof(ScoreText_Controller));
        Ui("WaveText", null, typeof(Text), typeof(WaveText_Controller));

        var menu = Ui("Menu", null, typeof(Menu_Controller)).GetComponent<Menu_Controller>();
        menu.fadeImage = Ui("Fade", null, typeof(Image)).GetComponent<Image>();
        menu.curve = FadeCurve();
        menu.nextTurnButton = Ui("NextTurnButton", null, typeof(Button), typeof(Image));
        // These objects have no parent, so Make left them at the origin and their positions are
        // set here.
        menu.nextTurnButton.transform.localPosition = new Vector3(50, 207, 0);
        menu.autoPlayButton = Ui("AutoPlayButton", null, typeof(Button), typeof(Image));
        menu.autoPlayButton.transform.localPosition = new Vector3(-12, 230, 0);
        // Both menus start hidden; an inactive object can still be reached through Commands.Find.
        Ui("SettingMenu", null, typeof(Image)).SetActive(false);
        Ui("HelpMenu", null, typeof(Image)).SetActive(false);
    }

    static void Tile(char c, int x, int y, GameObject pushDemon)
    {
        var g = Make("Tile " + x + "," + y, null, typeof(Tile_Controller), typeof(Tile_MaterialController));
        g.tag = "Tile";
        g.transform.position = new Vector3(x, y, 0);
        SpriteChild("Indicator", g.transform);
        SpriteChild("Floor", g.transform);
        SpriteChild("Shading", g.transform);
        var tile = g.GetComponent<Tile_Controller>();
        // Each flag is set by one character only; any other character, including '.', 'R' and the
        // arrows, gives a tile with none of them.
        tile.isMainPath = c == '=';
        tile.isStart = c == 'S';
        tile.isEnd = c == 'E';
        tile.isExit = c == 'X';
        tile.isObstacle = c == 'o';
        tile.isWall = c == 'W';
        // Game_Controller.SendNeighbor stops a start once its wave count reaches wavesForThisTile,
        // so each start sends two waves.
        tile.firstWave = 2;
        tile.wavesForThisTile = 2;
        tile.flashSprite = Art("flash");
        // As the scenes have it: one empty slot, so a tile with a neighbor on it counts more than one.
        tile.currentNeighbors = new List<Neighbor_Controller> { null };
        if (tile.isExit)
        {
            // Only exits get a trapdoor child, and it is given an animator.
            tile.exitType = Game_Controller.ExitType.TRAPDOOR;
            tile.animatedExit = SpriteChild("Trapdoor", g.transform);
            Animated(tile.animatedExit);
        }
        // The arrows '<', '>', '^' and 'v' give 0 to 3 and become the demon's starting direction;
        // any other character gives -1 and places no demon.
        int facing = "<>^v".IndexOf(c);
        if (facing >= 0)
        {
            // The copy is placed at z -0.5, in front of the tile at z 0.
            var demon = Object.Instantiate(pushDemon, new Vector3(x, y, -.5f), Quaternion.identity).GetComponent<Demon_Controller>();
            demon.directionIfPrePlaced = (BuildGUI_Editor.RotateDirection)facing;
        }
        if (c == 'R')
        {
            // A reverse demon is built directly rather than copied from a prefab, and is told
            // which tile it stands on.
            var reverse = Make("ReverseDemon", null, typeof(ReverseDemon_Controller), typeof(SpriteRenderer));
            reverse.transform.position = new Vector3(x, y, -.5f);
            SpriteChild("Arrow", reverse.transform);
            reverse.GetComponent<ReverseDemon_Controller>().tile = tile;
        }
    }

    static GameObject NeighborPrefab()
    {
        // As a prefab it stays out of the scene, so it gets no messages until Game_Controller
        // copies it into a neighbor.
        GameObject prefab = Host.Prefab("Neighbor", typeof(Neighbor_Controller));
        prefab.tag = "Neighbor";
        SpriteChild("Sprite", prefab.transform);
        var neighbor = prefab.GetComponent<Neighbor_Controller>();
        neighbor.destinationSprite = Art("destination");
        // Four particle systems, Particle0 to Particle3, back Neighbor_Controller.PlayParticle,
        // which indexes this array; a pull plays index 1.
        neighbor.particles = Enumerable.Range(0, 4)
            .Select(i => Make("Particle" + i, prefab.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>()).ToArray();
        return prefab;
    }

    /// <summary>Children 0 rotation indicator, 1 reload bar, 2 animated sprite.</summary>
    static GameObject DemonPrefab<T>(string name, int cost) where T : Demon_Controller
    {
        GameObject prefab = Host.Prefab(name, typeof(T), typeof(AudioSource));
        SpriteChild("RotationIndicator", prefab.transform);
        SpriteChild("ReloadBar", prefab.transform);
        Animated(SpriteChild("Sprite", prefab.transform));
        var demon = prefab.GetComponent<T>();
        demon.cost = cost;
        // A demon sells for one less than its cost: one costing 3 gives back 2, one costing 4
        // gives back 3.
        demon.sellValue = cost - 1;
        demon.activationSprite = Art("activation");
        demon.areaSprite = Art("area");
        demon.targetSprite = Art("target");
        return prefab;
    }

    /// <summary>
    /// Builds a panel holding the named buttons and deactivates it, so every panel starts hidden.
    /// </summary>
    static GameObject Buttons(string name, Transform parent, params string[] buttons)
    {
        GameObject gui = Ui(name, parent);
        foreach (string button in buttons)
        {
            Ui(button, gui.transform, typeof(Button), typeof(Image));
        }
        gui.SetActive(false);
        return gui;
    }

    static void BuildGui(GameObject pullDemon, GameObject pushDemon, GameObject throwDemon)
    {
        var gui = Ui("TurretGUI", null, typeof(BuildManagement_Controller));
        gui.tag = "TurretGUI";
        Ui("Background", gui.transform, typeof(Image));
        // Only BuildGUI and FirstRotateGUI get tags; the other panels stay untagged.
        Buttons("BuildGUI", gui.transform, "PullButton", "PushButton", "ThrowButton", "CloseButton").tag = "BuildGUI";
        Buttons("EditGUI", gui.transform, "RotateButton", "SellButton", "UpgradeButton", "CloseButton");
        Buttons("RotateGUI", gui.transform, "Left", "Right", "Up", "Down", "CloseButton");
        GameObject firstRotate = Buttons("FirstRotateGUI", gui.transform, "Left", "Right", "Up", "Down", "CloseButton");
        firstRotate.tag = "FirstRotateGUI";
        Ui("Preview", firstRotate.transform, typeof(Image));

        var build = gui.GetComponent<BuildManagement_Controller>();
        build.PullDemon_Prefab = pullDemon;
        build.PushDemon_Prefab = pushDemon;
        build.ThrowDemon_Prefab = throwDemon;
        build.pullSprite = Art("pull demon");
        build.pushSprite = Art("push demon");
        build.throwSprite = Art("throw demon");
        build.healthFlash = Ui("HealthFlash", null, typeof(AudioSource));
        Animated(build.healthFlash);
    }

    static void ActivePanel()
    {
        var panel = Ui("ActivePanel", null, typeof(ActivePanel_Controller)).GetComponent<ActivePanel_Controller>();
        Ui("Backlight", panel.transform, typeof(Image));
        Ui("Circle", panel.transform, typeof(Image));
        Ui("Image", panel.transform, typeof(Image), typeof(Animator));
        Ui("Text", panel.transform, typeof(Text));
        panel.currentContent = ActivePanel_Controller.PanelContent.NO_CONTENT;
        panel.pushDemonSprite = Art("push demon");
        panel.throwDemonSprite = Art("throw demon");
        panel.pullDemonSprite = Art("pull demon");
        // One circle sprite and one backlight sprite are shared by all three demon kinds.
        panel.pushDemonCircle = panel.throwDemonCircle = panel.pullDemonCircle = Art("circle");
        panel.pushDemonBacklight = panel.throwDemonBacklight = panel.pullDemonBacklight = Art("backlight");
        // Every public RuntimeAnimatorController field gets a blank controller named after the
        // field, so none stays null however many the class declares.
        foreach (FieldInfo f in typeof(ActivePanel_Controller).GetFields().Where(f => f.FieldType == typeof(RuntimeAnimatorController)))
        {
            f.SetValue(panel, new RuntimeAnimatorController { name = f.Name });
        }
        panel.pushDemonText = "Push demon: shoves neighbors straight on.";
        panel.throwDemonText = "Throw demon: hurls neighbors over obstacles.";
        panel.pullDemonText = "Pull demon: draws neighbors to its side.";
        panel.blandersText = "A neighbor on the way home.";
    }
}
