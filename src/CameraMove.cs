using UnityEngine;

/// <summary>
/// The tactical camera rig on the camera pivot ("CamPivot"). CameraOrbit on the main camera circles
/// this pivot; this class moves the pivot: after the unit it follows (the selected marine, or the
/// acting enemy), to a marine whose portrait is hovered, or by the camera keys. For an attack it
/// takes the camera itself over the attacker's shoulder toward the target, and afterwards eases it
/// back onto the orbit. The gameplay options "action cam" and "enemy camera tracking"
/// (GameplayOptionsManager) are read here.
/// </summary>
public class CameraMove : MonoBehaviour
{
    /// <summary>
    /// True while the camera eases back from the action view onto the orbit; CameraOrbit leaves the
    /// camera alone until it arrives.
    /// </summary>
    public bool revokingActionCam;
    /// <summary>
    /// Set when the commander dies, so the camera stays on the fallen commander and no longer
    /// follows the enemies.
    /// </summary>
    public bool playerDeathLock;

    /// <summary>
    /// How fast the pivot eases to the unit it follows, as a fraction per second.
    /// </summary>
    public float followSpeed = 5f;
    /// <summary>
    /// World units per second that the camera keys move the pivot.
    /// </summary>
    public float panSpeed = 8f;
    /// <summary>
    /// How fast the camera eases into and out of the action view, as a fraction per second.
    /// </summary>
    public float actionCamSpeed = 4f;
    /// <summary>
    /// Seconds the action view stays after a shot, the same as the action lock that the shot holds.
    /// </summary>
    public float actionCamDisableDelay = 2f;
    /// <summary>
    /// The action view: this far above the attacker, this far behind it and this far to its right,
    /// looking at the target.
    /// </summary>
    public float shoulderHeight = 1.5f;
    public float shoulderDistance = 1.5f;
    public float shoulderOffset = 0.5f;

    Transform followTarget;
    Vector3 destination;
    bool hasDestination;

    Transform actionTarget;
    bool actionCamActive;

    /// <summary>
    /// Distance at which the returning camera counts as back on the orbit.
    /// </summary>
    float revokeTolerance = 0.05f;

    CameraOrbit cameraOrbit;
    DeveloperConsole developerConsole;

    void Update()
    {
        HandleCameraKeys();

        if (followTarget != null)
        {
            destination = followTarget.position;
            hasDestination = true;
        }

        if (hasDestination)
        {
            transform.position = Vector3.Lerp(transform.position, destination, followSpeed * Time.deltaTime);
        }

        if (actionCamActive)
        {
            MoveCameraToActionView();
        }
        else if (revokingActionCam)
        {
            MoveCameraBackToOrbit();
        }
    }

    /// <summary>
    /// Keeps the pivot on target until another unit is followed or ClearFollowTarget. An enemy is
    /// not followed while the enemy camera tracking option is off.
    /// </summary>
    public void Follow(Transform target)
    {
        if (target == null)
        {
            return;
        }

        if (target.CompareTag("Enemy") && !IsEnemyCameraTrackingOn())
        {
            return;
        }

        followTarget = target;
    }

    /// <summary>
    /// Stops following; the pivot stays where it is.
    /// </summary>
    public void ClearFollowTarget()
    {
        followTarget = null;
        hasDestination = false;
    }

    /// <summary>
    /// Moves the pivot to where target stands now, without following it afterwards.
    /// </summary>
    public void SetCameraTarget(Transform target)
    {
        if (target == null)
        {
            return;
        }

        followTarget = null;
        destination = target.position;
        hasDestination = true;
    }

    /// <summary>
    /// While the action view is on, CameraOrbit neither moves the camera nor turns it by quadrants.
    /// </summary>
    public bool IsAttackingState()
    {
        return actionCamActive;
    }

    /// <summary>
    /// Takes the camera into the action view on the followed unit, aimed at target. Called on every
    /// frame of an attack; it does nothing when the action cam option is off or after the
    /// commander's death, and it cancels a pending DelayedDisableActionCam.
    /// </summary>
    public void EnableActionCam(Transform target)
    {
        if (target == null || playerDeathLock)
        {
            return;
        }

        if (!actionCamActive && !IsActionCamOn())
        {
            return;
        }

        CancelInvoke("DisableActionCam");
        actionTarget = target;

        if (!actionCamActive)
        {
            actionCamActive = true;
            revokingActionCam = false;

            CameraOrbit orbit = GetCameraOrbit();
            if (orbit != null)
            {
                orbit.chasingShoulder = true;
            }
        }
    }

    /// <summary>
    /// Leaves the action view: the camera eases back onto the orbit (revokingActionCam) and then
    /// CameraOrbit takes over again. Does nothing when the action view is not on.
    /// </summary>
    public void DisableActionCam()
    {
        CancelInvoke("DisableActionCam");

        if (!actionCamActive)
        {
            return;
        }

        actionCamActive = false;
        actionTarget = null;

        CameraOrbit orbit = GetCameraOrbit();
        if (orbit != null)
        {
            orbit.chasingShoulder = false;
            revokingActionCam = true;
        }
    }

    /// <summary>
    /// Leaves the action view once the shot has played out.
    /// </summary>
    public void DelayedDisableActionCam()
    {
        Invoke("DisableActionCam", actionCamDisableDelay);
    }

