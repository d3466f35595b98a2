using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts scenes and plays them as the example host does.</summary>
static class Play
{
    /// <summary>Scene n of the example's build settings (0 the menu, then the levels).</summary>
    public static void Scene(int index)
    {
        Host.Reset();
        Scenes.AddAll();
        SceneManager.LoadScene(index);
        Commands.Frames(1);
    }

    /// <summary>A level of the test's own, built from its map as the host builds one.</summary>
    public static void Map(params string[] rows)
    {
        Host.Reset();
        Host.AddScene("Test", () => Scenes.BuildLevel(rows));
        SceneManager.LoadScene(0);
        Commands.Frames(1);
    }

    public static Game_Controller Game => Game_Controller.instance;

    public static Tile_Controller Tile(int x, int y) =>
        GameObject.FindGameObjectsWithTag("Tile").Select(t => t.GetComponent<Tile_Controller>())
            .First(t => t.transform.position.x == x && t.transform.position.y == y);

    public static void Build(int x, int y, int type, int direction)
    {
        Commands.Tap(x, y);
        Commands.Click("TurretGUI", "setTurretToBuild", type.ToString());
        Commands.Click("TurretGUI", "OpenFirstRotateGUI");
        Commands.Click("TurretGUI", "BuildTurret", direction.ToString());
        Commands.Click("TurretGUI", "ExitGui");
    }

    /// <summary>The next-turn button, then frames until the turn ends.</summary>
    public static void Turn()
    {
        Commands.Click("GameController", "NextTurn");
        Until(() => Game.paused);
    }

    public static void Until(System.Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
        {
            Commands.Frames(1);
        }
    }

    /// <summary>Turns one after another, until done.</summary>
    public static void PlayUntil(System.Func<bool> done) =>
        Until(() => { if (Game.paused) Commands.Click("GameController", "NextTurn"); return done(); });

    /// <summary>Turns and frames until the oldest neighbor has been pushed and has landed.</summary>
    public static Neighbor_Controller PushOldest()
    {
        Neighbor_Controller n = Oldest;
        PlayUntil(() => n.beingPushed);
        Until(() => !n.beingPushed);
        return n;
    }

    /// <summary>Row y of the board as show prints it: each tile, then what stands on it.</summary>
    public static string Row(int y)
    {
        string[] rows = Commands.Show().Split('\n');
        int height = GameObject.FindGameObjectsWithTag("Tile").Max(t => (int)t.transform.position.y) + 1;
        return rows[height - 1 - y];
    }

    public static Neighbor_Controller Oldest => Game.neighbors[0];
}
