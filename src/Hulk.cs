/*
 * Turns one group of objects on and the other off, either suit objects active with boss objects
 * hidden or the reverse, from the component's context menu.
 */
using UnityEngine;

public class Hulk : MonoBehaviour {

	public GameObject[] suitObjects;
	public GameObject[] bossObjects;

	public Transform spineRig;
	public Transform headRig;
	public Transform joystickLRig;
	public Transform joystickRRig;

	[ContextMenu("Switch to Suit Mode")]
	public void SwitchToSuitMode(){
		SwitchMode(true);
	}

	[ContextMenu("Switch to Boss Mode")]
	public void SwitchToBossMode(){
		SwitchMode(false);
	}

	/// <summary>
	/// Both arrays need non-null entries; the two groups always end in opposite active states.
	/// </summary>
	private void SwitchMode(bool switchToSuit){
		for (int i = 0; i < suitObjects.Length; i++) {
			suitObjects[i].SetActive(switchToSuit);
		}
		for (int i = 0; i < bossObjects.Length; i++) {
			bossObjects[i].SetActive(!switchToSuit);
		}
	}
}
