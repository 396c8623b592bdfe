/*
 * Drives the tactical scene's menu buttons. The pause keybinding, read through the developer
 * console, opens and closes the escape menu. Save, abort and reset actions go through a
 * SaveManager found by the name "_SaveManager". Abort and reset strip tactical data from the save,
 * show the mission overview panel and lock console input; ReturnToShip and ReturnToLevel unlock it
 * again before loading another scene. Scene handoffs rely on named cube objects carrying
 * PersistObject, which are created before a scene load and removed by name in DestroyPersistFlags.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 

public class TacticalButtoncControls : MonoBehaviour {

    //Dynamic Populate. 	
    public GameObject GAME_MAIN; // Populates from Scene 
    public GameObject canvas;
    public GameObject missionManagerObject; // GetsMissionManager
    MissionManager missionManager;

    public GameObject MenuPanel;
    public GameObject saveGameButton; // PopulatesFromRoot

    public GameObject missionOverviewPanel; // PopulatesFromRoot
    public GameObject confirmAbortPanel; // PopulatesFromRoot

    public GameObject tacticalElementControl; // PopulatesFromRoot
    TacticalElementControl tec;

	public GameObject attackButton; // PopulatesFromRoot
	public GameObject skillsButton; // PopulatesFromRoot
	public GameObject itemsButton; // PopulatesFromRoot
	public GameObject defendButton; // PopulatesFromRoot

	public Canvas tacticalCanvas; // populates from Camera

	//Controls
	public bool tacticalCanvasIsActive;
    public bool escapeMenuIsActive;

    //Button Functions

    void Start() {
        // missionManagerObject must be assigned in the inspector before Start, because
        // ReturnToShip calls missionManager without a null check.
        missionManager = missionManagerObject.GetComponent<MissionManager>();
    }

    /// <summary>
    /// The pause binding opens the escape menu with its save button, and closes it again.
    /// </summary>
    void Update() {
        // The console is looked up by name on every frame. GetKeyUp fires once per release, so one
        // press flips the menu one way only.
        if (GameObject.Find("_DeveloperConsole").GetComponent<DeveloperConsole>().GetKeyUp(KeybindingManager.pauseMenuKeybind)) {
            if (escapeMenuIsActive) {
                HideMenu();
            } else {
                // The panel and the save button are always shown and hidden together, and
                // escapeMenuIsActive decides which branch the next press takes.
                MenuPanel.gameObject.SetActive(true);
                saveGameButton.gameObject.SetActive(true);
                escapeMenuIsActive = true;
            }
        }
    }

    /// <summary>
    /// Both the pause toggle and MenuResume close the menu through this method, so the flag stays
    /// in step with what is shown.
    /// </summary>
    void HideMenu() {
        MenuPanel.gameObject.SetActive(false);
        saveGameButton.gameObject.SetActive(false);
        escapeMenuIsActive = false;
    }

	public void Attack() {

    }

    public void Skills(){

    }

    public void Items() {

    }

    public void Defend() {

    }

    public void MenuResume() {
        HideMenu(); 
    }

    public void MenuSaveGame() {
        // The save manager is found by name on each call, so an object named "_SaveManager" must
        // exist in the scene.
        GameObject saveManager = GameObject.Find("_SaveManager");
        SaveManager sm = saveManager.GetComponent<SaveManager>();
        sm.SaveGameFromTacticalField();
    }

    /// <summary>
    /// Builds the field anew from the save, as a continued game is: without the flag from the
    /// interior, and with the load flag that has the level generator load the save.
    /// </summary>
    public void LoadSaveGame() {
        DestroyPersistFlags();
        // The flag is recognised only by its name, so this string must match whatever searches for
        // it after the load.
        GameObject _PersistLoadFlag = GameObject.CreatePrimitive(PrimitiveType.Cube);
        _PersistLoadFlag.name = "_PersistLoadFlag";
        _PersistLoadFlag.AddComponent<PersistObject>();
        SceneManager.LoadScene("squareTileShipInterior");
    }

    public void ConfirmSuccessfulMission() {
    }

    /// <summary>
    /// The save is written before the confirmation appears, so it already holds the field state
    /// even if the player belays.
    /// </summary>
    public void ConfirmAbortMission() {
        GameObject saveManager = GameObject.Find("_SaveManager");
        SaveManager sm = saveManager.GetComponent<SaveManager>();
        sm.SaveGameFromTacticalField();
        confirmAbortPanel.SetActive(true);
    }

    /// <summary>
    /// Only the panel is hidden; the save written by ConfirmAbortMission remains.
    /// </summary>
    public void BelayAbortMission() {
        confirmAbortPanel.SetActive(false); 
    }

    public void ResetMissionLevel() {
        GameObject saveManager = GameObject.Find("_SaveManager");
        SaveManager sm = saveManager.GetComponent<SaveManager>();
        // After the strip, input stays locked until ReturnToShip or ReturnToLevel unlocks it.
        sm.StripSaveFileOfTacticalData();
        missionOverviewPanel.SetActive(true); // show mission overview panel
        DestroyPersistFlags();

        GameObject _DeveloperConsole = GameObject.Find("_DeveloperConsole");
        _DeveloperConsole.GetComponent<DeveloperConsole>().LockInput(true);
    }

    /// <summary>
    /// Same steps and order as ResetMissionLevel.
    /// </summary>
    public void AbortMission() {
        GameObject saveManager = GameObject.Find("_SaveManager");
        SaveManager sm = saveManager.GetComponent<SaveManager>();
        sm.StripSaveFileOfTacticalData();

		missionOverviewPanel.SetActive(true); // show mission overview panel
        DestroyPersistFlags();
        GameObject _DeveloperConsole = GameObject.Find("_DeveloperConsole");
        _DeveloperConsole.GetComponent<DeveloperConsole>().LockInput(true);
    }

	public void DestroyPersistFlags() {
        GameObject PersistedFlag = GameObject.Find("_PersistFromInteriorFlag");
        // If no interior flag exists, nothing happens.
        if(PersistedFlag)
        {
            // Because destruction is deferred, a Find for this name later in the same frame still
            // returns the object.
            Destroy(PersistedFlag, 0.0f); // Destroy at the end of Update
        }
	}

    /// <summary>
    /// Unlocks the input that abort or reset locked, and updates the abort save before leaving the
    /// scene.
    /// </summary>
    public void ReturnToShip() {
        GameObject _DeveloperConsole = GameObject.Find("_DeveloperConsole");
        _DeveloperConsole.GetComponent<DeveloperConsole>().LockInput(false);
        missionManager.SetAbortMissionSaveFile();
        SceneManager.LoadScene("shipInteriorView");
    }

    public void ReturnToLevel() {
        GameObject _DeveloperConsole = GameObject.Find("_DeveloperConsole");
        _DeveloperConsole.GetComponent<DeveloperConsole>().LockInput(false);
        InstantiateNewMission();
    }

    private void InstantiateNewMission() {
        GameObject saveManager = GameObject.Find("_SaveManager");
        SaveManager sm = saveManager.GetComponent<SaveManager>();
        // Without a save file the interior loads with no tactical mark and no persist flag.
        if(sm.SaveFileExists())
        {
            sm.LoadCurrentGalaxyLocationMapType();
            sm.FlagSaveFileAsInTactical(); // Pass to ShipInterior that she'd need to regen or pass the mission cache

            GameObject _PersistFromInteriorFlag = GameObject.CreatePrimitive(PrimitiveType.Cube);
            _PersistFromInteriorFlag.transform.position = new Vector3(0f, 9999.9f, 0f); // far out of view
            _PersistFromInteriorFlag.name = "_PersistFromInteriorFlag";
            _PersistFromInteriorFlag.AddComponent<PersistObject>();
        }
        
        SceneManager.LoadScene("squareTileShipInterior");
    }

    public void MenuQuitToMainMenu() {
        // The canvas is hidden and the game saved before the music and scene fades start. The
        // two-second Invoke gives those fades time to run before the main menu loads.
        canvas.SetActive(false);
        MenuSaveGame();
        
        // The "(Clone)" suffix is the name Unity gives instantiated prefabs, so this lookup
        // depends on that exact name.
        GameObject.Find("_MusicManager(Clone)").GetComponent<MusicManager>().FadeOutMusicChannel();
        GameObject.Find("_SceneTransition").GetComponent<SceneTransitionOut>().EndScene();

        // Invoke resolves the method by its string name, so renaming TransitionToMainMenu breaks
        // it without a compile error.
        Invoke("TransitionToMainMenu", 2);
    }

    private void TransitionToMainMenu() {
        SceneManager.LoadScene("mainMenu");
    }
}
