/*
 * Drives the main menu buttons. It shows the load button only while a save file exists and starts
 * new campaigns, asking before overwriting an existing save. It loads saved games into the right
 * scene and opens the settings and high-score panels. Scene handoff is signalled by named marker
 * cubes that carry PersistObject. Start destroys any left over from earlier runs, and new-campaign
 * and tactical-load paths create fresh ones before loading a scene.
 */
using UnityEngine;
using System.Diagnostics;

public class ButtonLoadScene : MonoBehaviour {

	public GameObject mainLogo;
	public GameObject mainPanel;
	public GameObject saveManagerObject;

	private SaveManager saveManager;

	public GameObject loadButton;

	private bool loadIsActive;

	public GameObject audioVideoPanel;

	public GameObject newPromptPanel;
	public GameObject newPromptOverwrite;
	public GameObject newPromptCancel;
	public GameObject newPromptWarning;
	
	public GameObject highScoresMenu;

	public GameObject commanderCreatorObject;
	private CommanderCreator cc;
	public GameObject commanderGenerationPanel;
	public GameObject persistCommanderDataPrefab;

	// Use this for initialization
	void Start () {
		this.saveManager = this.saveManagerObject.GetComponent<SaveManager>();
		this.loadIsActive = false;
		this.HideNewOverwritePrompt();
		// Clears marker objects left from an earlier pass through the menu, so a returning player
		// does not trigger a stale new-campaign or load path.
		this.ClearPersistObjects();
	}
	
	// Update is called once per frame
	void Update () {
		// The save check runs every frame, but the button is only toggled when existence changes,
		// using loadIsActive to remember the last state.
		bool loadFileExists = this.saveManager.SaveFileExists();
		if (loadFileExists && !this.loadIsActive) {
			this.loadButton.SetActive(true);
			this.loadIsActive = true;
		} else if (!loadFileExists && this.loadIsActive) {
			this.loadButton.SetActive(false);
			this.loadIsActive = false;
		}
	}

	private void ClearPersistObjects() {
		GameObject persistObj = GameObject.Find("_PersistNewCampaignFlag");
		if (persistObj) {
			Destroy(persistObj, 0f);
		}
		persistObj = GameObject.Find("_PersistLoadFlag");
		if (persistObj) {
			Destroy(persistObj, 0f);
		}
		persistObj = GameObject.Find("_PersistFromInteriorFlag_MarkedForDeletion");
		if (persistObj) {
			Destroy(persistObj, 0f);
		}
		persistObj = GameObject.Find("_PersistNewCampaignFlag_Triggered");
		if (persistObj) {
			Destroy(persistObj, 0f);
		}
		persistObj = GameObject.Find("_PersistFromInteriorFlag");
		if (persistObj) {
			Destroy(persistObj, 0f);
		}
	}

	private void ShowNewOverwritePrompt() {
		this.newPromptPanel.SetActive(true);
		this.newPromptOverwrite.SetActive(true);
		this.newPromptCancel.SetActive(true);
		this.newPromptWarning.SetActive(true);
	}

	public void HideNewOverwritePrompt() {
		this.newPromptPanel.SetActive(false);
		this.newPromptOverwrite.SetActive(false);
		this.newPromptCancel.SetActive(false);
		this.newPromptWarning.SetActive(false);
	}

	public void NewCommando() {
		UnityEngine.SceneManagement.SceneManager.LoadScene("corridorShooter", UnityEngine.SceneManagement.LoadSceneMode.Single);
	}

	/// <summary>
	/// With a save present, the player must confirm through the overwrite prompt. Otherwise
	/// commander generation opens at once.
	/// </summary>
	public void NewCampaign() {
		bool saveCheck = this.saveManager.SaveFileExists();
		if (saveCheck) {
			this.ShowNewOverwritePrompt();
		} else {
			this.StartNewCampaign();
		}
	}

	public void StartNewCampaign() {
		this.saveManager.ClearLevelScoreStats();
		// Pop The Commander Generation Panel
		this.commanderGenerationPanel.SetActive(true);
	}

