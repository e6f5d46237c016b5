using UnityEngine;

/// <summary>
/// Orbiting camera for the game board: it follows a separate target object, pans and zooms, turns
/// in 60 degree steps and can switch to top view.
/// </summary>
public class MainCameraController : MonoBehaviour
{
    //set to 60 if moving up and down is too gradual
    private float cameraVelocity = 20.0f;

    //rotation parameters
    private Vector3 initialRotation;
    private Vector3 initialPosition;
    private float initialOrthograpicSize;

    //always pause updates when canvas menu is being viewed
    private static bool paused = false; 
    
    //rotation parameters
    private static float cameraAngleTarget = 30f;
    public bool smoothRotation = false;
    private float cameraSmoothRotationVelocity = 5.0f;
    private static bool cameraSmoothRotating = false;

    //move parameters
    public bool smoothMove = false;
    private float cameraSmoothMoveVelocity = 2.0f;
    private static bool cameraSmoothMoving = false;
    private static Vector3 cameraPosTarget = new Vector3(0, 0, 0); //world position

    //zoom parameters
    public bool smoothZoom = false;
    private float cameraSmoothZoomVelocity = 3.0f;
    private static bool cameraSmoothZooming = false;
    private static float cameraZoomLevel = 13.0f;
    
    //target the camera will focus on
    public GameObject cameraTarget = null;
    public static GameObject cameraTargetStatic = null;

    private float cameraDistanceFromTargetX;        //the camera's x distance away from the camera target
    private float cameraDistanceFromTargetYOffset;  //the camera's y distance away from the camera target

    private static bool topViewMode = false;
    public static bool gameStarted = false;
    public static bool blockInput = false;

    /// <summary>
    /// Six-step facing index from 0 to 5 that follows Q and E; it wraps at both ends so it always
    /// stays in range.
    /// </summary>
    public static int direction = 0;
    
    void Awake ()
    {
        // The starting transform and orthographic size are kept so ResetCamera can restore them
        // later.
        initialRotation = transform.eulerAngles;
        initialPosition = this.transform.position;
        initialOrthograpicSize = Camera.main.orthographicSize;
        paused = false;
    }

	// Use this for initialization
    void Start()
    {
        //set topview mode to off on start
        topViewMode = false;
        cameraSmoothRotating = false;

        //set camera to focus on target and not to rotate along its z axis
        transform.LookAt(cameraTarget.transform.position);

        //get distance from camera target
        cameraDistanceFromTargetX = Vector3.Distance(transform.position, new Vector3(0, 0, 0));
        // Added height on top of the horizontal distance, so the camera sits above the target as
        // well as behind it.
        cameraDistanceFromTargetYOffset = 6f;   //this +6 in the distance from the target's y axis
        
        //set the camera transform to the lookat target and rotate the camera angle in the y axis
        cameraTarget.transform.position = new Vector3(0, 0, 0);
        // Matches the starting cameraAngleTarget of 30 so the first smooth turn begins from where
        // the target already points.
        cameraTarget.transform.Rotate(Vector3.up * (30));
        cameraAngleTarget = 30f;

        // Static copy so the static moveCameraTo methods can read the target's height.
        cameraTargetStatic = cameraTarget;

        gameStarted = false;
        blockInput = false;
        direction = 0;
    }
	
