/*
 * Drives one tile-based door. Opening writes the open state into LevelGenerator's grid and the
 * matching TileNode, sets a sunken target position, and lets Update slide the door there. OpenDoor
 * also plays a sound chosen by level type and, on the player's turn, applies and announces a bonus
 * based on the selected marine's class. OpenDoorWithoutSFX retries every 0.1 s until the tile node
 * and the SaveManager exist, and GetSaveManager itself retries every second. CloseDoor reverses
 * the grid and node state and re-enables the collider, while FPSOpenDoor only moves the door and
 * plays its sound.
 */
using UnityEngine;

public class DoorHandler : MonoBehaviour {
	public float			doorHeight;
	private float			doorOpenSpeed				= 3.0f;
	public bool 			doorClosed					= true;
	/// <summary>
	/// Multiplied by doorHeight to get the sunken y: with height 2 the target is -1 × 2 - 0.1 =
	/// -2.1, or -3.5 once the fire planet value -1.7 is set.
	/// </summary>
	private float			doorCloseDistance			= -1.0f;
	private bool			doorIsOpening;
	private	float			closedTolerance;
	private Vector3			closedPosition;
	/// <summary>
	/// These per-class texts are what GetDoorTriggerMessage returns, shown in the dialogue after
	/// the bonus is applied.
	/// </summary>
	public string			leaderDoorTrigger				= "All marines gain +1 Action";
	public string			scoutDoorTrigger				= "Scout marine refills all Action";
	public string			grenadierDoorTrigger			= "Grenadier marine gains +1 Attack";
	public string			supportDoorTrigger				= "Grants up to +20 Squad Ammo";
	public string			engineerDoorTrigger				= "All marines gain +1 Armor";
	AudioClip 				doorOpeningSFX;
	GameObject				saveManagerObject;
	SaveManager				saveManager;
	GameController 			gc;

	void Start ()
	{
		closedTolerance			= 0.1f;
		// GameController is looked up by object name, so an object named GAME_MAIN must exist when
		// the door starts.
		gc 						= GameObject.Find ("GAME_MAIN").GetComponent<GameController> ();
		GetSaveManager ();
	}

	void Update ()
	{
		//	ANIMATE DOOR IF OPENING FLAG
		if (doorIsOpening) {
			//	END ANIMATION IF ANIMATION HAS COMPLETED
			if (Mathf.Abs (Vector3.Distance (transform.position, closedPosition)) <= closedTolerance) {
				gameObject.GetComponent<BoxCollider> ().enabled = false;
				doorIsOpening	= false;
			//	CONTINUE ANIMATION IF ANIMATION IS VALID
			} else {
				// Each frame covers 3 × deltaTime of the remaining distance, about 5% per frame at
				// 60 fps; the door only approaches its target, hence the 0.1 tolerance in the
				// check above.
				transform.position = Vector3.Slerp (transform.position, closedPosition, doorOpenSpeed * Time.deltaTime);
			}
		}
	}

	void GetSaveManager ()
	{
		saveManagerObject		= GameObject.Find ("_SaveManager");
		if (saveManagerObject) {
			saveManager			= saveManagerObject.GetComponent<SaveManager> ();
		}
		if (saveManager == null) {
			// Keeps retrying every second until a SaveManager is found; until then the sound
			// choice falls to the metal door default.
			Invoke ("GetSaveManager", 1.0f);
		}
	}

