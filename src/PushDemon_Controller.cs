/*
 * Configures a push-type demon and works out, along its facing, which tiles it reaches and where a
 * pushed neighbor lands. FillTargetTiles walks from the demon's tile through neighbors[facing] and
 * ends the run at the first obstacle or grid edge. pushToTile is the last open tile of that run,
 * and targetTiles is its first effectiveRange + 1 slots.
 */
using UnityEngine;

public class PushDemon_Controller : Demon_Controller {
	public PushDemon_Controller() {
	}

	public override void Initialize() {
		type = Demon_Controller.DemonType.DEMON_PUSH;
		turnsSinceLastFired = reloadTimer + 1;
		rotationIndicator = transform.GetChild(0);
		directionChevron = rotationIndicator.GetComponentInChildren<SpriteRenderer> ().material;
		// Slot 0 of both arrays holds the demon's own tile, hence the + 1.
		targetTiles = new Tile_Controller[effectiveRange + 1];
		pushThroughTiles = new Tile_Controller[pushDistance + 1];
		reloadMaterial = transform.GetChild (1).GetComponent<SpriteRenderer> ().material;
		childSprite = transform.GetChild (2).gameObject;
		UpdateReload();

		transform.GetChild (2).GetComponent<Animator> ().SetTrigger ("GetSummoned");
	}

	public override void FillTargetTiles() {
		exit = null;
		Tile_Controller currentTile = tile;
		for (int i = 0; i < pushDistance + 1; ++i) {
			if (currentTile != null && !currentTile.isObstacle) {
				pushThroughTiles [i] = currentTile;
			}
			else {
				pushThroughTiles [i] = null;
			}
			if (currentTile != null) {
				currentTile = currentTile.neighbors [facing];
			} else {
				break;
			}
		}

		// Scanning starts at the demon's tile, so the push and the targets end before the first
		// obstacle or the grid edge.
		currentTile = pushThroughTiles [0];
		// Example with pushDistance 3: slots [T0, T1, null, T3], where T2 is an obstacle, stop at
		// i = 2, so pushToTile is T1 and slots 2 and 3 become null.
		for (int i = 1; i < pushThroughTiles.Length; ++i) {
			var nextTile = pushThroughTiles [i];
			if (currentTile != null && currentTile.isExit) {
				exit = currentTile;
			}
			//if next tile is null, obstacle, or out of bounds, set pushToTile to currentTile
			if (nextTile == null || nextTile.isObstacle) {
				pushToTile = currentTile;
				for (int j = i; j < pushThroughTiles.Length; ++j) {
					pushThroughTiles [j] = null;
				}

				break;
			}

			currentTile = nextTile;	
		}
		pushToTile = currentTile;

		// Needs effectiveRange no larger than pushDistance, or this copy reads past the end of
		// pushThroughTiles.
		for (int i = 0; i < effectiveRange + 1; ++i) {
			targetTiles [i] = pushThroughTiles [i];
		}
	}

	public override void AffectNeighbor(Neighbor_Controller neighbor, Tile_Controller tileToPushTo) {
		base.AffectNeighbor (neighbor, tileToPushTo);
		neighbor.beingThrown = false;
		neighbor.PlayParticle (0);
	}

	public override Tile_Controller FindTileToPushTo(Tile_Controller t) {
		return base.FindTileToPushTo (t);
	}


}
