/*
 * Hides its own GameObject 0.2 seconds after Start, via Invoke, unless the save manager's level
 * type is 3.
 */
using UnityEngine;

public class AcidSlurryBehavior : MonoBehaviour {

	private SaveManager saveManager;

	// Use this for initialization
	void Start () {
		this.saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();
		this.Invoke ("CheckRobotShipInteriorAcidSlurry", 0.2f);
	}

	private void CheckRobotShipInteriorAcidSlurry() {
		if (this.saveManager.levelType != 3) {
			this.gameObject.SetActive(false);
		}
	}

}