	//	OPEN FIRST PERSON DOOR
	public void FPSOpenDoor ()
	{
		if (saveManager && saveManager.levelType == (int)LevelGenerator.LevelType.firePlanet) {
			// Fire planet doors sink 1.7 heights instead of 1; this path sets the target directly
			// and leaves the grid, the tile node and doorClosed untouched.
			closedPosition		= new Vector3 (transform.position.x, -1.7f * doorHeight - closedTolerance, transform.position.z);
		} else {
			closedPosition		= new Vector3 (transform.position.x, -1.0f * doorHeight - closedTolerance, transform.position.z);
		}
		FlagOpenDoor ();
		gameObject.GetComponent<BoxCollider> ().enabled = false;

		//	GET THE CORRECT SFX
		if (saveManager && saveManager.levelType == (int)LevelGenerator.LevelType.alienTempleRuins) {
			doorOpeningSFX	= Resources.Load ("Audio/SFX/STONE DOOR SLIDE") as AudioClip;
		} else if (saveManager && saveManager.levelType == (int)LevelGenerator.LevelType.robotPlanet) {
			doorOpeningSFX	= Resources.Load ("Audio/SFX/Cogs 2") as AudioClip;
		} else if (saveManager && saveManager.levelType == (int)LevelGenerator.LevelType.icePlanet) {
			doorOpeningSFX	= Resources.Load ("Audio/SFX/METAL DOOR SLIDE") as AudioClip;
		} else if (saveManager && saveManager.levelType == (int)LevelGenerator.LevelType.humanShipInterior) {
			doorOpeningSFX	= Resources.Load ("Audio/SFX/METAL DOOR SLIDE") as AudioClip;
		} else if (saveManager && saveManager.levelType == (int)LevelGenerator.LevelType.firePlanet) {
			doorOpeningSFX	= Resources.Load ("Audio/SFX/FLAMETHROWER4") as AudioClip;
		} else {
			doorOpeningSFX = Resources.Load ("Audio/SFX/METAL DOOR SLIDE") as AudioClip;
		}
		gameObject.AddComponent<AudioSource> ();
		float gameSFXVolume		= 1.0f;
		GameObject gmObject		= GameObject.Find ("GAME_MAIN");
		// Volume falls back to 1 when no GAME_MAIN object exists.
		if (gmObject != null) {
			gameSFXVolume		= gmObject.GetComponent<GAME_MAIN> ().GetSFXVolume ();
		} 
		gameObject.GetComponent<AudioSource> ().PlayOneShot (doorOpeningSFX, gameSFXVolume);
	}

	//	GETS THE INFO STRING ABOUT THE DOOR TRIGGER EFFECT BASED ON THE UNIT CLASS IT'S PASSED
	public string GetDoorTriggerMessage (Unit targetUnit)
	{
		string triggerMessage				= string.Empty;
		// Class names are matched as exact strings; any other name yields an empty message.
		switch (targetUnit.GetComponent<UnitClass>().className) {
			case "Leader":
				triggerMessage				= leaderDoorTrigger;
				break;
			case "Scout":
				triggerMessage				= scoutDoorTrigger;
				break;
			case "Grenadier":
				triggerMessage				= grenadierDoorTrigger;
				break;
			case "Support":
				int[] mods					= TalentManager.GetTalentModifiers (gc.selectedUnit);	//	Check for extra attack from Talent

				// Support's text gains a second line when the Killer Instinct modifier of the
				// selected unit is nonzero, e.g. a bonus of 2 adds "Killer Instinct: Grants +2
				// Attacks" on a new line.
				int extraAttacks			= mods[(int)TalentManager.TalentModifierIndex.KillerInstinctAttackBonus];
				if (extraAttacks != 0) {
					triggerMessage			= supportDoorTrigger + System.Environment.NewLine +  "  Killer Instinct: Grants +" + extraAttacks  + " Attacks";
				} else {
					triggerMessage			= supportDoorTrigger;
				}
				break;
			case "Engineer":
				triggerMessage				= engineerDoorTrigger;
				break;
		}
		return triggerMessage;
	}

	public void SetFirePlanetDoorCloseDistance ()
	{
		doorCloseDistance					= -1.7f;
	}

