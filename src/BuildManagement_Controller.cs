using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton that owns the tile build menu: positions it over the tile, switches its sub-panels and
/// builds, turns or sells the selected demon.
/// </summary>
public class BuildManagement_Controller : MonoBehaviour {

	public static BuildManagement_Controller instance; // Single instance of this class
	
	//Turret Prefab references
	public GameObject PullDemon_Prefab;
	public GameObject PushDemon_Prefab;
	public GameObject ThrowDemon_Prefab;
	private GameObject turretToBuild;

	//Health_Script
	public GameObject healthFlash;
	
	//Camera and GUI blocking variables
	[HideInInspector]
	public bool GUIopen; // Block building or turning if GUI open
	[HideInInspector]
	public bool cameraMoving; // Block building or turning if camera moving

	[HideInInspector]
	public Tile_Controller tile; // The current tile selected

	//GUI Element references that are part of the menu only open if we clicked
	public GameObject turretGUI;
	public GameObject buildGUI;
	public GameObject rotateGUI;
	public GameObject firstRotateGUI;
	public GameObject editGUI;

	// GUI specific variables
	[HideInInspector]
	public int turretType = 1; // The current turret to build
	/// <summary>
	/// Turret types are 1 = pull, 2 = push and 3 = throw, the same in GetTurretToBuild and
	/// OpenFirstRotateGUI.
	/// </summary>
	[HideInInspector]
	public float sidePanelPositionX; // The starting point of the element that we
	[HideInInspector]
	public float deadZoneY; // The size of the dead zone before the GUI elements appear above the tile
	public float deadZonePercentage = .10f; // The dead zone calculation variable
	public float sidePanelStartPercentage = .85f; // The side panel calculation variable
	private float age; // Time the gui is open
	private float timeGuiClosed; // The time the GUI was last closed
	
	//Build and rotate option resources
	public Sprite pushSprite;
	public Sprite pullSprite;
	public Sprite throwSprite;

	// Called on initialization
	void Awake() {
		instance = this;
		//Initialize variables
		GUIopen = false;
		//Load UI elements
		turretGUI = gameObject;
		// Child 0 of the turret GUI is something else, so the four sub-GUIs start at index 1 in
		// this fixed order.
		int offset = 1;
		buildGUI = turretGUI.transform.GetChild(0 + offset).gameObject;
		editGUI = turretGUI.transform.GetChild(1 + offset).gameObject;
		rotateGUI = turretGUI.transform.GetChild(2 + offset).gameObject;
		firstRotateGUI = turretGUI.transform.GetChild(3 + offset).gameObject;
	}

	// Use this for initialization
	void Start () { 
		age = 0;
		timeGuiClosed = 0;
		// At 1920 px width the default .85 puts the side panel at x 1632.
		sidePanelPositionX = Screen.width * sidePanelStartPercentage; // Multiply by .85 to get side panels
		// At 1080 px height the default .10 gives a 108 px dead zone.
		deadZoneY = Screen.height * deadZonePercentage; // Multiple by to to get 90% deadzone
		turretType = 1; // Pull demon default
		turretToBuild = null;
	}
	
	// Update is called once per frame
	void Update () {
		// Increment time alive
		age += Time.deltaTime;
		// Calculate side panel and deadzone values on each update
		sidePanelPositionX = Screen.width * sidePanelStartPercentage; // Multiply by .85 to get side panels
		deadZoneY = Screen.height * deadZonePercentage;
	}

	// Update GUI so it appears above or below the tile
	public void UpdateGUIPosition() {
		// Hidden while the anchors move so the menu is not drawn at the old tile for a frame.
		turretGUI.SetActive(false);
		Vector2 tilePosition = tile.gameObject.transform.position;
		Vector2 normalized = Camera.main.WorldToViewportPoint(tilePosition);
		RectTransform myTransform = gameObject.GetComponent<RectTransform>();
		// Setting min and max to the same viewport point pins the menu to the tile.
		myTransform.anchorMin = normalized;
		myTransform.anchorMax = normalized;
		DisableAll();
		turretGUI.SetActive(true);
	}

	// Set the tile and open the GUI
	public void SetTileAndOpenBuildGUI(GameObject tileObject) {
		tile = tileObject.GetComponent<Tile_Controller>();
		UpdateGUIPosition();
		OpenBuildGUI();
	}

