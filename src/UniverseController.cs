using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the star map: shows orbit buttons near targets, runs the warp between systems, and hands
/// off to the ship interior or mission scenes.
/// </summary>
public class UniverseController : MonoBehaviour 
{
	// Connect external game objects
	public GameObject gameMainObject;
	private GAME_MAIN gameMain;
	public GameObject sceneTransitionObject;
	private SceneTransitionOut sto;
	public GameObject shipCommunicationsObject;
	private ShipCommunications shipCommunications;
	public GameObject missionManagerObject;
	private MissionManager missionManager;
	public GameObject orbitButton;
	public GameObject systemLabel;
	public GameObject enterShipButton;
	public GameObject playerShip;
	private GalaxyShipControl gsc;

	public GameObject mandrakeMoon; // OrbitButton1a
	public GameObject mandrakeMoonLabel;
	private bool orbitingMandrakeMoon;
	public GameObject MandrakeMoonOrbitInfoPanel;
	public GameObject scredMinor; // OrbitButton1b
	public GameObject scredMinorLabel;
	private bool orbitingScredMinor;
	public GameObject ScredMinorOrbitInfoPanel;
	public GameObject memikVox; // OrbitButton2a
	public GameObject memikVoxLabel;
	private bool orbitingMemikVox;
	public GameObject MemikVoxOrbitInfoPanel;
	public GameObject kadoHel; // OrbitButton2b
	public GameObject kadoHelLabel;
	private bool orbitingkadoHel;
	public GameObject kadoHelOrbitInfoPanel;

	public GameObject spaceStation;
	public GameObject spaceStationLabel;
	private bool orbitingspaceStation;
	public GameObject SpaceStationOrbitInfoPanel;

	public GameObject derelictAlienShip;
	public GameObject derelictAlienShipLabel;
	private bool orbitingDerelictAlienShip;
	public GameObject DerelictAlienShipOrbitInfoPanel;
	public GameObject derelictRobotShip;
	public GameObject derelictRobotShipLabel;
	private bool orbitingDerelictRobotShip;
	public GameObject DerelictRobotShipOrbitInfoPanel;

	public GameObject systemListControllerObject;
	private SystemListController systemListController;

	// Orbit settings
	private float landingDistance = 12.0f;
	/// <summary>
	/// 120/255 is about 0.47, the label alpha for targets outside orbit range. In range, closeAlpha
	/// makes the label fully opaque.
	/// </summary>
	private float awayAlpha = 120.0f / 255.0f;
	private float closeAlpha = 1.0f;

	// Warp settings
	private float inSystemDistance = 10.0f;
	public float warpSpeed = 0.5f;
	private bool startWarp;
	public float warpJumpUpdate = 0.005f;
	private float shipZOffset = 25.0f;
	public GameObject[] nonWarpUI;

	// Mission credit values
	public int mandrakeMoonCredits = 3000;
	public int scredMinorCredits = 7500;
	public int memikVoxCredits = 5000;
	public int kadoHelMoonCredits = 7500;

	// Mission end planet warp
	bool endingWarp;

	void Start () 
	{
		gameMain = gameMainObject.GetComponent<GAME_MAIN>();
		sto = sceneTransitionObject.GetComponent<SceneTransitionOut>();
		missionManager = missionManagerObject.GetComponent<MissionManager>();
		shipCommunications = shipCommunicationsObject.GetComponent<ShipCommunications>();
		gsc = playerShip.GetComponent<GalaxyShipControl>();

		GetSystemController();

		// The delays set the order: the ship moves to its saved mission location at 0.1 s, before
		// TriggerTrackShip runs at 0.11 s and the labels are built at 0.12 s.
		Invoke("PlaceSpaceshipAtSpaceLocation", 0.1f);
		Invoke("TriggerTrackShip", 0.11f);

		// After new game is setup in mission manager (0.15f), update labels
		Invoke("UpdatedPlanetLabels", 0.12f);
	}

