/*
 * Runs the ship-interior terminal. The screen switches between a mission briefing view and a squad
 * loadout view, and lets the player page through the marine roster to change each marine's weapon,
 * five armor slots, name and portrait. View changes are timed: a button starts a camera move and
 * schedules the follow-up panel changes with Invoke by method name, while timeSinceLastShift
 * refuses new transitions for cameraShiftDelay seconds. marineRosterIndex is a shared cursor that
 * most refresh methods read instead of taking an argument, so helpers that work on other marines
 * move it temporarily. Leaving for the galaxy map or a mission first saves through the
 * SaveManager, retrying every 0.1 s while the save file is in use.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShipDeckSelection : MonoBehaviour
{
	public Canvas myCanvas;
	public GameObject developerConsoleObject;
	/// <summary>
	/// Stays null in scenes without a _DeveloperConsole object; Update checks it before reading any
	/// shortcut keys.
	/// </summary>
	public DeveloperConsole developerConsole;
	public GameObject inventoryManagerObject;
	public InventoryManager inventoryManager;
	public GameObject sceneTransitionObject;
	public SceneTransitionOut sto;

	/// <summary>
	/// Marines shown at the terminal; index 0 is treated as the squad commander when selected.
	/// SetMarineRoster replaces the whole array.
	/// </summary>
	public Unit[] marineRoster;
	/// <summary>
	/// Cursor into marineRoster that most refresh methods read implicitly; SetMarineRoster sets it
	/// to -1 until the delayed MarineNext moves it to 0.
	/// </summary>
	public int marineRosterIndex;

	public Text rosterCount;
	public Text missionBriefText;
	/// <summary>
	/// When set, Start replaces the scene's briefing text with the MissionManager's current
	/// briefing; the no-mission check at the end of Start can still overwrite it.
	/// </summary>
	public bool overrideBriefText = false;

	public Light terminalSpotlight;
	/// <summary>
	/// Color the spotlight should show. Update copies it onto the light every frame, so the
	/// ChangeTerminalSpotlightColor methods only need to set this field.
	/// </summary>
	private Color terminalSpotlightColor;
	private Color originalTerminalSpotlightColor;
	private Color leaderClassColorRGBA;
	private Color scoutClassColorRGBA;
	private Color grenadierClassColorRGBA;
	private Color supportClassColorRGBA;
	private Color engineerClassColorRGBA;

	public GameObject leaderMarine;
	public GameObject scoutMarine;
	public GameObject grenadierMarine;
	public GameObject supportMarine;
	public GameObject engineerMarine;

	public GameObject missionBriefingButtonLeft;
	public GameObject squadLoadoutButton;
	public GameObject galaxyMapButton;
	public GameObject rejectMissionButton;
	public GameObject launchMissionButton;
	public GameObject shipHangarButton;
	public GameObject missionBrief;
	public GameObject missionBriefBackpanel;
	public GameObject marineInfoBackPanel;
	public GameObject portrait;
	public GameObject marineStats;
	public GameObject marineCommendations;
	private Text commendationText;
	public GameObject marineMedals;
	public GameObject marinePromotionsButton;
	public GameObject marineNameButton;
	public GameObject marineWeaponButton;
	public GameObject marineArmorHeadButton;
	public GameObject marineArmorTorsoButton;
	public GameObject marineArmorArmsButton;
	public GameObject marineArmorLegsButton;
	public GameObject marineArmorPackButton;
	public GameObject marineNameText;
	public GameObject marineWeaponText;
	public GameObject marineArmorHeadText;
	public GameObject marineArmorTorsoText;
	public GameObject marineArmorArmsText;
	public GameObject marineArmorLegsText;
	public GameObject marineArmorPackText;
	public GameObject marinePrevButton;
	public GameObject marineNextButton;
	public GameObject quitToMainMenuButton;
	public GameObject missionBriefingDisabledButton;
	public GameObject squadLoadoutDisabledButton;
	public Camera mainCamera;
	public Camera squadCamera;
	public Camera squadBackdropCamera;

	/// <summary>
	/// Time of the last view transition. Start backdates it by cameraShiftDelay so the first
	/// transition is allowed at once.
	/// </summary>
	private float timeSinceLastShift;
	/// <summary>
	/// Seconds a camera move takes. Transitions are refused until this has passed since the last
	/// one, and delayed panel changes are scheduled after it.
	/// </summary>
	private float cameraShiftDelay = 2.6f;
	/// <summary>
	/// Slightly shorter than cameraShiftDelay, so the spotlight color changes before the panels
	/// appear at the end of a camera move.
	/// </summary>
	private float terminalColorShiftDelay = 2.15f;

	public GameObject marineSlot0;
	public GameObject marineSlot1;
	public GameObject marineSlot2;
	public GameObject marineSlot3;
	public GameObject marineSlot4;
	public GameObject marineSlot5;
	public GameObject marineSlot6;

	public GameObject marineAdd;
	public GameObject marineClear;
	public Text squadCapacity;
	public Text rosterCapacity;
	public GameObject recruitMarineButton;
	public GameObject recruitMarineCostLabel;
	public GameObject relationshipsButton;
	public GameObject relationshipsViewer;
	public GameObject marine1Portrait;
	public GameObject marine1Text;
	public GameObject marine2Portrait;
	public GameObject marine2Text;
	public GameObject marine3Portrait;
	public GameObject marine3Text;
	public GameObject marine4Portrait;
	public GameObject marine4Text;
	public GameObject marine5Portrait;
	public GameObject marine5Text;
	public GameObject characterSheet;

	GameObject missionManagerObject;
	MissionManager missionManager;

	/// <summary>
	/// Weapon index of the marine last loaded; written during selection, by UpdateRosterWeapon and
	/// by CycleWeapon.
	/// </summary>
	int currentWeaponIndex;

	/// <summary>
	/// Gates every show/hide of the reject mission button; while false, that button keeps whatever
	/// state the scene gave it.
	/// </summary>
	public bool canRejectMission = false;
	SquadSelectionCameraTrack ssct;
	public GameObject shipDescription;
	SaveManager saveManager;
	MissionManager.MissionLocation currentMissionLocation;
	/// <summary>
	/// Cleared in Start when there is no save file or the saved mission location is Null;
	/// LaunchMission does nothing while it is false.
	/// </summary>
	bool allowLaunchMission = true;
	Button launchMissionButtonComponent;
	public GameObject commanderIcon;

	public GameObject portraitSelectionBackPanel;

	/// <summary>
	/// When true, recruiting is offered only while the roster has fewer than six marines.
	/// </summary>
	bool restrictMarineRecruitment = false;
	public GameObject portraitText;
	/// <summary>
	/// Set by the portrait's pointer enter/exit handlers; Update opens the portrait picker on a
	/// left click while it is true.
	/// </summary>
	bool overMarinePortrait = false;

	public GameObject marineNamePanel;
    public GameObject givenNameInputField;
    public GameObject surNameInputField;
    public GameObject callsignInputField;
	public GameObject givenNamePlaceholder;
    public GameObject surNamePlaceholder;
    public GameObject callsignPlaceholder;
	public GameObject saveNameButton;

	/// <summary>
	/// CycleWeapon returns immediately while this is false.
	/// </summary>
	bool weaponSelectionAllowed = true;

	void Start()
	{
		// Backdating the timer lets buttons and keyboard shortcuts work from the first frame.
		timeSinceLastShift = Time.time - cameraShiftDelay;
		terminalSpotlightColor = terminalSpotlight.color;
		originalTerminalSpotlightColor = TextCodes.originalTerminalSpotlightColor;
		leaderClassColorRGBA = TextCodes.leaderClassColorRGBA;
		scoutClassColorRGBA = TextCodes.scoutClassColorRGBA;
		grenadierClassColorRGBA = TextCodes.grenadierClassColorRGBA;
		supportClassColorRGBA = TextCodes.supportClassColorRGBA;
		engineerClassColorRGBA = TextCodes.engineerClassColorRGBA;
		// Cached because UpdateMarineStats rewrites the commendations text on every marine
		// selection.
		commendationText = marineCommendations.GetComponent<Text>();

		// ShowMissionBriefing already hides the roster, and through HideMarineRoster the info
		// panel; the next call hides the info panel again.
		ShowMissionBriefing();
		HideMarineInfoPanel();

		// Start requires a _MissionManager object in the scene; it is looked up here, before
		// overrideBriefText needs it.
		missionManagerObject = GameObject.Find("_MissionManager");
		missionManager = missionManagerObject.GetComponent<MissionManager>();
		if(overrideBriefText)
		{
			missionBriefText.text = missionManager.GetCurrentMissionBriefingText();
		}

		// Deferred by one second. PreloadMarineRosterGear selects every marine once, loading each
		// one's weapon and armor, and ends on index 0.
		Invoke("PreloadMarineRosterGear", 1.0f);
		
		// Only the developer console may be missing; the lookups below expect their objects to
		// exist.
		developerConsoleObject = GameObject.Find("_DeveloperConsole");
		if(developerConsoleObject!=null)
		{
			developerConsole = developerConsoleObject.GetComponent<DeveloperConsole>();
		}
		
		inventoryManager = inventoryManagerObject.GetComponent<InventoryManager>();
		sto = sceneTransitionObject.GetComponent<SceneTransitionOut>();
		ssct = mainCamera.GetComponent<SquadSelectionCameraTrack>();
		launchMissionButtonComponent = launchMissionButton.GetComponent<Button>();

		saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();

		// Launching needs a save file and a saved mission location other than Null; any other case
		// disables the launch button.
		if(saveManager.SaveFileExists())
		{
			currentMissionLocation = missionManager.GetMissionLocationInSaveFile();
			if(currentMissionLocation == MissionManager.MissionLocation.Null)
			{
				allowLaunchMission = false;
				launchMissionButtonComponent.interactable = false;
			}
			else
			{
				launchMissionButtonComponent.interactable = true;
			}
		}
		else
		{
			allowLaunchMission = false;
			launchMissionButtonComponent.interactable = false;
		}

		// Without a launchable mission the briefing becomes a fixed no-mission message, replacing
		// any text set above.
		if(!allowLaunchMission)
		{
			missionBriefText.text = 
				"[Location: I.S.S. Delhi]" + 
				System.Environment.NewLine + System.String.Empty + 
				System.Environment.NewLine + "<No mission available.>" + 
				System.Environment.NewLine + "Ship at rest a safe distance from all astronomical objects.";
			launchMissionButtonComponent.interactable = false;
		}
	}

	void ShowPortraits()
	{
		portraitSelectionBackPanel.SetActive(true);
	}

	public void HidePortraits()
	{
		portraitSelectionBackPanel.SetActive(false);
	}

	/// <summary>
	/// Portrait picker callback. It stores the chosen name on the current marine's UnitClass, so
	/// the portrait stays with that marine, then has the ResourceLoader display it.
	/// </summary>
	public void SetPortraitByName(string portraitName)
	{
		UnitClass currentUnitClass = marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>();
		ResourceLoader resourceLoader = GameObject.Find("_ResourceLoader").GetComponent<ResourceLoader>();
		currentUnitClass.portrait = portraitName;
		resourceLoader.AssignPortraitByName(currentUnitClass.portrait);
		UpdateMarinePortrait();
	}

	void Update()
	{
		// A click while the pointer is over the portrait opens the portrait selection panel;
		// HidePortraits closes it.
		if(overMarinePortrait)
		{
			if(Input.GetMouseButtonDown(0))
			{
				ShowPortraits();
			}
		}
        //User input
		if( Time.time-timeSinceLastShift >= cameraShiftDelay && missionBrief!=null )
		{
			if (Application.isEditor)
			{
				if(developerConsole!=null)
				{
					// D goes to the loadout and A back to the briefing. Each checks the current
					// view, so the key for the view already shown does nothing.
					if(developerConsole.GetKeyUp(KeyCode.D))
					{
						if(missionBrief.activeInHierarchy)
						{
							SquadLoadout();
						}
					}
					else if(developerConsole.GetKeyUp(KeyCode.A))
					{
						if(!missionBrief.activeInHierarchy)
						{
							MissionBriefing();
						}
					}
					// Q and E page through marines only in the loadout view; both wrap around the
					// roster.
					if(!missionBrief.activeInHierarchy)
					{
						if(developerConsole.GetKeyUp(KeyCode.Q))
						{
							MarinePrev();
						}
						else if(developerConsole.GetKeyUp(KeyCode.E))
						{
							MarineNext();
						}	
					}
				}
			}
		}
		// Re-applied every frame so colors set by the delayed ChangeTerminalSpotlightColor calls
		// reach the light.
		terminalSpotlight.color = terminalSpotlightColor;
	}
	
	/// <summary>
	/// Used before leaving for the galaxy map. The final Find only returns an active object named
	/// Canvas, so it must run while the canvas is still shown.
	/// </summary>
	void HideAllGUI()
	{
		if(canRejectMission)
		{
			rejectMissionButton.SetActive(false);
		}
		galaxyMapButton.SetActive(false);
		launchMissionButton.SetActive(false);
		shipHangarButton.SetActive(false);
		missionBriefingButtonLeft.SetActive(false);
		squadLoadoutButton.SetActive(false);
		missionBrief.SetActive(false);
		missionBriefBackpanel.SetActive(false);
		HideMarineRoster();
		GameObject.Find("Canvas").SetActive(false);
	}

	/// <summary>
	/// Restores the briefing view. Briefing panels and their buttons are shown, the left briefing
	/// button is hidden, and the squad roster and info panel are hidden.
	/// </summary>
	void ShowMissionBriefing()
	{
		if(canRejectMission)
		{
			rejectMissionButton.SetActive(true);
		}
		galaxyMapButton.SetActive(true);
		launchMissionButton.SetActive(true);
		missionBriefingButtonLeft.SetActive(false);
		squadLoadoutButton.SetActive(true);
		missionBrief.SetActive(true);
		missionBriefBackpanel.SetActive(true);
		quitToMainMenuButton.SetActive(true);
		HideMarineRoster();
	}

	/// <summary>
	/// Leaves the briefing for another view, hiding the squad loadout button only after the camera
	/// delay. The spotlight takes the class color of an active scout, grenadier or support model,
	/// checked in that order; leader and engineer models leave it unchanged.
	/// </summary>
	void HideMissionBriefing()
	{
		missionBriefingButtonLeft.SetActive(true);
		Invoke("HideSquadSelectionButton", cameraShiftDelay);
		missionBrief.SetActive(false);
		missionBriefBackpanel.SetActive(false);
		quitToMainMenuButton.SetActive(false);

		if(scoutMarine.activeInHierarchy)
		{
			Invoke("ChangeTerminalSpotlightColorToScoutClass", terminalColorShiftDelay);
		}
		else if(grenadierMarine.activeInHierarchy)
		{
			Invoke("ChangeTerminalSpotlightColorToGrenadierClass", terminalColorShiftDelay);
		}
		else if(supportMarine.activeInHierarchy)
		{
			Invoke("ChangeTerminalSpotlightColorToSupportClass", terminalColorShiftDelay);
		}
	}

	void ChangeTerminalSpotlightColorToOriginal()
	{
		terminalSpotlightColor = originalTerminalSpotlightColor;
	}

	/// <summary>
	/// Each class color goes both to the spotlight, through the field Update reads, and to the
	/// squad backdrop camera's background.
	/// </summary>
	void ChangeTerminalSpotlightColorToLeaderClass()
	{
		terminalSpotlightColor = leaderClassColorRGBA;
		squadBackdropCamera.GetComponent<Camera>().backgroundColor = leaderClassColorRGBA;
	}

	void ChangeTerminalSpotlightColorToScoutClass()
	{
		terminalSpotlightColor = scoutClassColorRGBA;
		squadBackdropCamera.GetComponent<Camera>().backgroundColor = scoutClassColorRGBA;
	}

	void ChangeTerminalSpotlightColorToGrenadierClass()
	{
		terminalSpotlightColor = grenadierClassColorRGBA;
		squadBackdropCamera.GetComponent<Camera>().backgroundColor = grenadierClassColorRGBA;
	}

	void ChangeTerminalSpotlightColorToSupportClass()
	{
		terminalSpotlightColor = supportClassColorRGBA;
		squadBackdropCamera.GetComponent<Camera>().backgroundColor = supportClassColorRGBA;
	}

	void ChangeTerminalSpotlightColorToEngineerClass()
	{
		terminalSpotlightColor = engineerClassColorRGBA;
		squadBackdropCamera.GetComponent<Camera>().backgroundColor = engineerClassColorRGBA;
	}

	void ShowSquadCameras()
	{
		squadBackdropCamera.gameObject.SetActive(true);
		squadCamera.gameObject.SetActive(true);
	}

	void HideSquadCameras()
	{
		squadBackdropCamera.gameObject.SetActive(false);
		squadCamera.gameObject.SetActive(false);
	}

	/// <summary>
	/// Refreshes the info panel for the current marine; the guard stops an index at or past the end
	/// from reading outside the roster.
	/// </summary>
	void UpdatePortraitStats()
	{
		if(marineRosterIndex<marineRoster.Length)
		{
			UpdateMarinePortrait();
			UpdateMarineStats();
			UpdateCurrentMarineWeaponText();
		}
	}

	/// <summary>
	/// Looks up the ResourceLoader by name on each call and has it display the portrait name stored
	/// on the marine's UnitClass.
	/// </summary>
	void UpdateMarinePortrait()
	{
		UnitClass currentUnitClass = marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>();
        ResourceLoader resourceLoader = GameObject.Find("_ResourceLoader").GetComponent<ResourceLoader>();
		resourceLoader.AssignPortraitByName(currentUnitClass.portrait);
	}

	/// <summary>
	/// Builds two rich-text blocks for the current marine. The stats block puts class name, base
	/// stats, personality traits and weapon figures under separate colors. The weapon figures come
	/// from the WeaponLoadout on the marine's root object, which CycleWeapon keeps up to date.
	/// </summary>
	void UpdateMarineStats()
	{
		string s = string.Empty;
		Unit currentUnit = marineRoster[marineRosterIndex];
		UnitClass currentUnitClass = marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>();
		WeaponLoadout currentWeaponLoadout = marineRoster[marineRosterIndex].gameObject.GetComponent<WeaponLoadout>();
		// Shown damage adds one point per assault rank to the weapon's damage: weapon damage 4
		// with assaultedRank 2 is listed as Damage: 6.
		int currentUnitWeaponDamage = currentWeaponLoadout.damage + currentUnitClass.assaultedRank;
		// Sight is the y of the range on the first FOWRevealer under the marine. It is formatted
		// with the invariant culture so the decimal separator does not follow the player's locale.
		float currentSightRange = currentUnit.gameObject.GetComponentsInChildren<FOWRevealer>()[0].range.y;
		string outlineCodeDefault = "#b8b8b8";
		string outlineCodeHealth = "#1c9e1c";
		string outlineCodeTraits = "#ab4ebc";
		string outlineCodeDamage = "#9e751c";
		s =
			"<color="+outlineCodeDefault+">"
			+ currentUnit.GetMarineClassName() + System.Environment.NewLine+"</color>"
			+ "<color="+outlineCodeHealth+">"
			+ "Health: " + currentUnitClass.maximumHealth.ToString() + System.Environment.NewLine
			+ "Action: " + currentUnitClass.maximumAction.ToString() + System.Environment.NewLine
			+ "Attacks: " + currentUnitClass.maximumAttacks.ToString() + System.Environment.NewLine
			+ "Armor: " + currentUnitClass.armorRating.ToString() + System.Environment.NewLine
			+ "Sight: " + currentSightRange.ToString(CultureInfo.InvariantCulture) + System.Environment.NewLine
			+ "</color>"
			+ "<color="+outlineCodeTraits+">"
			+ "Aggression: " + currentUnitClass.aggression.ToString() + System.Environment.NewLine
			+ "Initiative: " + currentUnitClass.initiative.ToString() + System.Environment.NewLine
			+ "Empathy: " + currentUnitClass.empathy.ToString() + System.Environment.NewLine
			+ "Confidence: " + currentUnitClass.confidence.ToString() + System.Environment.NewLine
			+ "Will: " + currentUnitClass.will.ToString() + System.Environment.NewLine
			+ "</color>"
			+ "<color="+outlineCodeDamage+">"
			+ "Damage: " + currentUnitWeaponDamage.ToString() + System.Environment.NewLine
			+ "Accuracy: " + currentWeaponLoadout.accuracy.ToString() + System.Environment.NewLine
			+ "Crit: " + currentWeaponLoadout.critDamage.ToString() + System.Environment.NewLine
			+ "Ammo Use: " + currentWeaponLoadout.capacity.ToString() + System.Environment.NewLine
			+ "</color>"
			+ string.Empty;
		marineStats.GetComponent<Text>().text = s;

		// The commendations block starts with the serial number, then lists one line for each rank
		// above zero, in a fixed order.
		string outlineCodeKills = "#548EC8DE";
		string c = "<color="+outlineCodeKills+">";

		c = c + "SMSN: " + currentUnitClass.serialNumber.ToString() + "\nCommendations Earned\n";

		string promotedMarineTraits = System.String.Empty;
        if (currentUnitClass.promotedRank > 0)
        {
            promotedMarineTraits = promotedMarineTraits + "Promotion Rank " + currentUnitClass.promotedRank.ToString() + " (+1 Health per rank)\n";
        }
        if (currentUnitClass.speedyRank > 0)
        {
            promotedMarineTraits = promotedMarineTraits + "Speedy Rank " + currentUnitClass.speedyRank.ToString() + " (+1 Action per rank)\n";
        }
        if (currentUnitClass.assaultedRank > 0)
        {
            promotedMarineTraits = promotedMarineTraits + "Assault Rank " + currentUnitClass.assaultedRank.ToString() + " (+1 Damage per rank)\n";
        }
        if (currentUnitClass.lizEnglandRank > 0)
        {
            promotedMarineTraits = promotedMarineTraits + "Door Kicker Rank " + currentUnitClass.lizEnglandRank.ToString() + System.Environment.NewLine;
        }
        if (currentUnitClass.meatshieldRank > 0)
        {
            promotedMarineTraits = promotedMarineTraits + "Meatshield Rank " + currentUnitClass.meatshieldRank.ToString() + System.Environment.NewLine;
        }
        if (currentUnitClass.veteranRank > 0)
        {
            promotedMarineTraits = promotedMarineTraits + "Veteran Rank " + currentUnitClass.veteranRank.ToString() + " (+1 Health per rank)\n";
        }
        if (currentUnitClass.ammoHogRank > 0)
        {
            promotedMarineTraits = promotedMarineTraits + "Ammo Hog Rank " + currentUnitClass.ammoHogRank.ToString() + System.Environment.NewLine;
        }
		// With no rank above zero, a placeholder line is shown instead of an empty list.
		if(promotedMarineTraits.Length==0)
		{
			promotedMarineTraits = "<No commendations on file.>";
		}
		c = c + promotedMarineTraits + "</color>";
		commendationText.text = c;
	}
	
	/// <summary>
	/// Opens the per-marine panels in the loadout view after refreshing their contents; with the
	/// index at or past the roster end nothing is shown.
	/// </summary>
	void ShowMarineInfoPanel()
	{
		if(marineRosterIndex<marineRoster.Length)
		{
			UpdatePortraitStats();
			marineInfoBackPanel.SetActive(true);
			portrait.SetActive(true);
			marineStats.SetActive(true);
			marineCommendations.SetActive(true);
			marinePromotionsButton.SetActive(true);
			marineNameButton.SetActive(true);
			marineArmorHeadButton.SetActive(true);
			marineArmorTorsoButton.SetActive(true);
			marineArmorArmsButton.SetActive(true);
			marineArmorLegsButton.SetActive(true);
			marineArmorPackButton.SetActive(true);
			marinePrevButton.SetActive(true);
			marineNextButton.SetActive(true);
			rosterCapacity.enabled = true;
			ShowRecruitMarineButton();
		}
	}
	
	/// <summary>
	/// Hides every per-marine panel, the recruit button and the character sheet; repeated calls
	/// just deactivate the same objects again.
	/// </summary>
	void HideMarineInfoPanel()
	{
		marineInfoBackPanel.SetActive(false);
		portrait.SetActive(false);
		marineStats.SetActive(false);
		marineCommendations.SetActive(false);
		marinePromotionsButton.SetActive(false);
		marineNameButton.SetActive(false);
		marineArmorHeadButton.SetActive(false);
		marineArmorTorsoButton.SetActive(false);
		marineArmorArmsButton.SetActive(false);
		marineArmorLegsButton.SetActive(false);
		marineArmorPackButton.SetActive(false);
		marinePrevButton.SetActive(false);
		marineNextButton.SetActive(false);
		rosterCapacity.enabled = false;
		HideRecruitMarineButton();
		characterSheet.SetActive(false);
	}
	
	/// <summary>
	/// The seven slot objects, the add/clear buttons and the squad capacity label make up the squad
	/// roster; the recruit button still follows the rules in ShowRecruitMarineButton.
	/// </summary>
	void ShowMarineRoster()
	{
		marineSlot0.SetActive(true);
		marineSlot1.SetActive(true);
		marineSlot2.SetActive(true);
		marineSlot3.SetActive(true);
		marineSlot4.SetActive(true);
		marineSlot5.SetActive(true);
		marineSlot6.SetActive(true);
		marineAdd.SetActive(true);
		marineClear.SetActive(true);
		squadCapacity.enabled = true;
		ShowRecruitMarineButton();
	}

	/// <summary>
	/// Hiding the roster also hides the info panel and the relationships viewer, so callers need
	/// not hide them separately.
	/// </summary>
	void HideMarineRoster()
	{
		HideMarineInfoPanel();
		marineSlot0.SetActive(false);
		marineSlot1.SetActive(false);
		marineSlot2.SetActive(false);
		marineSlot3.SetActive(false);
		marineSlot4.SetActive(false);
		marineSlot5.SetActive(false);
		marineSlot6.SetActive(false);
		marineAdd.SetActive(false);
		marineClear.SetActive(false);
		squadCapacity.enabled = false;
        HideRelationShipViewer();
		HideRecruitMarineButton();
	}
	
	/// <summary>
	/// Button handler for returning to the briefing. It saves, hides the squad view at once and
	/// sends the camera home. The briefing panels are scheduled for when the camera arrives; the
	/// spotlight resets at 2.15 s, before the panels at 2.6 s.
	/// </summary>
	public void MissionBriefing()
	{
		if( Time.time-timeSinceLastShift >= cameraShiftDelay)
		{
			SaveShipInterior();
			HideSquadCameras();
			HideMarineInfoPanel();
			HideMarineRoster();
			Invoke("ShowMissionBriefing", cameraShiftDelay);
			Invoke("ChangeTerminalSpotlightColorToOriginal", terminalColorShiftDelay);
			ssct.ReturnHome();
			// Restarting the timer blocks further transitions until this camera move is done.
			timeSinceLastShift = Time.time;
		}
	}
	
	void HideSquadSelectionButton()
	{
		squadLoadoutButton.SetActive(false);
	}
	
	/// <summary>
	/// Retries every 0.1 s until the save file is free. It then fades the music, starts the scene
	/// transition, hides the UI and saves; SaveShipInteriorPreGalaxyView performs the scene load.
	/// </summary>
	public void GalaxyMap()
	{
		SaveManager saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();

		if(saveManager.SaveFileInUse())
		{
			Invoke("GalaxyMap", 0.1f);
			return;
		}

		GameObject musicManager = GameObject.Find("_MusicManager(Clone)");
		MusicManager m = musicManager.GetComponent<MusicManager>();
		m.FadeOutMusicChannel();
		sto.EndScene();
		HideAllGUI();
		SaveShipInteriorPreGalaxyView();
	}
	
	void SaveShipInterior()
	{
		SaveManager saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();
		saveManager.SaveFromShipInterior();
	}

	/// <summary>
	/// Saves with the same wait-while-in-use retry, then loads universeView 2 s later.
	/// </summary>
	void SaveShipInteriorPreGalaxyView()
	{
		SaveManager saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();

		if(saveManager.SaveFileInUse())
		{
			Invoke("SaveShipInteriorPreGalaxyView", 0.1f);
			return;
		}

		saveManager.SaveFromShipInterior();
		Invoke("LoadUniverseView", 2.0f);
	}

	void LoadUniverseView()
	{
		SceneManager.LoadScene("universeView");
	}
	
	/// <summary>
	/// All four deck entries load the same shipInteriorView scene.
	/// </summary>
	public void EnterCommandDeck()
	{
		SceneManager.LoadScene("shipInteriorView");
	}
	
	public void EnterEngineeringDeck()
	{
		SceneManager.LoadScene("shipInteriorView");
	}
	
	public void EnterArmoryDeck()
	{
		SceneManager.LoadScene("shipInteriorView");
	}
	
	public void EnterBridgeDeck()
	{
		SceneManager.LoadScene("shipInteriorView");
	}
	
	/// <summary>
	/// Button handler for the loadout view, mirroring MissionBriefing. The briefing buttons go away
	/// now and the camera tracks the squad; the squad cameras and info panel appear after the
	/// camera delay.
	/// </summary>
	public void SquadLoadout()
	{
		if( Time.time-timeSinceLastShift >= cameraShiftDelay)
		{
			missionBriefingButtonLeft.SetActive(true);
			galaxyMapButton.SetActive(false);
			if(canRejectMission)
			{
				rejectMissionButton.SetActive(false);
			}
			launchMissionButton.SetActive(false);
			shipHangarButton.SetActive(false);
			HideMissionBriefing();
			ssct.TrackTarget();
			Invoke("ShowSquadRoster", cameraShiftDelay);
			Invoke("ShowMarineInfoPanel", cameraShiftDelay);
			timeSinceLastShift = Time.time;
		}
	}
	
	/// <summary>
	/// Toggles the camera between the ship hangar and the default view. The camera's
	/// trackShipHangar flag, read after the toggle, picks the menu: the briefing menu when not
	/// tracking, otherwise the ship description.
	/// </summary>
	public void ShipHangar()
	{
		ssct.ToggleTrackShipHangar();
		bool defaultMenu = !ssct.trackShipHangar;
		if(defaultMenu)
		{
			ShowMissionBriefing();
		}
		else
		{
			HideMissionBriefing();
		}
		missionBriefingButtonLeft.SetActive(defaultMenu);
		galaxyMapButton.SetActive(defaultMenu);
		if(canRejectMission)
		{
			rejectMissionButton.SetActive(defaultMenu);
		}
		launchMissionButton.SetActive(defaultMenu);
		squadLoadoutButton.SetActive(defaultMenu);
		shipDescription.SetActive(!defaultMenu);
	}

	public void RejectMission()
	{
		missionManager.RejectCurrentMission();
	}
	
	/// <summary>
	/// Polls every 0.1 s while the save is in use. If launching is allowed, it clears the level
	/// score stats, fades the music, starts the scene transition and hands over to
	/// PlayLaunchMissionIntro; otherwise the click has no effect.
	/// </summary>
	public void LaunchMission()
	{
		SaveManager saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();

		if(saveManager.SaveFileInUse())
		{
			Invoke("LaunchMission", 0.1f);
			return;
		}
	
		if(allowLaunchMission)
		{
			saveManager.ClearLevelScoreStats();
			GameObject musicManager = GameObject.Find("_MusicManager(Clone)");
			MusicManager m = musicManager.GetComponent<MusicManager>();
			m.FadeOutMusicChannel();
			sto.EndScene();
			PlayLaunchMissionIntro();
		}
	}

	public void PlayLaunchMissionIntro()
	{		
		if(canRejectMission)
		{
			rejectMissionButton.SetActive(false);
		}
		galaxyMapButton.SetActive(false);
		launchMissionButton.SetActive(false);
		shipHangarButton.SetActive(false);
		missionBriefingButtonLeft.SetActive(false);
		squadLoadoutButton.SetActive(false);
		missionBrief.SetActive(false);
		missionBriefBackpanel.SetActive(false);
		quitToMainMenuButton.SetActive(false);
		missionBriefingDisabledButton.SetActive(false);
		squadLoadoutDisabledButton.SetActive(false);
		HideMarineRoster();
		Invoke("InstantiateNewMission", 3.0f);
	}
	
	/// <summary>
	/// With a save file present, it loads the map type for the current galaxy location, flags the
	/// save as in tactical and creates a marker object before loading the tactical scene. Without a
	/// save, the scene loads without these steps.
	/// </summary>
	public void InstantiateNewMission()
	{
		SaveManager saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();
			
		if(saveManager.SaveFileExists())
		{
			saveManager.LoadCurrentGalaxyLocationMapType();
			saveManager.FlagSaveFileAsInTactical();
			// The marker is a cube placed at y 9999.9, named _PersistFromInteriorFlag and given a
			// PersistObject component.
			GameObject persistFromInteriorFlag = GameObject.CreatePrimitive(PrimitiveType.Cube);
			persistFromInteriorFlag.transform.position = new Vector3(0.0f, 9999.9f, 0.0f);
			persistFromInteriorFlag.name = "_PersistFromInteriorFlag";
			persistFromInteriorFlag.AddComponent<PersistObject>();
		}
		
		SceneManager.LoadScene("squareTileShipInterior");
	}

	/// <summary>
	/// Scheduled by SquadLoadout after the camera delay; it only activates the squad cameras.
	/// </summary>
	public void ShowSquadRoster()
	{
		ShowSquadCameras();
	}
	
	/// <summary>
	/// Steps back with wrap-around, so index 0 of a five-marine roster becomes 4, then reloads
	/// everything for that marine.
	/// </summary>
	public void MarinePrev()
	{
		marineRosterIndex--;
		if(marineRosterIndex<0)
		{
			marineRosterIndex = marineRoster.Length-1;
		}

		SelectCurrentMarineIndex(marineRosterIndex);
	}
	
	/// <summary>
	/// Steps forward with wrap-around, so index 4 of five becomes 0. After SetMarineRoster the
	/// index is -1, so the first call lands on 0.
	/// </summary>
	public void MarineNext()
	{
		marineRosterIndex++;
		if(marineRosterIndex>=marineRoster.Length)
		{
			marineRosterIndex = 0;
		}

		SelectCurrentMarineIndex(marineRosterIndex);
	}
	
	/// <summary>
	/// Selects marines from last to first, so each marine's weapon and armor are loaded once and
	/// the cursor ends on index 0.
	/// </summary>
	void PreloadMarineRosterGear()
	{
		for(int i=marineRoster.Length-1; i>=0; i--)
		{
			marineRosterIndex = i;
			SelectCurrentMarineIndex(marineRosterIndex);
		}
	}

	/// <summary>
	/// Central selection path. Only the chosen marine's skeleton stays active, then the spotlight,
	/// counter, weapon, armor, name, stats and class label are refreshed. Most of these helpers
	/// read marineRosterIndex rather than the argument, so callers set the field to the same value
	/// first.
	/// </summary>
	void SelectCurrentMarineIndex(int newMarineRosterIndex)
	{
		if(newMarineRosterIndex<marineRoster.Length)
		{
			DeselectRosterMarines();
			SelectRosterMarineAtIndex(newMarineRosterIndex);
			HighlightTerminalWithMarineClass(marineRoster[newMarineRosterIndex].marineClass);
			UpdateRosterCount();
			currentWeaponIndex = marineRoster[newMarineRosterIndex].gameObject.GetComponent<UnitClass>().weaponIndex;
			UpdateRosterWeapon();
			UpdateCurrentRosterArmor();
			UpdateRosterName();
			UpdatePortraitStats();
			UpdateClassTalentLabelText();

			// Only index 0 shows the commander icon.
			if(newMarineRosterIndex==0)
				ShowCommanderIcon();
			else
				HideCommanderIcon();
		}
	}

	/// <summary>
	/// Passes the current marine's class name to the character sheet's label.
	/// </summary>
	void UpdateClassTalentLabelText()
	{
		characterSheet.GetComponent< CharacterSheetHandler >().UpdateClassLabel( marineRoster[ marineRosterIndex ].GetComponent<UnitClass>().className );
	}

	void UpdateRosterCount()
	{
		// Shown 1-based: index 2 in a roster of 5 reads 3/5.
		rosterCount.text = (marineRosterIndex+1).ToString() + "/" + marineRoster.Length.ToString();
	}

	void UpdateCurrentMarineWeaponText()
	{
		marineWeaponText.GetComponent<Text>().text = GetCurrentWeaponCallsign();
	}
	
	/// <summary>
	/// Equips the weapon index stored on the marine's UnitClass. A stored -1 falls back to the
	/// marine's class number, so a class-2 marine with no stored weapon loads weapon 2.
	/// </summary>
	void UpdateRosterWeapon()
	{
		WeaponManager wm = marineRoster[marineRosterIndex].gameObject.GetComponent<WeaponManager>();
		currentWeaponIndex = marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>().weaponIndex;

		if(currentWeaponIndex==-1)
		{
			currentWeaponIndex = marineRoster[marineRosterIndex].gameObject.GetComponent<Unit>().marineClass;
		}

		wm.LoadAndEquipWeapon(currentWeaponIndex);

		UpdateCurrentMarineWeaponText();
	}
	
	public void UpdateCurrentRosterArmor()
	{
		UpdateRosterArmor(marineRosterIndex);
	}

	/// <summary>
	/// The five slot labels are shared with the info panel. They are first filled with this
	/// marine's armor names, then read back to pick the prefab for each slot, so they must be set
	/// before the loads. For a marine other than the current one, the labels keep that marine's
	/// names until UpdateCurrentRosterArmor runs.
	/// </summary>
	public void UpdateRosterArmor(int updateMarineIndex)
	{
		UpdateRosterArmorHead(GetCurrentArmorCallsignBySlot(0, updateMarineIndex));
		UpdateRosterArmorTorso(GetCurrentArmorCallsignBySlot(1, updateMarineIndex));
		UpdateRosterArmorArms(GetCurrentArmorCallsignBySlot(2, updateMarineIndex));
		UpdateRosterArmorLegs(GetCurrentArmorCallsignBySlot(3, updateMarineIndex));
		UpdateRosterArmorPack(GetCurrentArmorCallsignBySlot(4, updateMarineIndex));
		
		ArmourManager am = marineRoster[updateMarineIndex].gameObject.GetComponent<ArmourManager>();
		am.selectedModularArmour = am.LoadPrefabSlot(am.GetArmorPrefabByName(marineArmorHeadText.GetComponent<Text>().text));
		am.SwapArmourSet();
		am.selectedModularArmour = am.LoadPrefabSlot(am.GetArmorPrefabByName(marineArmorTorsoText.GetComponent<Text>().text));
		am.SwapArmourSet();
		am.selectedModularArmour = am.LoadPrefabSlot(am.GetArmorPrefabByName(marineArmorArmsText.GetComponent<Text>().text));
		am.SwapArmourSet();
		am.selectedModularArmour = am.LoadPrefabSlot(am.GetArmorPrefabByName(marineArmorLegsText.GetComponent<Text>().text));
		am.SwapArmourSet();
		am.selectedModularArmour = am.LoadPrefabSlot(am.GetArmorPrefabByName(marineArmorPackText.GetComponent<Text>().text));
		am.SwapArmourSet();
		// The tint is applied once, after all five slots are swapped.
		am.SetMasterVertexColourTint();
	}

	/// <summary>
	/// Lets other objects schedule UpdateAllRosterArmor after a delay in seconds.
	/// </summary>
	public void DelayUpdateAllRosterArmor(float delay)
	{
		Invoke("UpdateAllRosterArmor", delay);
	}

	/// <summary>
	/// Copies each marine's saved armor indices into ArmorLoadout components 1 to 5, using names
	/// from the SaveManager, and rebuilds the armor models. It finishes by restoring the labels for
	/// the current marine.
	/// </summary>
	void UpdateAllRosterArmor()
	{
		for(int i = 0; i < marineRoster.Length; i++)
		{
			if(marineRoster[i]!=null)
			{
				ArmorLoadout[] al = marineRoster[i].gameObject.GetComponentsInChildren<ArmorLoadout>(false);
				// Component 0 is skipped; components 1 to 5 hold head, torso, arms, legs and pack,
				// the same offset GetCurrentArmorCallsignBySlot uses.
				al[1].callsign = GetArmorCallsignByIndex(marineRoster[i].gameObject.GetComponent<UnitClass>().headArmorIndex);
				al[2].callsign = GetArmorCallsignByIndex(marineRoster[i].gameObject.GetComponent<UnitClass>().torsoArmorIndex);
				al[3].callsign = GetArmorCallsignByIndex(marineRoster[i].gameObject.GetComponent<UnitClass>().armsArmorIndex);
				al[4].callsign = GetArmorCallsignByIndex(marineRoster[i].gameObject.GetComponent<UnitClass>().legsArmorIndex);
				al[5].callsign = GetArmorCallsignByIndex(marineRoster[i].gameObject.GetComponent<UnitClass>().packArmorIndex);
			}

			// UpdateRosterArmor(i) runs five times per marine.
			for(int j=1; j<=5; j++)
			{
				UpdateRosterArmor(i);
			}
		}
		// UpdateRosterArmor leaves the shared labels on the last marine processed; this call puts
		// them back on the current one.
		UpdateCurrentRosterArmor();
	}

	/// <summary>
	/// Resolves a saved armor index to its name through the SaveManager, looked up by name on each
	/// call.
	/// </summary>
	string GetArmorCallsignByIndex(int armorIndex)
	{
		SaveManager saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();
		return saveManager.GetArmorCallsignByIndex(armorIndex);
	}

	void UpdateRosterArmorHead(string armorText)
	{
		marineArmorHeadText.GetComponent<Text>().text = armorText;
	}

	void UpdateRosterArmorTorso(string armorText)
	{
		marineArmorTorsoText.GetComponent<Text>().text = armorText;
	}

	void UpdateRosterArmorArms(string armorText)
	{
		marineArmorArmsText.GetComponent<Text>().text = armorText;
	}

	void UpdateRosterArmorLegs(string armorText)
	{
		marineArmorLegsText.GetComponent<Text>().text = armorText;
	}

	void UpdateRosterArmorPack(string armorText)
	{
		marineArmorPackText.GetComponent<Text>().text = armorText;
	}

	void UpdateRosterName()
	{
		UnitClass currentUnitClass = marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>();
		// Formats rank, given name, quoted callsign and surname, e.g. Rank. Given "Call" Sur.
		marineNameText.GetComponent<Text>().text = currentUnitClass.militaryRank+". "+ currentUnitClass.givenName+" \"" + currentUnitClass.callsign+"\" "+ currentUnitClass.surName;
	}

	/// <summary>
	/// Blanks the name panel's placeholder texts; the input fields keep their contents.
	/// </summary>
	void ClearLeaveRosterName()
	{
		givenNamePlaceholder.GetComponent<Text>().text = System.String.Empty;
		callsignPlaceholder.GetComponent<Text>().text = System.String.Empty;
		surNamePlaceholder.GetComponent<Text>().text = System.String.Empty;
	}

	/// <summary>
	/// Casts the stored class number to Unit.MarineClass; a value matching none of the five cases
	/// leaves the colors unchanged.
	/// </summary>
	void HighlightTerminalWithMarineClass(int marineClass)
	{
		switch((Unit.MarineClass)marineClass)
		{
		case Unit.MarineClass.Leader:
			ChangeTerminalSpotlightColorToLeaderClass();
			break;
		case Unit.MarineClass.Scout:
			ChangeTerminalSpotlightColorToScoutClass();
			break;
		case Unit.MarineClass.Grenadier:
			ChangeTerminalSpotlightColorToGrenadierClass();
			break;
		case Unit.MarineClass.Support:
			ChangeTerminalSpotlightColorToSupportClass();
			break;
		case Unit.MarineClass.Engineer:
			ChangeTerminalSpotlightColorToEngineerClass();
			break;
		}
	}

	/// <summary>
	/// Hides the skeleton child of every marine so only the selected one is displayed afterward;
	/// every roster entry must have a child with that name.
	/// </summary>
	void DeselectRosterMarines()
	{
		for(int i=0; i<marineRoster.Length; i++)
		{
			marineRoster[i].gameObject.transform.Find("SM2_Marine_Skeleton").gameObject.SetActive(false);
		}
	}

	void SelectRosterMarineAtIndex(int index)
	{
		if(index<marineRoster.Length)
		{
			marineRoster[index].gameObject.transform.Find("SM2_Marine_Skeleton").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Gated by the camera delay like the view changes. It saves once, without waiting on
	/// SaveFileInUse, then loads the main menu.
	/// </summary>
	public void QuitToMainMenu()
	{
		if( Time.time-timeSinceLastShift >= cameraShiftDelay )
		{
			SaveManager saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();
			saveManager.SaveFromShipInterior();
			SceneManager.LoadScene("mainMenu");
		}
	}

	/// <summary>
	/// Installs a new roster and hides all marine models. It then selects marine 0 after 0.2 s
	/// through MarineNext, starting from index -1.
	/// </summary>
	public void SetMarineRoster(Unit[] newMarineRoster)
	{
		marineRosterIndex = -1;
		marineRoster = newMarineRoster;
		DeselectRosterMarines();

		Invoke("MarineNext", 0.2f);
	}

	string GetCurrentWeaponCallsign()
	{
		// The equipped weapon name lives on the second WeaponLoadout found under the marine,
		// inactive children included; CycleWeapon reads and writes that same entry.
		WeaponLoadout[] wl = marineRoster[marineRosterIndex].gameObject.GetComponentsInChildren<WeaponLoadout>(true);
		return wl[1].callsign;
	}

	/// <summary>
	/// Copies one space-separated inventory entry into the WeaponLoadout on the marine's root.
	/// Field 2 is the name, with underscores for spaces, and fields 4 to 8 are damage, crit damage,
	/// crit range, accuracy and ammo use; a non-numeric field makes int.Parse throw.
	/// </summary>
	void UpdateMarineWeaponLoadout(string[] words)
	{
		WeaponLoadout currentWeaponLoadout = marineRoster[marineRosterIndex].gameObject.GetComponent<WeaponLoadout>();
		currentWeaponLoadout.callsign = words[2].Replace('_', ' ');
		currentWeaponLoadout.damage = int.Parse( words[4] );
		currentWeaponLoadout.critDamage = int.Parse( words[5] );
		currentWeaponLoadout.critRange = int.Parse( words[6] );
		currentWeaponLoadout.accuracy = int.Parse( words[7] );
		currentWeaponLoadout.capacity = int.Parse( words[8] );
	}

	/// <summary>
	/// For each marine, calls CycleWeapon once per weapon available to its class, applying each
	/// list entry in turn. With unique names and the equipped weapon on the list, this ends back
	/// where it started. CycleWeapon works on marineRosterIndex, so the cursor is moved to each
	/// marine and restored afterward.
	/// </summary>
	void FullCycleAllMarinesWeapons()
	{
		int originalMarineRosterIndex = marineRosterIndex;

		for(int i = 0; i < marineRoster.Length; i++)
		{
			if(marineRoster[i]!=null)
			{
				marineRosterIndex = i;
				List<string> weaponList = inventoryManager.GetWeaponListByClass(marineRoster[i].marineClass);

				for(int j = 0; j < weaponList.Count; j++)
				{
					CycleWeapon();
				}
			}
		}	

		marineRosterIndex = originalMarineRosterIndex;
		UpdateRosterWeapon();
	}

	/// <summary>
	/// Equips the weapon after the equipped one in the class's inventory list, wrapping to the
	/// first after the last. The list is scanned for the equipped name; the next entry found sets
	/// the callsign, the UnitClass weapon index from field 9, the weapon model and the loadout
	/// stats. If the equipped name is not on the list, nothing changes.
	/// </summary>
	public void CycleWeapon()
	{
		if(!weaponSelectionAllowed)
		{
			return;
		}

		List<string> weaponList = inventoryManager.GetWeaponListByClass(marineRoster[marineRosterIndex].marineClass);
		string[] words;
		string weaponName;
		WeaponLoadout[] wl = marineRoster[marineRosterIndex].gameObject.GetComponentsInChildren<WeaponLoadout>(true);
		string currentlyEquippedWeapon = wl[1].callsign;
		bool loadAfterCurrentlyEquippedWeapon = false;
		int weaponIndex = -1;
		for(int i = 0; i < weaponList.Count; i++)
		{
			words = weaponList[i].Split(' ');
			weaponName = words[2].Replace('_', ' ');

			Debug.Log("weaponName = "+weaponName);
			Debug.Log("currentlyEquippedWeapon = "+currentlyEquippedWeapon);
			weaponIndex = System.Convert.ToInt32(words[9]);

			if(loadAfterCurrentlyEquippedWeapon)
			{
				wl[1].callsign = weaponName;
				currentWeaponIndex = weaponIndex;
				marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>().weaponIndex = currentWeaponIndex;
				UpdateRosterWeapon();
				UpdateMarineWeaponLoadout(words);
				UpdatePortraitStats();
				return;
			}
			else if(weaponName.Equals(currentlyEquippedWeapon))
			{
				loadAfterCurrentlyEquippedWeapon = true;

				// When the match is the last entry, i is reset so the loop continues at 0: with
				// entries A, B, C and C equipped, the next pass loads A. A one-entry list reloads
				// that same weapon.
				if( i >= (weaponList.Count-1) )
				{
					i = -1;
				}
			}
		}
	}

	/// <summary>
	/// Armor slots 0 to 4 map to the active ArmorLoadout components 1 to 5; underscores in the
	/// stored name are shown as spaces.
	/// </summary>
	string GetCurrentArmorCallsignBySlot(int armorSlot, int marineIndex)
	{
		ArmorLoadout[] al = marineRoster[marineIndex].gameObject.GetComponentsInChildren<ArmorLoadout>(false);
		return al[armorSlot+1].callsign.Replace('_', ' ');
	}

	/// <summary>
	/// Moves one armor slot to the next entry in the inventory list for the marine's class, but
	/// only once that class's unlock mission has succeeded; otherwise the scan finds the equipped
	/// item and changes nothing. The swap first subtracts the old armor's stat mods, then adds the
	/// new one's, so the marine's totals follow the equipped pieces.
	/// </summary>
	void CycleArmorSlot(int armorSlot)
	{
		List<string> armorList = inventoryManager.GetArmorListByClassAndSlot(marineRoster[marineRosterIndex].marineClass, armorSlot);
		string[] words;
		string armorName;
		ArmorLoadout[] al = marineRoster[marineRosterIndex].gameObject.GetComponentsInChildren<ArmorLoadout>(false);
		string currentlyEquippedArmor = al[armorSlot+1].callsign;
		currentlyEquippedArmor = currentlyEquippedArmor.Replace('_', ' ');
		bool loadAfterCurrentlyEquippedArmor = false;
		bool canLoadUpgradeArmor = false;
		int currentArmorIndex = armorSlot;
		int upgradeArmorSlotIndex = 1;
		for(int i = 0; i < armorList.Count; i++)
		{
			words = armorList[i].Split(' ');
			armorName = words[2].Replace('_', ' ');
			if(loadAfterCurrentlyEquippedArmor)
			{
				if(canLoadUpgradeArmor)
				{
					// The old armor's mods are recomputed from its name and removed before the new
					// name is set. For example, armor rating 10 with +2 from the old piece and +3
					// from the new one ends at 11.
					al[armorSlot+upgradeArmorSlotIndex].callsign = currentlyEquippedArmor;
					ArmorLoadout.ArmorSlotMods currentModArmor = al[armorSlot+upgradeArmorSlotIndex].UpdateModStatsByCallsign();
					
					UnitClass currentMarine = marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>();
					currentMarine.maximumHealth -= currentModArmor.modHealth;
					currentMarine.armorRating -= currentModArmor.modArmor;
					currentMarine.maximumAction -= currentModArmor.modAction;
					currentMarine.maximumAttacks -= currentModArmor.modAttacks;
					
					al[armorSlot+upgradeArmorSlotIndex].callsign = armorName;					
					// currentArmorIndex points at the same component when the marine has six
					// ArmorLoadouts, since length - 5 + slot then equals slot + 1.
					al[currentArmorIndex].callsign = armorName;
					currentModArmor = al[currentArmorIndex].UpdateModStatsByCallsign();					
					// Models and labels are rebuilt before the new mods are added, and the stats
					// text is refreshed last.
					UpdateCurrentRosterArmor();

					currentMarine.maximumHealth += currentModArmor.modHealth;
					currentMarine.armorRating += currentModArmor.modArmor;
					currentMarine.maximumAction += currentModArmor.modAction;
					currentMarine.maximumAttacks += currentModArmor.modAttacks;
					
					UpdatePortraitStats();

					return;
				}
			}
			else if(armorName.Equals(currentlyEquippedArmor))
			{
				loadAfterCurrentlyEquippedArmor = true;

				GAME_MAIN gm = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
				// Counted from the end of the array, so it selects among the last five components.
				currentArmorIndex = al.Length-5+armorSlot;

				// Each class checks its own entry of GAME_MAIN.missionStatusFlags: Leader 1, Scout
				// 2, Grenadier 3, Support 4, Engineer 6. Any other status or class keeps the
				// current armor.
				switch( (Unit.MarineClass)marineRoster[marineRosterIndex].marineClass )
				{
					case Unit.MarineClass.Leader:
					Debug.Log("Leader armor upgrade path check!");
					if(gm.missionStatusFlags[1]==ShipCommunications.MissionStatus.Succeeded)
					{
						canLoadUpgradeArmor = true;
					}
					break;

					case Unit.MarineClass.Scout:
					if(gm.missionStatusFlags[2]==ShipCommunications.MissionStatus.Succeeded)
					{
						canLoadUpgradeArmor = true;
					}
					break;
					
					case Unit.MarineClass.Grenadier:
					if(gm.missionStatusFlags[3]==ShipCommunications.MissionStatus.Succeeded)
					{
						canLoadUpgradeArmor = true;
					}
					break;
						
					case Unit.MarineClass.Support:
					if(gm.missionStatusFlags[4]==ShipCommunications.MissionStatus.Succeeded)
					{
						canLoadUpgradeArmor = true;
					}
					break;
						
					case Unit.MarineClass.Engineer:
					if(gm.missionStatusFlags[6]==ShipCommunications.MissionStatus.Succeeded)
					{
						canLoadUpgradeArmor = true;
					}
					break;
				}
				// Same wrap as CycleWeapon: a match on the last entry restarts the scan at 0.
				if(i>=(armorList.Count-1))
				{
					i = -1;
				}
			}
		}
	}

	/// <summary>
	/// Slot numbers used by the cycle buttons: 0 head, 1 torso, 2 arms, 3 legs, 4 pack.
	/// </summary>
	public void CycleHelmet()
	{
		CycleArmorSlot(0);
	}

	public void CycleTorso()
	{
		CycleArmorSlot(1);
	}

	public void CycleArms()
	{
		CycleArmorSlot(2);
	}

	public void CycleLegs()
	{
		CycleArmorSlot(3);
	}

	public void CyclePack()
	{
		CycleArmorSlot(4);
	}

	/// <summary>
	/// Unlike ShowRecruitMarineButton, the unrestricted branch turns on only the button, not its
	/// cost label, and never hides it.
	/// </summary>
	public void UpdateRecruitMarineButton()
	{
		if(restrictMarineRecruitment)
		{
			if(marineRoster.Length<6 && !missionBrief.activeSelf)
			{
				ShowRecruitMarineButton();
			}
			else
			{
				HideRecruitMarineButton();
			}
		}
		else
		{
			if(!missionBrief.activeSelf)
			{
				recruitMarineButton.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Shows the button and cost label only outside the briefing view; with the restriction on,
	/// also only while the roster has fewer than six marines.
	/// </summary>
	void ShowRecruitMarineButton()
	{
		if(restrictMarineRecruitment)
		{
			if(marineRoster.Length<6 && !missionBrief.activeSelf)
			{
				recruitMarineButton.SetActive(true);
				recruitMarineCostLabel.SetActive(true);
			}
		}
		else
		{
			if(!missionBrief.activeSelf)
			{
				recruitMarineButton.SetActive(true);
				recruitMarineCostLabel.SetActive(true);
			}
		}
	}

	void HideRecruitMarineButton()
	{
		recruitMarineButton.SetActive(false);
		recruitMarineCostLabel.SetActive(false);
	}

	/// <summary>
	/// Asks the ResourceLoader for the portrait after the current one, stores it on the marine and
	/// displays it; CyclePrevMarinePortrait does the same in the other direction.
	/// </summary>
	void CycleNextMarinePortrait()
	{
		UnitClass currentUnitClass = marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>();
        ResourceLoader resourceLoader = GameObject.Find("_ResourceLoader").GetComponent<ResourceLoader>();
		currentUnitClass.portrait = resourceLoader.GetNextPortrait(currentUnitClass.portrait);
		resourceLoader.AssignPortraitByName(currentUnitClass.portrait);
		UpdateMarinePortrait();
	}

	void CyclePrevMarinePortrait()
	{
		UnitClass currentUnitClass = marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>();
        ResourceLoader resourceLoader = GameObject.Find("_ResourceLoader").GetComponent<ResourceLoader>();
		currentUnitClass.portrait = resourceLoader.GetPrevPortrait(currentUnitClass.portrait);
		resourceLoader.AssignPortraitByName(currentUnitClass.portrait);
		UpdateMarinePortrait();
	}

	public void MouseEnterPortrait()
	{
		overMarinePortrait = true;
		portraitText.SetActive(true);
	}
	
	public void MouseExitPortrait()
	{
		overMarinePortrait = false;
		portraitText.SetActive(false);
	}

	public void EditMarineName()
	{
		ShowMarineNamePanel();
	}

	/// <summary>
	/// Copies the three input fields onto the current marine, refreshes the name label and closes
	/// the panel; empty fields are stored as empty names.
	/// </summary>
	public void SaveMarineName()
	{
		marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>().givenName = givenNameInputField.GetComponent<InputField>().text;
		marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>().callsign = callsignInputField.GetComponent<InputField>().text;
		marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>().surName = surNameInputField.GetComponent<InputField>().text;
		UpdateRosterName();
		ClearLeaveRosterName();
		marineNamePanel.SetActive(false);
	}
	
	public void CloseMarineName()
	{
		ClearLeaveRosterName();
		HideMarineNamePanel();
	}

	/// <summary>
	/// Prefills both the placeholder texts and the input fields with the marine's current names.
	/// </summary>
	void ShowMarineNamePanel()
	{
		givenNamePlaceholder.GetComponent<Text>().text = marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>().givenName;
		callsignPlaceholder.GetComponent<Text>().text = marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>().callsign;
		surNamePlaceholder.GetComponent<Text>().text = marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>().surName;
		givenNameInputField.GetComponent<InputField>().text = marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>().givenName;
		callsignInputField.GetComponent<InputField>().text = marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>().callsign;
		surNameInputField.GetComponent<InputField>().text = marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>().surName;
		marineNamePanel.SetActive(true);
	}

	void HideMarineNamePanel()
	{
		marineNamePanel.SetActive(false);
	}

	void ShowCommanderIcon()
	{
		commanderIcon.SetActive(true);
	}
	
	void HideCommanderIcon()
	{
		commanderIcon.SetActive(false);
	}

	/// <summary>
	/// The viewer is rebuilt from current data each time it opens.
	/// </summary>
	public void ToggleRelationshipsViewer()
	{
		if(relationshipsViewer.activeInHierarchy)
		{
			HideRelationShipViewer();
		}
		else
		{
			InitializeRelationshipsViewer();
			relationshipsViewer.SetActive(true);
		}
	}

	void HideRelationShipViewer()
	{
		relationshipsViewer.SetActive(false);
	}

	/// <summary>
	/// Fills up to five slots with the other marines' portraits and their relationship text toward
	/// the current marine. Roster positions 0 to 5 are walked, skipping the current one, and each
	/// remaining position takes the next slot; positions past the roster end hide their slot. With
	/// four marines and index 2 selected, slot 1 shows marine 0, slot 2 marine 1 and slot 3 marine
	/// 3, while slots 4 and 5 are hidden.
	/// </summary>
	void InitializeRelationshipsViewer()
	{
		GameObject marinePortraitTarget = null;
		GameObject marineTextTarget = null;
		int currentMarine = 0;
		for(int i=0; i<6; i++)
		{
            if(i != marineRosterIndex)
            {
				currentMarine++;
                // Only one of these switches matches the counter, so each position maps to exactly
                // one slot.
                switch(currentMarine)
                {
                    case 1:
                    marinePortraitTarget = marine1Portrait;
                    marineTextTarget = marine1Text;
                    break;
                }
                switch(currentMarine)
                {
                    case 2:
                    marinePortraitTarget = marine2Portrait;
                    marineTextTarget = marine2Text;
                    break;
                }
                switch(currentMarine)
                {
                    case 3:
                    marinePortraitTarget = marine3Portrait;
                    marineTextTarget = marine3Text;
                    break;
                }
                switch(currentMarine)
                {
                    case 4:
                    marinePortraitTarget = marine4Portrait;
                    marineTextTarget = marine4Text;
                    break;
                }
                switch(currentMarine)
                {
                    case 5:
                    marinePortraitTarget = marine5Portrait;
                    marineTextTarget = marine5Text;
                    break;
                }
                if(i<marineRoster.Length)
                {
                    marinePortraitTarget.SetActive(true);
                    marineTextTarget.SetActive(true);
                    UpdateTargetMarinePortrait(marinePortraitTarget, i);
                    UpdateTargetMarineText(marineTextTarget, i);
                }
                else
                {
                    marinePortraitTarget.SetActive(false);
                    marineTextTarget.SetActive(false);
                }
            }
		}
	}

    void UpdateTargetMarinePortrait(GameObject portraitTarget, int marineIndex)
    {
        UnitClass currentMarine = marineRoster[marineIndex].gameObject.GetComponent<UnitClass>();
        ResourceLoader resourceLoader = GameObject.Find("_ResourceLoader").GetComponent<ResourceLoader>();
        resourceLoader.UpdateTargetUnitPortrait(portraitTarget, currentMarine);
    }

    /// <summary>
    /// Shows three relationship values between the listed marine and the selected one, looked up by
    /// serial number in GAME_MAIN: element 0 romance, 1 like, 2 dislike.
    /// </summary>
    void UpdateTargetMarineText(GameObject textTarget, int marineIndex)
    {
        GAME_MAIN gm = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
        UnitClass currentMarine = marineRoster[marineIndex].gameObject.GetComponent<UnitClass>();
        UnitClass targetMarine = marineRoster[marineRosterIndex].gameObject.GetComponent<UnitClass>();
        int[] marinesRelationShipValue = new int[3];
        marinesRelationShipValue = gm.GetRelationShipValue(currentMarine.serialNumber, targetMarine.serialNumber);

        textTarget.GetComponent<Text>().text = 
            currentMarine.GetFullRankAndName() + ", SMSN: " + currentMarine.serialNumber.ToString() + System.Environment.NewLine +
		    "Romance: " + marinesRelationShipValue[0] + System.Environment.NewLine +
		    "Like: " + marinesRelationShipValue[1] + System.Environment.NewLine +
		    "Dislike: " + marinesRelationShipValue[2];
    }
}
