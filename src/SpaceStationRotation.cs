/*
 * Spins the object around its own up axis at 40 degrees per second.
 */
using UnityEngine;

public class SpaceStationRotation : MonoBehaviour {
	private float rotationDriftSpeed;

	void Start () {
		rotationDriftSpeed = 40f;
	}
	
	void Update () {
		transform.RotateAround (transform.position, transform.up, Time.deltaTime * rotationDriftSpeed);
	}
}
