/*
 * Turns an object each frame to face the main camera, rotating around the vertical axis only.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour {

	public Camera cameraToLookAt;

	void Start () {
		// Start replaces any camera set in the inspector with Camera.main.
		cameraToLookAt = Camera.main;
	}

	void Update () {
		Vector3 v = cameraToLookAt.transform.position - transform.position;
		// Keeping only the height difference makes LookAt aim at the camera's x and z at the
		// object's own height, so the object never tilts. The 180 degree turn then points its
		// forward axis away from the camera.
		v.x = v.z = 0.0f;
		transform.LookAt (cameraToLookAt.transform.position - v);
		transform.Rotate (0, 180, 0);
	}
}
