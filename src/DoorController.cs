/*
 * Opens a door clicked with the move-select key when the selected unit is next to it. After a 0.1
 * s delay, the score, GameController, the door's DoorHandler and LevelGenerator are updated in
 * that order.
 */
using UnityEngine;

public class DoorController : MonoBehaviour {
	public GameObject 		masterObject;
	public GameObject 		gameMain;
	LevelGenerator			lg;
	GameController			gc;
	GAME_MAIN				gm;
	RaycastHit				hit;
	Ray						ray;
	GameObject 				door;
	float					delay								= 0.1f;

	void Start () {
		lg						= masterObject.GetComponent<LevelGenerator> ();
		gc						= gameMain.GetComponent<GameController> ();
		gm						= gameMain.GetComponent<GAME_MAIN> ();
	}
	
	void Update () {
		if (Input.GetKeyUp (KeybindingManager.selectMoveKeybind)) {
			ray					= Camera.main.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit, 50.0f)) {
				if (hit.collider.gameObject.CompareTag ("Door") && gc.IsSelectedUnitNearDoor(hit.collider.gameObject)) {
					OpenDoorSequence(hit.collider.gameObject);
				}
			}
		}
	}

	public void OpenDoorSequence (GameObject targetDoor)
	{
		// The door is kept in a field for the invoked method, so a second click within the delay
		// replaces it.
		door					= targetDoor;
		Invoke ("RefreshNearbyTileNodes", delay);
	}

	void RefreshNearbyTileNodes ()
	{
		gm.ModScore (GAME_MAIN.PlayerScoreRatings.DoorsOpened, 1);
		gc.TriggerDoorOpen ();
		door.GetComponent<DoorHandler> ().OpenDoor ();
		
		lg.DelayUpdateDoorsStatus (delay);
		gc.RefreshNearbyTileNodes ();
	}
}
