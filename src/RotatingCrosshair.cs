/*
 * Spins this object about its local back axis, 90 degrees per second.
 */
using UnityEngine;

public class RotatingCrosshair : MonoBehaviour {

	float rotationSpeed = 90.0f;
	
	void Update () {
		transform.Rotate(Vector3.back * rotationSpeed * Time.deltaTime);
	}
}
