/*
 * Models one grid cell. It holds flags for path, exit, obstacle and spawn roles, the eight
 * surrounding tiles found by distance in Awake, the demon built on it, and the neighbors standing
 * on it. A press records its time: a short tap opens the build or edit GUI, while holding past
 * timeToHoldTouch shows demon or destination sprites. Demons listed in demonsAffectingTile are
 * checked for whether they can fire here and picked by type priority. BuildTurret spawns a demon
 * and charges its cost to player health, and other methods drive the exit animators and a flashing
 * indicator on child 0.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Tile_Controller : MonoBehaviour {
	public bool isMainPath = false;
	[HideInInspector]
	public bool isNeighborPath = false;
	public bool isExit = false;
	public bool isObstacle = false;
	/// <summary>
	/// Awake and Start both force isObstacle on for walls, so walls block pushes and demon fire.
	/// </summary>
	public bool isWall = false;


	/// <summary>
	/// Only start tiles reset their spawn counters in Start, with numInWave taken from firstWave.
	/// </summary>
	public bool isStart = false;
	public bool isEnd = false;
	public bool isPlayable = true;
	public int exitScore = 1;
	[HideInInspector]
	public int numInWave = 3;
	[HideInInspector]
	public int numSpawned = 0;
	public int increaseEnemiesByWave = 1;

	[HideInInspector]
	public int waveNum = 0;
	[HideInInspector]
	public float spawnRate = 0.8f;
	public float lastSpawned = -1;
	[HideInInspector]
	public float lastWaveStarted = -10;
	[HideInInspector]
	public int numSpawnedThisTurn = 0;

	/// <summary>
	/// Read in list order by DemonCanFireOnTile and GetTriggeredDemon, so order decides which demon
	/// of a type wins.
	/// </summary>
	public List<Demon_Controller> demonsAffectingTile;

	public Game_Controller.ExitType exitType = Game_Controller.ExitType.NOT_AN_EXIT;

	public Tile_Controller[] pathToExit;
	public int pathIndex;
	public int firstWave;

	public int wavesForThisTile = 3;
	/// <summary>
	/// Another tile counts as adjacent when it is closer than this. With tiles one unit apart, a
	/// diagonal lies about 1.41 away and a tile two steps off lies 2 away, so only the eight
	/// surrounding tiles pass.
	/// </summary>
	private float adjRange = 1.9f;
	[HideInInspector]
	public int fCost = 0;
	[HideInInspector]
	public Tile_Controller parent;
	[HideInInspector]
	public Tile_Controller[] neighbors;
	public List<Neighbor_Controller> targetedBy;
	public List<Neighbor_Controller> currentNeighbors;

	/// <summary>
	/// -1 means no press is in progress; ClickTile sets it and ReleaseTile clears it.
	/// </summary>
	private float mouseDownTime = -1;

	public static bool GUIopen;

	public GameObject turret;

	/// <summary>
	/// Moves a built demon half a unit toward negative z from the tile's flattened position.
	/// </summary>
	private Vector3 offset = new Vector3 (0f, 0f, -0.5f);

	private float lastFlashed;

	private float age;
	public Sprite flashSprite;
	public bool isFlashing;

	//this will be the trigger object
	//(either the door object/chain object (for trapdoor exits) or MAIL BOX OBJ)
	public GameObject animatedExit;


	private Animator exitAnimator; 

	private Animator trapdoorExitAnimator;

	/// <summary>
	/// Keeps SetTileSprites from running again on every frame of the same hold.
	/// </summary>
	private bool spritesDisplayed;

	// Use this for initialization
	void Awake () {

		mouseDownTime = -1;
		lastFlashed = 0;

		age = 0f;

		GUIopen = false;
		// Allocated before GetNeighbors fills it, so every tile has eight slots even when some
		// stay empty.
		neighbors = new Tile_Controller[8];

		turret = null;
		GetNeighbors ();
		targetedBy = new List<Neighbor_Controller> ();

		if (isWall) {
			isObstacle = true;
		}

		//animated exit could be the chain
		if (animatedExit != null) {
			//animator should always be on the animated exit which is the level 12 (trap door) double door/level 20 (mail door)

			exitAnimator = animatedExit.GetComponent<Animator>();

			//level 20 has a separate object which is the cauldron trapdoor
			var cauldronTrapdoorObj = GameObject.FindGameObjectWithTag("CauldronExit");

			if (cauldronTrapdoorObj != null) {
				trapdoorExitAnimator = cauldronTrapdoorObj.GetComponent<Animator>();
			}
		}

	}

	void Start() {
		if (isStart) {
			numSpawned = 0;
			numSpawnedThisTurn = 0;
			numInWave = firstWave;

			waveNum = 0;

		}

		if (isWall) {
			isObstacle = true;
		}
	}

	// Update is called once per frame
	void Update () {

		// Unlike the reverse turret's clock, this age advances while paused too, so holds and
		// flashes keep timing.
		age += Time.deltaTime;

		if (Input.GetMouseButton (0)) {
			//if the player holds the mousedown long enough then show destination sprites
			if (mouseDownTime != -1 && !spritesDisplayed) {
				if (age - mouseDownTime > Game_Controller.instance.timeToHoldTouch) {
					SetTileSprites ();
				}
			}
		}

		if (isFlashing) {
			Flash (Color.yellow);
		}
	}

	/// <summary>
	/// Example with defaults: the half-transparent sprite appears when age passes lastFlashed + 1
	/// and is removed once age passes lastFlashed + 0.4, giving roughly 0.4 s on in every second.
	/// </summary>
	public void Flash(Color color, float flashFrequency = 1) {
		float flashTime = 0.4f;

		if (age - flashFrequency > lastFlashed) {
			lastFlashed = age;
			Color c = new Color (color.r, color.g, color.b, 0.5f);
			SetIndicator (flashSprite, c);
		}

		if (age - flashTime > lastFlashed) {
			RemoveIndicator ();
		}
	}

	/// <summary>
	/// A demon on the tile shows its own sprites; otherwise, when two or more neighbors share the
	/// tile, each shows its destination sprites. Nothing is shown while the build GUI is open, yet
	/// the flag is still set.
	/// </summary>
	void SetTileSprites() {
		


		if (!BuildManagement_Controller.instance.GUIopen) {
			if (turret != null) {
				var pullTurret = turret.GetComponent<PullDemon_Controller>();
				var pushTurret = turret.GetComponent<PushDemon_Controller>();
				var throwTurret = turret.GetComponent<ThrowDemon_Controller>(); //Updates view of sprites for neighbor tappable regions

				if (pullTurret != null) {
					pullTurret.SetSprites();
				}

				if (pushTurret != null) {
					pushTurret.SetSprites();
				}

				if (throwTurret != null) {
					throwTurret.SetSprites();
				}


			} else if (currentNeighbors.Count > 1) {
				Debug.Log("current neighbors: " + currentNeighbors.Count);
				foreach (Neighbor_Controller n in currentNeighbors) { //Updates view of sprites for neighbor destination overlay

					if (n != null) {
						n.SetDestinationSprites ();
					}

				}
			}
		}


		spritesDisplayed = true;
	}

	/// <summary>
	/// Mirrors SetTileSprites to hide the same sprites. ReleaseTile sets spritesDisplayed back to
	/// false right after calling this.
	/// </summary>
	void RemoveTileSprites() {
		if (!BuildManagement_Controller.instance.GUIopen) {
			if (turret != null) {
				var pullTurret = turret.GetComponent<PullDemon_Controller>();
				var pushTurret = turret.GetComponent<PushDemon_Controller>();
				var throwTurret = turret.GetComponent<ThrowDemon_Controller>(); //Updates view of sprites for neighbor tappable regions

				if (pullTurret != null) {
					pullTurret.RemoveSprites();
				}

				if (pushTurret != null) {
					pushTurret.RemoveSprites();
				}

				if (throwTurret != null) {
					throwTurret.RemoveSprites();
				}


			} else if (currentNeighbors.Count > 1) {
				Debug.Log("current neighbors: " + currentNeighbors.Count);
				foreach (Neighbor_Controller n in currentNeighbors) { //Updates view of sprites for neighbor destination overlay

					if (n != null) {
						n.RemoveDestinationSprites ();
					}

				}
			}
		}
		spritesDisplayed = true;
	}

	void OnMouseDown() {
		ClickTile ();
	}

	/// <summary>
	/// Priority runs demon first, then a shared tile, then empty; the empty panel is only set when
	/// no build GUI is open.
	/// </summary>
	void SetPanel() {
		if (turret != null) {
			SetActivePanelToDemon ();
		}
		else if (currentNeighbors.Count > 1) {
			SetActivePanelToNeighbor ();
		}
		else {
			if (!BuildManagement_Controller.instance.GUIopen) {
				SetActivePanelToEmpty ();
			}
		}
	}

	/// <summary>
	/// Two neighbors share the centre. With more, they are spread on a circle of radius 0.2,
	/// stepping 360 / (count - 1) degrees; with four neighbors the step is 120°, and neighbor 0
	/// sits at (0.2, 0).
	/// </summary>
	public void OffsetNeighbors() {
		if (currentNeighbors.Count >= 2) {
			if (currentNeighbors.Count == 2) {
				//if there are two neighbors, there is no rotation
				foreach (Neighbor_Controller n in currentNeighbors) {
					if (n != null) {
						n.SetSpritePosition (new Vector2 (0f, 0f));
					}
				}
			} else {
				//if there are more than two neighbors, rotate them into a fancy circle structure
				float degreeSplit = 360f / (currentNeighbors.Count - 1f); //the amount of degrees each neighbor should be spaced out from each other
				for (int i = 0; i < currentNeighbors.Count; i++) {
					if (currentNeighbors[i] != null) {
						float currentDegree = degreeSplit * i;
						Vector2 neighborPosition = new Vector2 (Mathf.Cos(currentDegree * Mathf.Deg2Rad), Mathf.Sin(currentDegree * Mathf.Deg2Rad)) * 0.2f;
						currentNeighbors[i].SetSpritePosition (neighborPosition, i);
					}
				}
			}

		}
	}

	/// <summary>
	/// Updates the active panel on press, before ReleaseTile decides whether this was a tap.
	/// </summary>
	public void ClickTile() {
		mouseDownTime = age;
		SetPanel ();
	}

	/// <summary>
	/// Only a release shorter than timeToHoldTouch counts as a tap. A tap on the playable area
	/// opens a GUI only for a playable, non-start, non-exit, non-end, non-main-path tile while
	/// building is allowed, the level is not won and the introduction menu is closed. A tap outside
	/// the playable area closes the GUI.
	/// </summary>
	public void ReleaseTile() {
		if (age - mouseDownTime < Game_Controller.instance.timeToHoldTouch) {
			if (Game_Controller.MouseOnPlayableArea ()) {
				if (isPlayable) {
					if (!isStart && !isExit && !isEnd) {
						if (!isMainPath) {
							if (BuildManagement_Controller.instance.CanBuild()) { //if build is not greyed out
								var introMenu = GameObject.FindGameObjectWithTag ("IntroductionMenu");
								bool introOpen = false;
								if (introMenu != null) {
									introOpen = introMenu.activeSelf;
								}
								if (!Game_Controller.instance.levelWon && !introOpen) { //Make sure the level is not won and no introduction menu is open
									if (!BuildManagement_Controller.instance.GUIopen) { //Make sure that no game GUIs are open
										BuildManagement_Controller.instance.tile = this;
										BuildManagement_Controller.instance.UpdateGUIPosition ();
										if (turret != null) {
											BuildManagement_Controller.instance.OpenEditGUI ();
										} else {
											if (Game_Controller.instance.paused) {
												BuildManagement_Controller.instance.OpenBuildGUI (); //Open GUI for building
											}

										}

									}


								}
							}


						}
					}
				}

			} else {
				BuildManagement_Controller.instance.ExitGui ();
			}
		}
		mouseDownTime = -1;
		//removes the greyscale sprite of the destination or tower to click to rotate
		//basically up to before the player drags onto another tile
		RemoveTileSprites ();

		spritesDisplayed = false;

	}

	void OnMouseUpAsButton() {
		ReleaseTile ();
	}
		

	public void TriggerExit() {

		// Does nothing on tiles without an animated exit.
		if (exitAnimator != null) {
			exitAnimator.SetTrigger("Open");
		}
	}

	/// <summary>
	/// Only trapdoor exits turn: the exit faces the point, gains 90°, then snaps to the nearest
	/// multiple of 90°, so z = 137 gives 137 / 90 ≈ 1.52, rounded to 2, which sets 180°.
	/// </summary>
	public void RotateExit(Vector2 lookAtPos) {
		if (exitType == Game_Controller.ExitType.TRAPDOOR) {
			TransformUtil.LookAt2D(animatedExit.transform, lookAtPos);
			animatedExit.transform.Rotate(new Vector3(0f, 0f, 90f));

			float currentZRot = animatedExit.transform.eulerAngles.z;
			float zRotIndex = Mathf.Round(currentZRot/90f);
			animatedExit.transform.eulerAngles = new Vector3(0, 0, zRotIndex * 90f);
		}
	}

	public void EndExitTrigger() {
		if (exitAnimator != null) {
			exitAnimator.SetTrigger("Close");
		}
	}
		
	/// <summary>
	/// Exits and obstacles never allow fire. Every listed demon that is not reloading, not already
	/// flagged and not firedFrom gets willTrigger set, so one call can flag several demons; the
	/// result is true if any were flagged.
	/// </summary>
	public bool DemonCanFireOnTile(Demon_Controller firedFrom = null) {
		if (isExit)
			return false;
		
		bool ret = false;
		if (!isObstacle) {
			
			foreach(Demon_Controller demon in demonsAffectingTile) {
				if (!demon.IsReloading () && !demon.willTrigger && !demon.Equals(firedFrom)) {
					
					Debug.Log ("Demon: " + demon + " can fire on me :(");

					ret = true;

					demon.willTrigger = true;

				}
			}
		}
		return ret;
	}

	//Priority System
	public Demon_Controller GetTriggeredDemon (Demon_Controller firedFrom = null) {
		foreach (var demon in demonsAffectingTile) {
			if (demon.type == Demon_Controller.DemonType.DEMON_ATTRACT && !demon.IsReloading () && !demon.Equals(firedFrom)) {

				Debug.Log ("Demon: " + demon + " is TRIGGERED: " + demon.reloading);
				return demon; //Found an attract demon, return it
			}
		}
		foreach (var demon in demonsAffectingTile) {
			if (demon.type == Demon_Controller.DemonType.DEMON_SPRING && !demon.reloading && !demon.Equals(firedFrom)) {

				//Fire a spring demon
				Debug.Log ("Demon: " + demon + " is TRIGGERED");
				return demon;
			}
		}

		foreach (var demon in demonsAffectingTile) {
			if (demon.type == Demon_Controller.DemonType.DEMON_PUSH && !demon.reloading && !demon.Equals(firedFrom)) {

				Debug.Log ("Demon: " + demon + " is TRIGGERED");

				return demon;
			}
		}

		return null;
	}

	/// <summary>
	/// Checks run in order pull, push, throw, so a later match overrides an earlier one; without
	/// any of these components the panel gets NO_CONTENT.
	/// </summary>
	void SetActivePanelToDemon() {
		ActivePanel_Controller.PanelContent type = ActivePanel_Controller.PanelContent.NO_CONTENT;
		if (turret != null) {
			var pullTurret = turret.GetComponent<PullDemon_Controller>();
			var pushTurret = turret.GetComponent<PushDemon_Controller>(); //Updates view of sprites for neighbor tappable regions
			var throwTurret = turret.GetComponent<ThrowDemon_Controller>(); //Updates view of sprites for neighbor tappable regions
			if (pullTurret != null) {
				type = ActivePanel_Controller.PanelContent.DEMON_PULL;
			}

			if (pushTurret != null) {
				type = ActivePanel_Controller.PanelContent.DEMON_PUSH;
			}

			if (throwTurret != null) {
				type = ActivePanel_Controller.PanelContent.DEMON_THROW;
			}

			ActivePanel_Controller.instance.SetActivePanel (type);
		} 

	}

	/// <summary>
	/// Uses the first non-null entry, so destroyed neighbors left in the list are skipped; if every
	/// entry is null the panel is left unchanged.
	/// </summary>
	void SetActivePanelToNeighbor() {
		Neighbor_Controller n = null;
		foreach (Neighbor_Controller neighbor in currentNeighbors) {
			if (neighbor != null) {
				n = neighbor;
				break;
			}
		}

		if (n != null) {
			ActivePanel_Controller.instance.SetActivePanel (n.neighborType);
		}

	}

	void SetActivePanelToEmpty() {
		ActivePanel_Controller.instance.SetActivePanel (ActivePanel_Controller.PanelContent.NO_CONTENT);
	}

	/// <summary>
	/// Does nothing while another build GUI is open.
	/// </summary>
	public void OpenEditGUI() {
		if (!BuildManagement_Controller.instance.GUIopen) {
			SetActivePanelToDemon ();
			BuildManagement_Controller.instance.tile = this;
			BuildManagement_Controller.instance.UpdateGUIPosition ();
			BuildManagement_Controller.instance.OpenEditGUI (); //Open GUI for editing
		}

	}

	//<summary>
	//Wrappers for Indicator Methods
	//</summary>
	public void SetIndicator(Sprite sprite, Color color, float scale = 1f) {
		GameObject indicator = transform.GetChild (0).gameObject;
		SpriteRenderer spr = indicator.GetComponent<SpriteRenderer> ();
		if (color != Color.white) {
			spr.color = color;
		}
		if (scale != 1f) {
			indicator.transform.localScale = new Vector3 (scale, scale, scale);
		}
		spr.sprite = sprite;
	}

	public void RemoveIndicator() {
		GameObject indicator = transform.GetChild (0).gameObject;
		SpriteRenderer spr = indicator.GetComponent<SpriteRenderer> ();

		indicator.transform.localScale = new Vector3 (1, 1, 1);

		spr.sprite = null;

		spr.color = Color.white;
	}

	/// <summary>
	/// lookAtTile must not be null, since its transform is read directly.
	/// </summary>
	public void RotateIndicatorToFaceTile(Tile_Controller lookAtTile) {
		GameObject indicator = transform.GetChild (0).gameObject; //0 is the indicator sprite
		TransformUtil.LookAt2D (indicator.transform, lookAtTile.gameObject.transform.position);
	}

	/// <summary>
	/// Spawns the prefab chosen by the build manager at the tile's position with z zeroed plus
	/// offset, then sets it up before the health check below.
	/// </summary>
	public void BuildTurret(int rotation) {
		GameObject turretToBuild = BuildManagement_Controller.instance.GetTurretToBuild();

		Vector3 pos = new Vector3 (transform.position.x, transform.position.y, 0) + offset;
		GameObject instant = Instantiate (turretToBuild, pos, transform.rotation);

		int cost = 0;

		// 1 sets up a pull demon, 2 a push demon and 3 a throw demon; any other value leaves cost
		// at 0 and sets no tile.
		switch (BuildManagement_Controller.instance.turretType) {
		case 1:
			PullDemon_Controller pull = instant.GetComponent<PullDemon_Controller> ();
			
			pull.tile = this;

			cost = pull.cost;

			pull.UpdateTarget(rotation);

			break;
		case 2:
			PushDemon_Controller push = instant.GetComponent<PushDemon_Controller> ();

			push.tile = this;

			cost = push.cost;

			push.UpdateTarget(rotation);

			break;
		case 3:
			ThrowDemon_Controller spring = instant.GetComponent<ThrowDemon_Controller> ();

			spring.tile = this;

			cost = spring.cost;

			spring.UpdateTarget(rotation);

			break;
		default:
			break;
		}

		// The build fails when the cost is equal to or above current health, so health never
		// reaches zero by building. The spawned demon leaves its tiles and is destroyed.
		if (cost >= Game_Controller.instance.playerHealth) {
			BuildManagement_Controller.instance.ExitGui ();

			instant.GetComponent<Demon_Controller> ().ClearTargetedTiles ();

			BuildManagement_Controller.instance.healthFlash.GetComponent<Animator> ().SetTrigger ("LowHealth"); 

			BuildManagement_Controller.instance.healthFlash.GetComponent<AudioSource> ().Play ();

			Destroy (instant);

			//Apply a flicker effect to the health to show that the build was unsuccessful
			Debug.Log ("Not enough health to build");
		} else {
			// Example: with health 5, cost 4 succeeds and leaves health at 1, while cost 5 fails.
			turret = instant;

			ActivePanel_Controller.instance.RunSummoningAnimation ();

			// The demon joins the global list and its type's list, and that type's theme fades in
			// if it is muted.
			Game_Controller.instance.allDemons.Add(instant);

			switch(BuildManagement_Controller.instance.turretType) {
			case 1:
				Game_Controller.instance.pullDemons.Add (instant);
				if (Game_Controller.instance.tamamanomaeTheme.mute) {
					Game_Controller.instance.FadeInSound (Game_Controller.DemonType.PULL);
				}
				break;

			case 2: 
				Game_Controller.instance.pushDemons.Add (instant);
				if (Game_Controller.instance.baphometTheme.mute) {
					Game_Controller.instance.FadeInSound (Game_Controller.DemonType.PUSH);
				}
				break;

			case 3:
				Game_Controller.instance.throwDemons.Add (instant);
				if (Game_Controller.instance.maalikTheme.mute) {
					Game_Controller.instance.FadeInSound (Game_Controller.DemonType.THROW);
				}
				break;
			default: 
				break;

			}

			Game_Controller.instance.DecreaseHealth(cost);

		}


	}

	/// <summary>
	/// Scans every object tagged Tile, so setup cost grows with the square of the tile count. The
	/// tile itself returns -1 and is skipped, and a later match for the same direction overwrites
	/// an earlier one.
	/// </summary>
	private void GetNeighbors() { //Fills tile's neighbor array with surrounding (if exist) tiles

		GameObject[] tiles = GameObject.FindGameObjectsWithTag("Tile");
		foreach(GameObject tile in tiles) {
			if (Vector2.Distance (transform.position, tile.transform.position) < adjRange) { //Find tiles within a certain range

				int index = GetDirectionIndex (tile.transform.position);
				if (index != -1) {
					neighbors [index] = tile.GetComponent<Tile_Controller> (); //Insert them into tile's array
				}

			}
		}
	}

	/// <summary>
	/// Order is left, right, down, up; entries are null at grid edges.
	/// </summary>
	public Tile_Controller[] GetCardinalNeighbors() {
		Tile_Controller[] cardinalNeighbors = new Tile_Controller[4];
		cardinalNeighbors [0] = Left ();
		cardinalNeighbors [1] = Right ();
		cardinalNeighbors [2] = Down ();
		cardinalNeighbors [3] = Up ();
		return cardinalNeighbors;
	}

	public Tile_Controller Left() {
		return neighbors [Game_Controller.leftIndex];
	}

	public Tile_Controller Right() {
		return neighbors [Game_Controller.rightIndex];
	}

	public Tile_Controller Up() {
		return neighbors [Game_Controller.upIndex];
	}

	public Tile_Controller Down() {
		return neighbors [Game_Controller.downIndex];
	}

	void OnDrawGizmosSelected() {
		foreach (Tile_Controller n in neighbors) {
			if (n != null) {
				Gizmos.color = Color.green;
				Gizmos.DrawWireCube (n.gameObject.transform.position, new Vector2 (0.5f, 0.5f));
				Gizmos.DrawIcon (n.gameObject.transform.position, "N");
			}
		}
	}

	/// <summary>
	/// Positions within 0.1 on an axis count as the same row or column. Example: for a tile at (0,
	/// 0), a tile at (-1, -1) is left and lower, giving 5. A position matching on both axes returns
	/// -1.
	/// </summary>
	private int GetDirectionIndex(Vector3 pos) {
		Vector3 myPos = this.transform.position;
		if (Mathf.Abs (myPos.x - pos.x) < 0.1) {
			if (Mathf.Abs (myPos.y - pos.y) < 0.1) {
				return -1;
			} else if (pos.y < myPos.y) { //lower neighbor
				return Game_Controller.downIndex;
			} else { //Upper neighbor
				return Game_Controller.upIndex;
			}
		} else if (pos.x < myPos.x) { //Left neighbor
			if (Mathf.Abs (myPos.y - pos.y) < 0.1) {
				return Game_Controller.leftIndex;
			} else if (pos.y < myPos.y) { //Bottom Left
				return 5;
			} else {
				return 0; //Upper Left
			}
		} else if (pos.x > myPos.x) { //Right neighbor
			if (Mathf.Abs (myPos.y - pos.y) < 0.1) {
				return Game_Controller.rightIndex;
			} else if (pos.y < myPos.y) { //Bottom right
				return 7;
			} else {
				return 2; //Upper right
			}
		} else return -1;
	}

	/// <summary>
	/// Start tiles are drawn green and exits yellow, with start taking precedence when both are
	/// set.
	/// </summary>
	void OnDrawGizmos() {
		if (isStart) {
			Gizmos.color = Color.green;
			Gizmos.DrawCube (this.gameObject.transform.position, new Vector3 (0.75f, 0.75f, 0.75f));
		}

		if (isExit && !isStart) {
			Gizmos.color = Color.yellow;
			Gizmos.DrawCube (this.gameObject.transform.position, new Vector3 (0.75f, 0.75f, 0.75f));
		}
	}


}
