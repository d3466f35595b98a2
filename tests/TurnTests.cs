using UnityEngine;
using Xunit;

public class TurnTests
{
    [Fact]
    public void NextTurnSendsNeighborsThatWalkATileATurnThenPauses()
    {
        Play.Map("S===E");
        Play.Turn();
        Assert.Equal("S1= = = E ", Play.Row(0));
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
        Assert.Equal("S = =1=1=1=1=1= = = = E ", Play.Row(0));
    }

    [Fact]
    public void PathKeepsToTheMainPathAndFindsItsWayBackAfterAPush()
    {
        Play.Map("=====", "S...E", ".....");
        Assert.Equal(new[] { Play.Tile(0, 1), Play.Tile(0, 2), Play.Tile(1, 2), Play.Tile(2, 2), Play.Tile(3, 2), Play.Tile(4, 2), Play.Tile(4, 1) }, Play.Tile(0, 1).pathToExit);
        Assert.Equal(new[] { Play.Tile(2, 1), Play.Tile(2, 2), Play.Tile(3, 2), Play.Tile(4, 2), Play.Tile(4, 1) }, Play.Game.FindPath(Play.Tile(2, 1)));
    }
}
