/*
 * Moves a small portrait camera to frame the unit selected in the GameController. While
 * showFacePortrait is set, each frame sizes the camera's screen rectangle and shows or hides the
 * frame panels by whether a target exists, then takes the selected unit as the target and places
 * the camera. With a current enemy and showTargetingCamera on, it takes an over-the-shoulder view;
 * otherwise it frames the unit's face.
 */
using UnityEngine;

public class FaceCameraTracker : MonoBehaviour {
	public GameObject gameMain;
	public Transform target;

	public GameObject FaceCameraPanelLeft;
	public GameObject FaceCameraPanelRight;
	public GameObject FaceCameraPanelTop;
	public GameObject FaceCameraPanelBottom;
	public GameObject FaceCameraText;
	GameController gc;

	public bool showFacePortrait;
	public bool showTargetingCamera;

	/// <summary>
	/// pixelRect starts at the bottom-left. With y = Screen.height - 224 and height 192, the view
	/// spans 32 to 224 pixels below the top edge and starts 32 pixels from the left.
	/// </summary>
	float xPos = 32.0f; 
	float yPos = 224.0f;
	float width = 192.0f;
	float height = 192.0f;

	void Start () {
		// The targeting view is always off at start, whatever the inspector holds.
		showTargetingCamera = false;
		gc = gameMain.GetComponent<GameController> ();
		if (showFacePortrait == true) {
			ShowFaceCameraPanel ();
		}
	}

	void Update () {
		if (showFacePortrait == true) {
			// This check uses the target from the previous frame, since target is refreshed below.
			// A zero-size rect hides the view.
			if (target == null) {
				gameObject.GetComponent<Camera> ().pixelRect = new Rect (xPos, Screen.height - yPos, 0, 0);
				HideFaceCameraPanel ();
			} else {
				gameObject.GetComponent<Camera> ().pixelRect = new Rect (xPos, Screen.height - yPos, width, height);
				ShowFaceCameraPanel ();
			}
			if (gc.selectedUnit != null) {
				target = gc.selectedUnit.gameObject.transform;
				if (target != null) {
					LookAtTarget ();
				} else {
					target = null;
				}
			} else {
				target = null;
			}
		}
	}

	void LookAtTarget() {
		Unit currentTarget = gameMain.GetComponent<GameController> ().currentTarget;
		if (currentTarget != null && showTargetingCamera == true) {

			Transform currentTransform = currentTarget.gameObject.transform;
			if (currentTransform != null) {
				float offsetLeft = 0.4f;
				float offsetBehind = 0.9f;
				float offsetUp = 0.8f;

				// Over-the-shoulder view: the camera sits 0.9 behind the unit, 0.4 to its right
				// and 0.8 up. It turns toward a point 0.2 above the enemy through Slerp at rate 3,
				// so it eases in over several frames.
				transform.position = target.transform.position + (target.transform.forward * -offsetBehind) + (target.transform.right * offsetLeft) + new Vector3 (0, offsetUp, 0);

				Quaternion rotation = Quaternion.LookRotation (currentTransform.position - transform.position + new Vector3 (0, 0.2f, 0), Vector3.up);
				float speed = 3.0f;
				transform.rotation = Quaternion.Slerp (transform.rotation, rotation, Time.deltaTime * speed);

			}
		} else {
			float offsetLeft = 0.25f;
			float offsetBehind = 0.8f;
			float offsetUp = 0.7f;

			float offsetUp2 = 0.6f;

			// Portrait view: the camera sits 0.8 in front of the unit, 0.25 to its right and 0.7
			// up, and looks back at a point 0.6 above the unit's position.
			transform.position = target.transform.position + (target.transform.forward * offsetBehind) + (target.transform.right * offsetLeft) + new Vector3 (0, offsetUp, 0);
			transform.LookAt (target.transform.position + new Vector3 (0, offsetUp2, 0));
		}
	}

	void ShowFaceCameraPanel() {
		FaceCameraPanelLeft.SetActive (true);
		FaceCameraPanelRight.SetActive (true);
		FaceCameraPanelTop.SetActive (true);
		FaceCameraPanelBottom.SetActive (true);
		FaceCameraText.SetActive (true);
	}
	void HideFaceCameraPanel() {
		FaceCameraPanelLeft.SetActive (false);
		FaceCameraPanelRight.SetActive (false);
		FaceCameraPanelTop.SetActive (false);
		FaceCameraPanelBottom.SetActive (false);
		FaceCameraText.SetActive (false);
	}
}
