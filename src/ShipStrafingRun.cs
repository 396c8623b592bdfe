/*
 * Flies a ship through a strafing run over a target. StrafeTarget places the ship at a reference
 * offset from the target, and Update then turns and moves it toward the target until it is within
 * five units, when the reference point is mirrored and becomes the next waypoint. One second after
 * the run starts, units near the target lose health, capped so each keeps at least one point,
 * friendly hits add to a score rating, and wall tiles in a square around the target are destroyed.
 * The thrusters turn on at the start of the run and off five seconds later.
 */
using UnityEngine;

public class ShipStrafingRun : MonoBehaviour {
	public static int wallTileRadius = 3;
	public static int shipStrafeDamage = 3;
	private GameObject target;
	private GameObject originalPosition;
	public GameObject thrusters;
	private float distance;
	private float minimumStrafingDistance = 5f;
	private float strafingSpeed = 9f;
	private float strafingRotationSpeed = 1.2f;
	private float targetElevation = 3f;
	public float explosionRadius = 3.5f;

	private GameController gc;
	private GAME_MAIN gm;

	void Start () {
		// A primitive cube is the reference point: its position is added to the target's for the
		// start position, and it later serves as the waypoint after each pass.
		originalPosition = GameObject.CreatePrimitive(PrimitiveType.Cube);
		originalPosition.transform.position = new Vector3 (16f, targetElevation, 16f);

		gc = GameObject.Find ("GAME_MAIN").GetComponent<GameController> ();
		gm = GameObject.Find ("GAME_MAIN").GetComponent<GAME_MAIN> ();
	}
	
	void Update () {
		if (target != null) {
			// Estimate distance to target
			distance = Mathf.Abs (Vector3.Distance (target.transform.position, gameObject.transform.position));

			// Steering continues while the ship is at least five units away; once it is closer,
			// the return leg begins.
			if (distance >= minimumStrafingDistance) {
				RotateTowardTarget ();
				MoveTowardTarget ();
			} else {
				EndStrafeMovement ();
			}
		}
	}

	public void StrafeTarget(GameObject newTarget){
		// Enable thrusters on the player ship
		EnableThrusters ();

		// Execute calculation for ship strafing run
		gameObject.transform.position = originalPosition.transform.position + newTarget.transform.position;
		// Update does nothing until a target is set here.
		target = newTarget;

		// Delayed deal ship strafing run AoE damage
		Invoke("DealExplosiveAoeDamage", 1.0f);
		Invoke ("DisableThrusters", 5f);
	}

	/// <summary>
	/// Returns a negative health change, clamped so the unit keeps at least one health. With strafe
	/// damage 3, a unit at 5 health gets -3, a unit at 2 gets -1, and a unit at 1 gets 0.
	/// </summary>
	private int GetCappedShipStrafeDamage(int unitHealth){
		int damage = shipStrafeDamage;
		if (damage >= unitHealth) {
			damage = unitHealth - 1;
		}
		return -1 * damage;
	}

	private void DealExplosiveAoeDamage(){
		if (gc == null)
			gc = GameObject.Find ("GAME_MAIN").GetComponent<GameController> ();

		int i = 0, j, k;
		Unit u1;
		// List 0 gets the same damage, and each unit hit in it also adds one point to the
		// friendly-fire score.
		for (i = 0; i < gc.units [0].Count; i++) {
			// The radius test is inclusive, so a unit exactly 3.5 units away is hit.
			if (Mathf.Abs (Vector3.Distance (gc.units [0] [i].gameObject.transform.position, target.transform.position)) <= explosionRadius) {
				u1 = gc.units [0] [i];
				k = GetCappedShipStrafeDamage (u1.health);
				u1.ModHealth (k);
				u1.TriggerMarineDamageDialogue (-1 * k, 0);
				gm.ModScore (GAME_MAIN.PlayerScoreRatings.FriendlyFire, 1);
			}
		}

		// List 1 is handled the same way, but each hit plays the enemy hit animation instead of
		// changing the score.
		for (i = 0; i < gc.units [1].Count; i++) {
			if (Mathf.Abs (Vector3.Distance (gc.units [1] [i].gameObject.transform.position, target.transform.position)) <= explosionRadius) {
				u1 = gc.units [1] [i];
				k = GetCappedShipStrafeDamage (u1.health);
				u1.ModHealth (k);
				u1.TriggerMarineDamageDialogue (-1 * k, 0);
				u1.gameObject.GetComponent<EnemyController> ().TriggerHitAnimation ();
			}
		}

		// Destroy Nearby Tiles
		int targetX = Mathf.RoundToInt (target.transform.position.x);
		// World z becomes the second grid coordinate, matching the WallTile_x_z object names.
		int targetY = Mathf.RoundToInt (target.transform.position.z);
		GameObject wallTile;
		// All map cells are marked destroyed before any tile is destroyed, so lookups by name
		// still succeed in the first pass.
		for (i = -1 * wallTileRadius + targetX; i <= wallTileRadius + targetX; i++) {
			for (j = -1 * wallTileRadius + targetY; j <= wallTileRadius + targetY; j++) {
				wallTile = GameObject.Find ("WallTile_" + i + "_" + j);
				if (wallTile != null) {
					// Update lgController mazeRoom array with new destroyed tile
					gc.lg.mazeRoom[(int)wallTile.transform.position.x, (int)wallTile.transform.position.z] = (int)LevelGenerator.NodeType.destroyed;
				}
			}
		}
		// This second pass walks the same 7 by 7 square (three cells each way from the target) and
		// destroys each tile found by name.
		for (i = -1 * wallTileRadius + targetX; i <= wallTileRadius + targetX; i++) {
			for (j = -1 * wallTileRadius + targetY; j <= wallTileRadius + targetY; j++) {
				wallTile = GameObject.Find ("WallTile_" + i + "_" + j);
				if (wallTile != null) {
					gc.lg.DestroyWallTile(wallTile);
				}
			}
		}


		// Wait 2 seconds for delayed target visual refresh to update wall damage
		gc.lg.DelayedUpdateDestroyedTilesForFoW(2f);
		// The node refresh runs immediately, after the maze array has already been updated; only
		// the fog-of-war refresh waits.
		gc.RefreshTileNodes ();
	}

	private void EnableThrusters(){
		thrusters.SetActive (true);
	}

	private void DisableThrusters(){
		thrusters.SetActive (false);
	}

	private void EndStrafeMovement(){
		// Negates x and z, so (16, 3, 16) becomes (-16, 3, -16) and the next pass heads to the
		// opposite side; y is reset to the fixed elevation.
		originalPosition.transform.position = new Vector3 (originalPosition.transform.position.x * -1f, targetElevation, originalPosition.transform.position.z * -1f);
		target = originalPosition;
	}

	private void RotateTowardTarget(){
		Vector3 targetDir = target.transform.position - transform.position;
			
		// The step size is equal to speed times frame time.
		var step = strafingRotationSpeed * Time.deltaTime;

		// The turn per frame is limited to the rotation speed times the frame time, and the zero
		// magnitude change keeps this a turn only.
		Vector3 newDir = Vector3.RotateTowards (transform.forward, targetDir, step, 0.0f);
		transform.rotation = Quaternion.LookRotation(newDir); 
	}

	private void MoveTowardTarget(){
		float step = strafingSpeed * Time.deltaTime;
		transform.position = Vector3.MoveTowards (transform.position, target.transform.position, step);
	}
}
