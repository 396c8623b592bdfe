/*
 * Each frame, horizontal mouse movement turns the target about its vertical axis, then the camera
 * is set at the offset taken in Start, turned by a -90 degree pitch and the target's yaw, shifted
 * back 0.8, up 1.8 and right 0.3 along the target's axes, and aimed 10 units ahead of the target.
 */
using UnityEngine;

public class MouseCamera : MonoBehaviour
{
    public GameObject target;
    private Vector3 offset;
    public float rotateSpeed = 6.0f;

    // Use this for initialization
    void Start ()
    {
        offset = target.transform.position - transform.position;
    }

    // LateUpdate is called after Update each frame
    void LateUpdate ()
    {

        float horizontal = Input.GetAxis("Mouse X") * rotateSpeed;
        target.transform.Rotate(0, horizontal, 0);

        float desiredAngle = target.transform.eulerAngles.y;
        Quaternion rotation = Quaternion.Euler(-90, desiredAngle, 0);
        transform.position = target.transform.position - (rotation * offset) + (target.transform.forward * -0.8f) + (target.transform.up * 1.8f) + (target.transform.right * 0.3f);
        transform.LookAt(target.transform.position + (target.transform.forward * 10.0f));

    }
}
