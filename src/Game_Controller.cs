using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Singleton that runs the turns: it collects the tiles, finds the neighbors' paths, sends the
/// waves from the start tiles, lets the demons fire and ends the turn once every neighbor has
/// walked.
/// </summary>
public class Game_Controller : MonoBehaviour {

	public static Game_Controller instance; // Single instance of this class

	public enum DemonType {PULL, PUSH, THROW};
	public enum ExitType {NOT_AN_EXIT, TRAPDOOR};

	// Slots of Tile_Controller.neighbors, in the reading order of a 3x3 block; the diagonals are
	// 0, 2, 5 and 7.
	public const int upIndex = 1;
	public const int leftIndex = 3;
	public const int rightIndex = 4;
	public const int downIndex = 6;

	public int score = 0;
	public int waveNum = 0; // The highest wave begun
	public int maxWavesInLevel = 0;
	public bool paused = true; // Paused between turns, when building is allowed
	public float timeToHoldTouch = 0.5f;
	public bool levelWon = false;
	public bool testTurns = false; // Autoplay: each turn starts when the last one ends
	public bool renderFloorTiles = true;
	public int playerHealth = 10;

	public GameObject neighborPrefab;

	//Demon themes, muted until a demon of that kind is built
	public AudioSource tamamanomaeTheme;
	public AudioSource baphometTheme;
	public AudioSource maalikTheme;

	public List<GameObject> allDemons;
	public List<GameObject> pullDemons;
	public List<GameObject> pushDemons;
	public List<GameObject> throwDemons;
	public List<Tile_Controller> allTiles;
	public List<Tile_Controller> starts;
	public List<Tile_Controller> exits;
	public List<Neighbor_Controller> neighbors;

	void Awake () {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		allTiles = GameObject.FindGameObjectsWithTag ("Tile").Select (t => t.GetComponent<Tile_Controller> ()).ToList ();
		starts = allTiles.Where (t => t.isStart).ToList ();
		exits = allTiles.Where (t => t.isExit).ToList ();
		foreach (Tile_Controller start in starts) {
			start.pathToExit = FindPath (start);
			maxWavesInLevel = Mathf.Max (maxWavesInLevel, start.wavesForThisTile);
		}
		paused = true;
		tamamanomaeTheme.mute = true;
		baphometTheme.mute = true;
		maalikTheme.mute = true;
	}

	// Update is called once per frame
	void Update () {
		// A neighbor can be destroyed by a reverse demon.
		neighbors.RemoveAll (n => n == null);
		foreach (Tile_Controller t in allTiles) {
			t.isNeighborPath = false;
		}
		foreach (Neighbor_Controller n in neighbors) {
			for (int i = n.pathIndex; i < n.pathToGoal.Length; i++) {
				n.pathToGoal [i].isNeighborPath = true;
			}
		}

		if (!paused) {
			foreach (GameObject demon in allDemons) {
				demon.GetComponent<Demon_Controller> ().CheckAndFire ();
			}
			if (neighbors.All (n => n.AtEndOfTurn () && !n.beingPushed)) {
				EndTurn ();
			}
		}
	}

	// Called by the next turn button
	public void NextTurn () {
		if (paused && !levelWon) {
			paused = false;
			foreach (GameObject demon in allDemons) {
				demon.GetComponent<Demon_Controller> ().UpdateReload (1);
			}
			foreach (Neighbor_Controller n in neighbors) {
				n.numTilesThisTurn = 0;
			}
			foreach (Tile_Controller start in starts) {
				SendNeighbor (start);
			}
		}
	}

	// Each start sends one neighbor a turn; each wave is increaseEnemiesByWave bigger than the last.
	void SendNeighbor (Tile_Controller start) {
		start.numSpawnedThisTurn = 0;
		if (start.waveNum == 0 || start.numSpawned >= start.numInWave) {
			if (start.waveNum >= start.wavesForThisTile) {
				return;
			}
			if (start.waveNum > 0) {
				start.numInWave += start.increaseEnemiesByWave;
			}
			start.waveNum++;
			start.numSpawned = 0;
			waveNum = Mathf.Max (waveNum, start.waveNum);
		}

		GameObject obj = Instantiate (neighborPrefab, start.transform.position, Quaternion.identity);
		Neighbor_Controller n = obj.GetComponent<Neighbor_Controller> ();
		n.pathToGoal = start.pathToExit;
		n.currentTile = start;
		n.closestTile = start;
		// Arriving is its walk for this turn.
		n.numTilesThisTurn = n.tilesPerTurn;
		start.currentNeighbors.Add (n);
		start.OffsetNeighbors ();
		neighbors.Add (n);
		start.numSpawned++;
		start.numSpawnedThisTurn++;
	}

