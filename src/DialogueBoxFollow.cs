/*
 * Keeps a UI element pinned in screen space above a world target, rising over time, and for timed
 * boxes fades it out and then destroys it. Start sets the fixed offsets and the cap on the rise.
 * Update reads the time since lastDialogueUpdateTime to choose between following, fading and
 * destroying. UpdateText retargets the box and restarts that clock, while ClearText moves the
 * clock forward.
 */
using UnityEngine;

public class DialogueBoxFollow : MonoBehaviour
{
	public Transform	target;
	public float 		dialoguePanelVerticalOffset = -1.0f;
	public Camera		mainCamera;
	int					xOffset;
	int					yOffset;
	float				cameraZDepthRatio;
	float				offsetMultiplier;
	Vector3				targetPositionOffset;
	public UnityEngine.UI.Text dialogue;
	public GameObject	dialoguePanel;
	public float		dialoguePanelVerticalMinimum;
	public GameObject	dialogueText;
	float 				lastDialogueUpdateTime;
	float 				dialogueDisplayTime;
	float				fadeTimer;
	float				verticalSpeed;
	float				maxVerticalDisplacement;
	public bool			timedDestruction;
	public bool			isTargetingPanel;
	
    void Start ()
	{
		xOffset						= 0;
		yOffset						= 0;
		offsetMultiplier			= 60.0f;
		cameraZDepthRatio			= 11.0f;
		targetPositionOffset		= new UnityEngine.Vector3 (0, 30.0f, 0);
		dialogueDisplayTime			= 2.0f;
		fadeTimer					= 2.0f;
		lastDialogueUpdateTime		= Time.realtimeSinceStartup;
		verticalSpeed				= 64.0f;
		maxVerticalDisplacement		= 84.0f;
		// The rise cap is 84 for timed boxes and 32 for untimed ones; a targeting panel overrides
		// either with 100, because this check runs second.
		if (!timedDestruction) {
			maxVerticalDisplacement	= 32.0f;
		}
		if (isTargetingPanel) {
			maxVerticalDisplacement = 100.0f;
			dialoguePanel.transform.position = new Vector3(dialoguePanel.transform.position.x, dialoguePanel.transform.position.y + dialoguePanelVerticalOffset, dialoguePanel.transform.position.z);
		}
	}
	
    void Update ()
	{

		// Follows while a target exists and either the display window is still open or the box is
		// untimed, so untimed boxes follow for as long as they have a target.
		if (((target && Time.realtimeSinceStartup - lastDialogueUpdateTime < dialogueDisplayTime) || (target && !timedDestruction))) {
			float zCam			= cameraZDepthRatio * 0.0f;
			Vector3 WorldCoord	= Camera.main.WorldToScreenPoint (target.position) + targetPositionOffset;
			transform.position	= WorldCoord + new UnityEngine.Vector3 ((float)xOffset * offsetMultiplier, (float)yOffset * offsetMultiplier + zCam, 0);
			// Rises 64 units per second since the last update, up to the cap: after 0.5 s the box
			// is 32 higher, and a timed box stops at 84 after about 1.3 s.
			float verticalDisplacement			= verticalSpeed * (Time.realtimeSinceStartup - lastDialogueUpdateTime);
			if (verticalDisplacement > maxVerticalDisplacement) {
				verticalDisplacement = maxVerticalDisplacement;
			}
			transform.position	+= new Vector3(0, verticalDisplacement, 0);
			dialoguePanelVerticalMinimum	= transform.position.y - 200.0f;

			if (isTargetingPanel) {
				// With the default offset of -1 the panel slides down one unit per frame while it
				// stays above the floor set 200 below the box.
				if (dialoguePanel.transform.position.y + dialoguePanelVerticalOffset > dialoguePanelVerticalMinimum) {
					dialoguePanel.transform.position = new Vector3(dialoguePanel.transform.position.x, dialoguePanel.transform.position.y + dialoguePanelVerticalOffset, dialoguePanel.transform.position.z);
				}
			}
		} else if (Time.realtimeSinceStartup - lastDialogueUpdateTime < dialogueDisplayTime + fadeTimer && timedDestruction) {
			// Alpha drops by 1% per frame, not per second, for fadeTimer seconds after the display
			// window closes; the panel takes the text's alpha rather than scaling its own.
			float newAlpha			= dialogue.color.a*0.99f;
			dialoguePanel.GetComponent<UnityEngine.UI.Image> ().color	= new UnityEngine.Color(dialoguePanel.GetComponent<UnityEngine.UI.Image> ().color.r, dialoguePanel.GetComponent<UnityEngine.UI.Image> ().color.g, dialoguePanel.GetComponent<UnityEngine.UI.Image> ().color.b, newAlpha);
			dialogue.color			= new UnityEngine.Color(dialogue.color.r, dialogue.color.g, dialogue.color.b, newAlpha);
		} else if (timedDestruction) {
			Destroy (gameObject, 0);
		}
	}

	public void UpdateText (string newText, Transform newTarget, bool setFirstSibling, bool isCommendation)
	{
		if (setFirstSibling) {
			transform.SetSiblingIndex (0);
		} else {
			transform.SetAsLastSibling ();	
		}
		dialogue.text			= newText;
		target					= newTarget;
		lastDialogueUpdateTime	= Time.realtimeSinceStartup;
		if (isCommendation) {
			dialogueDisplayTime		+= 2.0f;
		}
	}

	public void ClearText()
	{
		dialogue.text = string.Empty;
		lastDialogueUpdateTime = Time.realtimeSinceStartup + dialogueDisplayTime;
	}
}
