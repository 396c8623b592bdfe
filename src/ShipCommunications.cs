/*
 * Shows a typed-out dialogue message one second after the scene starts, chosen from the mission
 * status flags held by GAME_MAIN, then saves those statuses through SaveManager. Flag slot 0 is
 * marked Succeeded the first time through and shows the opening objective. Slots 1 to 4 each turn
 * off one energy beam once succeeded. When all four have succeeded, the shield sphere is switched
 * off and, until the space station slot succeeds, a boarding prompt is shown. Text appears one
 * character every characterDelay seconds through repeated Invoke calls; Return or joystick button
 * 0 first completes the text, then hides the dialogue.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipCommunications : MonoBehaviour {

  private GAME_MAIN gameMain;
  private SaveManager sm;
  public GameObject dialogueBackgroundObject;
  public GameObject marineDialogueStripObject;
  public GameObject marineStripTextObject;
  private Text marineStripText;
  private string targetMessage;
  /// <summary>
  /// Seconds per revealed character; a 60-character message takes at least about 1.2 seconds.
  /// </summary>
  private float characterDelay = 0.02f;
  /// <summary>
  /// Gates RenderMessage; clearing it stops any reveal already scheduled.
  /// </summary>
  private bool isScrolling;
  /// <summary>
  /// Tells Update whether the next key press hides the box or completes the text.
  /// </summary>
  private bool isMessageRendered;
  public AudioClip communicationSFX1;
  public AudioClip communicationSFX2;
  public AudioClip communicationSFX3;
  
  [System.Serializable]
  public enum MissionStatus { Unlaunched, Succeeded, Aborted }
  
  public GameObject mandrakeMoonEnergyBeam;
  public GameObject scredMinorEnergyBeam;
  public GameObject memikVoxEnergyBeam;
  public GameObject kadoHelEnergyBeam;

  public GameObject shieldSphere;
  
  void Start () {
    gameMain = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
    sm = GameObject.Find("_SaveManager").GetComponent<SaveManager>();
    marineStripText = marineStripTextObject.GetComponent<Text>();
    ClearMessage();
    HideDialogue();
    // Delays the first message by one second after Start.
    Invoke("TriggerShipDialogue", 1f);
  }

  void Update() {
    if(Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.JoystickButton0)) {
      if(isMessageRendered) {
        HideDialogue();
      } else {
        ShowFullMessage();
      }
    }
  }
  
  void ShowDialogue() {
    dialogueBackgroundObject.SetActive(true);
    marineDialogueStripObject.SetActive(true);
  }

  void HideDialogue() {
    dialogueBackgroundObject.SetActive(false);
    marineDialogueStripObject.SetActive(false);
    isMessageRendered = false;
  }
  
  // Execute various messages by this ship.
  void TriggerShipDialogue() {
    // Setting slot 0 to Succeeded means the opening message plays only once, as long as the saved
    // statuses keep it.
    if(gameMain.missionStatusFlags[0] == MissionStatus.Unlaunched) {
      gameMain.missionStatusFlags[0] = MissionStatus.Succeeded;
      ExecuteDelhiMaydayDialogue();
    } else if(IsSpaceStationVulnerable() && gameMain.missionStatusFlags[(int)MissionManager.MissionLocation.SpaceStation] != MissionStatus.Succeeded) {
      DisableShieldSphere();
      // Play dialogue.
      ExecuteSpaceStationVulnerableMessage();
    } else if(IsSpaceStationVulnerable()) {
      DisableShieldSphere();
    } else if(!IsSpaceStationVulnerable()) {
      ExecuteEnergyBeamDisabledMessage(GetTotalEnergyBeamsDisabled());
    }
    // Saves after whichever branch ran, including the first-time change to slot 0.
    sm.SetMissionStatuses();
  }

  void DisableShieldSphere() {
    // Disable here permanently.
    shieldSphere.SetActive(false);
  }
  
  /// <summary>
  /// Counts Succeeded flags in slots 1 to 4 and leaves slot 0 out; for example, slots 1 and 3
  /// succeeded gives 2.
  /// </summary>
  int GetTotalEnergyBeamsDisabled() {
    int totalEnergyBeamsDisabled = 0;
    int endrange = 4;
    for(int i = 1; i <= endrange; i++) {
      if(gameMain.missionStatusFlags[i] == MissionStatus.Succeeded) {
        totalEnergyBeamsDisabled += 1;
      }
    }
    return totalEnergyBeamsDisabled;
  }
  
  public bool IsSpaceStationVulnerable() {
    // Turn off energy beams as flags are toggled.
    int endrange = 4;
    for(int i = 1; i <= endrange; i++) {
      if(gameMain.missionStatusFlags[i] == MissionStatus.Succeeded) {
        switch (i) {
		  case 1:
		    mandrakeMoonEnergyBeam.SetActive(false);
		    break;
		  case 2:
		    scredMinorEnergyBeam.SetActive(false);
		    break;
		  case 3:
		    memikVoxEnergyBeam.SetActive(false);
		    break;
		  case 4:
		    kadoHelEnergyBeam.SetActive(false);
		    break;
		}
      }
    }
    // Vulnerable only when all four beam slots have succeeded, since endrange is 4.
    if(GetTotalEnergyBeamsDisabled() >= endrange) {
      return true;
    }
    return false;
  }
  
  void ExecuteDelhiMaydayDialogue() {
    string message = "Primary Objective: Neutralize planetary energy beams and retake the space station.";
    ExecuteShipDialogue(message);
  }

  void ExecuteEnergyBeamDisabledMessage(int totalEnergyBeamsDisabled) {
    string message = totalEnergyBeamsDisabled.ToString() + " energy beams disabled" + System.Environment.NewLine + "Proceed to disable the other energy beams.";
    ExecuteShipDialogue(message);
  }

  void ExecuteSpaceStationVulnerableMessage() {
    string message = "The space station is vulnerable!" + System.Environment.NewLine + "Board and retake the space station!";
    ExecuteShipDialogue(message);
  }

  /// <summary>
  /// Resets the strip, stores the pending text, and shows the first character in this same frame.
  /// </summary>
  void ExecuteShipDialogue(string tm) {
    ClearMessage();
    ShowDialogue();
    targetMessage = tm;
    PlayRandomCommunicationSFX();
    isScrolling = true;
    RenderMessage();
  }
  
  /// <summary>
  /// Appends all pending text and stops the reveal, so an already scheduled RenderMessage adds
  /// nothing more.
  /// </summary>
  public void ShowFullMessage() {
    if(isMessageRendered) {
      HideDialogue();
    } else {
      marineStripText.text += targetMessage;
      targetMessage = string.Empty;
      isScrolling = false;
      isMessageRendered = true;
    }
  }

  void RenderMessage() {
    if(isScrolling) {
      // Requires a non-empty pending message, since it reads index 0.
      marineStripText.text += targetMessage[0].ToString();
      if(targetMessage.Length > 1) {
        // For example, pending "abc" shows "a", keeps "bc" and schedules the next character.
        targetMessage = targetMessage.Substring(1, targetMessage.Length - 1);
        Invoke("RenderMessage", characterDelay);
      } else {
        // The last character is shown, so the next key press hides the dialogue.
        isMessageRendered = true;
      }
    }
  }

  void ClearMessage() {
    marineStripText.text = string.Empty;
  }
  
  void PlayRandomCommunicationSFX() {
    // Picks 0, 1 or 2, one per communication clip.
    switch(Random.Range(0, 3)) {
      case 0:
        gameObject.GetComponent<AudioSource>().PlayOneShot(communicationSFX1, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
        break;
      case 1:
	    gameObject.GetComponent<AudioSource>().PlayOneShot(communicationSFX2, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
	    break;
	  case 2:
        gameObject.GetComponent<AudioSource>().PlayOneShot(communicationSFX3, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
        break;
    }
  }

}
