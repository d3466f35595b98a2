/*
 * Checks in scene 1 that a tile lists its eight neighbors from the top row down, each row left to
 * right, and its cardinal ones as left, right, down, up, with null for a side off the grid.
 */
using Xunit;

public class GridTests
{
    [Fact]
    public void EachTileLinksItsEightNeighborsAtAwake()
    {
        Play.Scene(1);
        Tile_Controller t = Play.Tile(1, 1);
        Assert.Equal(new[] { Play.Tile(0, 2), Play.Tile(1, 2), Play.Tile(2, 2), Play.Tile(0, 1), Play.Tile(2, 1), Play.Tile(0, 0), Play.Tile(1, 0), Play.Tile(2, 0) }, t.neighbors);
        Assert.Equal(new[] { Play.Tile(0, 1), Play.Tile(2, 1), Play.Tile(1, 0), Play.Tile(1, 2) }, t.GetCardinalNeighbors());
        Tile_Controller corner = Play.Tile(0, 0);
        Assert.Equal(new[] { null, Play.Tile(1, 0), null, Play.Tile(0, 1) }, corner.GetCardinalNeighbors());
    }
}