	// Disable all other GameObjects besides the root GUI elments for building / rotation 
	private void DisableAll() {
		// The pull demon and DEMON_ATTRACT turrets had their arrows turned 180 degrees when
		// opened, so a rotate GUI still active for one of them is flipped back here.
		if(turretType == 1) {
			if(rotateGUI.activeSelf && tile != null && tile.turret != null && tile.turret.GetComponent<Demon_Controller>().type == Demon_Controller.DemonType.DEMON_ATTRACT) {
				Debug.Log("Flipping Back");
				RotateGUIButtons(rotateGUI);
			}
			if(firstRotateGUI.activeSelf) {
				Debug.Log("Flipping Back");
				RotateGUIButtons(firstRotateGUI);
			}
		} else if(tile != null && tile.turret != null) {
			if(tile.turret.GetComponent<Demon_Controller>().type == Demon_Controller.DemonType.DEMON_ATTRACT) {
				if(rotateGUI.activeSelf) {
					Debug.Log("Flipping Back");
					RotateGUIButtons(rotateGUI);
				}
				if(firstRotateGUI.activeSelf) {
					Debug.Log("Flipping Back");
					RotateGUIButtons(firstRotateGUI);
				}
			}
		}
		// Each GUI is turned on then off, so all four are inactive whatever state they were in;
		// the build GUI too, so a later tap that is refused building shows none of it.
		turretGUI.SetActive(true);
		rotateGUI.SetActive(true);
		editGUI.SetActive(true);
		firstRotateGUI.SetActive(true);
		turretGUI.SetActive(false);
		buildGUI.SetActive(false);
		rotateGUI.SetActive(false);
		editGUI.SetActive(false);
		firstRotateGUI.SetActive(false);
	}

	// Set the build demon to build
	public void setTurretToBuild(int type) {
		turretType = type;
	}

	// Rotate the built demon
	public void rotateTurret(int direction) {
		Debug.Log("tile turret: " + tile.turret);
		PullDemon_Controller pull = tile.turret.GetComponent<PullDemon_Controller>();
		PushDemon_Controller push = tile.turret.GetComponent<PushDemon_Controller>();
		ThrowDemon_Controller thrower = tile.turret.GetComponent<ThrowDemon_Controller>();
		if(pull != null) {
			pull.UpdateTarget(direction);
		}
		if(push != null) {
			push.UpdateTarget(direction);
		}
		if(thrower != null) {
			thrower.UpdateTarget(direction);
		}
		// Closing the menu also clears the tile, so a later rotate or sell needs a newly selected
		// tile.
		ExitGui();
	}

	// Upgrade demon placeholder code
	public void UpgradeTurret() {
		Debug.Log("Upgrades coming soon :^)");
		ExitGui();
	}

	// Sell the demon on the tile that was clicked
	public void SellTurret() {
		PullDemon_Controller pull = tile.turret.GetComponent<PullDemon_Controller>();
		PushDemon_Controller push = tile.turret.GetComponent<PushDemon_Controller>();
		ThrowDemon_Controller thrower = tile.turret.GetComponent<ThrowDemon_Controller>();
		if(pull != null) {
			Game_Controller.instance.AddHealth(pull.sellValue);
			// Turrets are removed from their type list and allDemons before Destroy, so the lists
			// keep no destroyed objects.
			Game_Controller.instance.pullDemons.Remove(tile.turret.gameObject);
		}
		if(push != null) {
			Game_Controller.instance.AddHealth(push.sellValue);
			Game_Controller.instance.pushDemons.Remove(tile.turret.gameObject);
		}
		if(thrower != null) {
			Game_Controller.instance.AddHealth(thrower.sellValue);
			Game_Controller.instance.throwDemons.Remove(tile.turret.gameObject);
		}
		// Must run before Destroy and before ExitGui, while tile.turret still exists.
		RemoveTurretIndicator();
		tile.turret.GetComponent<Demon_Controller>().ClearTargetedTiles();
		Game_Controller.instance.allDemons.Remove(tile.turret.gameObject);
		Destroy(tile.turret.gameObject);
		ExitGui();
	}

	// Open the GUI for building the demon
	public void OpenBuildGUI() {
		buildGUI.SetActive(true);
		rotateGUI.SetActive(false);
		editGUI.SetActive(false);
		firstRotateGUI.SetActive(false);
		GUIopen = true;
	}

	// Open the GUI for showing the actual rotation transforms of the demon
	public void OpenFirstRotateGUI() {
		// Child 5 holds the preview image; children 0 to 3 are the arrows that RotateGUIButtons
		// turns.
		Image image = firstRotateGUI.transform.GetChild(5).GetComponent<Image>();
		if(turretType == 1) {
			image.sprite = pullSprite;
			ActivePanel_Controller.instance.SetActivePanel(ActivePanel_Controller.PanelContent.DEMON_PULL);
			// Only the pull demon flips the arrows, so its directions read reversed compared with
			// push and throw.
			RotateGUIButtons(firstRotateGUI);
		}
		if(turretType == 2) {
			image.sprite = pushSprite;
			ActivePanel_Controller.instance.SetActivePanel(ActivePanel_Controller.PanelContent.DEMON_PUSH);
		}
		if(turretType == 3) {
			image.sprite = throwSprite;
			ActivePanel_Controller.instance.SetActivePanel(ActivePanel_Controller.PanelContent.DEMON_THROW);
		}
		buildGUI.SetActive(false);
		rotateGUI.SetActive(false);
		editGUI.SetActive(false);
		firstRotateGUI.SetActive(true);
		GUIopen = true;
	}