	//	OPEN THE DOOR, INFORM TILENODES, DISPLAY DIALOGUE
	public void OpenDoor ()
	{
		OpenDoorWithoutSFX ();
		PlayDoorSFX ();
		
		//	UPDATE DIALOGUE
		if (gc.isPlayerTurn) {
			string triggerMessage				= "Door trigger message!";
			switch ((int)gc.selectedUnit.marineClass) {
			case (int)Unit.MarineClass.Leader:
				triggerMessage				= "Leader: " + GetDoorTriggerMessage (gc.selectedUnit) + "!";
				// Leader gives +1 action to every unit in the player's list, the leader included.
				for (int i=0; i<gc.units[(int)gc.playerUnit.Player].Count; i++) {
					gc.units [(int)gc.playerUnit.Player] [i].ModAction (1);
				}
				break;
			case (int)Unit.MarineClass.Scout:
				triggerMessage				= "Scout: " + GetDoorTriggerMessage (gc.selectedUnit) + "!";
				int actionMax				= gc.selectedUnit.gameObject.GetComponent<UnitClass> ().maximumAction;
				// Example with maximum 4: a scout at 2 moves is set to 4, while one already at 4
				// goes to 5.
				if (gc.selectedUnit.currMoves >= actionMax) {			//	SCOUT GAINING MORE THAN MAX WILL ADD ACTIONS BEYOND MAX
					gc.selectedUnit.ModAction (1);
				} else {												//	GAINING UP TO MAX WILL JUST SET TO MAX
					gc.selectedUnit.SetAction (gc.selectedUnit.gameObject.GetComponent<UnitClass> ().maximumAction);
				}
				break;
			case (int)Unit.MarineClass.Grenadier:
				triggerMessage				= "Grenadier: " + GetDoorTriggerMessage (gc.selectedUnit) + "!";
				gc.selectedUnit.ModAttack (1);
				break;
			case (int)Unit.MarineClass.Support:
				
				// The ammo crate is refilled in every branch; extra attacks from Killer Instinct
				// are added only when a selected unit exists and the modifier is nonzero.
				if (gc.selectedUnit != null) {								//	Check if selected unit is Null
					int[] mods				= TalentManager.GetTalentModifiers (gc.selectedUnit);	//	Check for extra attack from Talent
					int extraAttacks		= mods[(int)TalentManager.TalentModifierIndex.KillerInstinctAttackBonus];
					
					if (extraAttacks != 0) {
						gc.RefillAmmoCrate ();
						gc.selectedUnit.currAttacks						+= extraAttacks;
					} else {
						gc.RefillAmmoCrate ();
					}
				} else {
					gc.RefillAmmoCrate ();
				}
				triggerMessage				= "Support: " + GetDoorTriggerMessage (gc.selectedUnit) + "!";
				break;
			case (int)Unit.MarineClass.Engineer:
				triggerMessage				= "Engineer: " + GetDoorTriggerMessage (gc.selectedUnit) + "!";
				// Engineer gives +1 armor to every unit in the player's list.
				for (int i=0; i<gc.units[(int)gc.playerUnit.Player].Count; i++) {
					gc.units [(int)gc.playerUnit.Player] [i].gameObject.GetComponent<UnitClass> ().ModArmor (1);
				}
				break;
			}

            // The message is shown over the selected unit.
            gc.dm.UpdateDialogue (gc.selectedUnit.gameObject.transform, triggerMessage, true, true);
		}
	}
	//	OPEN DOOR - NO SOUND
	public void OpenDoorWithoutSFX ()
	{	
		//	SET CURR LEVEL NODE TO OPEN FOR PATHFINDING
		LevelGenerator lg				= GameObject.Find ("MasterObject").GetComponent<LevelGenerator> ();
		// World x and z are truncated to pick the grid cell and the node named node_x_z, e.g. a
		// door at (3.0, 0, 7.9) maps to cell [3, 7].
		lg.mazeRoom[(int)gameObject.transform.position.x, (int)gameObject.transform.position.z]					= (int)LevelGenerator.NodeType.openedDoor;

		//	SET THIS NODE TO OPEN FOR ALGORITHMS
		GameObject doorNodeObject					= GameObject.Find ("node_" + ((int)gameObject.transform.position.x).ToString () + "_" + ((int)gameObject.transform.position.z).ToString ());
		// If the node object does not exist yet, the whole method reruns after 0.1 s and writes
		// the same grid value again.
		if (doorNodeObject == null) {
			Invoke ("OpenDoorWithoutSFX", 0.1f);
		} else {
			doorNodeObject.GetComponent<TileNode> ().tileTypeMask												= TileNode.TileType.Normal;
			
			//	SET CLOSED POSITION
			if (saveManager == null) {
				// Until the save manager is found, the door stays in place and doorClosed stays
				// true.
				Invoke ("OpenDoorWithoutSFX", 0.1f);
			} else {
				// The fire planet distance has to be set before closedPosition is computed from
				// it.
				if (saveManager && saveManager.levelType == (int)LevelGenerator.LevelType.firePlanet) {
					SetFirePlanetDoorCloseDistance ();
				}
				closedPosition													= new Vector3 (transform.position.x, doorCloseDistance * doorHeight - closedTolerance, transform.position.z);
				//	ANIMATE DOOR OPENING
				FlagOpenDoor ();
				
				// doorClosed turns false only here, once the target is set and the slide has
				// started.
				doorClosed														= false;
			}
		}
	}

