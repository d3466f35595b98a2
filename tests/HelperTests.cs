/*
 * Exercises the tutorial and display helpers in scene 1: each tutorial step is added to an
 * inactive object, given its fields, then switched on and off, and the effect is read from tile
 * child sprites, button interactable flags, floor material colours and transforms. The last test
 * needs no scene and checks the math utilities and the 2D rotation extensions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HelperTests
{
    /// <summary>A tutorial step object, set up while inactive, as a scene holds it until its turn.</summary>
    static T Step<T>() where T : Component
    {
        var step = new GameObject("Step");
        // Added while inactive, so the component's enable-time work runs when the test activates
        // it, after its fields are set.
        step.SetActive(false);
        return step.AddComponent<T>();
    }

    /// <summary>
    /// Child 0 of a tile holds the renderer whose sprite shows flashes and previews.
    /// </summary>
    static Sprite Indicator(int x, int y) => Play.Tile(x, y).transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;

    [Fact]
    public void FreezeGameHoldsThePauseAndLocksTheTurnButtonUntilDisabled()
    {
        Play.Scene(1);
        var freeze = Step<FreezeGame_Controller>();
        // With all three set, activating the step locks the turn button, the turn started below
        // stays paused, and disabling undoes both.
        freeze.pauseGame = freeze.disableTurnButton = freeze.resetOnDisable = true;
        freeze.nextTurnButton = Commands.Find("NextTurnButton").GetComponent<Button>();
        freeze.gameObject.SetActive(true);
        Assert.False(freeze.nextTurnButton.interactable);
        Commands.Click("GameController", "NextTurn");
        Commands.Frames(1);
        Assert.True(Play.Game.paused);
        freeze.gameObject.SetActive(false);
        Assert.True(freeze.nextTurnButton.interactable);
        Assert.False(Play.Game.paused);
    }

    [Fact]
    public void FlashTilesFlashesATileAndTheExitsAndMakesTheTilePlayableWhileItRuns()
    {
        Play.Scene(1);
        Tile_Controller tile = Play.Tile(1, 1);
        // Made unplayable first to show that the flash makes the tile playable only while the step
        // is active.
        tile.isPlayable = false;
        var flash = Step<FlashTiles_Controller>();
        flash.tileToFlash = tile;
        flash.flashExits = true;
        flash.flashColor = Color.yellow;
        flash.flashFrequency = 1;
        flash.gameObject.SetActive(true);
        Assert.True(tile.isPlayable);
        Commands.Frames(11);
        // With flashExits set, the exit (2,4) flashes its own flash sprite alongside the chosen
        // tile.
        Assert.Equal(tile.flashSprite, Indicator(1, 1));
        Assert.Equal(Play.Tile(2, 4).flashSprite, Indicator(2, 4));
        Assert.Equal(.5f, tile.transform.GetChild(0).GetComponent<SpriteRenderer>().color.a);
        flash.gameObject.SetActive(false);
        Assert.False(tile.isPlayable);
        // EndFlashes is called after disabling, and then both indicators are empty.
        flash.EndFlashes();
        Assert.Null(Indicator(1, 1));
        Assert.Null(Indicator(2, 4));
    }

    [Fact]
    public void BuildGuiEditorLeavesOnlyTheAllowedButtonsUsableOrAllForAny()
    {
        Play.Scene(1);
        var editor = Step<BuildGUI_Editor>();
        // Allowing only PUSH_DEMON leaves build button 1 usable, and only UP leaves rotate button
        // 2 usable.
        editor.turretToAllow = BuildGUI_Editor.TurretToBuild.PUSH_DEMON;
        editor.rotationToAllow = BuildGUI_Editor.RotateDirection.UP;
        editor.gameObject.SetActive(true);
        Transform build = BuildManagement_Controller.instance.buildGUI.transform, rotate = BuildManagement_Controller.instance.firstRotateGUI.transform;
        Assert.Equal(new[] { false, true, false }, new[] { 0, 1, 2 }.Select(i => build.GetChild(i).GetComponent<Button>().interactable));
        Assert.Equal(new[] { false, false, true, false }, new[] { 0, 1, 2, 3 }.Select(i => rotate.GetChild(i).GetComponent<Button>().interactable));
        editor.gameObject.SetActive(false);
        // The ANY choices take effect on reactivation and make every build and rotate button
        // usable.
        editor.turretToAllow = BuildGUI_Editor.TurretToBuild.ANY_DEMON;
        editor.rotationToAllow = BuildGUI_Editor.RotateDirection.ANY_DIRECTION;
        editor.gameObject.SetActive(true);
        Assert.All(new[] { 0, 1, 2 }, i => Assert.True(build.GetChild(i).GetComponent<Button>().interactable));
        Assert.All(new[] { 0, 1, 2, 3 }, i => Assert.True(rotate.GetChild(i).GetComponent<Button>().interactable));
    }

    /// <summary>
    /// Child 1 of a tile is its floor sprite; the material colour shows the tile's state.
    /// </summary>
    static Color Floor(int x, int y) => Play.Tile(x, y).transform.GetChild(1).GetComponent<SpriteRenderer>().sharedMaterial.color;

    [Fact]
    public void TilesAreColouredByStateAndShadeTheNeighborsPathWhenTheFloorIsHidden()
    {
        Play.Scene(1);
        Commands.Frames(1);
        // One frame after load the tiles hold their state colours; a tile with no special state
        // stays white.
        Assert.Equal(new Color(.2f, 1f, .2f), Floor(0, 2));
        Assert.Equal(new Color(.8f, .6f, .6f), Floor(1, 2));
        Assert.Equal(new Color(1f, 1f, 0f), Floor(2, 4));
        Assert.Equal(new Color(.6f, .3f, .8f), Floor(6, 2));
        Assert.Equal(new Color(.4f, .4f, .4f), Floor(3, 0));
        Assert.Equal(Color.white, Floor(1, 1));

        Play.Game.renderFloorTiles = false;
        Play.Turn();
        Commands.Frames(1);
        // With the floor hidden after a turn, child 1 is off and child 2, the shading, is on for
        // (0,2) at alpha .25 but off for (1,2) and (1,1).
        GameObject floor = Play.Tile(1, 1).transform.GetChild(1).gameObject, shading = Play.Tile(0, 2).transform.GetChild(2).gameObject;
        Assert.False(floor.activeSelf);
        Assert.True(shading.activeSelf);
        Assert.Equal(new Color(1f, .5f, .4f, .25f), shading.GetComponent<SpriteRenderer>().sharedMaterial.color);
        Assert.False(Play.Tile(1, 2).transform.GetChild(2).gameObject.activeSelf);
        Assert.False(Play.Tile(1, 1).transform.GetChild(2).gameObject.activeSelf);

        Play.Map("S.E");
        Play.Turn();
        // On the S.E map the middle tile turns pink after a turn; once the level is won, bringing
        // the floor back restores white.
        Assert.Equal(new Color(1f, .8f, .8f), Floor(1, 0));
        Play.Game.renderFloorTiles = false;
        Play.PlayUntil(() => Play.Game.levelWon);
        Commands.Frames(1);
        Play.Game.renderFloorTiles = true;
        Commands.Frames(1);
        Assert.Equal(Color.white, Floor(1, 0));

        Host.Reset();
        // A one-scene build list whose loader clears the controller's tag right after building the
        // level.
        Host.AddScene("Untagged", () => { Scenes.BuildLevel(new[] { "S.E" }); GameObject.FindGameObjectWithTag("GameController").tag = "Untagged"; });
        SceneManager.LoadScene(0);
        Commands.Frames(1);
        // The start colour is still set with the controller untagged; once the tag is back, hiding
        // the floor takes effect on the next frame.
        Assert.Equal(new Color(.2f, 1f, .2f), Floor(0, 0));
        Commands.Find("GameController").tag = "GameController";
        Play.Game.renderFloorTiles = false;
        Commands.Frames(1);
        Assert.False(Play.Tile(0, 0).transform.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void ArrowSwaysAroundWhereItStartedAndPulsesItsScale()
    {
        Play.Scene(1);
        var arrow = new GameObject("Arrow").AddComponent<Arrow_Controller>();
        arrow.transform.position = new Vector3(5, 5, 0);
        arrow.scaleObject = true;
        float least = 5, most = 5;
        // Over 200 frames the x position must stay near 5 and the scale between 1 and 1.15.
        for (int i = 0; i < 200; i++)
        {
            Commands.Frames(1);
            // Clamp with least as the upper bound keeps a running minimum: x 4.9 against least 5
            // gives 4.9, x 5.1 gives 5; the next line keeps the maximum the same way.
            least = Mathf.Clamp(arrow.transform.position.x, -100, least);
            most = Mathf.Clamp(arrow.transform.position.x, most, 100);
            Assert.InRange(arrow.transform.localScale.x, 1f, 1.15f);
        }
        Assert.InRange(least, 4.84f, 4.9f);
        Assert.InRange(most, 5.1f, 5.16f);
    }

    [Fact]
    public void UtilitiesMapRangesAndTurnTransformsToFaceAPoint()
    {
        // Maps .17 from 0 to 1 onto 0 to .4: .17 times .4 is .068.
        Assert.Equal(.068f, MathUtil.RangeMap(.17f, 0, 1, 0, .4f), 5);
        // Angle 0 gives straight up and PI/2 gives left, so GetPointOnCircle counts
        // counter-clockwise from the y axis, while GetAngle of (0,3) gives PI/2, measured from the
        // x axis.
        Assert.Equal(new Vector2(0, 1), MathUtil.GetPointOnCircle(0));
        Assert.Equal(new Vector2(-1, 0), MathUtil.GetPointOnCircle(Mathf.PI / 2));
        Assert.Equal(Mathf.PI / 2, MathUtil.GetAngle(new Vector2(0, 3)), 5);
        Assert.Equal(1f, MathUtil.RandomPointOnCircle().magnitude, 4);

        Transform t = new GameObject("Pointer").transform;
        t.position = new Vector3(1, 1, 0);
        t.LookAt2D(new Vector2(1, 4));
        Assert.Equal(90, t.GetRotation(), 3);
        // LookIn2D with a zero direction leaves the 90 degrees from LookAt2D unchanged.
        t.LookIn2D(new Vector2(0, 0));
        Assert.Equal(90, t.GetRotation(), 3);
        t.SetRotation(180);
        // A rotation of 180 turns the right vector to minus x.
        Assert.Equal(new Vector3(-1, 0, 0), t.right);
    }
}