	void Update ()
	{
		// While warping, the warp takes the whole frame and orbit buttons are not evaluated.
		if (systemListController.shipIsWarping)
		{
			ExecuteWarp();
			return;
		}

		// The GAME_MAIN lookup is retried each frame. Nothing below runs until mission status is
		// initialized, because the flags are read by index.
		if (!gameMain)
		{
			gameMain = gameMainObject.GetComponent<GAME_MAIN>();
			return;
		}
		else if (!gameMain.missionStatusInitialized)
		{
			return;
		}

		// Only display orbit buttons if ship is travelling
		if (gsc.isMoving)
		{
			// Only display orbit button in enemy controlled systems
			if ((int)gameMain.missionStatusFlags[1] == 0)
			{
				HandleOrbitStatus(mandrakeMoon, mandrakeMoonLabel, ref orbitingMandrakeMoon, ref MandrakeMoonOrbitInfoPanel);

			}
			// Only display orbit button in enemy controlled systems
			if ((int)gameMain.missionStatusFlags[2] == 0)
			{
				HandleOrbitStatus(scredMinor, scredMinorLabel, ref orbitingScredMinor, ref ScredMinorOrbitInfoPanel);
			}
			// Only display orbit button in enemy controlled systems
			if ((int)gameMain.missionStatusFlags[3] == 0)
			{
				HandleOrbitStatus(memikVox, memikVoxLabel, ref orbitingMemikVox, ref MemikVoxOrbitInfoPanel);
			}
			// Only display orbit button in enemy controlled systems
			if ((int)gameMain.missionStatusFlags[4] == 0)
			{
				HandleOrbitStatus(kadoHel, kadoHelLabel, ref orbitingkadoHel, ref kadoHelOrbitInfoPanel);
			}
			// Only display orbit button in enemy controlled systems
			if ((int)gameMain.missionStatusFlags[7] == 0)
			{
				HandleOrbitStatus(spaceStation, spaceStationLabel, ref orbitingspaceStation, ref SpaceStationOrbitInfoPanel);
			}

			// Always display Derelict Ship Orbit Buttons
			HandleOrbitStatus(derelictAlienShip, derelictAlienShipLabel, ref orbitingDerelictAlienShip, ref DerelictAlienShipOrbitInfoPanel);
			HandleOrbitStatus(derelictRobotShip, derelictRobotShipLabel, ref orbitingDerelictRobotShip, ref DerelictRobotShipOrbitInfoPanel);
		}
	}

	// Helper function handle orbit status of each game object in search for orbit button display
	private void HandleOrbitStatus(GameObject orbitObject, GameObject orbitLabel, ref bool orbitFlag, ref GameObject infoPanel)
	{
		// Only visible on orbit when ship is within distance
		if (Mathf.Abs(Vector3.Distance(playerShip.transform.position, orbitObject.transform.position)) <= landingDistance)
		{
			// Show button unless the target is a space station that is not vulnerable
			if (orbitObject != spaceStation || orbitObject == spaceStation && shipCommunications.IsSpaceStationVulnerable())
			{
				// Fade in orbit label if not already faded in
				Color stringColor = orbitLabel.GetComponent<TextMesh>().color;
				// Only the alpha changes; the label's RGB stays as authored.
				orbitLabel.GetComponent<TextMesh>().color = new Color(stringColor.r, stringColor.g, stringColor.b, closeAlpha);

				// Enable orbit button
				EnableOrbitButton();
				orbitFlag = true;

				// Enable info panel button
				infoPanel.SetActive(true);
			}
		}
		else
		{
			// If button was enabled already, then button can be disabled
			if (orbitFlag)
			{
				// Fade out orbit label
				Color stringColor = orbitLabel.GetComponent<TextMesh>().color;
				orbitLabel.GetComponent<TextMesh>().color = new Color(stringColor.r, stringColor.g, stringColor.b, awayAlpha);

				// Disable buttons
				DisableOrbitButton();
				orbitFlag = false;

				// Disable info panel button
				infoPanel.SetActive(false);
			}
		}
	}

	// Helper function to execute warp actions
	private void ExecuteWarp()
	{
		// ExecuteWarp is called every frame while shipIsWarping. This guard starts the sequence
		// once; after that it continues through Invoke callbacks, not Update.
		if (!startWarp && !endingWarp)
		{
			// Disable HUD and problematic overlapping UI elements
			HandleNonWarpUI(false);

			startWarp = true;
			LookWarpRotation();
		}
	}

	// Starts the looking rotation portion of the warp
	// This section must run first before JumpToSystem() can run
	// Figures out where to warp in the system based on location flag
	private void LookWarpRotation()
	{
		if (startWarp && !endingWarp)
		{
			// The warp has three stages chained by Invoke: turn toward the target until within
			// 0.05°, lerp toward it, then turn to the arrival rotation until within 0.5°. Each
			// call turns up to 800 × Time.deltaTime degrees. At 60 fps that is about 13.3° per
			// call, repeated every 0.05 s.
			Quaternion targetRotation = Quaternion.LookRotation(GetTargetSystemPosition() - playerShip.transform.position);

			// Lerp rotation of ship to set warp position
			playerShip.transform.rotation = Quaternion.RotateTowards(playerShip.transform.rotation, targetRotation, 800.0f * Time.deltaTime);

			float dif = Quaternion.Angle(playerShip.transform.rotation, targetRotation);
			
			if (Mathf.Abs(dif) > 0.05f)
			{
				Invoke("LookWarpRotation", 0.05f);
			}
			else
			{
				JumpToSystem();
			}
		}
	}

