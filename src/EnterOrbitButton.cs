/*
 * Calls EnterOrbit on the linked UniverseController each time the Return key is released.
 */
using UnityEngine;

public class EnterOrbitButton : MonoBehaviour {

	public UniverseController uc;

	void Update() {
		if (Input.GetKeyUp (KeyCode.Return)) {
			uc.EnterOrbit ();
		}
	}
}
