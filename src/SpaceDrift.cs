/*
 * Makes an object wander along x around its starting point. Every one to three seconds it picks a
 * new point up to four units left or right of the start, and each frame it covers two percent of
 * the remaining gap, so it slows as it arrives.
 */
using UnityEngine;

public class SpaceDrift : MonoBehaviour {
	private Vector3 originalPosition, targetPosition;
	private float targetRandomTime, newTargetPositionTimer, xRange, driftSpeed, lowerTimerRange, upperTimerRange;

	void Start(){
		newTargetPositionTimer = 0f;
		originalPosition = transform.position;
		targetPosition = originalPosition;
		xRange = 4.0f;
		lowerTimerRange = 1.0f;
		upperTimerRange = 3.0f;
		driftSpeed = 0.02f;
	}

	void Update () {
		// targetRandomTime and the timer both start at zero, so the very first frame picks a
		// target.
		if (Time.time >= targetRandomTime + newTargetPositionTimer) {
			SetNewTargetPositionTimer ();
			SelectRandomTargetPosition ();
		}
		DriftTowardTargetPosition ();
	}

	private void SetNewTargetPositionTimer(){
		newTargetPositionTimer = Random.Range (lowerTimerRange, upperTimerRange);
	}

	private void SelectRandomTargetPosition(){
		targetRandomTime = Time.time;
		float x = Random.Range (-1f * xRange, xRange), y = 0f, z = 0f;
		// Only x varies, so y and z stay at their starting values.
		targetPosition = new Vector3 (x, y, z) + originalPosition;
	}

	private void DriftTowardTargetPosition(){
		transform.position = Vector3.Lerp (transform.position, targetPosition, driftSpeed);
	}
}
