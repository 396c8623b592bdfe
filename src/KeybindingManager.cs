/*
 * Keeps the game's control bindings in static KeyCode fields, loads them from a config file at
 * Start, and lets a settings screen rebind each action one at a time. A UI button method records
 * which action to change and opens a popup, then OnGUI captures the next key or mouse press and
 * passes it to AssignAndResetInput. That call stores the code in the matching static field,
 * rewrites the whole file, and refreshes the on-screen labels. Reading and writing go through the
 * config directory from the inherited GetConfigPath, with one "name value" line per binding.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class KeybindingManager : FileManager {
	/// <summary>
	/// Each value must equal the keyCodeIndex set by the matching Keybind* button method, because
	/// AssignCustomKeybinding casts that int back to this enum to choose the field; for example,
	/// KeybindGuard sets 3, which selects guardKeybind.
	/// </summary>
	[System.Serializable]
	private enum KeyCodeIndices {
		selectMoveKeybind = 0,
		environmentKeybind = 1,
		attackKeybind = 2,
		guardKeybind = 3,
		meleeKeybind = 4,
		nextUnitKeybind = 5,
		prevUnitKeybind = 6,
		endTurnKeybind = 7,
		pauseMenuKeybind = 8,
		abilitySlot1Keybind = 9,
		abilitySlot2Keybind = 10,
		abilitySlot3Keybind = 11,
		abilitySlot4Keybind = 12,
		subselect1Keybind = 13,
		subselect2Keybind = 14,
		showOverlayKeybind = 15,
		shipTargetingKeybind = 16,
		cameraUpKeybind = 17,
		cameraDownKeybind = 18,
		cameraLeftKeybind = 19,
		cameraRightKeybind = 20,
	}

	/// <summary>
	/// Set in the Inspector; assignPopUp is shown while the manager waits for a key.
	/// </summary>
	public GameObject keybindingPanel;
	public GameObject assignPopUp;

	/// <summary>
	/// The button methods preload this with the action's current binding, and OnGUI overwrites it
	/// with the captured key before it is saved.
	/// </summary>
	private KeyCode kc; //KeyCode held in temporary variable
	private int keyCodeIndex; //The index of the keycode
	/// <summary>
	/// While true, OnGUI treats the next key or mouse press as the new binding; ShowAssignPopup
	/// sets it and AssignAndResetInput clears it.
	/// </summary>
	private bool assigningKey;

	/// <summary>
	/// These statics hold the live bindings, so other code can read them as
	/// KeybindingManager.attackKeybind and so on without a reference to this component, and they
	/// keep their values as long as the class stays loaded.
	/// </summary>
	public static KeyCode selectMoveKeybind;
	public static KeyCode environmentKeybind;
	public static KeyCode attackKeybind;
	public static KeyCode guardKeybind;
	public static KeyCode meleeKeybind;
	public static KeyCode nextUnitKeybind;
	public static KeyCode prevUnitKeybind;
	public static KeyCode endTurnKeybind;
	public static KeyCode pauseMenuKeybind;
	public static KeyCode abilitySlot1Keybind;
	public static KeyCode abilitySlot2Keybind;
	public static KeyCode abilitySlot3Keybind;
	public static KeyCode abilitySlot4Keybind;
	public static KeyCode subselect1Keybind;
	public static KeyCode subselect2Keybind;
	public static KeyCode showOverlayKeybind;
	public static KeyCode shipTargetingKeybind;
	public static KeyCode cameraUpKeybind;
	public static KeyCode cameraDownKeybind;
	public static KeyCode cameraLeftKeybind;
	public static KeyCode cameraRightKeybind;

	/// <summary>
	/// Label targets for RefreshKeybindingListings, which writes only if selectMoveKeybindText is
	/// assigned and then expects every other label to be assigned too.
	/// </summary>
	public Text selectMoveKeybindText;
	public Text environmentKeybindText;
	public Text attackKeybindText;
	public Text guardKeybindText;
	public Text meleeKeybindText;
	public Text nextUnitKeybindText;
	public Text prevUnitKeybindText;
	public Text endTurnKeybindText;
	public Text pauseMenuKeybindText;
	public Text abilitySlot1KeybindText;
	public Text abilitySlot2KeybindText;
	public Text abilitySlot3KeybindText;
	public Text abilitySlot4KeybindText;
	public Text subselect1KeybindText;
	public Text subselect2KeybindText;
	public Text showOverlayKeybindText;
	public Text shipTargetingKeybindText;
	public Text cameraUpKeybindText;
	public Text cameraDownKeybindText;
	public Text cameraLeftKeybindText;
	public Text cameraRightKeybindText;


	/// <summary>
	/// Filled in Start; file paths are built by plain string concatenation, so this must already
	/// end with a directory separator.
	/// </summary>
	private string gameConfigPath;
	/// <summary>
	/// Written into the file and compared on load; a file whose stored value differs is replaced
	/// with defaults.
	/// </summary>
	private string keybindingsConfigVersion = "v0.1.0";
	private string keybindingsConfigFileName = "ConfigKeybindings.bum";


	/// <summary>
	/// gameConfigPath must be set before loading, since every file operation builds its path from
	/// it.
	/// </summary>
	void Start() {
		gameConfigPath = GetConfigPath();
		assigningKey = false;

		LoadKeybindingsFromFile();
	}

	/// <summary>
	/// Sets all the keybindings to the defaults
	/// </summary>
	public void DefaultKeybindings()
	{
		// Sets only the static fields and labels; nothing reaches disk unless a caller such as
		// WriteDefaultKeybindingsConfig saves afterwards.
		selectMoveKeybind = KeyCode.Mouse1; 	//Select/ Move
		environmentKeybind = KeyCode.Mouse0; 	
		attackKeybind = KeyCode.Alpha1;
		guardKeybind = KeyCode.Alpha2;
		meleeKeybind = KeyCode.Alpha3;
		nextUnitKeybind = KeyCode.Tab;
		prevUnitKeybind = KeyCode.LeftShift;
		endTurnKeybind = KeyCode.Return;
		pauseMenuKeybind = KeyCode.Escape;
		abilitySlot1Keybind = KeyCode.Alpha4;
		abilitySlot2Keybind = KeyCode.Alpha5;
		abilitySlot3Keybind = KeyCode.Alpha6;
		abilitySlot4Keybind = KeyCode.Alpha7;
		subselect1Keybind = KeyCode.Q;
		subselect2Keybind = KeyCode.E;
		showOverlayKeybind = KeyCode.LeftAlt;
		shipTargetingKeybind = KeyCode.V;
		cameraUpKeybind = KeyCode.W;
		cameraDownKeybind = KeyCode.S;
		cameraLeftKeybind = KeyCode.A;
		cameraRightKeybind = KeyCode.D;

		RefreshKeybindingListings();
	}


	/// <summary>
	/// Runs for each GUI event; it does nothing until a button method has opened the popup.
	/// </summary>
	void OnGUI(){
		if (assigningKey) {
			Event e = Event.current;
			// KeyCode.None is skipped so that key events without a usable code don't end the
			// capture.
			if (e.isKey && e.keyCode != KeyCode.None) {
				kc = e.keyCode;
				AssignAndResetInput();
			}

			// Mouse buttons 0 to 6 map one-to-one onto Mouse0 to Mouse6; for example, a right
			// click (button 1) becomes KeyCode.Mouse1.
			if (e.button >= 0 && e.button <= 6 && e.type == EventType.MouseDown) {
				switch (e.button) {
				case 0:
					kc = KeyCode.Mouse0;
					break;
				case 1:
					kc = KeyCode.Mouse1;
					break;
				case 2:
					kc = KeyCode.Mouse2;
					break;
				case 3:
					kc = KeyCode.Mouse3;
					break;
				case 4:
					kc = KeyCode.Mouse4;
					break;
				case 5:
					kc = KeyCode.Mouse5;
					break;
				case 6:
					kc = KeyCode.Mouse6;
					break;
				}

				// Reached after any mouse-down in range, so kc always holds a mouse code here.
				AssignAndResetInput();
			}
		}
	}

	/// <summary>
	/// Assigns the custom keybinding.
	/// </summary>
	private void AssignCustomKeybinding(){

		// keyCodeIndex comes from the last button method called, and kc from OnGUI; an index with
		// no matching case leaves every binding unchanged.
		switch ((KeyCodeIndices)keyCodeIndex) {
		case KeyCodeIndices.selectMoveKeybind:
			selectMoveKeybind = kc;
			break;
		case KeyCodeIndices.environmentKeybind:
			environmentKeybind = kc;
			break;
		case KeyCodeIndices.attackKeybind:
			attackKeybind = kc;
			break;
		case KeyCodeIndices.guardKeybind:
			guardKeybind = kc;
			break;
		case KeyCodeIndices.meleeKeybind:
			meleeKeybind = kc;
			break;
		case KeyCodeIndices.nextUnitKeybind:
			nextUnitKeybind = kc;
			break;
		case KeyCodeIndices.prevUnitKeybind:
			prevUnitKeybind = kc;
			break;
		case KeyCodeIndices.endTurnKeybind:
			endTurnKeybind = kc;
			break;
		case KeyCodeIndices.pauseMenuKeybind:
			pauseMenuKeybind = kc;
			break;
		case KeyCodeIndices.abilitySlot1Keybind:
			abilitySlot1Keybind = kc;
			break;
		case KeyCodeIndices.abilitySlot2Keybind:
			abilitySlot2Keybind = kc;
			break;
		case KeyCodeIndices.abilitySlot3Keybind:
			abilitySlot3Keybind = kc;
			break;
		case KeyCodeIndices.abilitySlot4Keybind:
			abilitySlot4Keybind = kc;
			break;
		case KeyCodeIndices.subselect1Keybind:
			subselect1Keybind = kc;
			break;
		case KeyCodeIndices.subselect2Keybind:
			subselect2Keybind = kc;
			break;
		case KeyCodeIndices.showOverlayKeybind:
			showOverlayKeybind = kc;
			break;
		case KeyCodeIndices.shipTargetingKeybind:
			shipTargetingKeybind = kc;
			break;
		case KeyCodeIndices.cameraUpKeybind:
			cameraUpKeybind = kc;
			break;
		case KeyCodeIndices.cameraDownKeybind:
			cameraDownKeybind = kc;
			break;
		case KeyCodeIndices.cameraLeftKeybind:
			cameraLeftKeybind = kc;
			break;
		case KeyCodeIndices.cameraRightKeybind:
			cameraRightKeybind = kc;
			break;
		}
	}

	/// <summary>
	/// Opens the popup and arms the capture in OnGUI; the caller must already have set keyCodeIndex
	/// and kc.
	/// </summary>
	private void ShowAssignPopup(){
		assignPopUp.SetActive (true);
		assigningKey = true;
	}

	/// <summary>
	/// Called through Invoke by name, so renaming this method breaks the delayed hide.
	/// </summary>
	private void HideAssignPopup(){
		assignPopUp.SetActive (false);
	}

	/// <summary>
	/// Clears the flag first so that later OnGUI calls stop capturing, then assigns, saves and
	/// redraws in that order, so the file and labels show the new key.
	/// </summary>
	private void AssignAndResetInput(){
		assigningKey = false;
		AssignCustomKeybinding ();
		SaveKeybindingsToFile (gameConfigPath + keybindingsConfigFileName);
		RefreshKeybindingListings ();
		// The popup stays visible for 0.1 seconds after the capture and is then hidden.
		Invoke ("HideAssignPopup", .1f);
	}

	private void RefreshKeybindingListings(){
		if (selectMoveKeybindText) {
			// Enum concatenation prints the KeyCode name; with attackKeybind at Alpha1, the label
			// reads "Attack (Alpha1)". The visible captions don't always match the field names.
			selectMoveKeybindText.GetComponent<Text> ().text = "Interact (" + selectMoveKeybind + ")";
			environmentKeybindText.GetComponent<Text> ().text = "Select (" + environmentKeybind + ")";
			attackKeybindText.GetComponent<Text> ().text = "Attack (" + attackKeybind + ")";
			guardKeybindText.GetComponent<Text> ().text = "Guard (" + guardKeybind + ")";
			meleeKeybindText.GetComponent<Text> ().text = "Melee (" + meleeKeybind + ")";
			nextUnitKeybindText.GetComponent<Text> ().text = "Next Unit (" + nextUnitKeybind + ")";
			prevUnitKeybindText.GetComponent<Text> ().text = "Prev Unit (" + prevUnitKeybind + ")";
			endTurnKeybindText.GetComponent<Text> ().text = "End Turn (" + endTurnKeybind + ")";
			pauseMenuKeybindText.GetComponent<Text> ().text = "Pause/Menu (" + pauseMenuKeybind + ")";
			abilitySlot1KeybindText.GetComponent<Text> ().text = "Ability 1 (" + abilitySlot1Keybind + ")";
			abilitySlot2KeybindText.GetComponent<Text> ().text = "Ability 2 (" + abilitySlot2Keybind + ")";
			abilitySlot3KeybindText.GetComponent<Text> ().text = "Ability 3 (" + abilitySlot3Keybind + ")";
			abilitySlot4KeybindText.GetComponent<Text> ().text = "Ability 4 (" + abilitySlot4Keybind + ")";
			subselect1KeybindText.GetComponent<Text> ().text = "Rot/Select 1 (" + subselect1Keybind + ")";
			subselect2KeybindText.GetComponent<Text> ().text = "Rot/Select 2 (" + subselect2Keybind + ")";
			showOverlayKeybindText.GetComponent<Text> ().text = "Overlays (" + showOverlayKeybind + ")";
			shipTargetingKeybindText.GetComponent<Text> ().text = "Ship Targeting (" + shipTargetingKeybind + ")";
			cameraUpKeybindText.GetComponent<Text> ().text = "Camera Up (" + cameraUpKeybind + ")";
			cameraDownKeybindText.GetComponent<Text> ().text = "Camera Down (" + cameraDownKeybind + ")";
			cameraLeftKeybindText.GetComponent<Text> ().text = "Camera Left (" + cameraLeftKeybind + ")";
			cameraRightKeybindText.GetComponent<Text> ().text = "Camera Right (" + cameraRightKeybind + ")";			
		}
	}

	#region FileSaving/Loading

	/// <summary>
	/// Loads/generates keybinding settings from/to file.
	/// </summary>
	private void LoadKeybindingsFromFile(){
		// Creates the config directory first, so that writing defaults into it below has somewhere
		// to go.
		if (!Directory.Exists (gameConfigPath)) {
			Directory.CreateDirectory(gameConfigPath);
		}

		// After this call the statics come from the file, so the labels are redrawn from them.
		LoadKeybindingData ();

		RefreshKeybindingListings ();
	}


	/// <summary>
	/// Loads config files if they exist and writes a default if they don't.
	/// </summary>
	private void LoadKeybindingData() {
		// All later reads and writes here use this single path.
		string keybindingsConfigFilePath = gameConfigPath + keybindingsConfigFileName;

		//Configuration file already exists.
		if (File.Exists (keybindingsConfigFilePath)) {
			string tag = "ConfigKeybindingsVersion";
			// Reads the version tag through the inherited GetValueFromKey, which takes the file
			// path and the key name.
			string version = GetValueFromKey (keybindingsConfigFilePath, tag);

			//Catch not matching file version / out of date.
			if (!string.Equals(keybindingsConfigVersion, version)) {
				// A missing or different version replaces the whole file with defaults, discarding
				// any custom bindings stored in it.
				WriteDefaultKeybindingsConfig(keybindingsConfigFilePath);
			}
		} else {
			WriteDefaultKeybindingsConfig(keybindingsConfigFilePath);
		}

		// The fields are always read back from the file, whether it was found or just written.
		// Each value is stored as an int and cast back; for example, "attackKeybind 49" gives
		// KeyCode.Alpha1.
		selectMoveKeybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "selectMoveKeybind"));
		environmentKeybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "environmentKeybind"));
		attackKeybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "attackKeybind"));
		guardKeybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "guardKeybind"));
		meleeKeybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "meleeKeybind"));
		nextUnitKeybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "nextUnitKeybind"));
		prevUnitKeybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "prevUnitKeybind"));
		endTurnKeybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "endTurnKeybind"));
		pauseMenuKeybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "pauseMenuKeybind"));
		abilitySlot1Keybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "abilitySlot1Keybind"));
		abilitySlot2Keybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "abilitySlot2Keybind"));
		abilitySlot3Keybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "abilitySlot3Keybind"));
		abilitySlot4Keybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "abilitySlot4Keybind"));
		subselect1Keybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "subselect1Keybind"));
		subselect2Keybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "subselect2Keybind"));
		showOverlayKeybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "showOverlayKeybind"));
		shipTargetingKeybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "shipTargetingKeybind"));
		cameraUpKeybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "cameraUpKeybind"));
		cameraDownKeybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "cameraDownKeybind"));
		cameraLeftKeybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "cameraLeftKeybind"));
		cameraRightKeybind = (KeyCode)SafeParseInt(GetValueFromKey(keybindingsConfigFilePath, "cameraRightKeybind"));
	}

	/// <summary>
	/// Public function for resetting all of the bindings on the settings screen.
	/// </summary>
	public void DefaultAllBindings(){
		// Resets the statics, overwrites the file and redraws the labels in one call.
		WriteDefaultKeybindingsConfig (gameConfigPath + keybindingsConfigFileName);
	}

	/// <summary>
	/// Writes the keybindings config.
	/// </summary>
	/// <param name="keybindingsConfigFilePath">Keybindings config file path.</param>
	private void WriteDefaultKeybindingsConfig(string keybindingsConfigFilePath) {
		// Defaults go into the statics before saving, because SaveKeybindingsToFile serializes
		// whatever the statics hold.
		DefaultKeybindings ();
		SaveKeybindingsToFile (keybindingsConfigFilePath);
		RefreshKeybindingListings ();
	}

	/// <summary>
	/// Saves the keybindings to file.
	/// </summary>
	/// <param name="keybindingsConfigFilePath">Keybindings config file path.</param>
	private void SaveKeybindingsToFile(string keybindingsConfigFilePath){
		// WriteAllText replaces any earlier content with a single header line, and the rest is
		// appended below, so each save rewrites the file from scratch.
		File.WriteAllText (keybindingsConfigFilePath, "Steam Marines 2 v0.7.9a" + System.Environment.NewLine);

		System.Text.StringBuilder sb = new System.Text.StringBuilder ();
		// This line carries the tag that LoadKeybindingData compares with
		// keybindingsConfigVersion.
		sb.Append("ConfigKeybindingsVersion " + keybindingsConfigVersion + System.Environment.NewLine);

		// Each binding is written as its name, a space and its KeyCode as an int; the names must
		// match the keys LoadKeybindingData asks for, or that binding will not load back
		// correctly.
		sb.Append ("START ConfigKeybindings\n");
		sb.Append("selectMoveKeybind " + ((int)selectMoveKeybind) + System.Environment.NewLine);
		sb.Append("environmentKeybind " + ((int)environmentKeybind) + System.Environment.NewLine);
		sb.Append("attackKeybind " + ((int)attackKeybind) + System.Environment.NewLine);
		sb.Append("guardKeybind " + ((int)guardKeybind) + System.Environment.NewLine);
		sb.Append("meleeKeybind " + ((int)meleeKeybind) + System.Environment.NewLine);
		sb.Append("nextUnitKeybind " + ((int)nextUnitKeybind) + System.Environment.NewLine);
		sb.Append("prevUnitKeybind " + ((int)prevUnitKeybind) + System.Environment.NewLine);
		sb.Append("endTurnKeybind " + ((int)endTurnKeybind) + System.Environment.NewLine);
		sb.Append("pauseMenuKeybind " + ((int)pauseMenuKeybind) + System.Environment.NewLine);
		sb.Append("abilitySlot1Keybind " + ((int)abilitySlot1Keybind) + System.Environment.NewLine);
		sb.Append("abilitySlot2Keybind " + ((int)abilitySlot2Keybind) + System.Environment.NewLine);
		sb.Append("abilitySlot3Keybind " + ((int)abilitySlot3Keybind) + System.Environment.NewLine);
		sb.Append("abilitySlot4Keybind " + ((int)abilitySlot4Keybind) + System.Environment.NewLine);
		sb.Append("subselect1Keybind " + ((int)subselect1Keybind) + System.Environment.NewLine);
		sb.Append("subselect2Keybind " + ((int)subselect2Keybind) + System.Environment.NewLine);
		sb.Append("showOverlayKeybind " + ((int)showOverlayKeybind) + System.Environment.NewLine);
		sb.Append("shipTargetingKeybind " + ((int)shipTargetingKeybind) + System.Environment.NewLine);
		sb.Append("cameraUpKeybind " + ((int)cameraUpKeybind) + System.Environment.NewLine);
		sb.Append("cameraDownKeybind " + ((int)cameraDownKeybind) + System.Environment.NewLine);
		sb.Append("cameraLeftKeybind " + ((int)cameraLeftKeybind) + System.Environment.NewLine);
		sb.Append("cameraRightKeybind " + ((int)cameraRightKeybind) + System.Environment.NewLine);
		sb.Append ("END ConfigKeybindings\n");
		// The block is built in memory and written with a single append after the header.
		File.AppendAllText (keybindingsConfigFilePath, sb.ToString ());
	}

	#endregion

	#region Public Function Calls For UI Buttons

	/// <summary>
	/// Every button method below follows the same steps: store the enum index of its action,
	/// preload kc with the current binding, then open the popup so OnGUI can capture the
	/// replacement.
	/// </summary>
	public void KeybindSelectMove(){
		// 0 is KeyCodeIndices.selectMoveKeybind; each later method uses the next index, up to 20
		// for cameraRightKeybind.
		keyCodeIndex = 0;
		kc = selectMoveKeybind;
		ShowAssignPopup();
	}

	public void KeybindEnvironment(){
		keyCodeIndex = 1;
		kc = environmentKeybind;
		ShowAssignPopup();
	}

	public void KeybindAttack(){
		keyCodeIndex = 2;
		kc = attackKeybind;
		ShowAssignPopup();
	}

	public void KeybindGuard(){
		keyCodeIndex = 3;
		kc = guardKeybind;
		ShowAssignPopup();
	}

	public void KeybindMelee(){
		keyCodeIndex = 4;
		kc = meleeKeybind;
		ShowAssignPopup();
	}

	public void KeybindNextUnit(){
		keyCodeIndex = 5;
		kc = nextUnitKeybind;
		ShowAssignPopup();
	}

	public void KeybindPrevUnit(){
		keyCodeIndex = 6;
		kc = prevUnitKeybind;
		ShowAssignPopup();
	}

	public void KeybindEndTurn(){
		keyCodeIndex = 7;
		kc = endTurnKeybind;
		ShowAssignPopup();		
	}

	public void KeybindPauseMenu(){
		keyCodeIndex = 8;
		kc = pauseMenuKeybind;
		ShowAssignPopup();
	}

	public void KeybindAbilitySlot1(){
		keyCodeIndex = 9;
		kc = abilitySlot1Keybind;
		ShowAssignPopup();
	}

	public void KeybindAbilitySlot2(){
		keyCodeIndex = 10;
		kc = abilitySlot2Keybind;
		ShowAssignPopup();
	}

	public void KeybindAbilitySlot3(){
		keyCodeIndex = 11;
		kc = abilitySlot3Keybind;
		ShowAssignPopup();
	}

	public void KeybindAbilitySlot4(){
		keyCodeIndex = 12;
		kc = abilitySlot4Keybind;
		ShowAssignPopup();
	}

	public void KeybindSubselect1(){
		keyCodeIndex = 13;
		kc = subselect1Keybind;
		ShowAssignPopup();
	}

	public void KeybindSubselect2(){
		keyCodeIndex = 14;
		kc = subselect2Keybind;
		ShowAssignPopup();
	}

	public void KeybindShowOverlay(){
		keyCodeIndex = 15;
		kc = showOverlayKeybind;
		ShowAssignPopup();
	}

	public void KeybindShipTargeting(){
		keyCodeIndex = 16;
		kc = shipTargetingKeybind;
		ShowAssignPopup();
	}

	public void KeybindCameraUp(){
		keyCodeIndex = 17;
		kc = cameraUpKeybind;
		ShowAssignPopup();
	}

	public void KeybindCameraDown(){
		keyCodeIndex = 18;
		kc = cameraDownKeybind;
		ShowAssignPopup();
	}

	public void KeybindCameraLeft(){
		keyCodeIndex = 19;
		kc = cameraLeftKeybind;
		ShowAssignPopup();
	}

	public void KeybindCameraRight(){
		keyCodeIndex = 20;
		kc = cameraRightKeybind;
		ShowAssignPopup();
	}

	#endregion
}