	// Update is called once per frame
    void Update()
    {
        // Nothing moves the camera until the game sets gameStarted.
        if (!gameStarted) return;
        #region InputHandling

        //NOTE: IF BlockInput IS TRUE MOST CAMERA METHODS WILL BE DISABLED PROVIDED THAT THEY PASS AN UPDATE CALL IN THE  GAMELOGIC.CS
        bool panKeyHeld = false, wheelScrolled = false, isQOrE = false;
        if (!blockInput)
        {
            //gets the mouse input
            if (Input.GetAxis("Mouse ScrollWheel") != 0f)
            {
                // A manual wheel step is skipped during a smooth zoom, but wheelScrolled still cancels
                // that zoom further down.
                if (!cameraSmoothZooming)
                {
                    //get direction
                    int direction = 0; //back
                    if (Input.GetAxis("Mouse ScrollWheel") > 0)
                    {
                        direction = -1; //forward
                    }
                    else
                    {
                        direction = 1; //back
                    }
                    // Each wheel notch changes the size by 3 and is clamped to 10..25, so from 13
                    // two notches out give 19, then 25.
                    Camera.main.orthographicSize += direction*3;
                    if (Camera.main.orthographicSize > 25f)
                    {
                        Camera.main.orthographicSize = 25f;
                    }
                    else if (Camera.main.orthographicSize < 10f)
                    {
                        Camera.main.orthographicSize = 10f;
                    }
                }
                wheelScrolled = true;
            }

            //gets keyboard/button camera controls
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.UpArrow))
            {
                Vector3 cameraMove = Vector3.left * cameraVelocity * Time.deltaTime;
                // Keys still set panKeyHeld during a smooth move so that the move below can be
                // cancelled.
                if (!cameraSmoothMoving)
                {
                    cameraTarget.transform.Translate(cameraMove);
                }
                panKeyHeld = true;
            }
            else if ((Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.DownArrow)))
            {
                Vector3 cameraMove = Vector3.right * cameraVelocity * Time.deltaTime;
                if (!cameraSmoothMoving)
                {
                    cameraTarget.transform.Translate(cameraMove);
                }
                panKeyHeld = true;
            }
            
            if ((Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.LeftArrow)))
            {
                if (!cameraSmoothMoving)
                {
                    cameraTarget.transform.Translate(Vector3.forward * cameraVelocity * Time.deltaTime);
                }
                panKeyHeld = true;
            }
            else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.RightArrow))
            {
                if (!cameraSmoothMoving)
                {
                    cameraTarget.transform.Translate(Vector3.back * cameraVelocity * Time.deltaTime);
                }
                panKeyHeld = true;
            }
            
            //check boundaries
            Vector3 curPos = cameraTarget.transform.position;
            if (curPos.x < -50f)
            {
                curPos.x = -50f;
            }
            else if (curPos.x > 50f)
            {
                curPos.x = 50f;
            }
            if (curPos.z < -50f)
            {
                curPos.z = -50f;
            }
            else if (curPos.z > 50f)
            {
                curPos.z = 50f;
            }
            
            cameraTarget.transform.position = curPos;

            if (Input.GetKeyDown(KeyCode.Q))
            {
                isQOrE = true;

                if (smoothRotation)
                {
                    if (!cameraSmoothRotating)
                    {
                        cameraSmoothRotating = true;
                        cameraAngleTarget += 60;
                    }
                    else if (isQOrE)
                    {
                        cameraSmoothRotating = true;
                        cameraAngleTarget += 60;
                    }
                }
                else
                {
                    // Without smoothing the angle is applied straight away and the goal stays in
                    // step for later smooth turns.
                    cameraSmoothRotating = false;
                    cameraAngleTarget += 60;
                    Vector3 angle = cameraTarget.transform.eulerAngles;
                    angle.y = cameraAngleTarget;
                    cameraTarget.transform.eulerAngles = angle;
                }

                direction--;
                if (direction < 0)
                {
                    direction = 5;
                }
            }
            else if (Input.GetKeyDown(KeyCode.E))
            {
                isQOrE = true;
                if (smoothRotation)
                {
                    if (!cameraSmoothRotating)
                    {
                        cameraSmoothRotating = true;
                        cameraAngleTarget -= 60;
                    }
                    else if (isQOrE)
                    {
                        cameraSmoothRotating = true;
                        cameraAngleTarget -= 60;
                    }
                }
                else
                {
                    cameraSmoothRotating = false;
                    cameraAngleTarget -= 60;
                    Vector3 angle = cameraTarget.transform.eulerAngles;
                    angle.y = cameraAngleTarget;
                    cameraTarget.transform.eulerAngles = angle;
                }

                direction++;
                if (direction > 5)
                {
                    direction = 0;
                }
            }
            if (Input.GetKeyDown(KeyCode.R))
            {
                if (topViewMode)
                {
                    topViewMode = false;
                    GameLogic.toggleTopViewMode(false);
                    UnitAttackAnimationManager.ToggleTopView(false);
                }
                else
                {
                    topViewMode = true;
                    GameLogic.toggleTopViewMode(true);
                    UnitAttackAnimationManager.ToggleTopView(true);
                }
            }
        }
        #endregion

        #region UpdatingMethods
        //for smooth rotating update
        if (!paused)
        {
            if (cameraSmoothRotating)
            {
                //move quaternion with rotate towards
                Vector3 targetRot = new Vector3(cameraTarget.transform.eulerAngles.x, cameraAngleTarget, cameraTarget.transform.eulerAngles.z);
                // Lerp works on the Euler values, so each frame covers part of the gap that is
                // left and never quite reaches it; the 0.2 degree limit below ends the turn.
                float yRotMove = Vector3.Lerp(cameraTarget.transform.rotation.eulerAngles, targetRot, Time.deltaTime * (cameraSmoothRotationVelocity)).y;
                float cameraMoveAmount = yRotMove - cameraTarget.transform.eulerAngles.y;
                float currentRotation = cameraMoveAmount + cameraTarget.transform.eulerAngles.y;
                // Passing 360 or going under 0 sets yaw to the same angle within 0..360 (0, then
                // turned by the rest) and folds the goal into 0..360, so later lerps do not take
                // the long way round.
                if (currentRotation >= 360)
                {
                    currentRotation -= 360;
                    Vector3 curTargetAngle = cameraTarget.transform.eulerAngles;
                    cameraTarget.transform.eulerAngles = new Vector3(curTargetAngle.x, 0, curTargetAngle.z);
                    cameraTarget.transform.Rotate(Vector3.up * currentRotation);
                    if (cameraAngleTarget >= 360)
                    {
                        cameraAngleTarget -= 360;
                    }
                }
                else if (currentRotation < 0)
                {
                    currentRotation += 360;
                    Vector3 curTargetAngle = cameraTarget.transform.eulerAngles;
                    cameraTarget.transform.eulerAngles = new Vector3(curTargetAngle.x, 0, curTargetAngle.z);
                    cameraTarget.transform.Rotate(Vector3.up * currentRotation);
                    if (cameraAngleTarget < 0)
                    {
                        cameraAngleTarget += 360;
                    }
                }
                //if the camera is not reaching the desired transform then continue rotating somehow there is some weird bug, the quaternions never reach their directions
                else if (Vector3.Distance(cameraTarget.transform.eulerAngles, targetRot) > 0.2f)
                {
                    cameraTarget.transform.Rotate(Vector3.up * cameraMoveAmount);
                }
                else
                {
                    cameraSmoothRotating = false;
                    if (cameraAngleTarget >= 360)
                    {
                        cameraAngleTarget -= 360;
                    }
                }
            }

            //for smooth translating remember to only move in the x and z axis
            if (cameraSmoothMoving)
            {
                // Pressing a pan key stops the smooth move; this frame still does one last lerp
                // step.
                if (panKeyHeld)
                {
                    cameraSmoothMoving = false;
                }
                float delta = Time.deltaTime * (cameraSmoothMoveVelocity);
                cameraTarget.transform.position = Vector3.Lerp(cameraTarget.transform.position, cameraPosTarget, delta);
                if (Vector3.Distance(cameraTarget.transform.position, cameraPosTarget) < 0.05f)
                {
                    cameraSmoothMoving = false;
                }
            }

            //for smooth zoom, only manipulate the camera's orthographic size
            if (cameraSmoothZooming)
            {
                if (wheelScrolled)
                {
                    cameraSmoothZooming = false;
                }

                // Stops once the size is within 0.05 of the goal, after this final lerp.
                if (Mathf.Abs(Camera.main.orthographicSize - cameraZoomLevel) < 0.05f)
                {
                    cameraSmoothZooming = false;
                }
                Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, cameraZoomLevel, Time.deltaTime * cameraSmoothZoomVelocity);
            }
        }

        //for camera position update always update this so that the camera always goes where it needs to go
        if (topViewMode)
        {
            // In top view the camera sits almost straight above the target; the small back offset
            // leaves LookAt a direction away from straight up.
            Vector3 destination = cameraTarget.transform.position + cameraTarget.transform.forward * (-1) * (0.01f) + cameraTarget.transform.up * (1) * (cameraDistanceFromTargetX + cameraDistanceFromTargetYOffset);
            transform.position = destination;
        }
        else
        {
            // Otherwise the camera is behind the target by the horizontal distance and above it by
            // that distance plus 6; it is set every frame, even while paused.
            Vector3 destination = cameraTarget.transform.position + cameraTarget.transform.forward * (-1) * (cameraDistanceFromTargetX) + cameraTarget.transform.up * (1) * (cameraDistanceFromTargetX + cameraDistanceFromTargetYOffset);
            transform.position = destination;
        }
        transform.LookAt(cameraTarget.transform.position);
        #endregion
    }

    public static void moveCameraTo(Vector3 targetWorldPos, bool smooth)
    {
        Vector2 xzPos = new Vector2(targetWorldPos.x, targetWorldPos.z);
        moveCameraTo(xzPos, smooth);
    }

    /// <summary>
    /// Only x and z are used; y stays at the target's current height, so the move stays level.
    /// </summary>
    public static void moveCameraTo(Vector2 targetWorldPosXZ, bool smooth)
    {
        // Without smooth the position is only stored: nothing moves the target to it until a later
        // smooth move.
        if (smooth)
        {
            cameraSmoothMoving = true;
        }

        //the camera flies in the y axis as well, so here we get only the y position as a constant to correct it
        float correctionYPos = cameraTargetStatic.transform.position.y;

        cameraPosTarget = new Vector3(targetWorldPosXZ.x, correctionYPos, targetWorldPosXZ.y);
    }

    /// <summary>
    /// Without smooth the level is only stored and the size is not changed.
    /// </summary>
    public static void zoomCameraTo(float zoomLevel, bool smooth)
    {
        if (smooth)
        {
            cameraSmoothZooming = true;
        }

        cameraZoomLevel = zoomLevel;
    }

    public static void rotateCameraTo(float angle, bool smooth)
    {
        if (smooth)
        {
            cameraSmoothRotating = true;
        }

        cameraAngleTarget = angle;
        // The angle is folded into 0..360 once, so values outside -360..720 are left out of range.
        if (cameraAngleTarget > 360)
        {
            cameraAngleTarget = cameraAngleTarget - 360;
        }
        else if (cameraAngleTarget < 0)
        {
            cameraAngleTarget = cameraAngleTarget + 360;
        }
    }

    //Used in the game setup menu to reset the camera
    public void ResetCamera()
    {
        // Does the same work as Start after putting back the saved transform, and clears every
        // static flag, because statics keep their values when the scene reloads.
        transform.position = initialPosition;
        transform.eulerAngles = initialRotation;

        Camera.main.orthographicSize = initialOrthograpicSize;

        cameraTarget.transform.eulerAngles = Vector3.zero;
        cameraTarget.transform.position = Vector3.zero;

        //set topview mode to off on start
        topViewMode = false;
        cameraSmoothRotating = false;

        //set camera to focus on target and not to rotate along its z axis
        transform.LookAt(cameraTarget.transform.position);

        //get distance from camera target
        cameraDistanceFromTargetX = Vector3.Distance(transform.position, new Vector3(0, 0, 0));
        cameraDistanceFromTargetYOffset = 6f;   //this +6 in the distance from the target's y axis

        //set the camera transform to the lookat target and rotate the camera angle in the y axis
        cameraTarget.transform.position = new Vector3(0, 0, 0);
        cameraTarget.transform.Rotate(Vector3.up * 30);

        cameraTargetStatic = cameraTarget;
        gameStarted = false;
        blockInput = false;
        cameraAngleTarget = 30;
        cameraPosTarget = Vector3.zero;
        // Clearing the smooth-zoom flag below keeps this 0 from being lerped to.
        cameraZoomLevel = 0;
        paused = false;
        cameraSmoothRotating = false;
        cameraSmoothMoving = false;
        cameraSmoothZooming = false;
    }
    public static void pause()
    {
        paused = true;
    }

    public static void resume()
    {
        paused = false;
    }

    public static bool isTopViewMode()
    {
        return topViewMode;
    }

    public static void SetTopViewModeOn(bool isOn)
    {
        topViewMode = isOn;
    }
}
