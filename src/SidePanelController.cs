/*
 * Manages the side panels for the player's units. UpdateSidePanel binds the panel whose index
 * matches the unit's position in unit list 0 and hides panels that have no unit.
 * UpdateSelectedMarinePanel records which index is selected. Each LateUpdate eases active panels
 * into a column, moving the selected one further right and tinting it, and scales the anchor down
 * on short screens.
 */
using UnityEngine;

public class SidePanelController : MonoBehaviour {
	public GameController gc;
	public GameObject[] sidePanels;

	public UnitInfoPanelUI[] sideUnitInfoPanelUI;
	public UnitInfoPanelUITargetFollow[] sidePanelsUnitInfoPanelUITargetFollow;

	public GameObject anchor;
	private bool anchorScaledDown;

	private int selectedMarineIndex = 0;
	private float xDefaultPosition = 120f;
	private float xSelectedPosition = 160f;
	private float yBasePosition = -48f;
	private float yOffset = -96f;
	private float selectSpeed = 7f;
	private float unselectSpeed = 14f;
	private Color playerPanelDefaultColor = new Color32(44, 126, 238, 255);
	private Color playerPanelSelectedColor = new Color32(0, 255, 213, 255);
	
	void LateUpdate () {
		// While the screen is under 800 pixels tall, the flag flips every frame, so the scale is
		// set on every other frame; on taller screens the flag is cleared and the scale is never
		// restored.
		if (!anchorScaledDown) {
			if (Screen.currentResolution.height < 800) {
				anchor.transform.localScale = new Vector3 (0.8f, 0.8f, 0f);
				anchorScaledDown = true;
			}
		} else {
			anchorScaledDown = false;
		}

		// Main Loop to check for Maximum Unit Select Scaling for Characters in Party
		for (int i = 0; i < sidePanels.Length; i++) {
			if (sidePanels [i].activeInHierarchy) {
				if (i == selectedMarineIndex) {
					// Panels stack 96 units apart, so index 2 targets y = -48 + 2 * -96 = -240.
					// The selected panel eases in at half the rate of the unselected ones.
					sidePanels [i].transform.localPosition = Vector3.Lerp (sidePanels [i].transform.localPosition, new Vector3 (xSelectedPosition, yBasePosition + (i * yOffset), 0f), Time.deltaTime * selectSpeed);
					sidePanels [i].GetComponent<UnityEngine.UI.Image> ().color = playerPanelSelectedColor;
				} else {
					sidePanels [i].transform.localPosition = Vector3.Lerp (sidePanels [i].transform.localPosition, new Vector3 (xDefaultPosition, yBasePosition + (i * yOffset), 0f), Time.deltaTime * unselectSpeed);
					sidePanels [i].GetComponent<UnityEngine.UI.Image> ().color = playerPanelDefaultColor;
				}
			}
		}
	}

	public void UpdateSidePanel(Unit u){
		if (u.IsPlayerUnit ()) {
			for (int i = 0; i < sidePanels.Length; i++) {
				// The bounds check runs first, so a panel index past the unit count never indexes
				// into the list.
				if (i < gc.units [0].Count && u == gc.units [0] [i]) {
					sidePanels [i].SetActive (true);
					sidePanelsUnitInfoPanelUITargetFollow [i].target = gc.units [0] [i].gameObject;
					sideUnitInfoPanelUI [i].targetFollow = sidePanelsUnitInfoPanelUITargetFollow [i];
					sideUnitInfoPanelUI [i].UpdatePanel ();
				} else {
					// Panels belonging to other existing units are left as they are; only panels
					// with no unit are hidden.
					if(i >= gc.units[0].Count)
						sidePanels [i].SetActive (false);
				}
			}
		}
	}

	public void UpdateSelectedMarinePanel(Unit selectedUnit){
		// If the unit is not found, the previous selected index is kept.
		for (int i = 0; i < gc.units [0].Count; i++) {
			if (selectedUnit == gc.units [0] [i]) {
				selectedMarineIndex = i;
				break;
			}
		}
	}
}
