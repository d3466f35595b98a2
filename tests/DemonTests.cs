/*
 * Plays levels through taps, holds and GUI clicks to check how demons are summoned, turned, sold
 * and upgraded, how their cost comes out of health, and where each kind sends a neighbor. Most
 * tests start from Play.Scene(1) or a small Play.Map level, act through Commands.Tap,
 * Commands.Click and Play.Build, then run Play.Turn and Play.PushOldest and read the result back
 * from Commands.Show or Play.Row. The BuildManagement_Controller singleton, read here as Gui,
 * carries the open GUI and its tile between steps, so each click follows the tap that opened its
 * panel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DemonTests
{
    /// <summary>
    /// A property, so it is read afresh each time and follows the instance of whichever scene the
    /// test loaded last.
    /// </summary>
    static BuildManagement_Controller Gui => BuildManagement_Controller.instance;

    [Fact]
    public void TapThenBuildSummonsEachKindOnTheTileFacingTheChosenWay()
    {
        Play.Scene(1);
        // Starting from 20, the three builds below leave health 10, so their costs add up to 10.
        Play.Game.playerHealth = 20;
        Commands.Tap(1, 1);
        Assert.True(Gui.buildGUI.activeInHierarchy && Gui.GUIopen);
        // Type 1 is the pull demon: opening the first-rotate GUI then puts the pull sprite on
        // child 5 and switches the info panel to the pull content.
        Commands.Click("TurretGUI", "setTurretToBuild", "1");
        Commands.Click("TurretGUI", "OpenFirstRotateGUI");
        Assert.Equal(Gui.pullSprite, Gui.firstRotateGUI.transform.GetChild(5).GetComponent<Image>().sprite);
        Assert.Equal(ActivePanel_Controller.PanelContent.DEMON_PULL, ActivePanel_Controller.instance.currentContent);
        // Direction argument 1 is what Show reports below as facing up for this demon.
        Commands.Click("TurretGUI", "BuildTurret", "1");
        Commands.Click("TurretGUI", "ExitGui");
        // The push demon (type 2) and the throw demon (type 3) go through the same tap-and-click
        // path inside Play.Build.
        Play.Build(3, 1, 2, Game_Controller.leftIndex);
        Play.Build(4, 1, 3, Game_Controller.downIndex);
        Commands.Frames(10);
        string shown = Commands.Show();
        Assert.Contains("PullDemon_Controller at (1, 1) facing up", shown);
        Assert.Contains("PushDemon_Controller at (3, 1) facing left", shown);
        Assert.Contains("ThrowDemon_Controller at (4, 1) facing down", shown);
        Assert.Contains("health 10", shown);
        Assert.Equal(3, Play.Game.allDemons.Count);
        // Single also proves the throw list holds one entry, and that entry is the object standing
        // on (4,1).
        Assert.Equal(Play.Tile(4, 1).turret, Play.Game.throwDemons.Single());
        // A summon also leaves the theme playing at full volume and Summon as the panel animator's
        // last trigger.
        Assert.False(Play.Game.maalikTheme.mute);
        Assert.Equal(1, Play.Game.maalikTheme.volume);
        Assert.Equal("Summon", ActivePanel_Controller.instance.currentAnimator.triggers.Last());
    }

    [Fact]
    public void BuildWithCostAtOrAboveHealthFlashesAndLeavesNoDemonBehind()
    {
        // Health 3 is at or below the push demon's cost here, so the build must be refused.
        Play.Map("......", "......", "S====E", "..^...");
        Play.Game.playerHealth = 3;
        Play.Build(1, 2, 2, Game_Controller.rightIndex);
        Commands.Frames(1);
        // The refusal shows as one LowHealth trigger on the health flash and its sound playing.
        Assert.Equal("LowHealth", Gui.healthFlash.GetComponent<Animator>().triggers.Single());
        Assert.True(Gui.healthFlash.GetComponent<AudioSource>().isPlaying);
        // Each tile prints as two characters, the tile and what stands on it, so six dot pairs
        // mean no demon anywhere on row 2.
        Assert.Equal(". . . . . . ", Play.Row(2));
        Assert.Contains("health 3", Commands.Show());
        Play.Turn();
        // With no demon left at (1,2), the neighbor ends as on the bare map: the 1 in the third
        // pair of row 3 puts it on (2,3), the same result SoldDemonNoLongerStopsAPush expects.
        Play.PushOldest();
        Assert.Equal(". . .1. . . ", Play.Row(3));
    }

    /// <summary>
    /// Reports whether the build GUI was up right after the tap, then closes it so the next probe
    /// starts with no GUI open.
    /// </summary>
    static bool TapOpensBuildGui(int x, int y)
    {
        Commands.Tap(x, y);
        bool open = Gui.buildGUI.activeInHierarchy;
        Commands.Click("TurretGUI", "ExitGui");
        return open;
    }

    [Fact]
    public void TapOpensNoBuildGuiWhereOrWhenBuildingIsRefused()
    {
        Play.Scene(1);
        Assert.True(TapOpensBuildGui(1, 1));
        // These four tiles of scene 1 never open the build GUI; a tile made unplayable joins them
        // below.
        Assert.False(TapOpensBuildGui(0, 2) || TapOpensBuildGui(2, 4) || TapOpensBuildGui(6, 2) || TapOpensBuildGui(1, 2));
        Play.Tile(1, 0).isPlayable = false;
        Assert.False(TapOpensBuildGui(1, 0));

        // A finger moving on the screen blocks the GUI for a tap made meanwhile; the touches are
        // emptied again afterwards.
        Input.touches = new[] { new Touch { position = new Vector2(500, 500), phase = TouchPhase.Moved } };
        Assert.False(TapOpensBuildGui(1, 1));
        Input.touches = new Touch[0];

        // Any object tagged IntroductionMenu blocks the GUI; destroying it lets the later taps
        // work again.
        var intro = new GameObject("Introduction") { tag = "IntroductionMenu" };
        Assert.False(TapOpensBuildGui(1, 1));
        Object.Destroy(intro);

        Commands.Tap(1, 1);
        // A second tap while the GUI is open does not retarget it: Gui.tile stays (1,1) rather
        // than (3,1).
        Commands.Tap(3, 1);
        Assert.Equal(Play.Tile(1, 1), Gui.tile);
        Commands.Click("TurretGUI", "ExitGui");

        Play.Turn();
        // After one finished turn a second one is started, and taps during it open nothing; once
        // it pauses, a won level refuses as well.
        Commands.Click("GameController", "NextTurn");
        Assert.False(TapOpensBuildGui(1, 1));
        Play.Until(() => Play.Game.paused);
        Play.Game.levelWon = true;
        Assert.False(TapOpensBuildGui(1, 1));
    }

    [Fact]
    public void TapOutsideThePlayableAreaClosesTheGui()
    {
        Play.Scene(1);
        // The first tap opens the GUI on (1,3); raising deadZonePercentage to half then makes
        // (1,0) count as outside, so that tap closes the GUI instead of moving it.
        Commands.Tap(1, 3);
        Gui.deadZonePercentage = .5f;
        Commands.Tap(1, 0);
        Assert.False(Gui.GUIopen || Gui.buildGUI.activeInHierarchy);
    }

    [Fact]
    public void EditRotatesSellsAndUpgradesTheDemonOnTheTile()
    {
        Play.Scene(1);
        Play.Build(1, 1, 2, Game_Controller.upIndex);
        Commands.Tap(1, 1);
        // A tile that already holds a demon opens the edit GUI rather than the build GUI.
        Assert.True(Gui.editGUI.activeInHierarchy);
        Commands.Click("TurretGUI", "OpenRotateGUI");
        // Argument 4 turns the push demon to face right, so the tile it affects moves from (1,2)
        // above it to (2,1) on its right.
        Commands.Click("TurretGUI", "rotateTurret", "4");
        Assert.Contains("PushDemon_Controller at (1, 1) facing right", Commands.Show());
        Demon_Controller demon = Play.Tile(1, 1).turret.GetComponent<Demon_Controller>();
        Assert.Contains(demon, Play.Tile(2, 1).demonsAffectingTile);
        Assert.DoesNotContain(demon, Play.Tile(1, 2).demonsAffectingTile);

        Commands.Tap(1, 1);
        Commands.Click("TurretGUI", "UpgradeTurret");
        // Upgrading closes the GUI, so the sell below needs a new tap.
        Assert.False(Gui.GUIopen);
        Commands.Tap(1, 1);
        Commands.Click("TurretGUI", "SellTurret");
        Commands.Frames(1);
        // Selling pays health back, removes the demon from the row, from both demon lists and from
        // the tile it affected; scene 1 rows are seven tiles wide, hence seven pairs.
        Assert.Contains("health 9", Commands.Show());
        Assert.Equal(". . . . . . . ", Play.Row(1));
        Assert.Empty(Play.Game.allDemons);
        Assert.Empty(Play.Game.pushDemons);
        Assert.DoesNotContain(demon, Play.Tile(2, 1).demonsAffectingTile);
    }

    [Fact]
    public void TurnedThrowDemonKeepsNoTileOfItsOldFacing()
    {
        Play.Map("......", "S====E", "......");
        // A throw demon at (0,2) facing right affects tiles to its right; after turning with
        // argument 1, no tile with x above 0 may still list it in demonsAffectingTile.
        Play.Build(0, 2, 3, Game_Controller.rightIndex);
        Commands.Tap(0, 2);
        Commands.Click("TurretGUI", "OpenRotateGUI");
        Commands.Click("TurretGUI", "rotateTurret", "1");
        Demon_Controller demon = Play.Tile(0, 2).turret.GetComponent<Demon_Controller>();
        Assert.DoesNotContain(Play.Game.allTiles, t => t.demonsAffectingTile.Contains(demon) && t.transform.position.x > 0);
    }

    [Fact]
    public void PullDemonArrowsAreFlippedWhileItsRotateGuisAreOpen()
    {
        Play.Scene(1);
        // Child 0 of each rotate GUI is the arrow whose z angle is checked: 180 while a pull demon
        // is being placed or turned, 0 otherwise.
        Transform firstArrow = Gui.firstRotateGUI.transform.GetChild(0), arrow = Gui.rotateGUI.transform.GetChild(0);
        Commands.Tap(1, 1);
        Commands.Click("TurretGUI", "setTurretToBuild", "1");
        Commands.Click("TurretGUI", "OpenFirstRotateGUI");
        Assert.Equal(180, firstArrow.eulerAngles.z, 3);
        Commands.Click("TurretGUI", "BuildTurret", "1");
        Commands.Click("TurretGUI", "ExitGui");
        // Exiting after the build turns the first-rotate arrow back to 0.
        Assert.Equal(0, firstArrow.eulerAngles.z, 3);
        Commands.Tap(1, 1);
        Commands.Click("TurretGUI", "OpenRotateGUI");
        Assert.Equal(180, arrow.eulerAngles.z, 3);
        Commands.Click("TurretGUI", "rotateTurret", "6");
        Assert.Equal(0, arrow.eulerAngles.z, 3);
        Play.Build(3, 1, 2, Game_Controller.upIndex);
        Commands.Tap(3, 1);
        Commands.Click("TurretGUI", "OpenFirstRotateGUI");
        // Editing a push demon after a pull build opens the first-rotate arrow unflipped.
        Assert.Equal(0, firstArrow.eulerAngles.z, 3);
        Commands.Click("TurretGUI", "ExitGui");
        // A pull demon built at (5,1) must not leave the edit arrow flipped when the push demon at
        // (3,1) is turned.
        Play.Build(5, 1, 1, Game_Controller.upIndex);
        Commands.Tap(3, 1);
        Commands.Click("TurretGUI", "OpenRotateGUI");
        Commands.Click("TurretGUI", "rotateTurret", "6");
        Assert.Equal(0, arrow.eulerAngles.z, 3);
    }

    [Fact]
    public void SoldDemonNoLongerStopsAPush()
    {
        Play.Map("......", "......", "S====E", "..^...");
        // The same map and build as the low-health test, but with enough health, so the demon is
        // placed and then sold.
        Play.Build(1, 2, 2, Game_Controller.rightIndex);
        Commands.Tap(1, 2);
        Commands.Click("TurretGUI", "SellTurret");
        Play.Turn();
        Play.PushOldest();
        Assert.Equal(". . .1. . . ", Play.Row(3));
    }

    [Fact]
    public void ThrowDemonThrowsANeighborOverAnObstacle()
    {
        Play.Map("......", "......", "..o...", "S====E", "......");
        // Thrown from (2,0) upward, the neighbor clears the o and lands on (2,3), the third pair
        // of row 3.
        Play.Build(2, 0, 3, Game_Controller.upIndex);
        Play.Turn();
        Play.PushOldest();
        Assert.Equal(". . .1. . . ", Play.Row(3));
    }

    [Fact]
    public void ThrowLandsNearerWhenTheFarthestTileIsBlocked()
    {
        Play.Map("......", "..o...", "......", "S====E", "......");
        // With the farther tile taken by the o, the same throw ends one row lower, on (2,2).
        Play.Build(2, 0, 3, Game_Controller.upIndex);
        Play.Turn();
        Play.PushOldest();
        Assert.Equal(". . .1. . . ", Play.Row(2));
    }

    [Fact]
    public void PullDemonPullsANeighborToTheTileInFrontOfIt()
    {
        Play.Map("......", "......", "S====E", "......");
        // The pull demon at (2,3) faces down and draws the neighbor onto (2,2), the tile in front
        // of it.
        Play.Build(2, 3, 1, Game_Controller.downIndex);
        Play.Turn();
        Play.PushOldest();
        Assert.Equal(". . .1. . . ", Play.Row(2));
    }

    [Fact]
    public void HoldPreviewsADemonsTilesOrTheNeighborsDestinations()
    {
        Play.Map("......", "S====E", "......");
        Play.Build(2, 0, 2, Game_Controller.upIndex);
        Demon_Controller demon = Play.Tile(2, 0).turret.GetComponent<Demon_Controller>();
        // Holding on a demon for seven frames paints its activation sprite on (2,1) and its target
        // sprite on (2,2); releasing clears them and opens no GUI.
        Commands.Press(2, 0);
        Commands.Frames(7);
        Assert.Equal(demon.activationSprite, Play.Tile(2, 1).transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(demon.targetSprite, Play.Tile(2, 2).transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
        Commands.Release(2, 0);
        Assert.Null(Play.Tile(2, 1).transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
        Assert.False(Gui.GUIopen);

        Play.Turn();
        // Holding on the neighbor's tile instead paints its destination sprite, here on (1,1),
        // until release.
        Commands.Press(0, 1);
        Commands.Frames(7);
        Assert.Equal(Play.Oldest.destinationSprite, Play.Tile(1, 1).transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
        Commands.Release(0, 1);
        Assert.Null(Play.Tile(1, 1).transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void TapShowsTheDemonsTheNeighborsOrNoContentInTheInfoPanel()
    {
        Play.Map("......", "S====E", "......");
        ActivePanel_Controller panel = ActivePanel_Controller.instance;
        Play.Build(2, 0, 3, Game_Controller.upIndex);
        Commands.Tap(2, 0);
        // Tapping a demon fills the info panel with that demon's sprite and text.
        Assert.Equal(panel.throwDemonSprite, panel.currentImage.sprite);
        Assert.Equal(panel.throwDemonText, panel.currentText.text);
        Commands.Click("TurretGUI", "ExitGui");
        Play.Turn();
        // Tapping a neighbor swaps in the neighbors' animator and keeps the text shown.
        Commands.Tap(0, 1);
        Assert.Equal(panel.blandersAnimator, panel.currentAnimator.runtimeAnimatorController);
        Assert.True(panel.currentText.enabled);
        // An empty tile hides both the image and the text.
        Commands.Tap(4, 2);
        Assert.False(panel.currentImage.enabled || panel.currentText.enabled);
        Commands.Click("TurretGUI", "ExitGui");
        // With ShowPanel off, a tap on the demon still shows the image but leaves the text hidden.
        panel.ShowPanel = false;
        Commands.Tap(2, 0);
        Assert.True(panel.currentImage.enabled);
        Assert.False(panel.currentText.enabled);
    }
}