    void MoveCameraToActionView()
    {
        Transform cameraTransform = GetCameraTransform();

        if (cameraTransform == null)
        {
            return;
        }

        if (actionTarget == null)
        {
            DisableActionCam();
            return;
        }

        Vector3 attackerPosition = followTarget != null ? followTarget.position : transform.position;
        Vector3 targetPosition = actionTarget.position;

        Vector3 direction = targetPosition - attackerPosition;
        direction.y = 0f;

        if (direction.sqrMagnitude < 0.0001f)
        {
            direction = followTarget != null ? followTarget.forward : Vector3.forward;
        }

        direction.Normalize();
        Vector3 right = Vector3.Cross(Vector3.up, direction).normalized;

        Vector3 shoulderPosition = attackerPosition - direction * shoulderDistance + Vector3.up * shoulderHeight + right * shoulderOffset;
        Quaternion shoulderRotation = Quaternion.LookRotation(targetPosition + Vector3.up * 0.5f - shoulderPosition);

        float t = actionCamSpeed * Time.deltaTime;
        cameraTransform.position = Vector3.Lerp(cameraTransform.position, shoulderPosition, t);
        cameraTransform.rotation = Quaternion.Slerp(cameraTransform.rotation, shoulderRotation, t);
    }

    /// <summary>
    /// Eases the camera toward the orbit's own position and rotation (CameraOrbit's way point) and
    /// hands the camera back once it is there.
    /// </summary>
    void MoveCameraBackToOrbit()
    {
        CameraOrbit orbit = GetCameraOrbit();

        if (orbit == null || orbit.pivot == null)
        {
            revokingActionCam = false;
            return;
        }

        Vector3 orbitPosition = orbit.GetTargetPosition();
        Quaternion orbitRotation = orbit.GetTargetRotation();

        float t = actionCamSpeed * Time.deltaTime;
        orbit.transform.position = Vector3.Lerp(orbit.transform.position, orbitPosition, t);
        orbit.transform.rotation = Quaternion.Slerp(orbit.transform.rotation, orbitRotation, t);

        if (Vector3.Distance(orbit.transform.position, orbitPosition) <= revokeTolerance)
        {
            orbit.transform.position = orbitPosition;
            orbit.transform.rotation = orbitRotation;
            revokingActionCam = false;
        }
    }

    /// <summary>
    /// The camera keys (KeybindingManager's camera up, down, left and right) move the pivot over the
    /// ground relative to the way the camera faces, and stop any following. Held keys are read
    /// through the developer console, so they do nothing while the console is open.
    /// </summary>
    void HandleCameraKeys()
    {
        if (actionCamActive || playerDeathLock)
        {
            return;
        }

        if (developerConsole == null)
        {
            GameObject developerConsoleObject = GameObject.Find("_DeveloperConsole");

            if (developerConsoleObject == null)
            {
                return;
            }

            developerConsole = developerConsoleObject.GetComponent<DeveloperConsole>();

            if (developerConsole == null)
            {
                return;
            }
        }

        Transform cameraTransform = GetCameraTransform();
        Vector3 forward = cameraTransform != null ? cameraTransform.forward : Vector3.forward;
        forward.y = 0f;
        forward = forward.sqrMagnitude > 0.0001f ? forward.normalized : Vector3.forward;
        Vector3 right = Vector3.Cross(Vector3.up, forward);

        Vector3 pan = Vector3.zero;

        if (developerConsole.GetKey(KeybindingManager.cameraUpKeybind))
        {
            pan += forward;
        }
        if (developerConsole.GetKey(KeybindingManager.cameraDownKeybind))
        {
            pan -= forward;
        }
        if (developerConsole.GetKey(KeybindingManager.cameraRightKeybind))
        {
            pan += right;
        }
        if (developerConsole.GetKey(KeybindingManager.cameraLeftKeybind))
        {
            pan -= right;
        }

        if (pan != Vector3.zero)
        {
            followTarget = null;
            hasDestination = false;
            transform.position += pan.normalized * panSpeed * Time.deltaTime;
        }
    }

    CameraOrbit GetCameraOrbit()
    {
        if (cameraOrbit == null)
        {
            cameraOrbit = FindObjectOfType<CameraOrbit>();
        }

        return cameraOrbit;
    }

    Transform GetCameraTransform()
    {
        CameraOrbit orbit = GetCameraOrbit();

        if (orbit != null)
        {
            return orbit.transform;
        }

        return Camera.main != null ? Camera.main.transform : null;
    }

    /// <summary>
    /// The "action cam" gameplay option; on when no options are loaded in the scene.
    /// </summary>
    bool IsActionCamOn()
    {
        GameplayOptionsManager options = FindObjectOfType<GameplayOptionsManager>();

        return options == null || options.GetActionCamToggle();
    }

    /// <summary>
    /// The "enemy camera tracking" gameplay option; on when no options are loaded in the scene.
    /// </summary>
    bool IsEnemyCameraTrackingOn()
    {
        GameplayOptionsManager options = FindObjectOfType<GameplayOptionsManager>();

        return options == null || options.GetEnemyCameraToggle();
    }
}
