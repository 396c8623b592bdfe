using UnityEngine;

/// <summary>
/// Orbits around the pivot at a fixed 54° pitch. Only yaw (targetX) and zoom distance react to
/// input.
/// </summary>
public class CameraOrbit : MonoBehaviour {

	//Dynamic populate
	public GameObject developerConsoleObject; // Populates from Root OBJ
	public DeveloperConsole developerConsole;
	public Transform pivot; // Populates from ROOT OBJ
	public Transform target; // Populates from ROOT OBJ

	//State
    public Vector3 pivotOffset = Vector3.zero;

	private float x = 0.0f;	//Horizontal Input
	private float y = 0.0f;	//Vertical Input

	private float targetX;
	private float targetY;

	//controls
	public float distance = 10.0f;
    float targetDistance;

    float minDistance = 2.0f;
    float maxDistance = 25.0f;
    public float zoomSpeed = 1.0f;

	public float xSpeed = 200.0f;
	public float ySpeed = 140.0f;
    bool usingDpad = true;

    bool allowYTilt = true;
    public float yMinLimit = 30f;
	public float yMaxLimit = 80f;

    float xVelocity = 1.0f;
    float zoomVelocity = 1.0f;

    float xOffsetAngle = 35f;

    public bool chasingShoulder;

    CameraMove cm;

	// Use this for initialization
	void Start () {

		Vector3 angles = transform.eulerAngles;

        // Starting yaw is euler x plus 35, and the target sits a quarter turn back. For example,
        // angles.x 0 gives x 35 and targetX -55, so the camera eases round at start.
        targetX = x = angles.x + xOffsetAngle;
        targetY = y = ClampAngle(angles.y, yMinLimit, yMaxLimit);
        targetDistance = distance;
        targetX -= 90f;

		developerConsoleObject = GameObject.Find("_DeveloperConsole");
		if(developerConsoleObject){
			developerConsole = developerConsoleObject.GetComponent<DeveloperConsole>();
		}

        if(pivot) {
            cm = pivot.gameObject.GetComponent<CameraMove>();
        }
	}

