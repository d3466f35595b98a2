/*
 * Runs a real-time turret that finds the nearest tagged neighbor not already being pushed and
 * sends it back along its path. Update advances age only while the game is unpaused and refreshes
 * the target at most every 0.5 s of age. It fires once age - lastFired exceeds reloadTimer, aims
 * child 0 at the target, and tints the renderer from yellow back to orange while reloading.
 */
using UnityEngine;

public class ReverseDemon_Controller : MonoBehaviour {

	private GameObject targetNeighbor = null;

	public float age;

	/// <summary>
	/// With lastFired at -1 and reloadTimer at 3, the first shot can happen once age passes 2.
	/// </summary>
	public float lastFired = -1f;

	/// <summary>
	/// Starting at -0.5 makes the first search run on the first frame where age is above zero.
	/// </summary>
	private float lastTargetFound = -0.5f;

	private bool reloading;

	private Transform rotater;

	public float reloadTimer = 3f;

	public Tile_Controller tile;
	private Color primary = new Color(1, 0.5f, 0);

	public float range = 1.5f;
	public int pushback = 3;

	public string neighborTag = "Neighbor";

	public int cost = 1;

	// Use this for initialization
	void Start () {
		rotater = transform.GetChild (0);
		//Assumes that children[0] is the arrow
		rotater.up = rotater.right;
	}

	void UpdateTarget() {
		GameObject[] neighbors = GameObject.FindGameObjectsWithTag (neighborTag);
		float shortestDistance = Mathf.Infinity;

		GameObject chosenNeighbor = null;

		foreach (GameObject neighbor in neighbors) {
			if (!neighbor.GetComponent <Neighbor_Controller>().beingPushed) {
				float distance = Vector2.Distance (transform.position, neighbor.transform.position);

				if (distance < shortestDistance) {
					if (distance <= range) {
						shortestDistance = distance;
						chosenNeighbor = neighbor;
					}
				}
			}
		}

		targetNeighbor = chosenNeighbor;

	}

	// Update is called once per frame
	void Update () {

		if (!Game_Controller.instance.paused) {
			age += Time.deltaTime;
		}

		if (FindTargetCondition ()) {
			UpdateTarget ();
		}

		if (age - lastFired > reloadTimer) {
			if (reloading) {
				Debug.Log("Can Fire");
			}
			reloading = false;
			if (targetNeighbor != null) {
				Fire ();
			} 
		}

		if (targetNeighbor != null) {
			// A neighbor at exactly range can be chosen by UpdateTarget yet is dropped here, since
			// this test is strict.
			if (Vector2.Distance (transform.position, targetNeighbor.transform.position) < range) { 
				TransformUtil.LookAt2D (rotater, targetNeighbor.transform.position);
			}
			else {
				targetNeighbor = null;
			}
		}
		else {
			if (targetNeighbor == null) {
				rotater.rotation = Quaternion.Euler (0f, 0f, 0f);
			}

		}

		if (reloading) {
			gameObject.GetComponent<Renderer> ().material.color = Color.Lerp (Color.yellow, primary, (age - lastFired) / reloadTimer);
		} else {
			gameObject.GetComponent<Renderer> ().material.color = primary;
		}
	}

	//Determine whether or not the search needs to be updated
	bool FindTargetCondition() {
		if (age - lastTargetFound > 0.5f) {
			lastTargetFound = age;
			return true;
		} else
			return false; //False by default
	}

	void Fire() {
		Neighbor_Controller n = targetNeighbor.GetComponent<Neighbor_Controller>();
		// A neighbor already being pushed leaves lastFired unchanged, so the shot is retried on
		// the next frame.
		if (!n.beingPushed) {
			lastFired = age;

			reloading = true;

			// Example: pathIndex 5 and pushback 3 give goalIndex 4 and a push goal of
			// pathToGoal[2]; at pathIndex 0 the neighbor is destroyed instead.
			int target = n.pathIndex - pushback;
			int goalIndex = n.pathIndex - 1;
			if (goalIndex >= 0) {
				n.setTarget(goalIndex, null);
				n.rate = n.defaultRate * 2;

				n.beingPushed = true;
				n.pushAlongPath = true;

				// With a negative target the push goal is left unchanged.
				if (target >= 0) {
					n.pushGoal = n.pathToGoal [target];
				}
			} else {
				Destroy (targetNeighbor);
			}

		}

	}

	void OnMouseDown() {
		tile.OpenEditGUI ();
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (transform.position, range);
	}
}