	// Body of warp code that does the lerping to the desired system location
	private void JumpToSystem()
	{
		// Lerp position towards new system warp position
		Vector3 targetPosition = GetTargetSystemPosition();
		float inSystemDist = Mathf.Abs(Vector3.Distance(playerShip.transform.position, targetPosition));
		if (inSystemDist > inSystemDistance)
		{
			// Each call covers warpSpeed × deltaTime of the remaining distance. With 0.5 at 60 fps
			// that is about 0.83%, so the approach slows as it nears the target. It snaps once
			// within inSystemDistance (10) to end the tail.
			playerShip.transform.position = Vector3.Lerp(playerShip.transform.position, targetPosition, warpSpeed * Time.deltaTime);
			Invoke("JumpToSystem", warpJumpUpdate);
		}
		else
		{
			playerShip.transform.position = targetPosition;

			// End warp lerp
			LookEndWarpRotation();
		}
	}

	// Based on the current warp state, find the correct position for the ship to
	// warp too on a system warp
	public Vector3 GetTargetSystemPosition()
	{
		// Default value
		Vector3 targetSystemPosition = new Vector3(0.0f, 0.0f, shipZOffset);

		// The lookup uses the scene object name "GAME_MAIN"; renaming that object breaks the warp.
		GAME_MAIN gameMain = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
		switch (gameMain.currentWarpSystem)
		{
			case GAME_MAIN.WarpSystem.Garkodd:
				targetSystemPosition = new Vector3(0.0f, 0.0f, shipZOffset);
				break;
			case GAME_MAIN.WarpSystem.Tioren:
				targetSystemPosition = new Vector3(0.0f, 0.0f, 9999.9f);
				break;
		}
		return targetSystemPosition;
	}

	// Handles rotation to look at planet at end of system warp
	private void LookEndWarpRotation()
	{
		// Runs only during an active warp. Setting endingWarp here stops ExecuteWarp and
		// LookWarpRotation from restarting the sequence during the final turn.
		if (startWarp)
		{
			// Flag that ship has reached system position
			endingWarp = true;

			// Rotate towards initial system roation when ship reaches system
			Quaternion targetRotation = Quaternion.Euler(new Vector3(90.0f, 90.0f, 0.0f));

			// Lerp rotation of ship to set warp position
			playerShip.transform.rotation = Quaternion.RotateTowards(playerShip.transform.rotation, targetRotation, 800.0f * Time.deltaTime);

			float dif = Quaternion.Angle(playerShip.transform.rotation, targetRotation);

			if (Mathf.Abs(dif) > 0.5f)
			{
				Invoke("LookEndWarpRotation", 0.05f);
			}
			else
			{
				EndWarp();
			}
		}
	}

	// Ends warp sequence by resetting warp flags, saving the ship position and reactivating HUD
	private void EndWarp()
	{
		// No longer warping
		systemListController.shipIsWarping = false;
		startWarp = false;
		endingWarp = false;

		// Save spaceship position at end of system warp
		GAME_MAIN gameMain = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
		gameMain.SavePlayerShipPosition(playerShip);

		// Enable HUD when in position
		HandleNonWarpUI(true);
	}

	// Orbit button triggers enable/disable
	private void EnableOrbitButton()
	{
		orbitButton.SetActive(true);
	}

	// Disable orbit button
	private void DisableOrbitButton()
	{
		orbitButton.SetActive(false);
		orbitingMandrakeMoon = false;
		orbitingScredMinor = false;
		orbitingMemikVox = false;
		orbitingkadoHel = false;		

		orbitingDerelictAlienShip = false;
		orbitingDerelictRobotShip = false;
	}

	// Fade out music and transition to the ship interior
	public void EnterSpaceship()
	{
		// Fade music away
		GameObject musicObject = GameObject.Find("_MusicManager(Clone)");
		if (musicObject != null)
		{
            MusicManager musicManager = musicObject.GetComponent<MusicManager>();
            musicManager.FadeOutMusicChannel();
			GameObject canvasDisable = GameObject.Find("Canvas");
			canvasDisable.SetActive(false);
		}

		// Transition to ship interior
		sto.EndScene();

		// Gives the fade started by EndScene 2 s before the scene loads.
		Invoke("LoadGame", 2.0f);
	}