	// Build the demon
	public void BuildTurret(int direction) {
		if(tile != null) {
			tile.BuildTurret(direction);
		}
	}

	// Rotate
	public void RotateGUIButtons(GameObject guiToRotate) {
		GameObject child;
		// Only the first four children are arrow buttons; each call turns them 180 degrees, so a
		// second call undoes the first.
		for(int i = 0; i < 4; i++) {
			child = guiToRotate.transform.GetChild(i).gameObject;
			child.transform.Rotate(new Vector3(0, 0 , 180));
		}
	}

	// Open the rotate GUI
	public void OpenRotateGUI() {
		if(tile != null && tile.turret != null) {
			if(tile.turret.GetComponent<Demon_Controller>().type == Demon_Controller.DemonType.DEMON_ATTRACT) {
				RotateGUIButtons(rotateGUI);
			}
		}
		buildGUI.SetActive(false);
		rotateGUI.SetActive(true);
		editGUI.SetActive(false);
		firstRotateGUI.SetActive(false);
		GUIopen = true;
	}

	// Open the edit demon GUI
	public void OpenEditGUI() {
		buildGUI.SetActive(false);
		rotateGUI.SetActive(false);
		editGUI.SetActive(true);
		firstRotateGUI.SetActive(false);
		GUIopen = true;
	}

	// Close the GUI
	public void ExitGui() {
		// Indicators are removed before tile is set to null, because afterwards the turret can no
		// longer be reached.
		RemoveTurretIndicator();
		DisableAll();
		GUIopen = false;
		// Stored so GuiRecentlyClosed can ignore the same click that closed the menu. Game time,
		// since age stops while this object is inactive.
		timeGuiClosed = Time.time;
		tile = null;
	}

	// Remove the blue arrows that tell the rotation of a demon
	public void RemoveTurretIndicator() {
		if(tile != null) {
			if(tile.turret != null) {
				PullDemon_Controller pull = tile.turret.GetComponent<PullDemon_Controller>();
				PushDemon_Controller push = tile.turret.GetComponent<PushDemon_Controller>();
				ThrowDemon_Controller thrower = tile.turret.GetComponent<ThrowDemon_Controller>();
				if(pull != null) {
					pull.RemoveSprites();
				}
				if(push != null) {
					push.RemoveSprites();
				}
				if(thrower != null) {
					thrower.RemoveSprites();
				}
			}
		}
	}

	// Get the build gameObject before instantiating
	public GameObject GetTurretToBuild() {
		if(turretType == 1) {
			turretToBuild = PullDemon_Prefab;
		}
		if(turretType == 2) {
			turretToBuild = PushDemon_Prefab;
		}
		if(turretType == 3) {
			turretToBuild = ThrowDemon_Prefab;
		}
		// For any other type the previously chosen prefab is returned, or null if none was ever
		// chosen.
		return turretToBuild;
	}

	// Determines if the rotation and build has not been blocked
	public bool CanBuild() {
		Debug.Log("GUI: " + GUIopen + "Camera: " + cameraMoving );
		return (!GUIopen && !cameraMoving);
	}

	// Displays a sphere around the active tile. Use this to calculate the "dead zone"
	private void OnDrawGizmos() {
		if(tile != null) {
			Vector3 tileScreenPoint = Camera.main.WorldToScreenPoint(tile.gameObject.transform.position);
			Vector3 debugPointScreen = tileScreenPoint + new Vector3(120f, 0, 0);
			Vector3 debugPointWorld = Camera.main.ScreenToWorldPoint(debugPointScreen);
			float sphereWorldSpaceRadius = ((Vector2)debugPointWorld - (Vector2)tile.gameObject.transform.position).magnitude;
			Gizmos.DrawWireSphere(tile.transform.position, sphereWorldSpaceRadius);
		}
	}

	// Check to see if the GUI was closed in the last x seconds
	public bool GuiRecentlyClosed() {
		if(GUIopen) {
			return true;
		} else if(Time.time - timeGuiClosed < .1f) {
			return true;
		} else {
			return false;
		}
	}

	//Placeholder code to test the game controller
	public void ToggleAutoPlayTurns() {
		if(Game_Controller.instance.testTurns) {
			Game_Controller.instance.testTurns = false;
		} else {
			Game_Controller.instance.testTurns = true;
		}
	}
}
