/*
 * Casts a short ray each frame from the weapon along the camera's facing, finds NPCs or doors by
 * tag, and shows the matching prompt object. Releasing E then opens the NPC dialogue box or the
 * door. targetNPC and targetDoor carry the current hit from the raycast into the key check, and
 * the NPC wins when both are set.
 */
using UnityEngine;

using UnityStandardAssets.Characters.FirstPerson;

public class InteractionBehavior : MonoBehaviour
{
	public GameObject npcDialogueBox;
	public GameObject npcDialogueStatus;
	public GameObject player, fpsController, weapon;
	private RaycastHit hit;
	private float raycastDistance;
	
	private Vector3 currentPosition;
	
	public GameObject cameraObject;
	
	private Transform camTransform;
	
	private bool inNpcDialogueBox;
	private GameObject targetNPC, targetDoor;
	
	public GameObject doorStatusObject;
	
	void Start()
	{
		// Half a unit, so prompts appear only when the weapon point is nearly touching an object.
		raycastDistance = 0.5f;
		
		camTransform = cameraObject.transform;
	}
	
	void Update()
	{
		currentPosition = weapon.transform.position;
		
		if (Physics.Raycast(currentPosition, camTransform.forward, out hit, raycastDistance))
		{
			if (hit.collider.gameObject.CompareTag("NPC"))
			{
				PopupNPCDialogueStatus(hit.collider.gameObject);
			}
			else
			{
				CloseNPCDialogueStatus();
			}
			
			if (hit.collider.gameObject.CompareTag("Door"))
			{
				PopupDoorStatus(hit.collider.gameObject);
			}
			else
			{
				CloseDoorStatus();
			}
		}
		else
		{
			// A miss also hides the dialogue box itself, so turning away from an NPC ends the
			// conversation.
			CloseAllRaycastDialogues();
		}
		
		if (Input.GetKeyUp(KeyCode.E))
		{
			if (targetNPC != null)
			{
				PopupNPCDialogueBox();
			}
			else if (targetDoor != null)
			{
				OpenTargetDoor();
			}
		}
	}
	
	private void CloseAllRaycastDialogues()
	{
		CloseNPCDialogueBox();
		CloseDoorStatus();
	}
	
	private void PopupNPCDialogueBox()
	{
		inNpcDialogueBox = true;
		npcDialogueBox.SetActive(true);
		CloseNPCDialogueStatus();
	}
	
	private void CloseNPCDialogueBox()
	{
		inNpcDialogueBox = false;
		npcDialogueBox.SetActive(false);
		CloseNPCDialogueStatus();
	}
	
	private void PopupNPCDialogueStatus(GameObject npc)
	{
		// While the box is open, targetNPC stays cleared, so pressing E cannot retrigger the NPC.
		if (!inNpcDialogueBox)
		{
			targetNPC = npc;
			npcDialogueStatus.SetActive(true);
		}
	}
	
	private void CloseNPCDialogueStatus()
	{
		targetNPC = null;
		npcDialogueStatus.SetActive(false);
	}
	
	private void PopupDoorStatus(GameObject door)
	{
		targetDoor = door;
		doorStatusObject.SetActive(true);
	}
	
	private void CloseDoorStatus()
	{
		targetDoor = null;
		doorStatusObject.SetActive(false);
	}
	
	private void OpenTargetDoor()
	{
		// The door must carry a DoorHandler, because GetComponent returns null otherwise.
		DoorHandler doorHandler = targetDoor.GetComponent<DoorHandler>();
		doorHandler.FPSOpenDoor();
	}
}
