using UnityEngine;

/// <summary>
/// Pinch-zooms and one-finger drag-pans the main camera, keeping the view inside the area seen at
/// maxOrtho.
/// </summary>
public class Camera_Controller : MonoBehaviour {

    public Camera cam;
    public float orthoZoomSpeed = 0.07f;
    public float minOrtho = 3.0f;
    /// <summary>
    /// -1 means "use the camera's starting orthographic size as the zoom-out limit"; any other
    /// value set in the inspector is kept.
    /// </summary>
    public float maxOrtho = -1;
    public Vector2 maxs;
    public Vector2 mins;
    public Vector3 screenBoundary;
    Vector2 startPos; //touch camera controls
    Transform panel; //for checking the side panel (hide) position
    Transform bottomDeadZone; //for checking the side panel (hide) position

    //for fixing gui size
    float defaultPanelScale;
    float defaultDeadZoneScale;
    // Use this for initialization
    void Start () {
        cam = Camera.main;
        //make camera var if maxSize hasn't been adjusted in the inspector 
        if (maxOrtho == -1)
        {
            maxOrtho = cam.orthographicSize;
        }
        //Move the camera to the "max" size for now, so that we can find the true max bounds of the camera view
        float startingOrthoOfCamera = cam.orthographicSize;
        // Bounds are measured at the widest zoom so panning can never reveal space beyond the
        // fully zoomed-out view; the size is restored right after.
        cam.orthographicSize = maxOrtho;
        //Finds the bottom left corner of the Camera's bounds
        mins = Camera.main.ViewportToWorldPoint(new Vector3(0,0));
        //Finds the top right corner of the camera's bounds
        maxs = Camera.main.ViewportToWorldPoint(new Vector3(1, 1));
        
        cam.orthographicSize = startingOrthoOfCamera;


        

    }
	
	// Update is called once per frame
	void Update ()
    {
        // While a build GUI is open, touches do not move the camera, but the position is still
        // clamped below.
        if (!BuildManagement_Controller.instance.GUIopen)
        {
            //If they're trying to zoom: (2 fingers)
            if (Input.touchCount == 2)
            {
                BuildManagement_Controller.instance.cameraMoving = true;

                //Zooming
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
                float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

                // Positive when the fingers move closer, so pinching in grows orthographicSize
                // (zooms out). E.g. 200px apart last frame, 180px now: +20 * 0.07 = +1.4 units.
                float difference = prevMagnitude - currentMagnitude;
                cam.orthographicSize += difference * orthoZoomSpeed;
                cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, minOrtho, maxOrtho);
            }
            //If they're trying to swipe: (1 finger)
            else if (Input.touchCount == 1)
            {
                Touch touchZero = Input.GetTouch(0);
                switch (touchZero.phase)
                {
                    case TouchPhase.Began: //record starting position
                        startPos = touchZero.position;
                        break;
                    case TouchPhase.Moved: //Move finger
                        // A 20-pixel dead zone from the touch start keeps taps from being treated
                        // as camera drags.
                        if ((touchZero.position - startPos).magnitude > 20)
                        {
                            BuildManagement_Controller.instance.cameraMoving = true;
                            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                            Vector2 deltaMagnitude = touchZero.position - touchZeroPrevPos;

                            //move with finger: 2 * orthographicSize world units span Screen.height pixels
                            cam.transform.position += (Vector3)deltaMagnitude * -(2 * cam.orthographicSize / Screen.height);

                            //clamp camera position in range
                            ClampCameraPosition();
                        }
                        break;
                    case TouchPhase.Ended: //stop moving
                        BuildManagement_Controller.instance.cameraMoving = false;
                        break;
                }
            }
            else // no touches = no moving
            {
                BuildManagement_Controller.instance.cameraMoving = false;
            }
        }
        // Clamped every frame, not only while dragging, because a zoom change shrinks the allowed
        // range and can leave the camera outside it.
        ClampCameraPosition();

    }
    /// <summary>
    /// Keeps the whole view inside mins..maxs. At maxOrtho the view exactly fills that box, so both
    /// clamp limits meet at the centre and the camera cannot pan.
    /// </summary>
    void ClampCameraPosition()
    {
        float horizCamSize = (cam.ViewportToWorldPoint(new Vector2(1, 0)) - cam.ViewportToWorldPoint(new Vector2(0, 0))).magnitude;
        float vertCamSize = (cam.ViewportToWorldPoint(new Vector2(0, 1)) - cam.ViewportToWorldPoint(new Vector2(0, 0))).magnitude;
        float camX = cam.transform.position.x;
        float camY = cam.transform.position.y;

        // Apply constraints to camera Position, based on the mins and maxes of camera view
        camX = Mathf.Clamp(camX, mins.x + (horizCamSize * .5f), maxs.x - (horizCamSize * .5f));
        camY = Mathf.Clamp(camY, mins.y + (vertCamSize * .5f), maxs.y - (vertCamSize * .5f));

        //update camera position
        cam.transform.position = new Vector3(camX, camY, cam.transform.position.z);
    }

    /// <summary>
    /// Editor-only lines showing the side panel's left edge and the bottom dead zone's top edge in
    /// world space.
    /// </summary>
    void OnDrawGizmos()
    {
        if (cam != null)
        {
            if (BuildManagement_Controller.instance != null)
            {
                float sidePanelRawMin = cam.ScreenToWorldPoint(new Vector3(BuildManagement_Controller.instance.sidePanelPositionX, 0)).x;
                float deadZoneMax = cam.ScreenToWorldPoint(new Vector3(0, BuildManagement_Controller.instance.deadZoneY)).y;

                Vector3 tl = new Vector3(sidePanelRawMin, mins.y);
                Vector3 tr = new Vector3(sidePanelRawMin, maxs.y);
                Vector3 bl = new Vector3(mins.x, deadZoneMax);
                Vector3 bt = new Vector3(maxs.x, deadZoneMax);

                Gizmos.DrawLine(tl, tr);
                Gizmos.DrawLine(bl, bt);
            }
        }
    }
}
