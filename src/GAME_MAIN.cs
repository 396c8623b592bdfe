/*
 * Holds the state of a whole run: credits, ship ammo, warp system, score, mission flags, player
 * ship position and marine relationships. It links UI callbacks to the SaveManager found on the
 * "_SaveManager" object. Start builds the hangar and mission flags, sets defaults from the
 * difficulty, and then overwrites them from the save when a SaveManager is present. Some steps
 * wait on other systems by rescheduling themselves with Invoke: mission status polls until the
 * save file is free, and a newly recruited marine is saved only after its armour components finish
 * initializing. Most other members are thin handlers that play one-shot sounds, toggle tooltips or
 * pass score events to the save.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GAME_MAIN : MonoBehaviour
{
    // GameMode Enum
    [Serializable]
    public enum GameMode
    {
        Null,     // 0
        Easy,     // 1
        Normal,   // 2
        Hard,     // 3
        Brutal    // 4
    };

    // Warp system Enum
    [Serializable]
    public enum WarpSystem
    {
        Null,       // 0
        Garkodd,    // 1
        Tioren      // 2
    };

    // Ship type Enum
    [Serializable]
    public enum ShipType
    {
        Null,           // 0
        HumanGunboat,   // 1
        AlienShrimp,    // 2
        RobotGrinder    // 3
    };

    /// <summary>
    /// The integer value of each member is its index into scoreValues, so members and table entries
    /// must stay in the same order. ModScore repeats these numbers in its own switch instead of
    /// reading the table, so editing the table alone does not change ModScore.
    /// </summary>
    [Serializable]
    public enum PlayerScoreRatings
    {
        Null,               // 0
        EnemyUnitKilled,    // 1
        PlayerUnitKilled,   // 2
        ItemsPickedUp,      // 3
        MerchantsFound,     // 4
        HealthGained,       // 5
        HealthLost,         // 6
        ArmorGained,        // 7
        ArmorLost,          // 8
        ActionGained,       // 9
        ActionLost,         // 10
        AttackGained,       // 11
        AttackLost,         // 12
        SpaceStrikes,       // 13
        SkillsUsed,         // 14
        TurnsTaken,         // 15
        DoorsOpened,        // 16
        FriendlyFire,       // 17
        LevelCleared,       // 18
        ShipCleared,        // 19
        PlanetCleared,      // 20
        StationCleared      // 21
    };

    /// <summary>
    /// Both recruit methods check this cap and show it in their error text; the player-action
    /// tooltip writes 6 as a separate literal.
    /// </summary>
    public static int maxMarinesPerRoster = 6;

    // Score Value Affectors
    public static int[] scoreValues =
    {
        0,      // Null
        100,    // EnemyUnitKilled
        -1000,  // PlayerUnitKilled
        100,    // ItemsPickedUp
        40,     // MerchantsFound
        1,      // HealthGained
        -2,     // HealthLost
        1,      // ArmorGained
        -2,     // ArmorLost
        1,      // ActionGained
        -1,     // ActionLost
        1,      // AttackGained
        -2,     // AttackLost
        -150,   // SpaceStrikes
        -20,    // SkillsUsed
        -50,    // TurnsTaken
        10,     // DoorsOpened
        -100,   // FriendlyFire
        1000,   // LevelCleared
        1500,   // ShipCleared
        2000,   // PlanetCleared
        5000    // StationCleared
    };

    public TooltipManager tooltipManager;

    /// <summary>
    /// Stays null when no object named "_SaveManager" exists; ReadInSaveFileValues skips loading in
    /// that case.
    /// </summary>
    private SaveManager sm;

    public int playerRunScore;

    /// <summary>
    /// Copied into the player ship's ShipInstance.credits only when defaults or save values are
    /// applied.
    /// </summary>
    public int credits;
    public int shipAmmo;
    public WarpSystem currentWarpSystem;
    public GameMode gameMode = GameMode.Easy;

    // Ship variables
    public struct ShipInstance
    {
        public ShipType shipType;
        public int xPos;
        public int yPos;
        public int zPos;
        public int crew;
        public int credits;
    }

    /// <summary>
    /// Index 0 is the player ship, added in Start before SetDefaultValues indexes it. ShipInstance
    /// is a struct, so an element read from here is a copy, and edits must be written back with
    /// AssignShipAtIndex.
    /// </summary>
    public List<ShipInstance> shipInstanceList = new List<ShipInstance>();

    public AudioClip buttonSFX;
    private AudioClip buttonMouseEnterSFX;
    public AudioClip moneySFX;
    public AudioClip missionLaunchSFX;
    public AudioClip increaseStatButtonSFX;
    public AudioClip selectMarineAudioClip;

    // Mission Status
    public ShipCommunications.MissionStatus[] missionStatusFlags;
    public bool missionStatusInitialized = false;

    // Levely levely
    public int numberOfMissions = Enum.GetValues(typeof(MissionManager.MissionLocation)).Length;
    public int levelNumber = 0;

    // Marine relationship stuff
    public MarineRelationshipHandler marineRelationshipHandler;

    // Time
    public int turnCounter = 1;

    // Ship Hangar
    public ShipHangar shipHangar = new ShipHangar();

    // Save Marine Status
    public int[] SMSNS;         // Serial number test array

    // Monies
    public int recruitMarineCost = 5000;

    // Score
    public GameObject recruitMarineErrorText;
    /// <summary>
    /// Set by AddRandomMarineToRoster and read by IdleSaveGameForArmourManager, which runs later
    /// through Invoke and so cannot receive it as an argument.
    /// </summary>
    private Unit newMarineUnit;

    // Screenshot directory
    private string screenshotsPath;

    private bool playMouseEnterSFX = false;

    public GameObject turnCounterLabel;
    public GameObject enemyActionQueueLabel;

    public GameObject enemyActionTooltip;
    public GameObject playerActionTooltip;

    // Use this for initialization
    void Start()
    {
        // Initialize ship hangar
        shipHangar.InitializeHangar();

        // Looked up by name; if the object is absent, sm stays null.
        GameObject gameObjSaveManager = GameObject.Find("_SaveManager");
        if (gameObjSaveManager)
        {
            sm = gameObjSaveManager.GetComponent<SaveManager>();
        }

        screenshotsPath = sm.GetScreenshotsPath();

        // The flags are sized and reset to Unlaunched first; InitializeMissionStatus then waits
        // for the save file before loading mission status data.
        InitializeMissionStatusFlags();
        InitializeMissionStatus();

        
        // Add main player ship to instance list (to be accessed statically)
        shipInstanceList.Add(new ShipInstance());

        // Set up game data to load from the save file and reset if none exist
        SetDefaultValues();
        // Defaults are applied first and then overwritten when a SaveManager exists; without one,
        // the randomized defaults remain. Both steps write shipInstanceList[0], which is why the
        // empty player ship is added above.
        ReadInSaveFileValues();

        // Initialize Audio Clips
        buttonSFX = Resources.Load("Audio/SFX/UIGenericButton") as AudioClip;
        // These loads replace any clips assigned in the Inspector to the public fields.
        // Resources.Load returns null for a missing path, and the as-cast gives null for an asset
        // that is not an AudioClip.
        buttonMouseEnterSFX = Resources.Load("Audio/SFX/UIGenericButtonEnter") as AudioClip;
        moneySFX = Resources.Load("Audio/SFX/money 2") as AudioClip;
        missionLaunchSFX = Resources.Load("Audio/SFX/Cogs 2") as AudioClip;
        increaseStatButtonSFX = Resources.Load("Audio/SFX/IncreaseStatButton") as AudioClip;
        selectMarineAudioClip = Resources.Load("Audio/SFX/UIGenericButtonEnter") as AudioClip;
    }

    // Update is called once per frame
    void Update()
    {
        // Screenshot invoke
        if (Input.GetKeyUp(KeyCode.F12))
        {
            TakeScreenshot();
        }
    }

    /// <summary>
    /// Writes a PNG named after the current local time into screenshotsPath and creates the folder
    /// first if needed. InvariantCulture formats the time as MM/dd/yyyy HH:mm:ss, and replacing '/'
    /// and ':' with '-' gives MM-dd-yyyy HH-mm-ss, which is valid in a file name. Two captures in
    /// the same second get the same name.
    /// </summary>
    private void TakeScreenshot()
    {
        if (!Directory.Exists(screenshotsPath))
        {
            Directory.CreateDirectory(screenshotsPath);
        }

        string screenShotDate = (DateTime.Now.ToString(CultureInfo.InvariantCulture)).Replace("/", "-");
        screenShotDate = screenShotDate.Replace(":", "-");

        ScreenCapture.CaptureScreenshot(screenshotsPath + "Screenshot-" + screenShotDate + ".png");
    }

    // Sets default values if there is no save file
    public void SetDefaultValues()
    {
        playerRunScore = 0;
        // The integer Range excludes its upper bound, so base credits run from 1100 to 4998, below
        // the default recruit cost of 5000 before the difficulty bonus.
        credits = UnityEngine.Random.Range(1100, recruitMarineCost - 1);
        shipAmmo = 3;

        int bonusCredits = 0;
        int shipAmmoModifier = 0;

        // Easy and Normal add 3000 to 4999 credits, and Normal also drops ammo to 2. Hard adds
        // nothing and leaves 1 ammo. Brutal subtracts a random 0 to credits-1, so at least 1
        // credit remains, and ammo becomes 0. A Null mode matches no case and keeps the base
        // values. Example: Easy with base 2000 and bonus 4000 gives 6000, enough for one recruit.
        switch (gameMode)
        {
            case GameMode.Easy:
                bonusCredits = UnityEngine.Random.Range(3000, 5000);
                shipAmmoModifier = 0;
                break;
            case GameMode.Normal:
                bonusCredits = UnityEngine.Random.Range(3000, 5000);
                shipAmmoModifier = -1;
                break;
            case GameMode.Hard:
                bonusCredits = 0;
                shipAmmoModifier = -2;
                break;
            case GameMode.Brutal:
                bonusCredits = -1 * UnityEngine.Random.Range(0, credits);
                shipAmmoModifier = -3;
                break;
        }

        credits += bonusCredits;
        shipAmmo += shipAmmoModifier;

        currentWarpSystem = WarpSystem.Garkodd;

        // This is a copy of the struct; the edits below reach the list only through
        // AssignShipAtIndex.
        ShipInstance playerShip = shipInstanceList[0];

        playerShip.xPos = 0;
        playerShip.yPos = 0;
        playerShip.zPos = 25;
        playerShip.crew = 6;
        playerShip.credits = credits;

        
        // Update shipInstanceList for player ship
        AssignShipAtIndex(playerShip, 0);

        levelNumber = 0;
    }

    /// <summary>
    /// Overwrites score, credits, ammo, warp system, ship position and level number from the
    /// SaveManager. It does nothing when sm is null, leaving the values from SetDefaultValues. Crew
    /// is not read here and keeps its default of 6.
    /// </summary>
    public void ReadInSaveFileValues()
    {
        // Load values from Save Manager (if not loaded then set defaults)
        if (sm)
        {
            playerRunScore = sm.GetPlayerRunScore();
            credits = sm.GetCredits();
            shipAmmo = sm.GetShipAmmo();
            // The stored integer is cast straight to WarpSystem; a value outside the enum is kept
            // as an unnamed value and is not rejected.
            currentWarpSystem = (WarpSystem)sm.GetCurrentWarpSystem();

            ShipInstance playerShip = shipInstanceList[0];
            playerShip.credits = credits;

            Vector3 playerShipPosition = sm.GetPlayerShipPosition();

            // ShipInstance stores ints, so coordinates are rounded. Mathf.RoundToInt sends halves
            // to the even neighbour: 12.6 becomes 13, and 2.5 becomes 2.
            playerShip.xPos = Mathf.RoundToInt(playerShipPosition.x);
            playerShip.yPos = Mathf.RoundToInt(playerShipPosition.y);
            playerShip.zPos = Mathf.RoundToInt(playerShipPosition.z);

            // Update shipInstanceList for player ship
            AssignShipAtIndex(playerShip, 0);

            levelNumber = sm.GetLevelNumber();

            sm.LoadMarineRelationshipData();
        }
    }

    private void AssignCurrentWarpSystem()
    {
        sm.SetCurrentWarpIndex((int) currentWarpSystem);
    }

    /// <summary>
    /// Updates the field and pushes its integer value to the SaveManager in one step; setting
    /// currentWarpSystem directly leaves the save unchanged.
    /// </summary>
    public void AssignNewWarpSystem(WarpSystem targetWarpSystem)
    {
        currentWarpSystem = targetWarpSystem;
        AssignCurrentWarpSystem();
    }

    /// <summary>
    /// Needed because indexing a List of structs returns a copy; assigning the whole struct back is
    /// the only way an edit lands in the list. Throws if index is outside the list.
    /// </summary>
    private void AssignShipAtIndex(ShipInstance shipInstance, int index)
    {
        shipInstanceList[index] = shipInstance;
    }

    /// <summary>
    /// Rounds the object's world position to ints and stores it in the player ship entry before
    /// calling the SaveManager's parameterless SetPlayerShipPosition, which is the step that
    /// persists it.
    /// </summary>
    public void SavePlayerShipPosition(GameObject shipPositionObject)
    {
        ShipInstance playerShip = shipInstanceList[0];

        playerShip.xPos = Mathf.RoundToInt(shipPositionObject.transform.position.x);
        playerShip.yPos = Mathf.RoundToInt(shipPositionObject.transform.position.y);
        playerShip.zPos = Mathf.RoundToInt(shipPositionObject.transform.position.z);

        // Update shipInstanceList for player ship
        AssignShipAtIndex(playerShip, 0);

        sm.SetPlayerShipPosition();
    }
    
    public Vector3 GetPlayerShipPosition()
    {
        return new Vector3(shipInstanceList[0].xPos, shipInstanceList[0].yPos, shipInstanceList[0].zPos);
    }

    /// <summary>
    /// Opposite of SavePlayerShipPosition: it moves the scene object named "Delhi" to the stored
    /// whole-number coordinates, and in the universeView scene recentres the main camera over it.
    /// It does nothing if no such object is found.
    /// </summary>
    public void SetPlayerShipPosition()
    {
        GameObject playerShip = GameObject.Find("Delhi");
        if (playerShip)
        {
            playerShip.transform.position = new Vector3(shipInstanceList[0].xPos, shipInstanceList[0].yPos, shipInstanceList[0].zPos);

            // Centre view-camera on ship (only for universe view)
            if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("universeView"))
            {
                GameObject.Find("Main Camera").GetComponent<MoveCamera>().SetCameraOverShipPosition();
            }
        }
    }

    /// <summary>
    /// Reads the volume from the spawned music manager, found by its clone name, on every call.
    /// Falls back to full volume 1.0 when that object does not exist.
    /// </summary>
    public float GetSFXVolume()
    {
        float sfxVolume = 1.0f;
        GameObject musicManagerObject = GameObject.Find("_MusicManager(Clone)");

        if (musicManagerObject != null)
        {
            sfxVolume = musicManagerObject.GetComponent<MusicManager>().sfxVolume;
        }

        return sfxVolume;
    }

    /// <summary>
    /// All Play methods share the single AudioSource on this object; PlayOneShot lets several clips
    /// overlap on it.
    /// </summary>
    public void PlaySelectMarineSFX()
    {
        GetComponent<AudioSource>().PlayOneShot(selectMarineAudioClip, GetSFXVolume());
    }

    public void PlayButtonSFX()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSFX, GetSFXVolume());
    }

    public void PlayButtonMouseEnterSFX()
    {
        if (playMouseEnterSFX)
        {
            GetComponent<AudioSource>().PlayOneShot(buttonMouseEnterSFX, GetSFXVolume());
        }
    }

    /// <summary>
    /// The tooltip handlers below pass calls on to tooltipManager so UI events can target this
    /// object. The skill variants map buttons 1 to 3 onto ability indices 0 to 2.
    /// </summary>
    public void ShowAttackTooltip()
    {
        tooltipManager.ShowAttackTooltip();
    }

    public void ShowGuardTooltip()
    {
        tooltipManager.ShowGuardTooltip();
    }

    public void ShowMeleeTooltip()
    {
        tooltipManager.ShowMeleeTooltip();
    }

    public void ShowSkillTooltip1()
    {
        tooltipManager.ShowAbilityTooltip(0);
    }

    public void ShowSkillTooltip2()
    {
        tooltipManager.ShowAbilityTooltip(1);
    }

    public void ShowSkillTooltip3()
    {
        tooltipManager.ShowAbilityTooltip(2);
    }

    public void ClearSkillTooltip()
    {
        tooltipManager.HideAbilityTooltip();
    }

    public void RefreshActionBarTooltips()
    {
        tooltipManager.RefreshActionBarTooltips();
    }

    private void RefreshCurrentAbilityTooltip()
    {
        tooltipManager.RefreshCurrentAbilityTooltip();
    }

    public void PlayMoneySFX()
    {
        GetComponent<AudioSource>().PlayOneShot(moneySFX, GetSFXVolume());
    }

    public void PlayMissionLaunchSFX()
    {
        GetComponent<AudioSource>().PlayOneShot(missionLaunchSFX, GetSFXVolume());
    }

    public void PlayIncreaseStatButtonSFX()
    {
        GetComponent<AudioSource>().PlayOneShot(increaseStatButtonSFX, GetSFXVolume());
    }

    /// <summary>
    /// Sizes the array to the number of MissionLocation values, so a location's integer value is
    /// its index, and marks every mission Unlaunched.
    /// </summary>
    private void InitializeMissionStatusFlags()
    {
        missionStatusFlags = new ShipCommunications.MissionStatus[numberOfMissions];

        for (int i = 0; i < numberOfMissions; i++)
        {
            missionStatusFlags[i] = ShipCommunications.MissionStatus.Unlaunched;
        }
    }

    /// <summary>
    /// Retries every 0.02 s through Invoke until a save file exists and is not in use, then loads
    /// mission status data. Invoke finds the method by its name string, so renaming the method
    /// would silently stop the retries.
    /// </summary>
    private void InitializeMissionStatus()
    {
        if (sm.SaveFileExists() && !sm.SaveFileInUse())
        {
            sm.LoadMissionStatusData();
        }
        else
        {
            // NOTE: I really don't like this recursive loop, but I can't find a way around it due to the ~0.1 second
            // delay in loading the save file.
            Invoke("InitializeMissionStatus", 0.02f);
        }

        missionStatusInitialized = true;
    }

    /// <summary>
    /// Marks the mission at the save file's current location as Succeeded, using the location's
    /// integer value as the index; a value outside 0 to numberOfMissions-1 throws.
    /// </summary>
    public void FlagCurrentMissionSuccess()
    {
        MissionManager.MissionLocation currentMissionLocation = sm.GetSaveFileMissionLocation();
        int missionIndex = (int) currentMissionLocation;

        missionStatusFlags[missionIndex] = ShipCommunications.MissionStatus.Succeeded;
    }

    /// <summary>
    /// Checks credits before roster size, so a player short on both sees only the credit message.
    /// On success it spends recruitMarineCost, adds and saves a random marine, refreshes the
    /// recruit button and plays the money sound. Roster size is the child count of "_PlayerUnits",
    /// so this variant needs the marine objects to be present in the scene.
    /// </summary>
    public void RecruitMarine()
    {
        Text recruitErrorText = recruitMarineErrorText.GetComponent<Text>();
        int rosterCount = GameObject.Find("_PlayerUnits").transform.childCount;

        if(credits >= recruitMarineCost)
        {
            if(rosterCount < maxMarinesPerRoster)
            {
                credits -= recruitMarineCost;

                AddRandomMarineToRoster();

                ShipDeckSelection sds = GameObject.Find("_Ship_Menu_Buttons").GetComponent<ShipDeckSelection>();
                sds.UpdateRecruitMarineButton();

                PlayMoneySFX();
            }
            else
            {
                recruitMarineErrorText.SetActive(true);
                recruitErrorText.text = "Max of " + maxMarinesPerRoster.ToString() + " marines reached!";
                // Each failure schedules a hide after 3 s. Repeated clicks stack these Invokes, so
                // an earlier one can hide the text less than 3 s after the latest click.
                Invoke("FadeRecruitMarineErrorText", 3.0f);
            }
        }
        else
        {
            recruitMarineErrorText.SetActive(true);
            recruitErrorText.text = "Need " + recruitMarineCost.ToString() + " credits to recruit!";
            Invoke("FadeRecruitMarineErrorText", 3.0f);
        }
    }

    /// <summary>
    /// The galaxy map has no marine objects, so the roster size comes from the save.
    /// </summary>
    public void RecruitMarineFromUniverseScene()
    {
        Text recruitErrorText = recruitMarineErrorText.GetComponent<Text>();
        int rosterCount = sm.GetIntegerValueByName("MarineData");

        // Same flow, messages and order of checks as RecruitMarine; only the source of the roster
        // count differs.
        if (credits >= recruitMarineCost)
        {
            if (rosterCount < maxMarinesPerRoster)
            {
                credits -= recruitMarineCost;

                AddRandomMarineToRoster();

                ShipDeckSelection sds = GameObject.Find("_Ship_Menu_Buttons").GetComponent<ShipDeckSelection>();
                sds.UpdateRecruitMarineButton();

                PlayMoneySFX();
            }
            else
            {
                recruitMarineErrorText.SetActive(true);
                recruitErrorText.text = "Max of " + maxMarinesPerRoster.ToString() + " marines reached!";
                Invoke("FadeRecruitMarineErrorText", 3.0f);
            }
        }
        else
        {
            recruitMarineErrorText.SetActive(true);
            recruitErrorText.text = "Need " + recruitMarineCost.ToString() + " credits to recruit!";
            Invoke("FadeRecruitMarineErrorText", 3.0f);
        }
    }

    private void FadeRecruitMarineErrorText()
    {
        recruitMarineErrorText.SetActive(false);
    }

    /// <summary>
    /// Collects current serial numbers so the generator can avoid duplicates. It then seeds a
    /// relationship from the new marine to each existing one, with romance 0 and like and dislike
    /// each from Random.Range(-2, 2), which for ints gives -2 to 1. Finally it adds the marine to
    /// the save and defers saving until armour setup finishes. It neither spends credits nor checks
    /// the roster cap; the recruit methods do that.
    /// </summary>
    public void AddRandomMarineToRoster()
    {
        // Create serial number avoid array
        int[] serialNumbersToAvoid = new int[sm.marineRoster.Count];
        for(int i = 0; i < serialNumbersToAvoid.Length; i++)
        {
            serialNumbersToAvoid[i] = sm.marineRoster[i].serialNumber;
        }

        SaveManager.MarineUnit randomMarine = sm.GenerateRandomMarine(serialNumbersToAvoid);

        // Add random relationship values with all other marines to player marine
        for (int i = 0; i < sm.marineRoster.Count; i++)
        {
            marineRelationshipHandler.AddRelationship(randomMarine.serialNumber, sm.marineRoster[i].serialNumber, 0, UnityEngine.Random.Range(-2, 2), UnityEngine.Random.Range(-2, 2));
        }

        // newMarineUnit must be set before the polling below reads it.
        newMarineUnit = sm.AddMarineToSaveFile(randomMarine);

        IdleSaveGameForArmourManager();
    }

    /// <summary>
    /// Re-checks every 0.1 s until every ArmourManager under the new unit reports
    /// initializationFinished, then saves. With no ArmourManager components nothing counts as
    /// unfinished, so it saves at once. If one never finishes, the save never runs.
    /// </summary>
    private void IdleSaveGameForArmourManager()
    {
        ArmourManager[] armourManagerComponents = newMarineUnit.GetComponentsInChildren<ArmourManager>();

        bool initializationFinished = true;

        for(int i = 0; i < armourManagerComponents.Length; i++)
        {
            if(!armourManagerComponents[i].initializationFinished)
            {
                initializationFinished = false;
            }
        }
        
        if(!initializationFinished)
        {
            Invoke("IdleSaveGameForArmourManager", 0.1f);
        }
        else
        {
            DelayedSaveFromShipInterior();
        }
    }

    private void DelayedSaveFromShipInterior()
    {
        sm.SaveFromShipInterior();
    }

    // Serial Number Encoding Functions //
    public void InitializeMarineRelationships(Unit[] newMarineRoster)
    {
        // A new handler replaces the old one before initializing, so any relationships held before
        // are discarded.
        InstantiateMarineRelationships();
        marineRelationshipHandler.InitializeMarineRelationships(newMarineRoster);
    }

    public void InstantiateMarineRelationships()
    {
        marineRelationshipHandler = new MarineRelationshipHandler();
    }

    /// <summary>
    /// Flattens each relationship into five consecutive ints: from, to, romance, like, dislike.
    /// Record i starts at i*5, so with 3 records the array holds 15 values and the third record
    /// fills indices 10 to 14.
    /// </summary>
    public void AssignTestMarineRelationshipValues()
    {
        SMSNS = new int[(marineRelationshipHandler.relationshipRatings.Count) * 5];

        for (int i = 0; i < marineRelationshipHandler.relationshipRatings.Count; i++)
        {
            SMSNS[i * 5] = marineRelationshipHandler.relationshipRatings[i].marineSerialNumberFrom;
            SMSNS[i * 5 + 1] = marineRelationshipHandler.relationshipRatings[i].marineSerialNumberTo;
            SMSNS[i * 5 + 2] = marineRelationshipHandler.relationshipRatings[i].romanceRating;
            SMSNS[i * 5 + 3] = marineRelationshipHandler.relationshipRatings[i].likeRating;
            SMSNS[i * 5 + 4] = marineRelationshipHandler.relationshipRatings[i].dislikeRating;
        }
    }

    // Serial numbers of the two marines; returns romance, like and dislike ratings
    public int[] GetRelationShipValue(int smsn1, int smsn2)
    {
        // The match ignores direction, so (a,b) and (b,a) find the same record. The first match
        // wins, and the loop ends by setting i to Count. With no match the result stays {0,0,0}.
        int[] relationshipValues = new int[3];

        relationshipValues[0] = 0;
        relationshipValues[1] = 0;
        relationshipValues[2] = 0;

        for(int i = 0; i < marineRelationshipHandler.relationshipRatings.Count; i++)
        {
            if((marineRelationshipHandler.relationshipRatings[i].marineSerialNumberFrom == smsn1 && marineRelationshipHandler.relationshipRatings[i].marineSerialNumberTo == smsn2) ||
                (marineRelationshipHandler.relationshipRatings[i].marineSerialNumberFrom == smsn2 && marineRelationshipHandler.relationshipRatings[i].marineSerialNumberTo == smsn1))
            {
                relationshipValues[0] = marineRelationshipHandler.relationshipRatings[i].romanceRating;
                relationshipValues[1] = marineRelationshipHandler.relationshipRatings[i].likeRating;
                relationshipValues[2] = marineRelationshipHandler.relationshipRatings[i].dislikeRating;
                i = marineRelationshipHandler.relationshipRatings.Count;
            }
        }

        return relationshipValues;
    }

    /// <summary>
    /// Picks a base for the event from the switch. A nonzero value multiplies it, while 0 (the
    /// default) counts the event once at base. Example: HealthLost with value 5 gives -2 * 5 = -10,
    /// and TurnsTaken with no value gives -50. Null matches no case and adds 0.
    /// </summary>
    public void ModScore(PlayerScoreRatings psr, int value = 0)
    {
        int scoreMod = 0;

        switch (psr)
        {
            case PlayerScoreRatings.EnemyUnitKilled:
                scoreMod = 100;
                break;
            case PlayerScoreRatings.PlayerUnitKilled:
                scoreMod = -1000;
                break;
            case PlayerScoreRatings.ItemsPickedUp:
                scoreMod = 100;
                break;
            case PlayerScoreRatings.MerchantsFound:
                scoreMod = 40;
                break;
            case PlayerScoreRatings.HealthGained:
                scoreMod = 1;
                break;
            case PlayerScoreRatings.HealthLost:
                scoreMod = -2;
                break;
            case PlayerScoreRatings.ArmorGained:
                scoreMod = 1;
                break;
            case PlayerScoreRatings.ArmorLost:
                scoreMod = -2;
                break;
            case PlayerScoreRatings.ActionGained:
                scoreMod = 1;
                break;
            case PlayerScoreRatings.ActionLost:
                scoreMod = -1;
                break;
            case PlayerScoreRatings.AttackGained:
                scoreMod = 1;
                break;
            case PlayerScoreRatings.AttackLost:
                scoreMod = -2;
                break;
            case PlayerScoreRatings.SpaceStrikes:
                scoreMod = -150;
                break;
            case PlayerScoreRatings.SkillsUsed:
                scoreMod = -20;
                break;
            case PlayerScoreRatings.TurnsTaken:
                scoreMod = -50;
                break;
            case PlayerScoreRatings.DoorsOpened:
                scoreMod = 10;
                break;
            case PlayerScoreRatings.FriendlyFire:
                scoreMod = -100;
                break;
            case PlayerScoreRatings.LevelCleared:
                scoreMod = 1000;
                break;
            case PlayerScoreRatings.ShipCleared:
                scoreMod = 1500;
                break;
            case PlayerScoreRatings.PlanetCleared:
                scoreMod = 2000;
                break;
            case PlayerScoreRatings.StationCleared:
                scoreMod = 5000;
                break;
        }

        if(value != 0)
        {
            scoreMod *= value;
        }

        // Creates the stats store for the level before the first write when its file is missing.
        if (!sm.LevelScoresFileExists())
        {
            sm.ClearLevelScoreStats();
        }

        // The level stats receive the raw value, not the weighted score.
        WriteLevelScoreStats(psr, value);
        ModPlayerRunScore(scoreMod);
    }

    public void ModPlayerRunScore(int scoreMod)
    {
        playerRunScore += scoreMod;
    }

    private void WriteLevelScoreStats(PlayerScoreRatings psr, int value)
    {
        sm.WriteLevelScoreStats(psr, value);
    }

    // Enemy action tooltips
    public void PointerEnterEnemyAction1()
    {
        // Both enemy action slots toggle this same tooltip object, so they show identical content.
        enemyActionTooltip.SetActive(true);
    }

    public void PointerExitEnemyAction1()
    {
        enemyActionTooltip.SetActive(false);
    }

    public void PointerEnterEnemyAction2()
    {
        enemyActionTooltip.SetActive(true);
    }

    public void PointerExitEnemyAction2()
    {
        enemyActionTooltip.SetActive(false);
    }

    // Player action tooltips
    public void PointerEnterPlayerAction1()
    {
        // Places the shared tooltip beside the first action button at a fixed local y and restyles
        // it. The second handler reuses the same object with its own position, colours and text.
        int tooltipYPos = 91;

        playerActionTooltip.transform.localPosition = new Vector3(playerActionTooltip.transform.localPosition.x, tooltipYPos, 0.0f);

        // A new ColorBlock starts with every field zeroed. Only normalColor and colorMultiplier
        // are set, so the highlighted, pressed and disabled colours are transparent black and
        // fadeDuration is 0.
        ColorBlock cBlock = new ColorBlock();
        Color newColor = new Color(0.0000f, 0.3647f, 0.5804f, 0.7843f);
        cBlock.normalColor = newColor;
        cBlock.colorMultiplier = 1;
        playerActionTooltip.GetComponent<Button>().colors = cBlock;

        GameObject tooltipTextObject = playerActionTooltip.transform.GetChild(0).gameObject;
        tooltipTextObject.GetComponent<Text>().text = "(Costs 8,000 R-credits)" + System.Environment.NewLine + "---" + Environment.NewLine + "Missile Salvo" + System.Environment.NewLine + "---" + Environment.NewLine + "Lowers defenses of all enemy planets by 1";
        tooltipTextObject.GetComponent<Text>().color = new Color(0.0f, 0.7098f, 1.0f, 1.0f);

        playerActionTooltip.SetActive(true);
    }

    public void PointerExitPlayerAction1()
    {
        playerActionTooltip.SetActive(false);
    }

    public void PointerEnterPlayerAction2()
    {
        int tooltipYPos = 46;

        playerActionTooltip.transform.localPosition = new Vector3(playerActionTooltip.transform.localPosition.x, tooltipYPos, 0.0f);

        ColorBlock cBlock = new ColorBlock();
        Color newColor = new Color(0.0000f, 0.3843f, 0.1137f, 0.7843f);
        cBlock.normalColor = newColor;
        cBlock.colorMultiplier = 1;
        playerActionTooltip.GetComponent<Button>().colors = cBlock;

        GameObject tooltipTextObject = playerActionTooltip.transform.GetChild(0).gameObject;
        // The cost and the cap in this text are literals; changing recruitMarineCost or
        // maxMarinesPerRoster does not update it.
        tooltipTextObject.GetComponent<Text>().text = "(Costs 5,000 R-credits)" + System.Environment.NewLine + "---" + Environment.NewLine + "Recruit Marine" + System.Environment.NewLine + "---" + Environment.NewLine + "Recruits one marine up to a max of 6";
        tooltipTextObject.GetComponent<Text>().color = new Color(0.0f, 0.7412f, 0.0980f, 1.0f);
        
        playerActionTooltip.SetActive(true);
    }

    public void PointerExitPlayerAction2()
    {
        playerActionTooltip.SetActive(false);
    }
}