	/// <summary>
	/// Order matters: commander data is committed into a fresh persist object, then the old save is
	/// deleted. The new-campaign marker is placed far above the scene at y = 9999.9 before the ship
	/// interior scene loads.
	/// </summary>
	public void ExecuteNewCampaignGeneration() {
		GameObject persistCommanderDataObj = Instantiate(this.persistCommanderDataPrefab, this.persistCommanderDataPrefab.transform.position, Quaternion.identity);
		persistCommanderDataObj.name = "_PersistCommanderData";
		this.cc = this.commanderCreatorObject.GetComponent<CommanderCreator>();
		this.cc.CommitCommanderData(persistCommanderDataObj);
		this.saveManager.DeleteSaveFile();
		GameObject persistObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
		persistObj.transform.position = new Vector3(0f, 9999.9f, 0f);
		persistObj.name = "_PersistNewCampaignFlag";
		persistObj.AddComponent<PersistObject>();
		UnityEngine.SceneManagement.SceneManager.LoadScene("shipInteriorView", UnityEngine.SceneManagement.LoadSceneMode.Single);
	}

	/// <summary>
	/// While the save file is in use, this retries every 0.1 seconds until it is free. An invalid
	/// save file does nothing.
	/// </summary>
	public void LoadGame() {
		SaveManager saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();
		if (saveManager.SaveFileInUse()) {
			this.Invoke ("LoadGame", 0.1f);
		} else {
			bool isValidSaveFile = saveManager.CheckSaveFile();
			if (isValidSaveFile) {
				// Tactical saves fade the music and play the scene-out transition. The logo is
				// hidden at 1.7 seconds and the tactical scene loads at 2.0 seconds. Other saves
				// go straight to the ship interior.
				if (saveManager.SavedInTacticalScene()) {
					GameObject.Find ("_MusicManager(Clone)").GetComponent<MusicManager>().FadeOutMusicChannel();
					GameObject.Find ("_SceneTransition").GetComponent<SceneTransitionOut>().EndScene();
					this.mainPanel.SetActive(false);  
					this.Invoke ("HideMainLogo", 1.7f);
					this.Invoke ("ContinueLoadTacticalSceneGame", 2.0f);
				} else {
					UnityEngine.SceneManagement.SceneManager.LoadScene("shipInteriorView", UnityEngine.SceneManagement.LoadSceneMode.Single);
				}
			}
		}
	}

	/// <summary>
	/// The load marker tells the tactical scene to restore from the save rather than start fresh.
	/// </summary>
	private void ContinueLoadTacticalSceneGame() {
		GameObject persistObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
		persistObj.transform.position = new Vector3(0f, 9999.9f, 0f);
		persistObj.name = "_PersistLoadFlag";
		persistObj.AddComponent<PersistObject>();
		UnityEngine.SceneManagement.SceneManager.LoadScene("squareTileShipInterior", UnityEngine.SceneManagement.LoadSceneMode.Single);
	}

	private void HideMainLogo() {
		this.mainLogo.SetActive(false);
	}

	public void SetupGame() {
		// Go to Setup Screen
		this.audioVideoPanel.SetActive(true);
	}

	public void HighScores() {
		this.highScoresMenu.SetActive(true);
		this.highScoresMenu.GetComponent<HighScoresBehavior>().UpdateScores();
	}

	public void HighScoresOff() {
		this.highScoresMenu.SetActive(false);
	}
	
	public void GameManual() {
		
	}
	
	public void QuitGame() {
		// The using block releases the Process handle after the kill attempt.
		using (Process gameProcess = Process.GetCurrentProcess()) {
			this.NoSeriouslyQuitTheGame(gameProcess);
		}
	}

	private void NoSeriouslyQuitTheGame(Process gameProcess) {
		// Kills only in a built player. Inside the editor nothing happens.
		if (gameProcess != null && !Application.isEditor) {
			gameProcess.Kill();
		}
	}

}
