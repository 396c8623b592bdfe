/*
 * Shows a short-lived status label that follows a target. While target is set, the label turns to
 * face the camera and moves toward a point 1.1 units above the target. After 1.6 seconds it clears
 * the target and parks itself far above the scene. The text is written to a TextMesh found by
 * object name, not one taken from this object.
 */
using UnityEngine;

public class StatusFaceCamera : MonoBehaviour {

	public Camera cameraToLookAt;
	public GameObject target;
	public string status;
	private bool targetWasNull;
	private float nonNullTimeStamp;
	private TextMesh textMesh;

	void Start () {
		status = "TEST";
		target = null;
		targetWasNull = true;
		textMesh = GameObject.Find ("StatusEffectFloater").GetComponent<TextMesh> ();
	}

	void Update () {
		if (target != null) {
			textMesh.text = status;
			Vector3 v = cameraToLookAt.transform.position - transform.position;
			// Keeping only the height difference makes LookAt aim at the camera's x and z at this
			// object's own height, so the label turns only about the vertical axis before the
			// fixed tilt and half turn.
			v.x = v.z = 0.0f;
			transform.LookAt (cameraToLookAt.transform.position - v); 
			transform.Rotate (45f, 180.0f, 0.0f);
		}

		if (target != null) {
			if (targetWasNull) {
				// The timestamp is set when the target first appears, and it restarts only after
				// the target has been cleared.
				nonNullTimeStamp = Time.fixedTime;
				targetWasNull = false;

				textMesh.text = status;
			} else if (!targetWasNull && Time.fixedTime - nonNullTimeStamp > 0.8f + 0.8f) {
				// Turn off expression after 1.6 seconds
				target = null;
				targetWasNull = true;
				transform.position = new Vector3 (0f, 99999.9f, 0f);
				return;
			}

			float speed = 2f;
			float step = speed * Time.deltaTime;
			transform.position = Vector3.MoveTowards (transform.position, target.transform.position + new Vector3 (0f, 1.1f, 0f), step); 
		}
	}
}
