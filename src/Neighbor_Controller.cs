using UnityEngine;

/// <summary>
/// A neighbor walking its path to the end tile, a tile a turn. Demons push, throw or pull it; an
/// exit it lands on takes it out of the level for that exit's score.
/// </summary>
public class Neighbor_Controller : MonoBehaviour {
	public ActivePanel_Controller.PanelContent neighborType = ActivePanel_Controller.PanelContent.NEIGHBOR_BLANDERS;

	public float defaultRate = 1f; // Tiles a second
	[HideInInspector]
	public float rate = 1f;
	public int tilesPerTurn = 1;
	public Sprite destinationSprite;
	public ParticleSystem[] particles;

	[HideInInspector]
	public Tile_Controller currentTile;
	[HideInInspector]
	public Tile_Controller closestTile;
	[HideInInspector]
	public Tile_Controller pushedFromTile;
	[HideInInspector]
	public Tile_Controller pushGoal;
	[HideInInspector]
	public Demon_Controller demonToTrigger;
	[HideInInspector]
	public bool beingPushed;
	[HideInInspector]
	public bool beingThrown;
	[HideInInspector]
	public bool pushAlongPath;
	[HideInInspector]
	public int numTilesThisTurn;
	[HideInInspector]
	public int pathIndex; // The path tile it stands on or walks to
	[HideInInspector]
	public Tile_Controller[] pathToGoal;

	private Tile_Controller target; // The next tile of a push back along the path
	private Tile_Controller destinationTile;

	// Update is called once per frame
	void Update () {
		if (Game_Controller.instance.paused) {
			return;
		}

		if (pushAlongPath) {
			if (MoveTo (target)) {
				if (target == pushGoal || pathIndex == 0) {
					pushAlongPath = false;
					beingPushed = false;
					rate = defaultRate;
				} else {
					setTarget (pathIndex - 1, null);
				}
			}
		} else if (beingPushed) {
			if (MoveTo (pushGoal)) {
				Land ();
			}
		} else if (!AtEndOfTurn ()) {
			if (currentTile == pathToGoal [pathIndex]) {
				pathIndex++;
			}
			if (MoveTo (pathToGoal [pathIndex])) {
				numTilesThisTurn++;
			}
		}

		// At the end tile it leaves the level.
		if (currentTile.isEnd) {
			Leave ();
		}
	}

	// Moves toward the tile at rate; on arriving it joins that tile's neighbors.
	bool MoveTo (Tile_Controller tile) {
		transform.position = Vector3.MoveTowards (transform.position, tile.transform.position, rate * Time.deltaTime);
		if (transform.position != tile.transform.position) {
			return false;
		}
		currentTile.currentNeighbors.Remove (this);
		currentTile.OffsetNeighbors ();
		tile.currentNeighbors.Add (this);
		tile.OffsetNeighbors ();
		currentTile = tile;
		closestTile = tile;
		return true;
	}

	void Land () {
		beingPushed = false;
		beingThrown = false;
		rate = defaultRate;
		if (currentTile.isExit) {
			Game_Controller.instance.score += currentTile.exitScore;
			currentTile.RotateExit (pushedFromTile.transform.position);
			currentTile.TriggerExit ();
			Leave ();
			return;
		}

		pathToGoal = Game_Controller.instance.FindPath (currentTile);
		pathIndex = 0;
		// The demon where a chained push stops fires on the neighbor now that it has landed.
		if (demonToTrigger != null) {
			demonToTrigger.triggered = true;
			demonToTrigger.CheckAndFire ();
		}
	}

	void Leave () {
		currentTile.currentNeighbors.Remove (this);
		currentTile.OffsetNeighbors ();
		Game_Controller.instance.neighbors.Remove (this);
		Destroy (gameObject);
	}

	public bool JustPushed () {
		return beingPushed;
	}

	public bool AtEndOfTurn () {
		// One with no path left stands still.
		return numTilesThisTurn >= tilesPerTurn || pathToGoal.Length == 0;
	}

	// Heads back along the path to pathToGoal[index], or to the tile given.
	public void setTarget (int index, Tile_Controller tile) {
		pathIndex = index;
		target = tile != null ? tile : pathToGoal [index];
	}

	public void PlayParticle (int i) {
		particles [i].Play ();
	}

	// Marks the tile it will stand on at the end of the turn.
	public void SetDestinationSprites () {
		if (pathToGoal.Length > 0) {
			destinationTile = pathToGoal [Mathf.Min (pathIndex + tilesPerTurn, pathToGoal.Length - 1)];
			destinationTile.SetIndicator (destinationSprite, Color.white);
		}
	}

	public void RemoveDestinationSprites () {
		if (destinationTile != null) {
			destinationTile.RemoveIndicator ();
		}
	}

	public void SetSpritePosition (Vector2 offset, int i = 0) {
		// Child 0 is the sprite; later neighbors on a tile are drawn in front.
		transform.GetChild (0).localPosition = new Vector3 (offset.x, offset.y, -0.01f * i);
	}
}