	public void LoadGame()
	{
		// Check save file to see where to load from
		SaveManager saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();
		// Without a save file, neither interior scene is loaded.
		if (saveManager.CheckSaveFile())
		{
			// Check to load ship scene
			if (saveManager.SavedInTacticalScene())
			{
				// Enable persist load flag for tacticalview
				GameObject persistLoadFlag = GameObject.CreatePrimitive(PrimitiveType.Cube);
                persistLoadFlag.transform.position = new Vector3(0.0f, 9999.9f, 0.0f);
				persistLoadFlag.name = "_PersistLoadFlag";
				persistLoadFlag.AddComponent<PersistObject>();

				// Load tacticalview
                SceneManager.LoadScene("squareTileShipInterior");
			}
			else
			{
				// Load isometric scene
				SceneManager.LoadScene("shipInteriorView");
			}
		}
	}

	// Loads the ship interior view
	private void LoadShipInteriorView()
	{
		SceneManager.LoadScene("shipInteriorView");
	}

	// Trigger track ship when universe is loaded for space view
	private void TriggerTrackShip()
	{
		GalaxyShipControl gsc = playerShip.GetComponent<GalaxyShipControl>();
		gsc.TriggerTrackShip();
	}

	// Shared code that saves the ship position when taking off from an orbit
	// and triggers fade out to the ship interior
	private void OrbitPopup()
	{
		GAME_MAIN gameMain = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
		gameMain.SavePlayerShipPosition(playerShip);

		EnterSpaceship();
	}

	// Space view enter orbit state
	public void EnterOrbit()
	{
		// The check order decides the target when several flags are set; the space station comes
		// last. With no flag set, the ship still saves its position and enters the interior
		// without changing the mission index.
		if (orbitingMandrakeMoon)
		{
			missionManager.SetMissionIndexInSaveFile(MissionManager.MissionLocation.MandrakeMoon);
			OrbitPopup();
		}
		else if (orbitingScredMinor)
		{
			missionManager.SetMissionIndexInSaveFile(MissionManager.MissionLocation.ScredMinor);
			OrbitPopup();
		}
		else if (orbitingMemikVox)
		{
			missionManager.SetMissionIndexInSaveFile(MissionManager.MissionLocation.MemikVox);
			OrbitPopup();
		}
		else if (orbitingkadoHel)
		{
			missionManager.SetMissionIndexInSaveFile(MissionManager.MissionLocation.KadoHel);
			OrbitPopup();
		}
		else if (orbitingDerelictAlienShip)
		{
			missionManager.SetMissionIndexInSaveFile(MissionManager.MissionLocation.DerelictAlienShip);
			OrbitPopup();
		}
		else if (orbitingDerelictRobotShip)
		{
			missionManager.SetMissionIndexInSaveFile(MissionManager.MissionLocation.DerelictRobotShip);
			OrbitPopup();
		}
		else if (orbitingspaceStation) // Ambush
		{
			missionManager.SetMissionIndexInSaveFile(MissionManager.MissionLocation.SpaceStation);
			OrbitPopup();
		}
		else
		{
			OrbitPopup();
		}
	}

	// Recruit a marine
	public void RecruitMarineButton()
	{
		gameMain.RecruitMarineFromUniverseScene();
	}

	// Based on current mission location from save file, move player spaceship
	private void PlaceSpaceshipAtSpaceLocation()
	{
		// The ship goes over the target's x/y at shipZOffset depth. For the space station or any
		// unlisted location, the ship stays where the scene placed it.
		switch (missionManager.GetMissionLocationInSaveFile())
		{
			case MissionManager.MissionLocation.MandrakeMoon:
				playerShip.transform.position = new Vector3(mandrakeMoon.transform.position.x, mandrakeMoon.transform.position.y, shipZOffset);
				break;
			case MissionManager.MissionLocation.ScredMinor:
				playerShip.transform.position = new Vector3(scredMinor.transform.position.x, scredMinor.transform.position.y, shipZOffset);
				break;
			case MissionManager.MissionLocation.MemikVox:
				playerShip.transform.position = new Vector3(memikVox.transform.position.x, memikVox.transform.position.y, shipZOffset);
				break;
			case MissionManager.MissionLocation.KadoHel:
				playerShip.transform.position = new Vector3(kadoHel.transform.position.x, kadoHel.transform.position.y, shipZOffset);
				break;
			case MissionManager.MissionLocation.DerelictAlienShip:
				playerShip.transform.position = new Vector3(derelictAlienShip.transform.position.x, derelictAlienShip.transform.position.y, shipZOffset);
				break;
			case MissionManager.MissionLocation.DerelictRobotShip:
				playerShip.transform.position = new Vector3(derelictRobotShip.transform.position.x, derelictRobotShip.transform.position.y, shipZOffset);
				break;
		}
	}

