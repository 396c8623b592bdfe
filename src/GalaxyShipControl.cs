/*
 * Moves a player ship toward a target point set either by the joystick axes or by releasing a
 * bound key over the scene, turning it gradually and swapping side thrusters for the main thruster
 * once it faces the target. While the SystemListController reports a warp, input is skipped, any
 * movement is halted and the warp sounds are played. Each input frame the camera eases toward one
 * of two depths depending on systemView. When the ship comes within triggerDistance of any child
 * of interactableShipsObject, that ship is told to start combat and later frames end the scene
 * through SceneTransitionOut.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class GalaxyShipControl : MonoBehaviour {

	public GameObject mainThruster;
	public GameObject sideThruster1;
	public GameObject sideThruster2;
	public GameObject sideThruster3;
	public GameObject sideThruster4;
	public GameObject shipSideThrusterLight;
	public GameObject _SaveManager;
	public GameObject shipStatusLabel;
	private Text shipStatusText;
	/// <summary>
	/// World point the ship heads toward; set back to the current position whenever movement stops.
	/// </summary>
	private Vector3 targetPos;
	public bool isMoving;
	public bool systemView;
	public GameObject clickIndicator;
	private GameObject currentClickIndicator;
	public Transform interactableShipsObject;
	/// <summary>
	/// Once set, Update takes the combat branch on each later frame and no longer reads input;
	/// nothing in this class clears it.
	/// </summary>
	private bool isCombatTriggered;
	public GameObject sceneTransitionOutObject;
	private SceneTransitionOut sceneTransition;
	private bool allowShipCombat = true;

	public AudioClip warpDrivePowerUpSFX;
	public AudioClip warpDrivePowerDownSFX;
	private AudioSource shipAudioSource;

	public GameObject systemListControllerObject;
	private SystemListController systemListController;
	private GAME_MAIN gm;
	
	private float speed = 12.0f;
	private float rotationSpeed = 4.0f;
	private float rotationAngleBuffer = 1f;
	private float horizontal;
	private float vertical;

	/// <summary>
	/// Camera z depths: the more negative value places the camera farther from the map plane.
	/// </summary>
	private float systemViewZoomOut = -500;
	private float systemViewZoomIn = -50;
	private float systemZoomOutSpeed = 750f;
	private float systemZoomInSpeed = 750f;
	private List<GameObject> interactableShips = new List<GameObject>();
	/// <summary>
	/// Stick values between -0.2 and 0.2 on an axis count as resting.
	/// </summary>
	private float xDeadspace = .2F;
	private float yDeadspace = .2F;
	private float triggerDistance = 10;
	/// <summary>
	/// Makes the warp sound play once per warp; cleared on the first frame without a warp.
	/// </summary>
	private bool warpSFXFired;
	private float shipDistance;

	/// <summary>
	/// GetSystemController may finish later through Invoke, which is why Update checks
	/// systemListController for null.
	/// </summary>
	void Start () {
		isMoving = false;
		targetPos = gameObject.transform.position;

		if (shipStatusLabel) {
			shipStatusText = shipStatusLabel.GetComponent<Text>();
		}

		sceneTransition = sceneTransitionOutObject.GetComponent<SceneTransitionOut>();

		GetSystemController();
		PopulateInteractableShipsList();

		warpDrivePowerUpSFX = Resources.Load("Audio/SFX/warpDrivePowerUp") as AudioClip;
		warpDrivePowerDownSFX = Resources.Load("Audio/SFX/warpDrivePowerDown") as AudioClip;
		shipAudioSource = GameObject.Find("Delhi").GetComponent<AudioSource>();
		gm  = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
		}
	
	void Update () {
		if(systemListController != null && systemListController.shipIsWarping){ 
			if(isMoving){
				KillThrusters();
			}
			if(!warpSFXFired){
				SetShipStatusText("SHIP WARPING");
				shipAudioSource.PlayOneShot(warpDrivePowerUpSFX, gm.GetSFXVolume());
				warpSFXFired = true;
				// Schedules the power-down sound for the warp duration, so it plays as the warp
				// ends.
				Invoke("PlayWarpDrivePowerDownSFX", systemListController.CalculateWarpTime());
			}
		} else {
			warpSFXFired = false;
			if(isCombatTriggered){
				ExecuteShipCombatPreAactions();
			} else {
				CheckInteractableShipTriggers();
				horizontal = Input.GetAxis("HorizontalJoystick");
				vertical = Input.GetAxis("VerticalJoystick");

				// Either axis clearing its deadspace sets a target, so a stick pushed along one
				// axis still moves the ship. Example: horizontal 0.5 with vertical 0.1 is accepted.
				if((horizontal > xDeadspace || horizontal < -1 * xDeadspace) || (vertical > yDeadspace || vertical < -1 * yDeadspace)){
					isMoving = true;
					SideThrusterActivate(isMoving);
					// Example: horizontal 0.5 and vertical 0.3 give delta (1, -0.6, 0); the
					// vertical axis is inverted and the target is rebuilt from the current
					// position each frame.
					Vector3 delta = 2 * new Vector3(horizontal, -1 * vertical, 0);
					targetPos = gameObject.transform.position + delta;
					} 

				// Clicks that land on UI elements do not move the ship.
				if(!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()){
					if(Input.GetKeyUp(KeybindingManager.environmentKeybind) || Input.GetKeyUp(KeybindingManager.selectMoveKeybind)){
						isMoving = true;
						SideThrusterActivate(isMoving);
						// Distance from camera to the ship's plane, so ScreenToWorldPoint returns
						// a point at the ship's depth.
						float z = transform.position.z - Camera.main.transform.position.z;
						targetPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, z);
						targetPos = Camera.main.ScreenToWorldPoint(targetPos);
						SpawnClickPointIndicator(targetPos);
					}
				}

				if(systemView){
					float systemZoomOutStep = systemZoomOutSpeed * Time.deltaTime;
					// Zooms out at 750 units per second toward (0,0,-500); this also pulls the
					// camera's x and y back to 0.
					Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, new Vector3(0,0,systemViewZoomOut), systemZoomOutStep);
				} else if (Camera.main.transform.position.z < systemViewZoomIn){
					float systemZoomInStep = systemZoomInSpeed * Time.deltaTime;
					Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, new Vector3(0,0,systemViewZoomIn), systemZoomInStep);
					}

				if (isMoving) {
					SetShipStatusText("Ship Moving");
					// Move and Rotate
					transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
					Vector3 targetDir = targetPos - gameObject.transform.position;
					float step = rotationSpeed * Time.deltaTime;
					// Turns at most 4 radians per second toward the target.
					Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0f);
					transform.rotation = Quaternion.LookRotation(new Vector3(newDir.x, newDir.y, newDir.z));

					// Invert Model if Moving Counter-clockwise from Original X axis (Vertical)
					if (transform.right.z > 0){
						// Rolls the model 180 degrees when its right axis points toward positive
						// z, keeping it upright.
						transform.rotation = transform.rotation * Quaternion.Euler (0, 0, 180);
						}
					
					// Show Rear Thruster Once Facing Target Node
					if (Mathf.Abs(Vector3.Angle(targetDir, transform.forward)) <= rotationAngleBuffer) {
						SideThrusterActivate(false);
						mainThruster.SetActive(isMoving);
						}
					
					// End Movement if Reaching Target Node
					if (gameObject.transform.position == targetPos){
						KillThrusters();
						}
				} else {
					SetShipStatusText("Ship Idling");
				}
			}
		}
	}

	/// <summary>
	/// Resetting targetPos keeps a stale target from restarting movement later.
	/// </summary>
	private void KillThrusters(){
		targetPos = gameObject.transform.position;
		isMoving = false;
		mainThruster.SetActive(isMoving);
		SideThrusterActivate(isMoving);
		DestroyCurrentClickIndicator();
	}

	private void ExecuteShipCombatPreAactions(){
		isMoving = false;
		SideThrusterActivate(false);
		SetShipStatusText("SHIP COMBAT");
		// Hands off to SceneTransitionOut; this runs on each frame while the combat flag is set.
		sceneTransition.EndScene();
	}

	/// <summary>
	/// Only direct children are collected, once, from Start.
	/// </summary>
	private void PopulateInteractableShipsList(){
		foreach(Transform child in interactableShipsObject){
			interactableShips.Add(child.gameObject);
		}
	}

	/// <summary>
	/// Every listed ship within 10 units gets TriggerCombat, so several can be triggered in the
	/// same frame.
	/// </summary>
	private void CheckInteractableShipTriggers(){
		if(allowShipCombat){
			for(int i = 0; i < interactableShips.Count; i++) {
				shipDistance = Mathf.Abs(Vector3.Distance(gameObject.transform.position, interactableShips[i].transform.position));
				if(shipDistance <= triggerDistance){
					isCombatTriggered = true;
					interactableShips[i].GetComponent<UniverseShipAIPatrol>().TriggerCombat();
				}
			}
		}
	}

	public void TriggerTrackShip (){
		// Centres the camera on the ship while keeping the camera's current depth.
		Camera.main.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, Camera.main.transform.position.z);
	}

	private void SpawnClickPointIndicator(Vector3 targetPosition){
		DestroyCurrentClickIndicator();
		currentClickIndicator = Instantiate(clickIndicator, targetPosition, Quaternion.identity);
	}

	private void DestroyCurrentClickIndicator(){	
		Destroy(currentClickIndicator, 0.0f);
	}

	private void SideThrusterActivate(bool activate){
		sideThruster1.SetActive(activate);
		sideThruster2.SetActive(activate);
		sideThruster3.SetActive(activate);
		sideThruster4.SetActive(activate);
		if(shipSideThrusterLight){
			shipSideThrusterLight.SetActive(activate);
		}
	}

	/// <summary>
	/// Does nothing when no status label was assigned.
	/// </summary>
	private void SetShipStatusText(string shipStatusString){
		if(shipStatusText){
			shipStatusText.text = shipStatusString;
		}
	}

	/// <summary>
	/// Retries every 0.1 seconds until the SystemListController component is found.
	/// </summary>
	private void GetSystemController(){

		systemListController = systemListControllerObject.GetComponent<SystemListController>();

		if (systemListController == null){
			Invoke("GetSystemController", .1f);
		}
	}

	private void PlayWarpDrivePowerDownSFX () {
		// Volume is read from the GAME_MAIN object at the moment the sound plays.
		shipAudioSource.PlayOneShot(warpDrivePowerDownSFX, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
	}
}
