/*
 * Chooses which enemy ship model to show at start. The ship type comes from a ShipCombatTypeParam
 * on an object named _ShipCombatType, and AlienShrimp is used when that object is absent.
 */
using UnityEngine;

public class EnemyShipAIBehavior : MonoBehaviour {
	public GameObject humanGunboat;
	public GameObject alienShrimp;
	public GameObject robotGrinder;
	public GameObject actualEnemyShip;
	GAME_MAIN.ShipType shipType;

	// Use this for initialization
	void Start () {
		GameObject combatTypeParameter = GameObject.Find ("_ShipCombatType");
		if (combatTypeParameter) {
			shipType = combatTypeParameter.GetComponent<ShipCombatTypeParam> ().shipType;
		} else {
			shipType = GAME_MAIN.ShipType.AlienShrimp;
		}

		// Only the shrimp and grinder models are switched on here; the gunboat case leaves every
		// model as it was.
		switch (shipType) {
		case GAME_MAIN.ShipType.HumanGunboat:
			break;
		case GAME_MAIN.ShipType.AlienShrimp:
			Debug.Log ("Alien Shrimp ship type detected!");
			alienShrimp.SetActive (true);
			break;
		case GAME_MAIN.ShipType.RobotGrinder:
			Debug.Log ("Robot Grinder ship type detected!");
			robotGrinder.SetActive (true);
			break;
		}
	}

}
