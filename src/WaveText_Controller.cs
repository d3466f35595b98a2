/*
 * Shows progress such as "3 / 10", refreshed every frame from the Game_Controller singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveText_Controller : MonoBehaviour {
  private Text scoreNum;
  void Start() {
    scoreNum = GetComponent<Text>();
  }
  void Update() {
    scoreNum.text = Game_Controller.instance.waveNum.ToString() + " / " + Game_Controller.instance.maxWavesInLevel.ToString();
  }
}
