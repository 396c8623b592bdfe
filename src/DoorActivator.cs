/*
 * Lets the player open this door by releasing E: a ray cast 50 units ahead of the object named
 * Player must hit a Door-tagged collider while this object is within 1.1 units of the player.
 * Update then sinks the object toward y = -1. Once it is within 0.1 of that point, Update disables
 * its collider and marks it open, so E is ignored afterwards.
 */
using UnityEngine;

public class DoorActivator : MonoBehaviour {
	private GameObject 		player;
	private bool			doorIsOpening;
	private bool			doorIsOpen;
	private float			doorReach;
	private float			closedTolerance;
	private Vector3			closedPosition;

	void Start () {
		player					= GameObject.Find ("Player");
		doorIsOpening			= false;
		doorIsOpen				= false;
		doorReach				= 1.1f;
		closedTolerance			= 0.1f;
		closedPosition			= new Vector3(transform.position.x, -1.0f, transform.position.z);
	}

	void Update ()
	{
		if (Input.GetKeyUp(KeyCode.E)) {
			if (!doorIsOpening && !doorIsOpen) {
				RaycastHit hit;
				if (Physics.Raycast (player.transform.position, player.transform.forward, out hit, 50.0f)) {
					GameObject hitObject = hit.collider.gameObject;
					
					//	OPEN DOOR
					if (hitObject.CompareTag ("Door") && Mathf.Abs (Vector3.Distance (player.transform.position, gameObject.transform.position)) <= doorReach) {
						OpenDoor ();
					}	
				}
			}
		}
		
		//	ANIMATE DOOR IF OPENING FLAG
		if (doorIsOpening) {
			//	END ANIMATION IF ANIMATION HAS COMPLETED
			if (Mathf.Abs (Vector3.Distance (transform.position, closedPosition)) <= closedTolerance) {
				gameObject.GetComponent<BoxCollider> ().enabled = false;
				doorIsOpening	= false;
				doorIsOpen		= true;
			//	CONTINUE ANIMATION IF ANIMATION IS VALID
			} else {
				// Slerp by Time.deltaTime covers a fraction of the remaining gap each frame and
				// slows near the end, which is why a tolerance ends the slide.
				transform.position = Vector3.Slerp (transform.position, closedPosition, Time.deltaTime);
			}
		}
	}

	void OpenDoor ()
	{
		doorIsOpening		= true;
	}
}
