// The host's part: the typed commands, turned into what Unity's input and a Button's onClick
// would deliver, and a text view of the board.
using System;
using Object = UnityEngine.Object;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Turns each typed command into the input state and messages Unity would deliver, steps the host
/// some frames so the game reacts, and prints the board as text.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Seconds per simulated frame; every frame stepped here uses it, and Hold turns the game's
    /// hold time into a frame count with it.
    /// </summary>
    public const float FrameTime = .1f;

    /// <summary>Runs one command line; returns what it prints.</summary>
    public static string Run(string line)
    {
        // Empty entries are dropped, so extra spaces are ignored and a blank line yields no words,
        // which the empty case answers with no output. A command with too few words, such as "tap
        // 3", throws when the missing word is read, and a non-numeric coordinate throws in
        // int.Parse.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.Length == 0 ? "" : w[0])
        {
            case "tap": Tap(int.Parse(w[1]), int.Parse(w[2])); break;
            case "hold": Hold(int.Parse(w[1]), int.Parse(w[2])); break;
            case "click": Click(w[1], w[2], w.Length > 3 ? w[3] : null); break;
            case "frames": Frames(int.Parse(w[1])); break;
            case "show": return Show();
            case "": break;
            default: return "unknown command: " + line + "\n";
        }
        return "";
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.RunFrame(FrameTime);
        }
    }

    /// <summary>
    /// Rounds a world position to its grid cell, as tiles sit at integer x and y. Math.Round takes
    /// halves to even, so a neighbor halfway at x 2.5 counts as cell 2 and at x 3.5 as cell 4.
    /// </summary>
    static (int, int) Cell(Vector3 p) => ((int)Math.Round(p.x), (int)Math.Round(p.y));

    /// <summary>The demon on the tile, in front of it, else the tile.</summary>
    static GameObject At(int x, int y)
    {
        // Demons are searched first so a press on an occupied tile reaches the demon, not the tile
        // under it. First throws when neither a demon nor a tagged tile rounds to the cell.
        MonoBehaviour demon = Object.FindObjectsOfType<MonoBehaviour>()
            .FirstOrDefault(m => (m is Demon_Controller || m is ReverseDemon_Controller) && Cell(m.transform.position) == (x, y));
        return demon != null ? demon.gameObject
            : GameObject.FindGameObjectsWithTag("Tile").First(t => Cell(t.transform.position) == (x, y));
    }

    public static void Press(int x, int y)
    {
        GameObject target = At(x, y);
        // The pointer is put on the target's screen point so code that reads it, such as
        // Game_Controller.MouseOnPlayableArea, sees the press where the object is drawn; this
        // needs a camera tagged MainCamera.
        Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
        Input.mouseButtons[0] = true;
        target.SendMessage("OnMouseDown");
    }

    public static void Release(int x, int y)
    {
        Input.mouseButtons[0] = false;
        // The target is looked up again, so if something was built or moved onto the cell since
        // the press, the release goes to whatever is there now.
        At(x, y).SendMessage("OnMouseUpAsButton");
    }

    public static void Tap(int x, int y)
    {
        Press(x, y);
        // One frame between press and release keeps a tap short of the hold time; the frame after
        // the release lets the game react.
        Frames(1);
        Release(x, y);
        Frames(1);
    }

    public static void Hold(int x, int y)
    {
        Press(x, y);
        // Enough frames to cover the hold time, plus two so the press outlasts it even if the
        // division truncates down; with the default 0.5 seconds that is about 5 frames, 7 with the
        // margin.
        Frames((int)(Game_Controller.instance.timeToHoldTouch / FrameTime) + 2);
        Release(x, y);
        Frames(1);
    }

    /// <summary>
    /// Passing true includes inactive objects, so hidden menus can be found. With several objects
    /// of one name, such as the CloseButton in each build panel, whichever is listed first is
    /// returned; none at all throws.
    /// </summary>
    public static GameObject Find(string name) => Object.FindObjectsOfType<Transform>(true).First(t => t.name == name).gameObject;

    /// <summary>What a Button's onClick does: the method on the named object, with a number or an
    /// object; then the frame goes on.</summary>
    public static void Click(string name, string method, string arg = null)
    {
        // The argument is tried as an int, then a float, then as an object name: "3" gives 3,
        // "1.5" gives 1.5, anything else must name an object or Find throws. Names with spaces,
        // such as tile names, can't be passed, since the line is split on spaces.
        object value = arg == null ? null : int.TryParse(arg, out int i) ? i : float.TryParse(arg, out float f) ? f : Find(arg);
        Find(name).SendMessage(method, value);
        Frames(1);
    }

    /// <summary>
    /// Indexed by a demon's facing; the words sit at 1, 3, 4 and 6, the up, left, right and down
    /// slots of Game_Controller.
    /// </summary>
    static readonly string[] Facings = { "", "up", "", "left", "right", "", "down" };

    public static string Show()
    {
        var text = new StringBuilder();
        var tiles = GameObject.FindGameObjectsWithTag("Tile").Select(g => g.GetComponent<Tile_Controller>()).ToList();
        // Tiles exist only in a level scene; without them the menu's level buttons are listed
        // instead.
        if (tiles.Count > 0)
        {
            var neighbors = Object.FindObjectsOfType<Neighbor_Controller>().Select(n => Cell(n.transform.position)).ToList();
            var demons = Object.FindObjectsOfType<MonoBehaviour>().Where(m => m is Demon_Controller || m is ReverseDemon_Controller).ToList();
            // Grid size comes from the highest cell on each axis: a tile at (7, 5) gives an 8 by 6
            // grid.
            int width = tiles.Max(t => Cell(t.transform.position).Item1) + 1, height = tiles.Max(t => Cell(t.transform.position).Item2) + 1;
            // Rows print from the highest y down, so the top of the board comes first, as in the
            // map files.
            for (int y = height - 1; y >= 0; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    Tile_Controller t = tiles.FirstOrDefault(t => Cell(t.transform.position) == (x, y));
                    int count = neighbors.Count(n => n == (x, y));
                    MonoBehaviour demon = demons.FirstOrDefault(d => Cell(d.transform.position) == (x, y));
                    text.Append(t == null ? ' ' : t.isStart ? 'S' : t.isEnd ? 'E' : t.isExit ? 'X' : t.isWall ? 'W' : t.isObstacle ? 'o' : t.isMainPath ? '=' : '.');
                    // Each cell prints two characters, the tile's kind and then what stands on it.
                    // A demon hides any neighbors on its cell; otherwise the count shows as a
                    // digit capped at 9, so twelve neighbors print as 9. A demon that is not pull,
                    // push or throw prints as R.
                    text.Append(demon is PullDemon_Controller ? 'L' : demon is PushDemon_Controller ? 'P' : demon is ThrowDemon_Controller ? 'T' : demon != null ? 'R' : count > 0 ? (char)('0' + Math.Min(count, 9)) : ' ');
                }
                text.AppendLine();
            }
            foreach (Demon_Controller d in demons.OfType<Demon_Controller>())
            {
                text.AppendLine($"{d.GetType().Name} at {Cell(d.transform.position)} facing {(d.facing < 0 ? "none" : Facings[d.facing])}");
            }
            Game_Controller game = Game_Controller.instance;
            // Score and wave are read from the UI texts by name, so they show what the player
            // would see.
            text.AppendLine($"score {Find("ScoreText").GetComponent<Text>().text}  wave {Find("WaveText").GetComponent<Text>().text}");
            text.AppendLine($"health {game.playerHealth}  paused {game.paused}  levelWon {game.levelWon}");
        }
        else
        {
            foreach (Button level in Object.FindObjectsOfType<Button>())
            {
                text.AppendLine($"{level.name} {(level.interactable ? "open" : "locked")}");
            }
        }
        text.AppendLine("scene " + SceneManager.GetActiveScene().name);
        return text.ToString();
    }
}
