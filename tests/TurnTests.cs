/*
 * Xunit tests drive the game through the Play and Commands helpers: they build maps from strings
 * or load scenes, advance turns and frames, and then check tile rows, score and wave text and
 * demon state. Play.Row renders each tile as its symbol followed by a neighbor count or a space.
 * In Play.Map the assertions put the last string at y = 0 and the first string at the highest y.
 * Turns move the neighbors and then pause the game, so each Play.Turn in these tests advances the
 * game by one step.
 */
using UnityEngine;
using System.Linq;
using Xunit;

public class TurnTests
{
    [Fact]
    public void NextTurnSendsNeighborsThatWalkATileATurnThenPauses()
    {
        // With one row the map is row 0; 'S' is the start, '=' a path tile and 'E' the exit.
        Play.Map("S===E");
        Play.Turn();
        Assert.Equal("S1= = = E ", Play.Row(0));
        // The game pauses once the turn has run, and the next turn is what starts it again.
        Assert.True(Play.Game.paused);
        Play.Turn();
        Assert.Equal("S1=1= = E ", Play.Row(0));
        Play.Turn();
        Assert.Equal("S1=1=1= E ", Play.Row(0));
    }

    [Fact]
    public void AutoplayRunsTurnAfterTurnToTheLevelsEnd()
    {
        Play.Scene(1);
        Commands.Click("TurretGUI", "ToggleAutoPlayTurns");
        Commands.Click("Menu", "SwitchSizeAndLocation", "NextTurnButton");
        Commands.Click("GameController", "NextTurn");
        // No demon is built here, so the level is won with a score of 0.
        Play.Until(() => Play.Game.levelWon);
        Assert.True(Play.Game.levelWon);
        Assert.Contains("score 0  wave 2 / 2", Commands.Show());
    }

    [Fact]
    public void WavesGrowByIncreaseEnemiesByWaveUntilTheStartHasSentThemAll()
    {
        Play.Map("S==========E");
        Play.Turn();
        Play.Turn();
        Assert.Contains("wave 1 / 2", Commands.Show());
        Play.Turn();
        Assert.Contains("wave 2 / 2", Commands.Show());
        for (int i = 0; i < 4; i++)
        {
            Play.Turn();
        }
        // Seven turns in all leave five neighbors on consecutive path tiles and the start tile
        // empty, so the start has stopped sending.
        Assert.Equal("S = =1=1=1=1=1= = = = E ", Play.Row(0));
    }

    [Fact]
    public void PathKeepsToTheMainPathAndFindsItsWayBackAfterAPush()
    {
        Play.Map("=====", "S...E", ".....");
        // The first map string sits at y = 2, so the route climbs from S onto the '=' row and
        // comes back down to E rather than cutting across the dots.
        Assert.Equal(new[] { Play.Tile(0, 1), Play.Tile(0, 2), Play.Tile(1, 2), Play.Tile(2, 2), Play.Tile(3, 2), Play.Tile(4, 2), Play.Tile(4, 1) }, Play.Tile(0, 1).pathToExit);
        // From a dot tile between S and E, FindPath first steps up onto the main path.
        Assert.Equal(new[] { Play.Tile(2, 1), Play.Tile(2, 2), Play.Tile(3, 2), Play.Tile(4, 2), Play.Tile(4, 1) }, Play.Game.FindPath(Play.Tile(2, 1)));
    }
}

public class PushTests
{
    [Fact]
    public void PushDemonShovesANeighborStraightOnToTheEdge()
    {
        Play.Map("......", "......", "S====E", "......");
        // The demon sits on the row below the path and faces up.
        Play.Build(2, 0, 2, Game_Controller.upIndex);
        Play.Turn();
        Play.PushOldest();
        // The neighbor is carried across the path and stops on the top row, y = 3.
        Assert.Equal(". . .1. . . ", Play.Row(3));
    }

    [Fact]
    public void PushEndsBeforeAnObstacleOrInAnExitOnTheWay()
    {
        Play.Map(".o....", "....X.", "S====E", ".^..^.");
        Play.Turn();
        Play.PushOldest();
        // The '^' under x = 1 sends the neighbor upward, and it stops at y = 2 because the 'o'
        // above blocks it.
        Assert.Equal(". .1. . X . ", Play.Row(2));
        Play.PlayUntil(() => Play.Game.score > 0);
        Assert.Equal(". o . . . . ", Play.Row(3));
    }

