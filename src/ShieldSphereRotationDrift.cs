/*
 * Turns this object around its local Y axis at two degrees per second.
 */
using UnityEngine;

public class ShieldSphereRotationDrift : MonoBehaviour {

	private float rotationDriftSpeed;

	void Start () {
		rotationDriftSpeed = 2.0f;
	}

	void Update () {
		gameObject.transform.Rotate(0.0f, Time.deltaTime * rotationDriftSpeed, 0.0f);
	}
}
