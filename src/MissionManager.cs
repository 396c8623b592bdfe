/*
 * Builds the campaign mission profile and tracks which mission location is current, keeping it in
 * step with the save file. Start reads the stored mission index, then generates the single
 * campaign mission once the SaveManager is available, and its title names the location the save
 * records. The location is stored as an integer equal to the MissionLocation value, so Null is 0
 * and SpaceStation is 7, and the set and get methods convert between the two through the
 * SaveManager. Briefing text joins the profile's title, briefing and non-empty objectives.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionManager : FileManager {
    public GameObject saveManagerObject;
    SaveManager sm;

    string gameSavePath;

    /// <summary>
    /// Every method here that sets this also sets missionLocation to the matching enum value.
    /// </summary>
    public int missionIndex;
    public MissionLocation missionLocation;

    public enum MissionLocation
    {
        Null,
        MandrakeMoon,
        ScredMinor,
        MemikVox,
        KadoHel,
        DerelictAlienShip,
        DerelictRobotShip,
        SpaceStation,
    }

    public enum MissionObjectives
    {
        Null,
		Survive,
		AllMarinesSurvive,
		KillAllEnemies,
		CheckTerminal,
		SecureArea,
        SoloMission,
        StealthKill,
        NoDamageTaken,
        NoDamageDealt,
        SwiftCompletion,
        RookieSquad,
        VeteranSquad,
    }

	public struct MissionProfile
	{
		public int id;
		public string title;
		public string briefing;
        public LevelGenerator.LevelType levelType;
		public string location;
		public MissionObjectives primaryObjectiveID;
		public MissionObjectives secondaryObjectiveID;
		public MissionObjectives tertiaryObjectiveID;
		public string primaryObjective;
		public string secondaryObjective;
		public string tertiaryObjective;
	}

    /// <summary>
    /// Filled only by GenerateCampaignMissionProfiles, which adds the mission one profile.
    /// </summary>
    List<MissionProfile> campaignMissions;
    public List<MissionProfile> currentMissions;

    float generateCampaignMissionProfilesDelay = 0.1f;

    void Start()
    {
        gameSavePath = GetSavePath();
        campaignMissions = new List<MissionProfile>();
        sm = saveManagerObject.GetComponent<SaveManager>();
        // Runs after sm is set so the profile can read the save file's mission index.
        GenerateCampaignMissionProfiles();

        if (sm.SaveFileExists())
        {
            // The stored string is parsed and cast straight to MissionLocation; an index with no
            // enum member still casts, and later switches fall through to their defaults.
            missionIndex = SafeParseInt(GetValueFromKey(gameSavePath + saveFileName, "MissionIndex"));
            missionLocation = (MissionLocation)missionIndex;
        }
    }

    public void GenerateCampaignMissionProfiles()
    {
        // A Unity object tests false when missing or destroyed; until sm is usable this re-invokes
        // itself every 0.1 s with no cap on tries.
        if (sm)
        {
            MissionProfile mp = GenerateCampaignMissionOneProfile();
            campaignMissions.Add(mp);
        }
        else
        {
            Invoke("GenerateCampaignMissionProfiles", generateCampaignMissionProfilesDelay);
        }
    }


	public string GetCurrentMissionBriefingText()
	{
		// Always shows the first campaign profile, so GenerateCampaignMissionProfiles must already
		// have added it; with an empty list the index throws.
		return (GetMissionBriefingText(campaignMissions[0]));
	}

	string GetMissionBriefingText(MissionProfile mp)
	{
		// Example for mission one with the save at KadoHel: "[Location: Kado Hel]", a blank line,
		// the briefing, a blank line, "Objectives:" and then " - Secure the area.".
		string missionBriefingText = mp.title + "\n\n" + 
                                     mp.briefing + "\n\n" + 
                                     "Objectives:"+ System.Environment.NewLine + " - " + mp.primaryObjective;


        // Objectives marked Null are left out entirely rather than shown as empty bullets.
        if (mp.secondaryObjectiveID != MissionObjectives.Null)
        {
            missionBriefingText += System.Environment.NewLine + " - " + mp.secondaryObjective;
        }
        if (mp.tertiaryObjectiveID != MissionObjectives.Null)
        {
            missionBriefingText += System.Environment.NewLine + " - " + mp.tertiaryObjective;
        }

		return (missionBriefingText);
	}


    /// <summary>
    /// Only Survive and AllMarinesSurvive use the location argument; Null and any unlisted value
    /// give an empty string.
    /// </summary>
    string GetMissionObjectiveString(MissionObjectives missionObjective, string location)
    {
		switch (missionObjective)
		{
            case MissionObjectives.Null:
                return string.Empty;
			case MissionObjectives.Survive:
				return "Survive " + location + ".";
			case MissionObjectives.AllMarinesSurvive:
				return "All marines must survive " + location + ".";
			case MissionObjectives.KillAllEnemies:
				return "Destroy all hostiles.";
			case MissionObjectives.CheckTerminal:
				return "Download terminal manifest.";
			case MissionObjectives.SecureArea:
				return "Secure the area.";
            case MissionObjectives.SoloMission:
                return "Marine must solo this mission.";
            case MissionObjectives.StealthKill:
                return "Marines must be stealthy.";
            case MissionObjectives.NoDamageTaken:
                return "Marines must not take any damage.";
            case MissionObjectives.NoDamageDealt:
                return "Marines must not deal any damage.";
            case MissionObjectives.SwiftCompletion:
                return "Mission must be completed swiftly.";
            case MissionObjectives.RookieSquad:
                return "Squad must be composed of PFCs.";
            case MissionObjectives.VeteranSquad:
                return "Squad must be composed of Sergeants.";
			default:
				return string.Empty;
		}
    }

    MissionProfile GenerateCampaignMissionOneProfile()
    {
        MissionProfile mp;
        mp = new MissionProfile();

        string missionLocationName = GetMissionLocationNameString();

        mp.id = 1;
        // The title uses the location read from the save file, while mp.location stays I.S.S.
        // Delhi and is what the objective strings receive.
        mp.title = "[Location: " + missionLocationName + "]";
        mp.briefing = "Hostile activity detected. Capsule launch to the mission area and investigate.";
        mp.levelType = LevelGenerator.LevelType.humanShipInterior;
        mp.location = "I.S.S. Delhi";
        mp.primaryObjectiveID   = MissionObjectives.SecureArea;
        mp.secondaryObjectiveID = MissionObjectives.Null;
        mp.tertiaryObjectiveID  = MissionObjectives.Null;

        mp.primaryObjective = GetMissionObjectiveString(mp.primaryObjectiveID, mp.location);
        mp.secondaryObjective = GetMissionObjectiveString(mp.secondaryObjectiveID, mp.location);
        mp.tertiaryObjective = GetMissionObjectiveString(mp.tertiaryObjectiveID, mp.location);

        return (mp);
    }

    public void RejectCurrentMission()
    {
    }

    string GetMissionLocationNameString()
    {
        // Reading the name also resets missionIndex and missionLocation from the save file, so
        // calling it changes this object's state. Null maps to I.S.S. Delhi and an index with no
        // case gives an empty string.
        missionIndex = GetIntValueFromString(sm.GetSaveFileMissionIndex());
        missionLocation = (MissionLocation)missionIndex;

        string missionName = string.Empty;

        switch (missionLocation)
        {
            case MissionLocation.Null:
                missionName = "I.S.S. Delhi";
                break;
            case MissionLocation.MandrakeMoon:
                missionName = "Mandrake Moon";
                break;
            case MissionLocation.ScredMinor:
                missionName = "Scred Minor";
                break;
            case MissionLocation.MemikVox:
                missionName = "Memik Vox";
                break;
            case MissionLocation.KadoHel:
                missionName = "Kado Hel";
                break;
            case MissionLocation.DerelictAlienShip:
                missionName = "Derelict Alien Ship";
                break;
            case MissionLocation.DerelictRobotShip:
                missionName = "Derelict Robot Ship";
                break;
            case MissionLocation.SpaceStation:
                missionName = "Space Station";
                break;
        }

        return (missionName);
    }

    public int LoadCurrentGalaxyLocationMapType(MissionLocation ml)
    {
        // Null and any value without a case return -1; every other location maps to a fixed
        // integer.
        int desiredMap = -1;

        switch (ml)
        {
            case MissionLocation.Null:
                break;
            case MissionLocation.MandrakeMoon:
                desiredMap = 4;
                break;
            case MissionLocation.ScredMinor:
                desiredMap = 6;
                break;
            case MissionLocation.MemikVox:
                desiredMap = 1;
                break;
            case MissionLocation.KadoHel:
                desiredMap = 5;
                break;
            case MissionLocation.DerelictAlienShip:
                desiredMap = 2;
                break;
            case MissionLocation.DerelictRobotShip:
                desiredMap = 3;
                break;
            case MissionLocation.SpaceStation:
                desiredMap = 0;
                break;
            default:
                break;
        }

        return (desiredMap);
    }

    public void SetMissionIndexInSaveFile(MissionLocation newMission)
    {
        int missionIndexCallback = (int)newMission;
        missionIndex = missionIndexCallback;
        missionLocation = (MissionLocation)missionIndexCallback;
        // Both cached fields are updated before the save is written, so they match what the save
        // file now holds.
        sm.SetSaveFileMissionIndex(missionIndexCallback);
    }

    public MissionLocation GetMissionLocationInSaveFile()
    {
        return ((MissionLocation)GetIntValueFromString(sm.GetSaveFileMissionIndex()));
    }

    public void SetAbortMissionSaveFile()
    {
        // Aborting resets the stored mission to Null, index 0, so the next generated title names
        // I.S.S. Delhi.
        SetMissionIndexInSaveFile(MissionLocation.Null);
    }
}