	//	PLAY SFX
	public void PlayDoorSFX ()
	{
		//	GET THE CORRECT SFX
		if (saveManager && saveManager.levelType == (int)LevelGenerator.LevelType.alienTempleRuins) {
			doorOpeningSFX			= Resources.Load ("Audio/SFX/STONE DOOR SLIDE") as AudioClip;
		} else if (saveManager && saveManager.levelType == (int)LevelGenerator.LevelType.robotPlanet) {
			doorOpeningSFX			= Resources.Load ("Audio/SFX/Cogs 2") as AudioClip;
		} else if (saveManager && saveManager.levelType == (int)LevelGenerator.LevelType.icePlanet) {
			doorOpeningSFX			= Resources.Load ("Audio/SFX/METAL DOOR SLIDE") as AudioClip;
		} else if (saveManager && saveManager.levelType == (int)LevelGenerator.LevelType.humanShipInterior) {
			doorOpeningSFX			= Resources.Load ("Audio/SFX/METAL DOOR SLIDE") as AudioClip;
		} else if (saveManager && saveManager.levelType == (int)LevelGenerator.LevelType.firePlanet) {
			doorOpeningSFX			= Resources.Load ("Audio/SFX/FLAMETHROWER4") as AudioClip;
		} else {
			doorOpeningSFX = Resources.Load ("Audio/SFX/METAL DOOR SLIDE") as AudioClip;
		}
		// The sound plays from an AudioSource added to the tile node object rather than to the
		// door.
		GameObject doorNodeObject					= GameObject.Find ("node_" + ((int)gameObject.transform.position.x).ToString () + "_" + ((int)gameObject.transform.position.z).ToString ());
		doorNodeObject.AddComponent<AudioSource> ();
		doorNodeObject.GetComponent<AudioSource> ().PlayOneShot (doorOpeningSFX, GameObject.Find ("GAME_MAIN").GetComponent<GAME_MAIN> ().GetSFXVolume ());


	}
	
	//	CLOSE DOOR
	public void CloseDoor ()
	{
		// Raising the door by one unit leaves x and z unchanged, so the lookups below still find
		// this door's node and cell.
		gameObject.transform.position	+= new Vector3 (0, 1, 0);
		GameObject doorNodeObject					= GameObject.Find ("node_" + ((int)gameObject.transform.position.x).ToString () + "_" + ((int)gameObject.transform.position.z).ToString ());
		doorNodeObject.GetComponent<TileNode> ().tileTypeMask											= TileNode.TileType.Wall;

		LevelGenerator lg				= GameObject.Find ("MasterObject").GetComponent<LevelGenerator> ();
		lg.mazeRoom[(int)gameObject.transform.position.x, (int)gameObject.transform.position.z]					= (int)LevelGenerator.NodeType.closedDoor;
		// Nearby nodes are refreshed after the cell is marked closed so they see the new wall.
		gc.RefreshNearbyTileNodes ();												//	scan thru nearby nodes to check them for new door flags

		// Stops any slide still under way and re-enables the collider so rays hit the door again.
		FlagClosedDoor ();
		doorClosed	= true;
	}

	//	SET OPENING FLAG
	private void FlagOpenDoor ()
	{
		doorIsOpening		= true;
		// Disabling the collider at once means mouse and forward raycasts pass through the door
		// while it opens.
		gameObject.GetComponent<BoxCollider> ().enabled = false;
	}

	//	SET CLOSING FLAG
	private void FlagClosedDoor ()
	{
		doorIsOpening		= false;
		gameObject.GetComponent<BoxCollider> ().enabled = true;
	}
}
