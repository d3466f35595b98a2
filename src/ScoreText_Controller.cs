using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Copies the game score into the attached Text every frame.
/// </summary>
public class ScoreText_Controller : MonoBehaviour {

	private Text scoreNum;

	// Use this for initialization
	void Start () {
		scoreNum = GetComponent<Text> ();
	}
	
	// Update is called once per frame
	void Update () {
		scoreNum.text = Game_Controller.instance.score.ToString();
	}
}
