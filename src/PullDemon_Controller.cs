using UnityEngine;

/// <summary>
/// Pull demon: draws the neighbors it sees in front of it, up to an obstacle or the grid edge, to
/// the tile beside it.
/// </summary>
public class PullDemon_Controller : Demon_Controller {

	public override void Initialize() {
		type = Demon_Controller.DemonType.DEMON_ATTRACT;
		pushThroughTiles = new Tile_Controller[pushDistance + 1];
		base.Initialize ();
	}

	public override void FillTargetTiles() {
		Tile_Controller currentTile = tile;
		int seen = 0;
		// Index 0 stays empty: the demon sees only the tiles in front of it.
		for (int i = 1; i < effectiveRange + 1; ++i) {
			currentTile = currentTile != null ? currentTile.neighbors [facing] : null;
			if (currentTile != null && currentTile.isObstacle) {
				currentTile = null;
			}
			targetTiles [i] = currentTile;
			if (currentTile != null) {
				seen = i;
			}
		}

		// A pulled neighbor passes from the farthest seen tile to the nearest, where it lands.
		for (int i = 0; i < pushThroughTiles.Length; ++i) {
			pushThroughTiles [i] = i < seen ? targetTiles [seen - i] : null;
		}
		pushToTile = targetTiles [1];
	}

	public override void AffectNeighbor(Neighbor_Controller neighbor, Tile_Controller tileToPushTo) {
		base.AffectNeighbor (neighbor, tileToPushTo);
		neighbor.beingThrown = false;
		neighbor.PlayParticle (1);
	}
}
