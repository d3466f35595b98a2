/*
 * Drives a UI panel that shows a portrait, a ring, a backlight and a description for one content
 * kind. Start caches the child Image, Animator and Text components by child position, publishes
 * the object through the static instance, then draws currentContent. SetActivePanel is the one
 * path that swaps sprites, the animator controller and the text, and BuildManagement_Controller
 * calls it through instance when a demon type is picked for rotation. RunSummoningAnimation picks
 * its animator from currentContent before firing the Summon trigger, so it depends on
 * SetActivePanel having set that value first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivePanel_Controller : MonoBehaviour {

	// This defines what content to display on the tower panel
	public enum PanelContent {DEMON_PUSH, 
							  DEMON_THROW, 
							  DEMON_PULL, 
							  NEIGHBOR_BABY, 
							  NEIGHBOR_BILLY, 
							  NEIGHBOR_BLANDERS, 
							  NEIGHBOR_HELEN, 
							  NEIGHBOR_MARSHA, 
							  NEIGHBOR_WANDA,
							  NEIGHBOR_TIMMY,
							  NO_CONTENT,
							  /// <summary>
							  /// NUM_CONTENT_TYPES acts as a count marker; if it is passed to
							  /// SetActivePanel, it falls into the default branch, the same as
							  /// NO_CONTENT.
							  /// </summary>
							  NUM_CONTENT_TYPES};

	/// <summary>
	/// Assigned only in Start, so it stays unset until this object's Start has run.
	/// </summary>
	public static ActivePanel_Controller instance; // The single instance of this class

	/// <summary>
	/// Start draws this value, so whatever value is set here or in the Inspector is what the panel
	/// first shows.
	/// </summary>
	public PanelContent currentContent = PanelContent.DEMON_PULL; // The current content to display

	public Tile_Controller currentSelectedTile = null; // The current tile the player last selected

	//Object references for different attributes and panel content parts
	public Image currentImage;
	public Animator currentAnimator;
	public Image currentCircle;
	public Image currentBacklight;
	public Text currentText;
	public GameObject tileSpriteObject;

	// Active Panel resources
	public Sprite pushDemonSprite;
	public Sprite throwDemonSprite;
	public Sprite pullDemonSprite;
	public Sprite blandersSprite;
	public Sprite tileSprite;

	// Active panel resources for Demon stats
	public Sprite pushDemonCircle;
	public Sprite pushDemonBacklight;
	public Sprite throwDemonCircle;
	public Sprite throwDemonBacklight;
	public Sprite pullDemonCircle;
	public Sprite pullDemonBacklight;
	public RuntimeAnimatorController pushAnimator;
	public RuntimeAnimatorController throwAnimator;
	public RuntimeAnimatorController pullAnimator;
	public RuntimeAnimatorController babyAnimator;
	public RuntimeAnimatorController blandersAnimator;
	public RuntimeAnimatorController helenAnimator;
	public RuntimeAnimatorController billyAnimator;
	public RuntimeAnimatorController timmyAnimator;
	public RuntimeAnimatorController marshaAnimator;
	public RuntimeAnimatorController wandaAnimator;

	//Description Text Strings
	[TextArea(3, 10)]
	public string pushDemonText;
	[TextArea(3, 10)]
	public string throwDemonText;
	[TextArea(3, 10)]
	public string pullDemonText;
	[TextArea(3, 10)]
	public string blandersText;

	//Control flag for panel text
	public bool ShowPanel = true;

	// Called on initialization
	void Start () {
		instance = this;
		// Child order is load-bearing: child 0 must hold the backlight Image, child 1 the ring
		// Image, and child 2 both the portrait Image and its Animator. Reordering the hierarchy
		// swaps or breaks these references.
		currentBacklight = gameObject.transform.GetChild(0).GetComponent<Image>();
		currentCircle = gameObject.transform.GetChild(1).GetComponent<Image>();
		currentImage = gameObject.transform.GetChild(2).GetComponent<Image>();
		currentAnimator = gameObject.transform.GetChild(2).GetComponent<Animator>();
		// Takes the first Text found on this object or its children.
		currentText = gameObject.transform.GetComponentInChildren<Text>();
		// Must come after the lookups above, since SetActivePanel dereferences all four cached
		// components.
		SetActivePanel(currentContent);
	}
	
	// Called once per frame
	void Update () {
	}

	// Sets the image, text and other graphical assets the panel displays
	public void SetActivePanel(PanelContent newContent) {
		currentContent = newContent;
		// Tint and position are reset on every call, so a previous content's color or offset never
		// carries over; the portrait always sits at local (0, -54, 0).
		currentImage.color = Color.white;
		currentImage.rectTransform.localPosition = new Vector3(0, -54, 0);
		switch(currentContent) {
			case PanelContent.DEMON_PUSH:
				currentImage.enabled = true;
				currentText.enabled = true;
				currentImage.sprite = pushDemonSprite;
				currentAnimator.runtimeAnimatorController = pushAnimator;
				currentCircle.sprite = pushDemonCircle;
				currentBacklight.sprite = pushDemonBacklight;
				currentCircle.enabled = true;
				currentBacklight.enabled = true;
				currentText.text = pushDemonText;
				break;
			case PanelContent.DEMON_THROW:
				currentImage.enabled = true;
				currentText.enabled = true;
				currentImage.sprite = throwDemonSprite;
				currentCircle.sprite = throwDemonCircle;
				currentBacklight.sprite = throwDemonBacklight;
				currentCircle.enabled = true;
				currentBacklight.enabled = true;
				currentAnimator.runtimeAnimatorController = throwAnimator;
				currentText.text = throwDemonText;
				break;
			case PanelContent.DEMON_PULL:
				currentImage.enabled = true;
				currentText.enabled = true;
				currentImage.sprite = pullDemonSprite;
				currentCircle.sprite = pullDemonCircle;
				currentBacklight.sprite = pullDemonBacklight;
				currentCircle.enabled = true;
				currentBacklight.enabled = true;
				currentAnimator.runtimeAnimatorController = pullAnimator;
				currentText.text = pullDemonText;
				break;
			case PanelContent.NEIGHBOR_BLANDERS:
				currentImage.enabled = true;
				currentText.enabled = true;
				// Neighbor cases show no static sprite, ring or backlight; only the animator
				// controller and the text change between them.
				currentImage.sprite = null;
				currentCircle.sprite = null;
				currentBacklight.sprite = null;
				currentCircle.enabled = false;
				currentBacklight.enabled = false;
				currentAnimator.runtimeAnimatorController = blandersAnimator;
				currentText.text = blandersText;
				break;
			// All seven neighbor cases, this one included, set the description to blandersText.
			case PanelContent.NEIGHBOR_BABY:
				currentImage.enabled = true;
				currentText.enabled = true;
				currentImage.sprite = null;
				currentCircle.sprite = null;
				currentBacklight.sprite = null;
				currentCircle.enabled = false;
				currentBacklight.enabled = false;
				currentAnimator.runtimeAnimatorController = babyAnimator;
				currentText.text = blandersText;
				break;
			case PanelContent.NEIGHBOR_BILLY:
				currentImage.enabled = true;
				currentText.enabled = true;
				currentImage.sprite = null;
				currentCircle.sprite = null;
				currentBacklight.sprite = null;
				currentCircle.enabled = false;
				currentBacklight.enabled = false;
				currentAnimator.runtimeAnimatorController = billyAnimator;
				currentText.text = blandersText;
				break;
			case PanelContent.NEIGHBOR_HELEN:
				currentImage.enabled = true;
				currentText.enabled = true;
				currentImage.sprite = null;
				currentCircle.sprite = null;
				currentBacklight.sprite = null;
				currentCircle.enabled = false;
				currentBacklight.enabled = false;
				currentAnimator.runtimeAnimatorController = helenAnimator;
				currentText.text = blandersText;
				break;
			case PanelContent.NEIGHBOR_MARSHA:
				currentImage.enabled = true;
				currentText.enabled = true;
				currentImage.sprite = null;
				currentCircle.sprite = null;
				currentBacklight.sprite = null;
				currentCircle.enabled = false;
				currentBacklight.enabled = false;
				currentAnimator.runtimeAnimatorController = marshaAnimator;
				currentText.text = blandersText;
				break;
			case PanelContent.NEIGHBOR_WANDA:
				currentImage.enabled = true;
				currentText.enabled = true;
				currentImage.sprite = null;
				currentCircle.sprite = null;
				currentBacklight.sprite = null;
				currentCircle.enabled = false;
				currentBacklight.enabled = false;
				currentAnimator.runtimeAnimatorController = wandaAnimator;
				currentText.text = blandersText;
				break;
			case PanelContent.NEIGHBOR_TIMMY:
				currentImage.enabled = true;
				currentText.enabled = true;
				currentImage.sprite = null;
				currentCircle.sprite = null;
				currentBacklight.sprite = null;
				currentCircle.enabled = false;
				currentBacklight.enabled = false;
				currentAnimator.runtimeAnimatorController = timmyAnimator;
				currentText.text = blandersText;
				break;
			// Reached by NO_CONTENT and NUM_CONTENT_TYPES. It hides every element and clears the
			// animator controller, leaving an empty panel.
			default:
				currentImage.enabled = false;
				currentImage.sprite = null;
				currentAnimator.runtimeAnimatorController = null;
				currentText.enabled = false;
				currentCircle.sprite = null;
				currentBacklight.sprite = null;
				currentCircle.enabled = false;
				currentBacklight.enabled = false;
				break;
		}
		// Runs after the switch so it overrides the text enabling that each case performs; the
		// image, ring and backlight keep the state the case gave them.
		if(!ShowPanel) {
			currentText.enabled = false;
		}
	}

	// Tell the GUI to have the demon summon itself
	public void RunSummoningAnimation() {
		// The controller is reassigned before the trigger fires, so Summon targets the current
		// demon's controller even if the panel's animator was changed since SetActivePanel ran.
		SetSummoningAnimator();
		currentAnimator.SetTrigger("Summon");
	}

	// Set the animator to have the specific demon summon
	public void SetSummoningAnimator() {
		// Only the three demon kinds map to a controller. For example, NEIGHBOR_HELEN or
		// NO_CONTENT sets the controller to null, which also drops any neighbor animation that
		// SetActivePanel had installed.
		switch(currentContent) {
			case PanelContent.DEMON_PUSH:
				currentAnimator.runtimeAnimatorController = pushAnimator;
				break;
			case PanelContent.DEMON_PULL:
				currentAnimator.runtimeAnimatorController = pullAnimator;
				break;
			case PanelContent.DEMON_THROW:
				currentAnimator.runtimeAnimatorController = throwAnimator;
				break;
			default:
				currentAnimator.runtimeAnimatorController = null;
				break;
		}
	}

}
