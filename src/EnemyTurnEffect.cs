/*
 * Runs a pulsing ENEMY TURN label on this object's Text component. Update polls the public isShown
 * flag each frame. While it is true, the action buttons and action bar are hidden and the label's
 * alpha fades up and down; while it is false, the label is cleared and the action bar is shown
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyTurnEffect : MonoBehaviour {
	Text statusText;
	public GameObject actionButtonsPanel;
	public GameObject actionBarPanel;

	bool isIncreasingAlpha;
	public bool isShown;

	float alphaIncrement = 0.02f;
	float maxAlpha = 1.0f;
	float minAlpha = 0.3f;



	
	// Use this for initialization
	void Start () {
		statusText = gameObject.GetComponent<Text> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (isShown) {
			statusText.text = "ENEMY TURN";
			actionButtonsPanel.SetActive (false);
			SetActionBarPanelActive (false);
			// Alpha moves 0.02 per frame between 0.3 and 1.0, so one sweep takes about 35 frames,
			// roughly 0.6 seconds at 60 fps. The first sweep goes downward because the flag starts
			// false.
			if (isIncreasingAlpha == true) {
				statusText.color = new Color(statusText.color.r, statusText.color.g, statusText.color.b, statusText.color.a + alphaIncrement);
				if (statusText.color.a >= maxAlpha) {
					isIncreasingAlpha = false;
				}
			} else {
				statusText.color = new Color(statusText.color.r, statusText.color.g, statusText.color.b, statusText.color.a - alphaIncrement);
				if (statusText.color.a <= minAlpha) {
					isIncreasingAlpha = true;
				}
			}
		} else {
			if (statusText.text != string.Empty) {
				statusText.text = string.Empty;
			}
			// Only the action bar is restored here; the action buttons panel stays as the shown
			// branch left it.
			SetActionBarPanelActive (true);
		}
	}

	public void SetActionBarPanelActive(bool active) {
		// SetActive is called only when the state actually changes.
		if (actionBarPanel.activeSelf != active) {
			actionBarPanel.SetActive (active);
		}
	}
}