    [Fact]
    public void PushStopsAtAChainTileWhoseDemonFiresOnLandingIntoAnExit()
    {
        Play.Map("......", ".>..X.", "S====E", "..^...");
        Play.Turn();
        Neighbor_Controller n = Play.PushOldest();
        // The '^' drops the neighbor on (2, 2), and the '>' there then sends it right into the X.
        Assert.Equal(Play.Tile(2, 2), n.pushedFromTile);
        Commands.Frames(1);
        // Unity's overloaded == is true once the object has been destroyed.
        Assert.True(n == null);
        Assert.Contains("score 1", Commands.Show());
        Tile_Controller exit = Play.Tile(4, 2);
        Assert.Equal(270, exit.animatedExit.transform.eulerAngles.z, 3);
        Play.Until(() => Play.Game.paused);
        // The exit's animator records Open and then Close as its last two triggers.
        Assert.Equal(new[] { "Open", "Close" }, exit.animatedExit.GetComponent<Animator>().triggers.TakeLast(2));
    }
}

public class LevelTests
{
    [Fact]
    public void NeighborLandingOnAnExitIsGoneAndScoresItsExitScore()
    {
        Play.Scene(1);
        // The score asserted below equals this exitScore.
        Play.Tile(2, 4).exitScore = 2;
        Play.Build(2, 1, 2, Game_Controller.upIndex);
        Play.PlayUntil(() => Play.Game.score > 0);
        Commands.Frames(1);
        Assert.Contains("score 2", Commands.Show());
        Assert.Equal(". . X . . . . ", Play.Row(4));
        Animator trapdoor = Play.Tile(2, 4).animatedExit.GetComponent<Animator>();
        Play.Until(() => Play.Game.paused);
        Assert.Equal(new[] { "Open", "Close" }, trapdoor.triggers.TakeLast(2));
    }

    [Fact]
    public void LevelIsWonOnceEveryWaveIsSentAndNoNeighborIsLeftAndUnlocksTheNext()
    {
        Play.Scene(1);
        Play.Build(2, 1, 2, Game_Controller.upIndex);
        Play.PlayUntil(() => Play.Game.levelWon);
        // The demon reloads for three turns after each push: two of the five neighbors are pushed.
        Assert.Contains("score 2  wave 2 / 2", Commands.Show());
        // Winning level 1 stores 1 under the UnlockLevel key.
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockLevel"));
        Play.Turn();
        // Another turn after the win leaves the game paused and the level won.
        Assert.Contains("paused True  levelWon True", Commands.Show());
        Assert.Empty(Play.Game.neighbors);
    }

    [Fact]
    public void PrePlacedDemonFindsItsTileRegistersAndFacesItsDirection()
    {
        Play.Scene(2);
        Assert.Contains("PushDemon_Controller at (1, 3) facing down", Commands.Show());
        GameObject demon = Play.Tile(1, 3).turret;
        Assert.Contains(demon, Play.Game.allDemons);
        Assert.Contains(demon, Play.Game.pushDemons);
        // Facing down from (1, 3), the demon affects the tile just below it.
        Assert.Contains(demon.GetComponent<Demon_Controller>(), Play.Tile(1, 2).demonsAffectingTile);
    }

    [Fact]
    public void ReverseDemonKnocksANeighborBackAlongItsPathByPushback()
    {
        Play.Map("S=======E", "...R.....");
        Neighbor_Controller n = null;
        // The assignment inside the lambda keeps the first neighbor that is being pushed along its
        // path.
        Play.PlayUntil(() => (n = Play.Game.neighbors.FirstOrDefault(x => x.pushAlongPath)) != null);
        // Hit on its way to path tile 3, it is sent three tiles back: to the start tile.
        Assert.Equal(Play.Tile(0, 1), n.pushGoal);
        Play.Until(() => !n.pushAlongPath);
        Assert.Equal(Play.Tile(0, 1).transform.position, n.transform.position);
        Commands.Tap(3, 0);
        // Once the push is over, tapping the demon's tile opens the edit GUI.
        Assert.True(BuildManagement_Controller.instance.editGUI.activeInHierarchy);
    }

    [Fact]
    public void ReverseDemonRemovesANeighborStillOnTheFirstPathTile()
    {
        Play.Map("S=====E", "R......");
        // Setting the timer to zero lets the demon under the start fire on the next turn.
        Object.FindObjectsOfType<ReverseDemon_Controller>()[0].reloadTimer = 0;
        Play.Turn();
        Neighbor_Controller first = Play.Oldest;
        Commands.Click("GameController", "NextTurn");
        Commands.Frames(2);
        Assert.True(first == null);
        // The neighbor that was hit is removed, and the start tile now holds the next neighbor.
        Assert.Equal("S1= = = = = E ", Play.Row(1));
    }
}
