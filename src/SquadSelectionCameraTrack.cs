/*
 * Moves a camera between a fixed home view and a view of a selected squad member. TrackTarget
 * makes Update turn the camera toward the target and move it to a point above and behind the
 * target. ReturnHome makes it turn back to its starting rotation and drift home at 60 percent of
 * the tracking speed. While the hangar flag is set, Update holds the camera at a fixed hangar view
 * instead.
 */
using UnityEngine;

public class SquadSelectionCameraTrack : MonoBehaviour {
	public Transform target;

	private bool trackingTarget;
	private float speed, returnSlowdown, smooth;
	private Vector3 lookTargetOffset, moveTargetOffset;
	private Vector3 originalCameraPosition;
	private Quaternion originalCameraRotation;
	public bool trackShipHangar;

	void Start () {
		trackingTarget = false;
		speed = 2f;
		returnSlowdown = 0.6f;
		smooth = 2.5f;
		lookTargetOffset = new Vector3 (0f, 0.2f, 0f);
		moveTargetOffset = new Vector3 (0f, 0.9f, -0.9f);
		// The home position is a fixed value rather than the camera's start position, while the
		// home rotation is taken from the camera at Start.
		originalCameraPosition = new Vector3 (-5f, 1.8f, -3f);
		originalCameraRotation = transform.rotation;
	}
	
	void Update () {
		if (trackShipHangar) {
			transform.position = new Vector3 (-19f, 10f, -12f);
			transform.rotation = Quaternion.identity;
		} else {
			if (trackingTarget) {
				float step = speed * Time.deltaTime;
				transform.position = Vector3.MoveTowards (transform.position, GetSquadTargetPosition (), step);
			} else {
				transform.rotation = Quaternion.Slerp (transform.rotation, originalCameraRotation, Time.deltaTime * smooth);
				float step = speed * returnSlowdown * Time.deltaTime;
				transform.position = Vector3.MoveTowards (transform.position, originalCameraPosition, step);
			}
		}
	}

	private Vector3 GetSquadTargetPosition(){
		// Besides returning the destination, this turns the camera one smoothing step each frame,
		// so tracking requires target to be set; the offset raises the aim point by 0.2 units.
		Quaternion lookOnLook = Quaternion.LookRotation(target.position - transform.position + lookTargetOffset);
		transform.rotation = Quaternion.Slerp(transform.rotation, lookOnLook, Time.deltaTime * smooth);
		return target.position + moveTargetOffset;
	}

	public void TrackTarget(){
		trackingTarget = true;
	}

	public void ToggleTrackShipHangar(){
		trackShipHangar = !trackShipHangar;
		if (!trackShipHangar) {
			// Leaving the hangar view snaps the camera to its home position and applies a single
			// rotation step toward the target; Update continues from there.
			Quaternion lookOnLook = Quaternion.LookRotation(target.position - transform.position + lookTargetOffset);
			transform.rotation = Quaternion.Slerp(transform.rotation, lookOnLook, Time.deltaTime * smooth);
			transform.position = originalCameraPosition;
		}
	}

	public void ReturnHome(){
		trackingTarget = false;
	}
}