	void Update() {
        // dead pivot means dead camera. 
        if(pivot && !chasingShoulder && cm && !cm.revokingActionCam) {

            float scrollAxis = 0f;

            // Scrolling over UI is ignored so panels don't zoom the camera. EventSystem.current
            // must exist here.
            if(!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
                scrollAxis = Input.GetAxis("Mouse ScrollWheel");
            }


            // Each scroll step moves the zoom target by zoomSpeed, whatever the wheel magnitude.
            if(scrollAxis > 0f) {
                targetDistance -= zoomSpeed;
            } else if(scrollAxis < 0f) {
                targetDistance += zoomSpeed;
            }

            targetDistance = Mathf.Clamp(targetDistance, minDistance, maxDistance); // Never approaches zero thereby never reaching the asymptote (aka 'pivot')

            //Skip if using Button based Navigation (D_PAD)
            if(!usingDpad) {

                // If Right Mouse Button is held or Alt+Left Mouse Button is held, rotate around the focus position
                if(Input.GetMouseButton(1) || (Input.GetMouseButton(0) && ((Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)))))
                {
                    targetX += Input.GetAxis("Mouse X") * xSpeed * 0.02f;

                    if(allowYTilt) {
                        targetY -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
                        targetY = ClampAngle(targetY, yMinLimit, yMaxLimit);
                    }
                }

                if(Input.GetAxis("VerticalJoy") != 0f || Input.GetAxis("HorizontalJoy") != 0f)
                {
                    targetX += -1f * Input.GetAxis("HorizontalJoy") * xSpeed * 0.02f;
                    if(allowYTilt) {
                        targetY -= -1f * Input.GetAxis("VerticalJoy") * ySpeed * 0.02f;
                        targetY = ClampAngle(targetY, yMinLimit, yMaxLimit);
                    }
                }

            }

            // Set Camera position quadrants
            if(cm && !cm.IsAttackingState())
            {
                
                // Current Quadrant
                if(developerConsole && developerConsole.GetKeyUp(KeybindingManager.subselect1Keybind))
                {
                    // Quarter turns: subselect1 adds 90°, subselect2 subtracts 90°. Neither works
                    // while CameraMove reports an attacking state.
                    RotateCameraQuadrant();
                }
                else if(developerConsole && developerConsole.GetKeyUp(KeybindingManager.subselect2Keybind))
                {
                    targetX -= 90f;
                }
            }

            if(Input.GetMouseButtonDown(2)) // Careful, If you trigger this when scrolling for distance, it will jump back 
            {
                ToggleCameraAngle();
            }

            // Yaw eases toward targetX over about 0.3 s. Pitch is then forced to 54° whatever
            // targetY holds.
            x = Mathf.SmoothDampAngle(x, targetX, ref xVelocity, 0.3f);
            y = 54f; // Lock Y axis here

            Quaternion rotation = Quaternion.Euler(y,x,0);

            // The actual camera controls
            distance = Mathf.SmoothDamp(distance, targetDistance, ref zoomVelocity, 0.5f, 10f, Time.deltaTime);
            // Puts the camera distance units back along the view direction. For example, distance
            // 10 at 54° is about 8.09 up and 5.88 out from the pivot.
            Vector3 position = rotation *  new Vector3(0.0f, 0.0f, -distance) + pivot.position + pivotOffset;

            // Slerp clamps t to 1, and 2*Time.time passes 1 after half a second of play, so from
            // then on the rotation is set outright.
            transform.rotation = Quaternion.Slerp(this.transform.rotation, rotation, 2*Time.time);
            transform.position = position;
        }
	}

    public void RotateCameraQuadrant()
    {
        targetX += 90f;
    }

    /// <summary>
    /// Resets zoom to 10. targetX is never wrapped, so after quarter turns a value like 405 goes to
    /// 45, not to 0.
    /// </summary>
    public void ToggleCameraAngle()
    {
        targetDistance = 10.0f;
        // If we get about 45 degrees jog the shoulder view to boresight
        if(targetX < 46f && targetX > 44f)
        {
            targetX = 0.0f;
        }
        else 
        {
            targetX = 45f;
        }

        targetY = 0f;
    }

	/// <summary>
	/// Unwraps by at most one turn before clamping. For example, -400 becomes -40, then is clamped
	/// to 30 with the default limits.
	/// </summary>
	private float ClampAngle(float angle, float min, float max) {
        if (angle < -360f) {
            angle += 360f;
        }
        if (angle > 360f) {
            angle -= 360f;
        }
        return Mathf.Clamp (angle, min, max);
    }

    // For way point object state
    public Vector3 GetTargetPosition()
    {
        // Advances the same smoothing state (x, distance, velocities) as Update, so each call also
        // moves the camera's easing on.
        targetDistance = Mathf.Clamp(targetDistance, minDistance, maxDistance);

        x = Mathf.SmoothDampAngle(x, targetX, ref xVelocity, 0.3f);
        y = 54f; // Lock Y axis here

        Quaternion rotation = Quaternion.Euler(y,x,0);

        // The actual camera controls
        distance = Mathf.SmoothDamp(distance, targetDistance, ref zoomVelocity, 0.5f, 10f, Time.deltaTime);
        Vector3 position = rotation *  new Vector3(0.0f, 0.0f, -distance) + pivot.position + pivotOffset;

        return position;
    }

    // For way point object state
    public Quaternion GetTargetRotation()
    {
        // Also advances x and xVelocity, not only reads them.
        x = Mathf.SmoothDampAngle(x, targetX, ref xVelocity, 0.3f);
        y = 54f; // Lock Y axis here

        Quaternion rotation = Quaternion.Euler(y,x,0);
        return rotation;
    }

    public float GetTargetDistance()
    {
        return targetDistance;
    }
}