	void EndTurn () {
		paused = true;
		foreach (GameObject demon in allDemons) {
			demon.GetComponent<Demon_Controller> ().willTrigger = false;
		}
		foreach (Tile_Controller exit in exits) {
			exit.EndExitTrigger ();
		}

		if (neighbors.Count == 0 && starts.All (s => s.waveNum >= s.wavesForThisTile && s.numSpawned >= s.numInWave)) {
			levelWon = true;
			int level = SceneManager.GetActiveScene ().buildIndex;
			if (level > PlayerPrefs.GetInt ("UnlockLevel")) {
				PlayerPrefs.SetInt ("UnlockLevel", level);
			}
		} else if (testTurns) {
			NextTurn ();
		}
	}

	/// <summary>
	/// A* from the tile to the nearest end tile, through neither obstacles nor exits. A step off
	/// the main path costs more than any route along it, so neighbors keep to the main path and
	/// find their way back to it. Empty when no end can be reached.
	/// </summary>
	public Tile_Controller[] FindPath (Tile_Controller from) {
		List<Tile_Controller> open = new List<Tile_Controller> { from };
		HashSet<Tile_Controller> closed = new HashSet<Tile_Controller> ();
		from.parent = null;
		from.fCost = DistanceToEnd (from);
		while (open.Count > 0) {
			Tile_Controller current = open.OrderBy (t => t.fCost).First ();
			if (current.isEnd) {
				List<Tile_Controller> path = new List<Tile_Controller> ();
				for (Tile_Controller t = current; t != null; t = t.parent) {
					path.Insert (0, t);
				}
				return path.ToArray ();
			}
			open.Remove (current);
			closed.Add (current);
			int costSoFar = current.fCost - DistanceToEnd (current);
			foreach (Tile_Controller next in current.GetCardinalNeighbors ()) {
				if (next == null || next.isObstacle || next.isExit || closed.Contains (next)) {
					continue;
				}
				int stepCost = next.isMainPath || next.isStart || next.isEnd ? 1 : allTiles.Count;
				int f = costSoFar + stepCost + DistanceToEnd (next);
				if (!open.Contains (next)) {
					open.Add (next);
				} else if (f >= next.fCost) {
					continue;
				}
				next.fCost = f;
				next.parent = current;
			}
		}
		return new Tile_Controller[0];
	}

	int DistanceToEnd (Tile_Controller t) {
		Vector2 pos = t.transform.position;
		return allTiles.Where (e => e.isEnd).Min (e => (int)Mathf.Round (Mathf.Abs (e.transform.position.x - pos.x) + Mathf.Abs (e.transform.position.y - pos.y)));
	}

	public void FadeInSound (DemonType type) {
		AudioSource theme = tamamanomaeTheme;
		if (type == DemonType.PUSH) {
			theme = baphometTheme;
		}
		if (type == DemonType.THROW) {
			theme = maalikTheme;
		}
		StartCoroutine (FadeIn (theme));
	}

	// Raises the theme's volume from 0 to 1 over a second
	IEnumerator FadeIn (AudioSource theme) {
		theme.mute = false;
		theme.volume = 0;
		while (theme.volume < 1) {
			yield return null;
			theme.volume = Mathf.Clamp01 (theme.volume + Time.deltaTime);
		}
	}

	// Left of the side panel and above the dead zone at the bottom
	public static bool MouseOnPlayableArea () {
		return Input.mousePosition.x < BuildManagement_Controller.instance.sidePanelPositionX && Input.mousePosition.y > BuildManagement_Controller.instance.deadZoneY;
	}

	public static int ReverseDirection (int direction) {
		return 7 - direction;
	}

	public void DecreaseHealth (int amount) {
		playerHealth -= amount;
	}

	public void AddHealth (int amount) {
		playerHealth += amount;
	}
}
