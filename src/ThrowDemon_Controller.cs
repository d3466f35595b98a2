using UnityEngine;

/// <summary>
/// Throw demon: hurls a neighbor over obstacles, landing up to three tiles ahead of its own tile.
/// </summary>
public class ThrowDemon_Controller : Demon_Controller {
	public ThrowDemon_Controller() {
	}

	public override void Initialize() {
		// This demon uses the spring type, which the tile priority order fires after attract
		// demons.
		type = Demon_Controller.DemonType.DEMON_SPRING;
		turnsSinceLastFired = reloadTimer + 1;
		rotationIndicator = transform.GetChild(0);
		directionChevron = rotationIndicator.GetComponentInChildren<SpriteRenderer> ().material;
		targetTiles = new Tile_Controller[effectiveRange + 1];
		pushThroughTiles = new Tile_Controller[pushDistance + 1];
		reloadMaterial = transform.GetChild (1).GetComponent<SpriteRenderer> ().material;
		childSprite = transform.GetChild (2).gameObject;
		UpdateReload ();

		transform.GetChild (2).GetComponent<Animator> ().SetTrigger ("GetSummoned");
	}

	public override void FillTargetTiles() {
		exit = null;
		Tile_Controller currentTile = tile;
		// Unlike the push demon, obstacles are kept here, because a throw can pass over them.
		// Slots past the grid edge are cleared, so a turned demon keeps no tile of its old facing.
		for (int i = 0; i < pushDistance + 1; ++i) {


			if (currentTile != null) {
				pushThroughTiles [i] = currentTile;
			}
			else {
				pushThroughTiles [i] = null;
			}
			if (currentTile != null) {
				currentTile = currentTile.neighbors [facing];
			}
		}


		// Reads fixed indices 0 to 3, so pushDistance must be at least 3 or these reads fall
		// outside the array.
		Tile_Controller tileOne = pushThroughTiles[0];
		Tile_Controller tileTwo = pushThroughTiles[1];
		Tile_Controller tileThree = pushThroughTiles[2];
		Tile_Controller tileFour = pushThroughTiles[3];

		// Prefers the farthest open landing tile. If tile 2 is open it tries 4, then 3, then 2;
		// otherwise it tries 3, then its own tile.
		if (tileTwo != null && !tileTwo.isObstacle) //2 is open
		{

			if (tileFour != null && !tileFour.isObstacle)
				pushToTile = tileFour;
			
			else if (tileThree != null && !tileThree.isObstacle) // 4 is blocked, 3 is open
					pushToTile = tileThree;
				
				else // 3 and 4 are blocked, 2 is open
					pushToTile = tileTwo;

		}
		else if (tileOne != null && !tileOne.isObstacle) // 1 is open, 2 is a wall
		{
			if (tileThree != null && !tileThree.isObstacle) // 1 and 3 are open
				pushToTile = tileThree;

			else if (tileTwo != null && !tileTwo.isObstacle)
			{
				pushToTile = tileTwo;
			}
			else
				pushToTile = tileOne;

		}
		else 
		{

			// If every tile ahead is blocked, the neighbor lands back on the demon's tile.
			pushToTile = tileOne;
		}

		for (int i = 0; i < effectiveRange + 1; ++i) {
			targetTiles [i] = pushThroughTiles [i];
		}

	}

	public override void AffectNeighbor(Neighbor_Controller neighbor, Tile_Controller tileToPushTo) {
		base.AffectNeighbor (neighbor, tileToPushTo);
		// Marks the neighbor as airborne so its movement acts as a throw.
		neighbor.beingThrown = true;
		neighbor.PlayParticle (3);
	}

	public override Tile_Controller FindTileToPushTo(Tile_Controller t) {
		return base.FindTileToPushTo (t);
	}
}
