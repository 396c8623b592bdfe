/*
 * Holds one ship type value on its object; it has no behaviour.
 */
using UnityEngine;

public class ShipCombatTypeParam : MonoBehaviour {

	public GAME_MAIN.ShipType shipType;
}
