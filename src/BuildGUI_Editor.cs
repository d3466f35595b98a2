using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Limits which build and first-rotation buttons can be pressed, by greying out every option except
/// the allowed one.
/// </summary>
public class BuildGUI_Editor : MonoBehaviour {

	// The build direction the turret will use
	public enum RotateDirection {LEFT, 
								 RIGHT, 
								 UP, 
								 DOWN,
							     ANY_DIRECTION};

	// The turret type that will be built
	public enum TurretToBuild {PULL_DEMON, 
								 PUSH_DEMON, 
								 SPRING_DEMON,
							     ANY_DEMON};

	//Object references for build and rotate GUIs
	public GameObject turretGUI;
	private GameObject buildGUI;
	private GameObject firstRotateGUI;
	private GameObject rotateGUI;

	//Parameters for the current demon type to use and the current rotation to use
	public TurretToBuild turretToAllow = TurretToBuild.ANY_DEMON;
	public RotateDirection rotationToAllow = RotateDirection.ANY_DIRECTION;

	//Find some object references to make management easier
	void OnEnable() {
		if(turretGUI == null) {
			turretGUI = GameObject.FindGameObjectWithTag("TurretGUI");
		}
		// Only direct children are searched, so the tagged GUIs must sit right under turretGUI.
		foreach (Transform child in turretGUI.transform) {
			if(child.gameObject.tag.Equals("BuildGUI")) {
				buildGUI = child.gameObject;
			}
			if(child.gameObject.tag.Equals("FirstRotateGUI")) {
				firstRotateGUI = child.gameObject;
			}
		}
		SetCurrentDemonToBuild();
		SetCurrentRotation();
	}

	//Sets the current Demon that will be sent to the Tile for construction
	private void SetCurrentDemonToBuild() {
		// The last child is skipped; button i matches TurretToBuild value i, so PULL_DEMON is
		// child 0.
		for(int i = 0; i < buildGUI.transform.childCount - 1; i++) {
			// With ANY_DEMON every button in range stays usable.
			if(turretToAllow != TurretToBuild.ANY_DEMON && i != (int)turretToAllow) {
				Transform child = buildGUI.transform.GetChild(i);
				child.GetComponent<Button>().interactable = false;
				child.GetComponent<Image>().color = new Color(1, 1, 1, .6f);
			} else {
				Transform child = buildGUI.transform.GetChild(i);
				child.GetComponent<Button>().interactable = true;
				child.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
				Debug.Log("CHild: " + i);
			}
		}
	}

	//Sets the current rotation for the current turret that was clicked
	private void SetCurrentRotation() {
		// The last two children are skipped; child i matches RotateDirection value i.
		for(int i = 0; i < firstRotateGUI.transform.childCount - 2; i++) {
			if(rotationToAllow != RotateDirection.ANY_DIRECTION && i != (int)rotationToAllow) {
				Debug.Log(" Not enabled: " + i);
				Transform child = firstRotateGUI.transform.GetChild(i);
				child.GetComponent<Button>().interactable = false;
				child.GetComponent<Image>().color = new Color(1, 1, 1, .6f);
			} else {
				Transform child = firstRotateGUI.transform.GetChild(i);
				child.GetComponent<Button>().interactable = true;
				child.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
			}
		}
	}

	void OnDisable() {
	}
}