	// System list controller
	private void GetSystemController()
	{
		systemListController = systemListControllerObject.GetComponent<SystemListController>();
		
		// GetComponent returns null while the component is absent, so the lookup retries every 0.1
		// s.
		if (systemListController == null)
		{
			Invoke("GetSystemController", 0.1f);
		}
	}

	// Handle non warp UI objects
	private void HandleNonWarpUI(bool active)
	{
		// Disable non warp UI objects when starting warp
		if (nonWarpUI != null)
		{
			// Every entry in nonWarpUI must be assigned.
			for (int i = 0; i < nonWarpUI.Length; i++)
			{
				nonWarpUI[i].SetActive(active);
			}
		}
	}

	// Updated mission occupant and planet name labels based on faction occupant combat outcome
	private void UpdatedPlanetLabels()
	{
		// Format with commans as thousands separator i.e. 1,000
		string valueString = string.Empty;
		if ((int)gameMain.missionStatusFlags[1] == 0)
		{
			// Enemy controlled
			valueString = string.Format("{0:#,###0.#}", mandrakeMoonCredits);
			string label = "Mandrake Moon" + Environment.NewLine + "<size=128><color=" + "#ff0000" + ">" + "[Enemy Control]" + "</color></size>";
			mandrakeMoonLabel.GetComponent<TextMesh>().text = label;
		}
		else
		{
			// Player controlled
			valueString = string.Format("{0:#,###0.#}", mandrakeMoonCredits);
			string label = "Mandrake Moon" + Environment.NewLine + "<size=128><color=" + "#00aee0" + ">" + "[Player Control]" + "</color></size>";
			mandrakeMoonLabel.GetComponent<TextMesh>().text = label;
		}

		if ((int)gameMain.missionStatusFlags[2] == 0)
		{
			// Enemy controlled
			valueString = string.Format("{0:#,###0.#}", scredMinorCredits);
			string label = "Scred Minor" + Environment.NewLine + "<size=96><color=" + "#ff0000" + ">" + "[Enemy Control]" + "</color></size>";
			scredMinorLabel.GetComponent<TextMesh>().text = label;
		}
		else
		{
			// Player controlled
			valueString = string.Format("{0:#,###0.#}", scredMinorCredits);
			string label = "Scred Minor" + Environment.NewLine + "<size=96><color=" + "#00aee0" + ">" + "[Player Control]" + "</color></size>";
			scredMinorLabel.GetComponent<TextMesh>().text = label;
		}

		if ((int)gameMain.missionStatusFlags[3] == 0)
		{
			// Enemy controlled
			valueString = string.Format("{0:#,###0.#}", memikVoxCredits);
			string label = "Mem-Ik Vox" + Environment.NewLine + "<size=113>" + "<color=" + "#ff0000" + ">" + "[Enemy Control]" +  "</color></size>";
			memikVoxLabel.GetComponent<TextMesh>().text = label;
		}
		else
		{
			// Player controlled
			valueString = string.Format("{0:#,###0.#}", memikVoxCredits);
			string label = "Mem-Ik Vox" + Environment.NewLine + "<size=113>" + "<color=" + "#00aee0" + ">" + "[Player Control]" + "</color></size>";
			memikVoxLabel.GetComponent<TextMesh>().text = label;
		}

		if ((int)gameMain.missionStatusFlags[4] == 0)
		{
			// Enemy controlled
			valueString = string.Format("{0:#,###0.#}", kadoHelMoonCredits);
			string label = "Kado Hel" + Environment.NewLine + "<size=64>" + "<color=" + "#ff0000" + ">" + "[Enemy Control]" + "</color></size>";
			kadoHelLabel.GetComponent<TextMesh>().text = label;
		}
		else
		{
			// Player controlled
			valueString = string.Format("{0:#,###0.#}", kadoHelMoonCredits);
			string label = "Kado Hel" + Environment.NewLine + "<size=64>" + "<color=" + "#00aee0" + ">" + "[Player Control]" + "</color></size>";
			kadoHelLabel.GetComponent<TextMesh>().text = label;
		}
	}
}
