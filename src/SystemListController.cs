/*
 * Starts warps between star systems and blocks a new warp while one is in progress. A request for
 * the current system is ignored. Otherwise the new system is assigned in GAME_MAIN, and the
 * warping flag stays set for a time that grows with the distance from the player ship to the
 * target system position.
 */
using UnityEngine;

public class SystemListController : MonoBehaviour {
	private GameObject gameMain;
	private GAME_MAIN gm;
	public bool shipIsWarping;

	public GameObject universeControllerObject;
	private UniverseController universeController;

	private float warpSpeed = 2800f;

	void Start () {
		GetGameMain ();
	}

	// Protects against invoking the Calculate Warp Time
	// before GAME_MAIN is created in the scene
	void GetGameMain(){
		gameMain = GameObject.Find ("GAME_MAIN");
		if (gameMain == null) {
			// The lookup retries every 0.1 seconds until the object is found, and the universe
			// controller is fetched only after that.
			Invoke ("GetGameMain", 0.1f);
		} else {
			gm = gameMain.GetComponent<GAME_MAIN> ();
			universeController = universeControllerObject.GetComponent<UniverseController>();
		}
	}

	public void WarpToGarkoddSystem(){
		if (gm.currentWarpSystem != GAME_MAIN.WarpSystem.Garkodd) {
			WarpToSystem (GAME_MAIN.WarpSystem.Garkodd);
		}
	}

	public void WarpToTiorenSystem(){
		if (gm.currentWarpSystem != GAME_MAIN.WarpSystem.Tioren) {
			WarpToSystem (GAME_MAIN.WarpSystem.Tioren);
		}
	}

	private void WarpToSystem(GAME_MAIN.WarpSystem targetWarpSystem){
		if (!shipIsWarping) {
			// Trigger Player Ship Behind-the-Scenes Warp Animation
			shipIsWarping = true;

			// Begin Warp Animation
			if(targetWarpSystem != GAME_MAIN.WarpSystem.Null)
				gm.AssignNewWarpSystem (targetWarpSystem);
			ExecuteSystemWarpAnimation ();
		}
	}

	private void ExecuteSystemWarpAnimation(){
		// The warp time is computed after WarpToSystem has assigned the new system, and the flag
		// clears only when this delayed call fires, so any request made in between is ignored.
		Invoke ("ExecuteWarpDropAnimation", CalculateWarpTime ());
	}

	private void ExecuteWarpDropAnimation(){
		shipIsWarping = false;
	}

	public float CalculateWarpTime(){
		float warpDistance = Mathf.Abs (Vector3.Distance (universeController.playerShip.transform.position, universeController.GetTargetSystemPosition ()));
		// The time is four seconds plus one second per 2800 units, so a distance of 5600 gives 6
		// seconds.
		float warpTime = 4.0f + (warpDistance / warpSpeed);
		return warpTime;
	}
}
