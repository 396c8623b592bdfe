/*
 * Locks the object's world rotation to its value when last enabled.
 */
using UnityEngine;

public class CommanderShieldBehavior : MonoBehaviour {

	Quaternion rotation;

	void OnEnable () {
		rotation = transform.rotation;
	}

	void Update () {
		transform.rotation = rotation;
	}
}
