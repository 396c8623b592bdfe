using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rotates to face the same way as the camera and keeps a fixed height.
/// </summary>
public class CameraBillboardBehavior : MonoBehaviour {

	public Camera cam;
	private float yBuffer;

	// Update is called once per frame
	void Update () {
		transform.LookAt(transform.position + cam.transform.rotation * Vector3.forward, cam.transform.rotation * Vector3.up);
		// The y value is 0 until SetYBuffer is called.
		transform.position = new Vector3(this.transform.position.x, this.yBuffer, this.transform.position.z); // ensure the y position doesn't vary (rotating on x axis)
	}
		
	public void SetYBuffer(float buffer) {
		this.yBuffer = buffer;
	}
}
