/*
 * Stores one public target object reference; it has no behaviour itself.
 */
using UnityEngine;

public class ShipCombatIndicator : MonoBehaviour {

	public GameObject target;
}
