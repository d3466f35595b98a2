using UnityEngine;

/// <summary>
/// Bobs an object sideways and/or pulses its scale on sine waves driven by its own age.
/// </summary>
public class Arrow_Controller : MonoBehaviour {
	private float age; // The time alive
	private Vector3 initialPos; // The initial position of this object

	//Effect Flags
	public bool scaleObject = false; // Flag to scale a gameObject
	public bool moveObject = true; // Flag to move a game object

	//Scale and move speed
	public float moveSpeed = 10f; // The move speed
	public float scaleSpeed = 10f; // The scale speed

	//Scaling and movement scale factors
	public float scaleFactor = .15f; // The scale scaling factor
	public float moveFactor = .15f; // The move scaling factor
	
	// Called on initialization
	void Start () {
		age = 0f;
		initialPos = gameObject.transform.position;
	}
	
	// Called once per frame
	void Update () {
		age += Time.deltaTime; // Increment the time alive
		//Move the object if flagged to do so
		if(moveObject) {
			// The object sways around initialPos.
			Vector3 displacement = new Vector3(Mathf.Sin(age * moveSpeed) * moveFactor, 0, 0);
			gameObject.transform.position = initialPos + displacement;
		}
		//Scale the object if flagged to do so
		if(scaleObject) {
			float currScale;
			currScale = Mathf.Sin(age * scaleSpeed);
			// Maps sine's -1..1 onto 1..1+scaleFactor; with the default .15 the scale swings
			// between 1 and 1.15.
			currScale = RangeMapFloat(currScale, -1f, 1f, 1f, 1f + scaleFactor);
			// Z scale is 0, which keeps the object flat as a UI or sprite element.
			Vector3 scale = new Vector3(currScale, currScale, 0);
			gameObject.transform.localScale = scale;
		}
	}

	//Generic float range mapping function
	public float RangeMapFloat (float inValue, float inStart, float inEnd, float outStart, float outEnd) {
        // Guards the division by zero below by returning the midpoint of the output range.
        if(inStart == inEnd) {
            return (outStart + outEnd) * 0.5f;
        }      
        float inDiff = inEnd - inStart;
        float outDiff = outEnd - outStart;
      
        float inPercent = inValue - inStart;
        // Example: inValue 0 on -1..1 gives 0.5, and on 1..1.15 that maps to 1.075.
        float inPercentByDiff = inPercent / inDiff;
        float outPercent = inPercentByDiff * outDiff;
      
        float outValue = outPercent + outStart;
      
        return outValue;
    }
}
