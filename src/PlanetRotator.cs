using UnityEngine;

/// <summary>
/// Spins the object about its own centre.
/// </summary>
public class PlanetRotator : MonoBehaviour {

    public float rotationDriftSpeed;
    public Vector3 rotationDirection;

	// Update is called once per frame
	void Update () {
        // Speed is in degrees per second, scaled by frame time so it is frame-rate independent.
        transform.RotateAround(transform.position, rotationDirection, Time.deltaTime * rotationDriftSpeed);
	}
}
