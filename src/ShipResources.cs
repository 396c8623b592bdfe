/*
 * Tracks a ship's shield pips and shows them each frame as a row of slash characters on a
 * TextMesh. Once the pips reach zero the ship becomes boardable, and a change that would take the
 * pips below zero destroys the ship, which then deactivates itself shortly after.
 */
using UnityEngine;

public class ShipResources : MonoBehaviour {
	public bool isPlayerShip, isVulnerableToBoarding, isDestroyed;
	public int shieldPips;
	public GameObject shieldPipsObject;
	private TextMesh textMesh;

	void Start () {
		textMesh = shieldPipsObject.GetComponent<TextMesh> ();
		isVulnerableToBoarding = false;
		isDestroyed = false;
	}

	void Update () {
		RenderShieldPips ();
		if (!isDestroyed) {
			if (shieldPips <= 0)
				isVulnerableToBoarding = true;
		} else {
			Invoke ("SetInactive", 0.1f);
		}
	}

	public void ModifyShieldPips(int shieldModify){
		// Only going below zero destroys the ship; landing exactly on zero leaves it intact, and
		// the next Update marks it boardable.
		if (shieldPips + shieldModify < 0) {
			shieldPips = 0;
			isDestroyed = true;
		} else {
			shieldPips += shieldModify;
		}
	}

	public void RenderShieldPips(){
		string pips = string.Empty;
		for(int j = 1; j <= shieldPips; j++){
			pips += "/";
		}
		textMesh.text = pips;
	}

	public bool IsBoardable(){
		return isVulnerableToBoarding;
	}

	// Activated in Invoke()
	void SetInactive(){
		gameObject.SetActive (false);
	}
}
