using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.IO;
using System.Threading;
using System.Text;
using System.Collections.Generic;

public class SaveManager : FileManager 
{
    string gameSavePath = string.Empty;
    public bool currentlySavingFile = false;
	string saveFilePath;
    public int rosterCount = 0;
    private LevelGenerator lg;
    private int[,] mazeRoom;
    private int mazeDimension;
    public int seed;
    public int levelType;
    public GameObject ammoFillObject;

    GameObject gameMainObject;
    GAME_MAIN game_main;
    public string[] surnamesList;

    float invokeDelay = 1f;

    public GameObject humanShipLightingPrefab;
    public GameObject alienShipLightingPrefab;
    public GameObject robotShipLightingPrefab;
    public GameObject alienTempleLightingPrefab;
    public GameObject firePlanetLightingPrefab;
    public GameObject icePlanetLightingPrefab;

    string[] marineArmorList;

    DeveloperConsole dc;
    float saveFileInUseRetryDelay = 0.01f;

    public List<SaveManager.MarineUnit> marineRoster;

    private bool isThreadedFileSaving;
    private Thread saveFileThread;

    public GameObject savingMessage;

	void Start()
	{
        gameSavePath = GetSavePath();
        
        saveFilePath = gameSavePath + saveFileName;
        GameObject dcGameObj = GameObject.Find("_DeveloperConsole");
        if (dcGameObj != null)
        {
            dc = dcGameObj.GetComponent<DeveloperConsole>();
            dc.ShowStringInConsole("savePath = " + gameSavePath);
            dc.ShowStringInConsole("configPath = " + GetConfigPath());
        }

        seed = GetFileSeed();
        levelType = GetFileLevelType();
        GameObject masterObject = GameObject.Find("MasterObject");//get LevelGenerator component from MasterMaze object

        InitializeGameMain();

        if (masterObject)
        {
            lg = masterObject.GetComponent<LevelGenerator>();
        }

        bool saveFileExists = CheckSaveFile();

        if (saveFileExists)
        {
            // Only a ship-interior save opened in shipInteriorView reloads the roster and refills
            // ammo. A tactical save opened there only falls through to reading the surname list.
            if (SavedInTacticalScene() == false && SceneManager.GetActiveScene().name == "shipInteriorView")
            {
                LoadMarineData(gameSavePath + saveFileName, false);
                RefillSquadAmmoInShipInteriorSaveFile();
                game_main.gameMode = (GAME_MAIN.GameMode)GetCurrentGameMode();
            }
            else if (SceneManager.GetActiveScene().name == "universeView")
            {
                game_main.gameMode = (GAME_MAIN.GameMode)GetCurrentGameMode();
            }
        }
        else
        {
            GameObject persistNewCampaignFlag = GameObject.Find("_PersistNewCampaignFlag");
            if(persistNewCampaignFlag)
            {
                // The flag object must be renamed as well as disabled, so a Find in the same frame
                // cannot trigger a second new campaign.
                persistNewCampaignFlag.name = "_PersistNewCampaignFlag_Triggered";//need to rename the object as Unity takes a frame to actually destroy object
                persistNewCampaignFlag.SetActive(false);
                Destroy(persistNewCampaignFlag,0);
                GenerateNewCampaign();
            }
        }

        // read in surname list
        TextAsset asset = Resources.Load("Names/Surnames") as TextAsset;
        if(asset)
        {
            string txt = asset.text;
            // Splitting on '\n' alone keeps any '\r' from Windows line endings at the end of each
            // name.
            surnamesList = txt.Split('\n');
        }
        else
        {
            surnamesList = null;
        }
    }

    public string GetRandomSurName()
    {
        // This requires the surname list to have loaded. When the resource was missing,
        // surnamesList is null and this throws.
        string rand = surnamesList[UnityEngine.Random.Range(0,surnamesList.Length)];
        return rand;
    }

    public void InitializeGameMain()
    {
        gameMainObject = GameObject.Find("GAME_MAIN");
        if (gameMainObject)
        {
            game_main = gameMainObject.GetComponent<GAME_MAIN>();
        }
        else
        {
            game_main = null;
        }
    }

    public int GetFileSeed()
    {
        if(CheckSaveFile() == true)
        {
            string value = GetValueFromKey(gameSavePath + saveFileName, "LevelDataSeed");

            // A stored seed of 0 cannot be told apart from a missing or unparsable value, so both
            // return -1. The same applies to level type 0 in GetFileLevelType.
            int seedNumber = SafeParseInt(value);

            if(seedNumber == 0)
            {
                return -1;
            }

            return seedNumber;
        }
        return -1;
    }

    public int GetFileLevelType()
    {
        if(CheckSaveFile() == true)
        {
            string value = GetValueFromKey(gameSavePath + saveFileName, "LevelDataType");
            // Besides returning the value, this overwrites the levelType field, including with 0
            // when the file has none.
            levelType = SafeParseInt(value);

            if(levelType == 0)
            {
                return -1;
            }

            return levelType;
        }
        return -1;
    }

    public int GetPlayerRunScore()
    {
        return GetIntegerValueByName("PlayerRunScore");
    }

    public int GetCredits()
    {
        return GetIntegerValueByName("Credits");
    }

    public int GetShipAmmo()
    {
        return GetIntegerValueByName("ShipAmmo");
    }

    public int GetLevelNumber()
    {
        return GetIntegerValueByName("LevelNumber");
    }

    /// <summary>
    /// Returns 0 when the save is missing or its version does not match.
    /// </summary>
    public int GetIntegerValueByName(string name)
    {
        if(CheckSaveFile() == true)
        {
            string value = GetValueFromKey(gameSavePath + saveFileName, name);
            int valueNumber = SafeParseInt(value);
            return valueNumber;
        }
        return 0;
    }

	/// <summary>
	/// Sets the maze room.
	/// </summary>
	/// <param name="levelMazeRoom">Level maze room.</param>
	/// <param name="levelMazeDimension">Level maze dimension.</param>
    public void SetMazeRoom(int[,] levelMazeRoom, int levelMazeDimension, int levelSeed)
	{
		mazeRoom = levelMazeRoom;
		mazeDimension = levelMazeDimension;
        seed = levelSeed;
	}

    public bool SaveFileExists()
    {
        // Unlike CheckSaveFile, this ignores the save version. It also reports false when it had
        // to create the directory.
        if (gameSavePath.Length == 0)
        {
            gameSavePath = GetSavePath();
        }

        if (!Directory.Exists(gameSavePath))
        {
            Directory.CreateDirectory(gameSavePath);
            return false;
        }

        if (File.Exists(saveFilePath))
        {
            return true;
        }

        return false;
    }

	/// <summary>
	/// Checks the save file.
	/// </summary>
	/// <returns><c>true</c>, if save file was checked, <c>false</c> otherwise.</returns>
	public bool CheckSaveFile()
	{
        // Checking for a save has a side effect: the save directory is created if it is missing.
        if (!Directory.Exists(gameSavePath))
        {
            Directory.CreateDirectory(gameSavePath);
        }

        if (!File.Exists(gameSavePath+saveFileName))
		{
			return false;
		}

        //if it file exists, check if it's a game version compatible savefile

        string findKey = "SaveVersion";
        string value = GetValueFromKey(gameSavePath + saveFileName, findKey);
        
        
        if (String.Equals(gameVersion,value))
        {
            return true;
        }

		return false;
	}

    public bool SavedInTacticalScene()
    {
        int value = SafeParseInt(GetValueFromKey(gameSavePath + saveFileName, "InTacticalField"));

        if(value!= 0)
        {
            return true;
        }
        return false;
    }

	/// <summary>
	/// Saves from ship interior.
	/// </summary>
    public void SaveFromShipInterior()
	{
        SaveFile(saveFilePath, false);
	}

    public void SaveGameFromTacticalField()
    {
        SaveFile(saveFilePath, true);
    }

    private void ShowMarineRosterClasses(GameControllerUnits gc)
    {
        Unit u = null;
        for (int i = 0; i < gc.units[0].Count; i++)
        {
            u = gc.units[0][i].GetComponent<Unit>();
            print("ShowMarineRosterClasses::u.marineClass = " + u.marineClass);
        }
    }

    /// <summary>
    /// The write runs on the calling thread. isThreadedFileSaving is set while AppendAllText runs
    /// and cleared when it returns, and CheckSaveAndBackupFiles polls that flag.
    /// </summary>
    private void ThreadedSaveFile(string filePath, StringBuilder sb)
    {
        isThreadedFileSaving = true;

        SaveOnlyGame(filePath, sb);
    }

    private void SaveOnlyGame(string filePath, StringBuilder sb)
    {
        AppendAllText(filePath, sb.ToString());
        isThreadedFileSaving = false;
    }

    private void CheckSaveFileThread()
    {
        if (saveFileThread != null && saveFileThread.IsAlive)
        {
            Invoke("CheckSaveFileThread",0.01f);
            return;
        }
    }

    public bool SaveFileInUse()
    {
        bool saveInUse = false;
        if(currentlySavingFile)
        {
            saveInUse = true;
        }
        return saveInUse;
    }
    
    private string lastSaveFilePath;
    private bool lastSaveFromTacticalField;
    private void QueuedSaveFile()
    {
        SaveFile(lastSaveFilePath, lastSaveFromTacticalField);
    }

    private void ShowSavingMessage()
    {
        if(savingMessage != null)
        {
            savingMessage.SetActive(true);
        }
    }

    private void HideSavingMessage()
    {
        if(savingMessage != null)
        {
            savingMessage.SetActive(false);
        }
    }

    private bool timeSaveProcess = false;
    private void SaveFile(string filePath, bool saveFromTacticalField)
    {
        ShowSavingMessage();
        float startTimeRT = Time.realtimeSinceStartup;

        if (timeSaveProcess)
        {
            Debug.Log("START SAVE time = " + startTimeRT);
            Debug.Log("saveFromTacticalField = " + saveFromTacticalField);
        }

        // When a save is already marked in progress, the request is stored in fields and
        // QueuedSaveFile calls SaveFile again after the retry delay.
        if (this.SaveFileInUse() == true)
        {
            this.lastSaveFilePath = filePath;
            this.lastSaveFromTacticalField = saveFromTacticalField;
            Invoke("QueuedSaveFile", saveFileInUseRetryDelay);
            return;
        }

        currentlySavingFile = true;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        marineRoster = marineRoster ?? new List<SaveManager.MarineUnit>();

        GameObject gameMainObj = GameObject.Find("GAME_MAIN");
        GameControllerUnits gms = new GameControllerUnits();

        rosterCount = 0;
        // A missing GAME_MAIN outside the ship interior aborts the save before any file is
        // touched. Further down, GAME_MAIN is looked up again and used without a check, so a save
        // in the ship interior still requires it.
        if (gameMainObj == null || SceneManager.GetActiveScene().name == "shipInteriorView")//save from ship interior, use the MarineUnit structs to save/load
        {
            if (SceneManager.GetActiveScene().name == "shipInteriorView")
            {
                GameObject playerUnitsObject = GameObject.Find("_PlayerUnits");
                if (playerUnitsObject != null)
                {
                    Transform[] allChildren = playerUnitsObject.GetComponentsInChildren<Transform>();

                    //using struct to be efficient about getting just what we need
                    gms.units = new List<Unit>[2];
                    gms.units[0] = new List<Unit>();
                    gms.units[1] = new List<Unit>();
                    foreach (Transform child in allChildren)
                    {
                        // Only objects tagged "Player" with names of at least six characters count
                        // as marines. This skips other children of _PlayerUnits, including the
                        // parent transform that GetComponentsInChildren also returns.
                        if (child.gameObject.name.Length >= 6 && child.gameObject.tag == "Player")
                        {
                            gms.units[0].Add(child.GetComponent<Unit>());
                        }
                    }

                    rosterCount = gms.units[0].Count;
                }
            }
            else
            {
                currentlySavingFile = false;
                return;
            }
        }
        else//want to save from tactical scene
        {
            gms.units = new List<Unit>[2];
            gms.units = gameMainObj.GetComponent<GameController>().units;

            if (gms.units[0] != null)
            {
                // An empty squad in the tactical scene aborts the save and leaves the existing
                // file untouched.
                if (gms.units[0].Count <= 0)
                {
                    currentlySavingFile = false;
                    return;
                }

                // rosterCount ends up as the number of living marines; the write loop below runs
                // over every list entry and writes the living ones.
                int rosterCountT = 0;
                rosterCount = gms.units[0].Count;
                for (int j = 0; j < rosterCount; j++)
                {
                    if (!gms.units[0][j].GetComponent<Unit>().playerUnitIsDead)
                    {
                        rosterCountT++;
                    }
                }

                rosterCount = rosterCountT;
            }
        }

        // WriteAllText replaces the file with just the title line. Everything else, starting with
        // the SaveVersion line, is appended afterwards from sb, so the title line is the only one
        // not in sb.
        WriteAllText(filePath, "Steam Marines 2 v0.7.9a" + Environment.NewLine);
        // CheckSaveFile compares this line's value with gameVersion. If the two differ, the save
        // is treated as absent.
        sb.Append("SaveVersion v0.7.9a" + Environment.NewLine);
        sb.Append("START Save" + Environment.NewLine);

        //save game mode
        game_main = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
        sb.Append("GameMode " + (int)game_main.gameMode + Environment.NewLine);

        ShipHangar.ShipData sh;

        for (int k = 0; k < 3; k++)
        {
            sh = game_main.shipHangar.shipsControlled[k];
            sb.Append("ShipName" + k + " " + sh.name + Environment.NewLine);
            sb.Append("ShipType" + k + " " + (int)sh.type + Environment.NewLine);
            sb.Append("ShipDuty" + k + " " + (int)sh.duty + Environment.NewLine);
        }

        GameObject missionManagerObj = GameObject.Find("_MissionManager");
        MissionManager mm = missionManagerObj.GetComponent<MissionManager>();
        sb.Append("CurrentWarpSystem " + (int)game_main.currentWarpSystem + Environment.NewLine);
        sb.Append("MissionIndex " + mm.missionIndex + Environment.NewLine);
        // This flag tells Start and LoadGameData whether to rebuild the tactical level or only the
        // ship roster. FlagSaveFileAsInTactical, FlagSaveFileAsInShipInterior and
        // StripSaveFileOfTacticalData also rewrite it in place.
        int svi = saveFromTacticalField ? 1 : 0;
        sb.Append("InTacticalField " + svi + Environment.NewLine);

        sb.Append("LevelNumber " + game_main.levelNumber + Environment.NewLine);
        for (int i = 0; i < game_main.numberOfMissions; i++)
        {
            sb.Append("MissionStatus" + i + " " + (int)game_main.missionStatusFlags[i] + Environment.NewLine);
        }

        // Outside the tactical field, squad ammo is always saved at the full 200 that
        // RefillSquadAmmoInShipInteriorSaveFile also writes.
        int ammoVal = 200;
        if (saveFromTacticalField && ammoFillObject != null)
        {
            AmmoBarTween abt = ammoFillObject.GetComponent<AmmoBarTween>();
            ammoVal = abt.totalAmmoCount;
        }

        sb.Append("SquadAmmo " + ammoVal + Environment.NewLine);

        if (saveFromTacticalField)
        {
            GameObject pickupSpawner = GameObject.Find("_PickupSpawner");
            PickupBehavior[] pickups = pickupSpawner.GetComponentsInChildren<PickupBehavior>();
            sb.Append("ItemPickups " + pickups.Length + Environment.NewLine);
            for (int i = 0; i < pickups.Length; i++)
            {
                sb.Append("ItemName " + pickups[i].gameObject.name + Environment.NewLine);
                sb.Append("ItemX " + pickups[i].gameObject.transform.position.x + Environment.NewLine);
                sb.Append("ItemZ " + pickups[i].gameObject.transform.position.z + Environment.NewLine);
            }
        }

        sb.Append("MarineData " + rosterCount + Environment.NewLine);
        UnitClass uc;
        Unit unit;
        ArmourManager testArmour;

        for (int i = 0; i < gms.units[0].Count; i++)
        {
            unit = gms.units[0][i].GetComponent<Unit>();
            if (!unit.playerUnitIsDead)
            {
                uc = gms.units[0][i].GetComponent<UnitClass>();
                testArmour = gms.units[0][i].GetComponent<ArmourManager>();

                // The "marine N" header is written but not parsed on load. LoadMarineData only
                // needs it to occupy one line.
                sb.Append("marine " + i + Environment.NewLine);
                sb.Append("class " + unit.marineClass + Environment.NewLine);
                sb.Append("portrait " + uc.portrait + Environment.NewLine);
                sb.Append("givenName " + uc.givenName + Environment.NewLine);
                sb.Append("surName " + uc.surName + Environment.NewLine);
                sb.Append("callsign " + uc.callsign + Environment.NewLine);
                sb.Append("militaryRank " + uc.militaryRank + Environment.NewLine);
                sb.Append("serialNumber " + uc.serialNumber + Environment.NewLine);
                sb.Append("level " + uc.level + Environment.NewLine);
                sb.Append("experience " + uc.experience + Environment.NewLine);
                sb.Append("currentHealth " + unit.health + Environment.NewLine);
                sb.Append("maximumHealth " + uc.maximumHealth + Environment.NewLine);
                sb.Append("currentAction " + unit.currMoves + Environment.NewLine);
                sb.Append("maximumAction " + uc.maximumAction + Environment.NewLine);
                sb.Append("currentAttacks " + unit.currAttacks + Environment.NewLine);
                sb.Append("maximumAttacks " + uc.maximumAttacks + Environment.NewLine);
                sb.Append("armorRating " + uc.armorRating + Environment.NewLine);
                sb.Append("weaponIndex " + gms.units[0][i].GetComponent<WeaponLoadout>().index + Environment.NewLine);
                sb.Append("weaponDamageMod " + uc.weaponDamageMod + Environment.NewLine);
                sb.Append("weaponCritDamageMod " + uc.weaponCritDamageMod + Environment.NewLine);
                sb.Append("weaponCritRangeMod " + uc.weaponCritRangeMod + Environment.NewLine);
                sb.Append("weaponAccuracyMod " + uc.weaponAccuracyMod + Environment.NewLine);
                sb.Append("weaponAmmoToFireMod " + uc.weaponAmmoToFireMod + Environment.NewLine);
                sb.Append("aggression " + uc.aggression + Environment.NewLine);
                sb.Append("initiative " + uc.initiative + Environment.NewLine);
                sb.Append("empathy " + uc.empathy + Environment.NewLine);
                sb.Append("confidence " + uc.confidence + Environment.NewLine);
                sb.Append("will " + uc.will + Environment.NewLine);
                sb.Append("mapIndex " + unit.mapIndex + Environment.NewLine);
                List<ClassTalent> talentList = gms.units[0][i].GetComponent<TalentManager>().talentList;
                sb.Append("talent11 " + talentList[0].talentTaken + Environment.NewLine);
                sb.Append("talent12 " + talentList[1].talentTaken + Environment.NewLine);
                sb.Append("talent21 " + talentList[2].talentTaken + Environment.NewLine);
                sb.Append("talent22 " + talentList[3].talentTaken + Environment.NewLine);
                sb.Append("talent31 " + talentList[4].talentTaken + Environment.NewLine);
                sb.Append("talent32 " + talentList[5].talentTaken + Environment.NewLine);
                sb.Append("talent41 " + talentList[6].talentTaken + Environment.NewLine);
                sb.Append("talent42 " + talentList[7].talentTaken + Environment.NewLine);

                sb.Append("promoted " + uc.promoted + Environment.NewLine);
                sb.Append("speedy " + uc.speedy + Environment.NewLine);
                sb.Append("assaulted " + uc.assaulted + Environment.NewLine);
                sb.Append("missed " + uc.missed + Environment.NewLine);
                sb.Append("lizEngland " + uc.lizEngland + Environment.NewLine);
                sb.Append("meatshield " + uc.meatshield + Environment.NewLine);
                sb.Append("spotted " + uc.spotted + Environment.NewLine);
                sb.Append("veteran " + uc.veteran + Environment.NewLine);
                sb.Append("boarded " + uc.boarded + Environment.NewLine);
                sb.Append("ammoHog " + uc.ammoHog + Environment.NewLine);
                sb.Append("locked " + uc.locked + Environment.NewLine);
                sb.Append("hacked " + uc.hacked + Environment.NewLine);
                sb.Append("lootMonger " + uc.lootMonger + Environment.NewLine);
                sb.Append("hulked " + uc.hulked + Environment.NewLine);
                sb.Append("promotedRank " + uc.promotedRank + Environment.NewLine);
                sb.Append("speedyRank " + uc.speedyRank + Environment.NewLine);
                sb.Append("assaultedRank " + uc.assaultedRank + Environment.NewLine);
                sb.Append("lizEnglandRank " + uc.lizEnglandRank + Environment.NewLine);
                sb.Append("meatshieldRank " + uc.meatshieldRank + Environment.NewLine);
                sb.Append("veteranRank " + uc.veteranRank + Environment.NewLine);
                sb.Append("ammoHogRank " + uc.ammoHogRank + Environment.NewLine);

                sb.Append("humanDamageDealt " + uc.humanDamageDealt + Environment.NewLine);
                sb.Append("alienDamageDealt " + uc.alienDamageDealt + Environment.NewLine);
                sb.Append("robotDamageDealt " + uc.robotDamageDealt + Environment.NewLine);
                sb.Append("humanDamageTaken " + uc.humanDamageTaken + Environment.NewLine);
                sb.Append("alienDamageTaken " + uc.alienDamageTaken + Environment.NewLine);
                sb.Append("robotDamageTaken " + uc.robotDamageTaken + Environment.NewLine);

                sb.Append("isCommander " + (uc.isCommander ? "1" : "0") + Environment.NewLine);

                sb.Append("armor " + unit.armor + Environment.NewLine);

                sb.Append("unitAbility1 " + (int)uc.unitAbilities[0] + Environment.NewLine);
                sb.Append("unitAbility2 " + (int)uc.unitAbilities[1] + Environment.NewLine);
                sb.Append("unitAbility3 " + (int)uc.unitAbilities[2] + Environment.NewLine);

                // Each action is written as 1 or 0. Their number sets how far LoadMarineData must
                // skip to reach the armour block.
                int bool01;
                for (int j = 0; j < uc.unitActionSize; j++)
                {
                    bool01 = uc.unitActions[j] ? 1 : 0;
                    sb.Append("marineAction" + j + " " + bool01 + Environment.NewLine);
                }
                // A marine without an ArmourManager writes no armour lines, which would shift
                // every fixed offset in LoadMarineData for the marines that follow.
                if (testArmour != null)
                {
                    //add ArmorString
                    string armorType;

                    string armorString;

                    string armorCallsign;

                    armorType = "head";
                    armorString = GetArmorStringFromArmorName(testArmour.currentHEAD.name);
                    armorCallsign = testArmour.currentHEAD.GetComponent<ArmorLoadout>().callsign;
                    Color headArmorColor = testArmour.tintColourHead;
                    sb.Append(GetArmorStringToFile(filePath, armorType, armorString, armorCallsign, headArmorColor));

                    armorType = "chest";
                    armorString = GetArmorStringFromArmorName(testArmour.currentTORSO.name);
                    armorCallsign = testArmour.currentTORSO.GetComponent<ArmorLoadout>().callsign;
                    Color chestArmorColor = testArmour.tintColourHead; //head colour is used for the chest as well
                    sb.Append(GetArmorStringToFile(filePath, armorType, armorString, armorCallsign, chestArmorColor));

                    armorType = "arms";
                    armorString = GetArmorStringFromArmorName(testArmour.currentARMS.name);
                    armorCallsign = testArmour.currentARMS.GetComponent<ArmorLoadout>().callsign;
                    Color armsArmorColor = testArmour.tintColourArms;
                    sb.Append(GetArmorStringToFile(filePath, armorType, armorString, armorCallsign, armsArmorColor));

                    armorType = "legs";
                    armorString = GetArmorStringFromArmorName(testArmour.currentLEGS.name);
                    armorCallsign = testArmour.currentLEGS.GetComponent<ArmorLoadout>().callsign;
                    Color legsArmorColor = testArmour.tintColourLegs;
                    sb.Append(GetArmorStringToFile(filePath, armorType, armorString, armorCallsign, legsArmorColor));

                    armorType = "pack";
                    armorString = GetArmorStringFromArmorName(testArmour.currentPACK.name);
                    armorCallsign = testArmour.currentPACK.GetComponent<ArmorLoadout>().callsign;
                    Color packArmorColor = testArmour.tintColourPack;
                    sb.Append(GetArmorStringToFile(filePath, armorType, armorString, armorCallsign, packArmorColor));
                }
            }
        }
        GameObject unitSpawnerObject = GameObject.Find("GAME_MAIN");
        UnitSpawner us = unitSpawnerObject.GetComponent<UnitSpawner>();

        sb.Append("EnemyUnits " + us.units[1].Count + Environment.NewLine);

        Unit tempEnemy;

        for (int i = 0; i < us.units[1].Count; i++)
        {
            tempEnemy = us.units[1][i].GetComponent<Unit>();
            sb.Append("enemyUnit " + i + Environment.NewLine);
            sb.Append("enemyType " + (int)tempEnemy.gameObject.GetComponent<EnemyController>().enemyType + Environment.NewLine);
            sb.Append("enemyMapIndex " + tempEnemy.mapIndex + Environment.NewLine);
            sb.Append("enemyHealth " + tempEnemy.health + Environment.NewLine);
            sb.Append("enemyAction " + tempEnemy.currMoves + Environment.NewLine);
            sb.Append("enemyArmor " + tempEnemy.gameObject.GetComponent<UnitClass>().armorRating + Environment.NewLine);
        }

        // A seed of -1 means none is known yet. A fresh one is drawn from 0–63999, and GetFileSeed
        // reads a stored 0 back as -1.
        if (seed == -1)
        {
            seed = UnityEngine.Random.Range(0, 64000);
        }
        sb.Append("LevelDataSeed " + seed + Environment.NewLine);

        // A level type still unknown (-1, as GetFileLevelType reads a stored 0) is written as 0;
        // the file was emptied above, so it cannot be read back here.
        if (levelType == -1)
        {
            levelType = 0;
        }
        sb.Append("LevelDataType " + levelType + Environment.NewLine);

        // Maze cells are written only outside the ship interior, which is why LoadLevelData checks
        // the line count before reading them.
        if (SceneManager.GetActiveScene().name != "shipInteriorView")
        {
            for (int i = 0; i < mazeDimension; i++)
            {
                for (int j = 0; j < mazeDimension; j++)
                {
                    sb.Append("LevelData_" + i + "_" + j + " " + mazeRoom[i, j] + Environment.NewLine);
                }
            }
        }

        GameObject invManagerObj = GameObject.Find("_InventoryManager");
        InventoryManager invMan = null;
        if (invManagerObj != null)
        {
            invMan = invManagerObj.GetComponent<InventoryManager>();

            if (invMan)
            {

            }
        }

        sb.Append("PlaythroughData" + Environment.NewLine);
        sb.Append("PlayerRunScore " + game_main.playerRunScore + Environment.NewLine);

        sb.Append("ResourceData" + Environment.NewLine);
        sb.Append("Credits " + game_main.credits + Environment.NewLine);
        sb.Append("ShipAmmo " + game_main.shipAmmo + Environment.NewLine);

        sb.Append("UniverseData" + Environment.NewLine);
        // Slot 0 of shipInstanceList is the one saved as the player ship.
        sb.Append("PlayerShipXPosition " + game_main.shipInstanceList[0].xPos + Environment.NewLine);
        sb.Append("PlayerShipYPosition " + game_main.shipInstanceList[0].yPos + Environment.NewLine);
        sb.Append("PlayerShipZPosition " + game_main.shipInstanceList[0].zPos + Environment.NewLine);
        sb.Append("PlayerShipCrew " + game_main.shipInstanceList[0].crew + Environment.NewLine);
        sb.Append("PlayerShipCredits " + game_main.shipInstanceList[0].credits + Environment.NewLine);

        //MarineRelationshipHandler
        GAME_MAIN gm = gameMainObj.GetComponent<GAME_MAIN>();

        if (gm.marineRelationshipHandler != null)
        {
            List<MarineRelationshipHandler.RelationshipRatings> mrr = gm.marineRelationshipHandler.relationshipRatings;
            sb.Append("MarineRelationships " + mrr.Count + Environment.NewLine);
            for (int i = 0; i < mrr.Count; i++)
            {
                sb.Append("relationSMSNFrom " + mrr[i].marineSerialNumberFrom + Environment.NewLine);
                sb.Append("relationSMSNTo " + mrr[i].marineSerialNumberTo + Environment.NewLine);
                sb.Append("romanceRating " + mrr[i].romanceRating + Environment.NewLine);
                sb.Append("likeRating " + mrr[i].likeRating + Environment.NewLine);
                sb.Append("dislikeRating " + mrr[i].dislikeRating + Environment.NewLine);
            }
        }
        sb.Append("END Save");

        // The main file is written before the backup. The backup gets its own title line and the
        // same sb text, so the two files end up identical.
        ThreadedSaveFile(filePath, sb);

        Invoke("HideSavingMessage", 3f);

        if (timeSaveProcess)
        {
            float stopTimeRT = Time.realtimeSinceStartup;
            float totalTimeRT = stopTimeRT - startTimeRT;
            Debug.Log("STOP SAVE time = " + stopTimeRT);
            Debug.Log("Total save time = " + totalTimeRT);
        }

        // Only this scene name schedules the mission-end unlock, 5 s after the save.
        if (SceneManager.GetActiveScene().name == "squareTileShipInterior")
        {
            Invoke("UnlockMissionEndState", 5f);
        }

        //call a function to back-up the save after
        bool validSaveFile = IsSaveFileValid(sb);

        if (validSaveFile)
        {
            string backupFilePath = filePath + saveFileNameBackupExtensionAddon;

            WriteAllText(backupFilePath, "Steam Marines 2 v0.7.9a" + Environment.NewLine);
            ThreadedSaveFile(backupFilePath, sb);
        }

        // The backup comparison waits for isThreadedFileSaving to clear. currentlySavingFile is
        // released right after, without waiting for that check.
        Invoke("CheckSaveAndBackupFiles", 0.1f);
        currentlySavingFile = false;
    }

    /// <summary>
    /// This checks only that the builder exists, so any sb that reaches this point gets a backup.
    /// </summary>
    private bool IsSaveFileValid(StringBuilder sb)
    {
        bool saveFileIsValid = false;
        if (sb != null)
        {
            saveFileIsValid = true;
        }
        return saveFileIsValid;
    }

    void CheckSaveAndBackupFiles()
    {
        if (isThreadedFileSaving == true)
        {
            Invoke("CheckSaveAndBackupFiles", 0.1f);
            return;
        }

        if(AreSaveFileAndBackupDuplicates())
        {
        }
    }

    private bool AreSaveFileAndBackupDuplicates()
    {
        bool isDuplicatedSaveFiles = false;
        string savePath = gameSavePath+saveFileName;
        string saveBackupPath = gameSavePath + saveFileNameBackup;

        if (!SaveFileExists())
        {
            return isDuplicatedSaveFiles;
        }

        string savePathText = ReadAllText(savePath);
        string saveBackupPathText = ReadAllText(saveBackupPath);

        // The comparison is ordinal, so the files count as duplicates only when every character
        // matches exactly.
        if (String.CompareOrdinal(savePathText, saveBackupPathText) == 0)
        {
            isDuplicatedSaveFiles = true;
        }
        return isDuplicatedSaveFiles;
    }

    void UnlockMissionEndState()
    {
        GameController gc = GameObject.Find("GAME_MAIN").GetComponent<GameController>();
        gc.UnlockMissionEndState();
    }

    public void LoadCurrentGame()
    {
        try
        {
            LoadGameData(gameSavePath + saveFileName);
        }
        catch(Exception e)
        {
            Debug.LogException(e, this);
            ThrowLoadSaveFileException(e);
        }
    }

    /// <summary>
    /// This logs the exception (which may be null when called from GetCurrentWarpSystem), restores
    /// from the backup, flags corruption on the developer console for the main menu, and then
    /// leaves the scene. It requires a _DeveloperConsole object to exist.
    /// </summary>
    void ThrowLoadSaveFileException(Exception e)
    {
        Debug.LogException(e, this);

        RestoreLoadFromBackup();
        DeveloperConsole dc = GameObject.Find("_DeveloperConsole").GetComponent<DeveloperConsole>();
        dc.saveFileCorruptedDetected = true;
        
        SceneManager.LoadScene("mainMenu");
    }

    /// <summary>
    /// Loads the game data.
    /// </summary>
    void LoadGameData(string filePath)
    {
        GameObject gameMainObj = GameObject.Find("GAME_MAIN");
        GAME_MAIN gm = gameMainObj.GetComponent<GAME_MAIN>();
        gm.gameMode = (GAME_MAIN.GameMode)GetCurrentGameMode();

        bool loadDataFromPersistentObject = false;
        
        //check if last save was in tactical, and load in that case
        if (SavedInTacticalScene())
        {
			LoadLevelData(filePath);
            GameObject masterObject = GameObject.Find("MasterObject");//get LevelGenerator component from MasterMaze object
            if (masterObject)
            {
                lg = masterObject.GetComponent<LevelGenerator>();
            }

            if (lg)
            {
                //setup map based on save file data
                GameObject persistFromInteriorFlag = GameObject.Find("_PersistFromInteriorFlag");
                // Without the interior flag, the level is regenerated from the stored seed and
                // maze. With the flag, loadDataFromPersistentObject becomes true, which
                // LoadEnemyData treats as a fresh map and spawns random enemies and pickups
                // instead.
                if(!persistFromInteriorFlag)
                { 
                    seed = GetFileSeed();
                    if (seed == -1)
                    {
                        seed = GenerateNewSeed();
                    }
                    levelType = GetFileLevelType();
                    // GenerateLevel's return value becomes the seed, so the seed in use may differ
                    // from the one in the file.
                    seed = lg.GenerateLevel(levelType, false, seed, mazeRoom);
                }
                else
                {
                    loadDataFromPersistentObject = true;
                }
            }

            LoadSquadAmmo(filePath);
            
            LoadUnitDataIntoScene(loadDataFromPersistentObject);

            //spawn the saved Item Pickups last after map and units; a new map has its own
            itemsFilePath = filePath;
            if (!loadDataFromPersistentObject)
            {
                Invoke("DelayedItemPickupLoad", 0.05f);
            }
        }
        else//last save was in universeView, load marine data from file
        {
            LoadMarineData(filePath, false);
        }

        // Mission statuses load half a second later, and that method itself waits out any save in
        // progress before reading.
        Invoke("LoadMissionStatusData",0.5f);
        
        SetLevelLighting();
        gameMainObj.GetComponent<GameController>().DelaySelectCommanderMarine();

        LoadMarineRelationshipData();
        LoadShipData();
    }

    public void DelaySaveFileAbortMission(float delay)
    {
        Invoke("SaveFileAbortMission",delay);
    }

    public void SaveFileAbortMission()
    {
        SaveFile(gameSavePath + saveFileName,false);
    }
    void LoadUnitDataIntoScene(bool newMapGeneration)
    {
        LoadEnemyData(gameSavePath+saveFileName, newMapGeneration);
        LoadMarineData(gameSavePath + saveFileName, true);
    }

    void LoadSquadAmmo(string filePath)
    {
        AmmoBarTween abt = ammoFillObject.GetComponent<AmmoBarTween>();

        // int.Parse throws on a missing or malformed value. The fill width is the ammo fraction,
        // for example 100 of 200 gives 0.5.
        abt.totalAmmoCount = int.Parse(GetValueFromKey(filePath, "SquadAmmo"));
        abt.currentAmmoFillWidth = (float)abt.totalAmmoCount / (float)abt.maxAmmoCount;
        abt.TweenCurrentAmmoBar();
    }

    string itemsFilePath = string.Empty;
    void DelayedItemPickupLoad()
    {
        LoadItemPickupDataIntoScene(itemsFilePath);
    }

    void LoadItemPickupDataIntoScene(string filePath)
    {
        GameObject pickupSpawnerObj = GameObject.Find("_PickupSpawner");
        PickupSpawner ps = pickupSpawnerObj.GetComponent<PickupSpawner>();

        string value = ReadAllText(filePath);
        string[] splitFileLines = SplitStringNewlines(value);
        int itemPickupsLine = -1;
        string findKey = "ItemPickups";

        for (int i = 0; i < splitFileLines.Length; i++)
        {
            if (splitFileLines[i].Length >= findKey.Length && splitFileLines[i].Substring(0, findKey.Length) == findKey)
            {
                itemPickupsLine = i;
            }
        }

        if (itemPickupsLine != -1)
        {
            int itemPickupsLength = GetIntValueFromString(splitFileLines[itemPickupsLine]);
            string itemName;
            int itemX;
            int itemZ;

            // Each pickup is three consecutive lines after "ItemPickups N": ItemName, ItemX,
            // ItemZ. This walk depends on SaveFile writing them in exactly that order. X and Z are
            // written as floats but parsed as integers here.
            for (int i = 0; i < itemPickupsLength; i++)
            {
                itemPickupsLine++;
                itemName = GetValueFromString(splitFileLines[itemPickupsLine]);
                itemPickupsLine++;
                itemX = GetIntValueFromString(splitFileLines[itemPickupsLine]);
                itemPickupsLine++;
                itemZ = GetIntValueFromString(splitFileLines[itemPickupsLine]);
                ps.SpawnItemAtLocation(itemName, itemX, itemZ);
            }
        }
        
    }

    public void LoadMissionStatusData()
    {
        string filePath = gameSavePath + saveFileName;
        if(!game_main)
        {
            game_main = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
        }

        //wait for any file saving to end before loading file
        if(SaveFileInUse())
        {
            Invoke("LoadMissionStatusData",0.01f);
            return;
        }

        string value = ReadAllText(filePath);

        string[] splitFileLines = SplitStringNewlines(value);
        int missionStatusLines = -1;
        string findKey = "MissionStatus0";

        for(int i=0;i<splitFileLines.Length; i++)
        {
            if (splitFileLines[i].Length >= findKey.Length && splitFileLines[i].Substring(0,findKey.Length) == findKey)
            {
                missionStatusLines = i;
            }
        }

        if (missionStatusLines != -1)
        {
            for (int i = 0; i < game_main.numberOfMissions; i++)
            {
                game_main.missionStatusFlags[i] = (ShipCommunications.MissionStatus)GetIntValueFromString(splitFileLines[missionStatusLines]);
                missionStatusLines++;
            }
        }
    }

    /// <summary>
    /// Unlike GetLineOfKeyFromLines, this matches only at the start of a line and keeps the last
    /// match, so index ends at the final line starting with key. Index is -1 if no line starts with
    /// key, and the full split file is always returned so callers can read neighbouring lines.
    /// </summary>
    private string[] GetFileLines(string filePath, string key, ref int index)
    {
        string value = ReadAllText(filePath);

		string[] splitFileLines = SplitStringNewlines(value);
        index = -1;
		
		for(int i=0;i<splitFileLines.Length; i++)
		{
			if (splitFileLines[i].Length >= key.Length && splitFileLines[i].Substring(0,key.Length) == key)
			{
				index = i;
			}
		}
		return splitFileLines;
	}

	private int GenerateNewSeed()
	{
		return UnityEngine.Random.Range(0,32000);
	}

    /// <summary>
    /// Loads the level data.
    /// </summary>
    void LoadLevelData(string filePath)
    {
        // The dimension is fixed at 64 on load no matter what SetMazeRoom set before saving, so a
        // maze saved at another size reads back misaligned.
        mazeDimension = 64;
        int keyIndex = -1;
        string[] splitFileLines = GetFileLines(filePath, "LevelDataSeed", ref keyIndex);

        // The guard requires at least 64*64 = 4096 lines after the seed line before reading the
        // maze. A file saved from the ship interior has no LevelData_ lines and returns here,
        // leaving mazeRoom and the seed untouched.
        if (splitFileLines.Length< keyIndex + (mazeDimension* mazeDimension))
        {
            return;
        }

        // get seed first
        seed = GetIntValueFromString(splitFileLines[keyIndex]);

        mazeRoom = new int[mazeDimension, mazeDimension];

        levelType = GetIntValueFromString(splitFileLines[keyIndex + 1]);

        //load actual room data values from file
        keyIndex++;
        // The cells are read row by row, i outer and j inner, matching the nested loop order in
        // SaveFile that writes LevelData_i_j.
        for (int i = 0; i < mazeDimension; i++)
        {
            for (int j = 0; j < mazeDimension; j++)
            {
                keyIndex++;
                mazeRoom[i, j] = GetIntValueFromString(splitFileLines[keyIndex]);
            }
        }
    }
    
    public void RefillSquadAmmoInShipInteriorSaveFile()
    {
        // The retry is scheduled but the method does not return, so it also continues now. The
        // same pattern appears in the other in-place setters below.
        if(SaveFileInUse())
        {
            Invoke("RefillSquadAmmoInShipInteriorSaveFile", saveFileInUseRetryDelay);
        }

        if (CheckSaveFile() == true)
        {
            string value = ReadAllText(gameSavePath + saveFileName);
            string[] split = SplitStringNewlines(value);

            string key = "SquadAmmo";
            int keyLine = GetLineOfKeyFromLines(split,key);

            // Squad ammo is reset to the full 200 so the squad leaves the ship interior
            // resupplied.
            split[(keyLine)] = "SquadAmmo 200";
            System.Text.StringBuilder newSaveFile = new System.Text.StringBuilder();
            
            for (int i = 0; i < split.Length; i++)
            {
                newSaveFile.Append(split[i] + Environment.NewLine);
            }

            WriteAllText(gameSavePath + saveFileName, newSaveFile.ToString());
        }
    }

    public void FlagSaveFileAsInTactical()
    {
        if (SaveFileInUse())
        {
            Invoke("FlagSaveFileAsInTactical", saveFileInUseRetryDelay);
        }

        if (CheckSaveFile())
        {
            string value = ReadAllText(gameSavePath + saveFileName);
            string[] split = SplitStringNewlines(value);

            string key = "InTacticalField";
            int keyLine = GetLineOfKeyFromLines(split, key);

            split[(keyLine)] = "InTacticalField 1";

            System.Text.StringBuilder newSaveFile = new System.Text.StringBuilder();

            for (int i = 0; i < split.Length; i++)
            {
                newSaveFile.Append(split[i] + Environment.NewLine);
            }

            WriteAllText(gameSavePath + saveFileName, newSaveFile.ToString());
        }
    }

    public void FlagSaveFileAsInShipInterior()
    {
        if (SaveFileInUse())
        {
            Invoke("FlagSaveFileAsInShipInterior", saveFileInUseRetryDelay);
        }

        if (CheckSaveFile())
        {
            string value = ReadAllText(gameSavePath + saveFileName);
            string[] split = SplitStringNewlines(value);

            string key = "InTacticalField";
            int keyLine = GetLineOfKeyFromLines(split, key);

            split[(keyLine)] = "InTacticalField 0";
            System.Text.StringBuilder newSaveFile = new System.Text.StringBuilder();

            for (int i = 0; i < split.Length; i++)
            {
                newSaveFile.Append(split[i] + Environment.NewLine);
            }

            WriteAllText(gameSavePath + saveFileName, newSaveFile.ToString());
        }
    }

    public void SetCurrentWarpIndex(int currentWarpSystem)
    {
        if(CheckSaveFile())
        {
            string value = ReadAllText(gameSavePath + saveFileName);
            string[] split = SplitStringNewlines(value);

            string key = "CurrentWarpSystem";
            int keyLine = GetLineOfKeyFromLines(split, key);

            split[(keyLine)] = "CurrentWarpSystem " + currentWarpSystem.ToString();

            System.Text.StringBuilder newSaveFile = new System.Text.StringBuilder();

            for (int i = 0; i < split.Length; i++)
            {
                newSaveFile.Append(split[i] + Environment.NewLine);
            }

            WriteAllText(gameSavePath+saveFileName, newSaveFile.ToString());
        }
    }

	public void SetSaveFileMissionIndex(int missionIndex)
	{
        if(CheckSaveFile()==true)
        {
            string value = ReadAllText(gameSavePath + saveFileName);
            // This splits on Environment.NewLine directly, unlike the other setters that use
            // SplitStringNewlines.
            string[] split = value.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

            string key = "MissionIndex";
            int keyLine = GetLineOfKeyFromLines(split, key);

            split[(keyLine)] = "MissionIndex " + (missionIndex);

            System.Text.StringBuilder newSaveFile = new System.Text.StringBuilder();

            for (int i = 0; i < split.Length; i++)
            {
                newSaveFile.Append(split[i] + Environment.NewLine);
            }

            WriteAllText(gameSavePath+saveFileName, newSaveFile.ToString());
        }
	}

    public void SetMissionStatuses()
    {
        if(SaveFileInUse())
        {
            Invoke("SetMissionStatuses", saveFileInUseRetryDelay);
        }

        if (CheckSaveFile())
        {
            GAME_MAIN gm = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();

            string value = ReadAllText(gameSavePath + saveFileName);
            string[] split = SplitStringNewlines(value);

            string key = "LevelNumber";
            int keyLine = GetLineOfKeyFromLines(split, key);

            // This assumes the MissionStatus lines sit directly after the LevelNumber line, as
            // SaveFile writes them, and that their count equals numberOfMissions. Lines are
            // overwritten by position, not by looking up each MissionStatus key.
            int mSet = keyLine + 1;
            for (int i = mSet; i < gm.numberOfMissions + mSet; i++)
            {
                split[i] = "MissionStatus" + (i - mSet) + " " + (int)gm.missionStatusFlags[i - mSet];
            }

            System.Text.StringBuilder newSaveFile = new System.Text.StringBuilder();

            for (int i = 0; i < split.Length; i++)
            {
                newSaveFile.Append(split[i] + Environment.NewLine);
            }

            WriteAllText(gameSavePath + saveFileName, newSaveFile.ToString());
        }
    }

    public void SetPlayerShipPosition()
    {
        if(SaveFileInUse())
        {
            Invoke("SetPlayerShipPosition",saveFileInUseRetryDelay);
        }

        if (CheckSaveFile())
        {

            string value = ReadAllText(gameSavePath + saveFileName);
            string[] split = SplitStringNewlines(value);

            string key = "PlayerShipXPosition";
            int keyLine = GetLineOfKeyFromLines(split, key);

            split[(keyLine)] = "PlayerShipXPosition " +     game_main.shipInstanceList[0].xPos; ;
            // The Y and Z lines are taken to be the two lines right after X, which holds for the
            // order SaveFile appends them.
            split[(keyLine + 1)] = "PlayerShipYPosition " + game_main.shipInstanceList[0].yPos;
            split[(keyLine + 2)] = "PlayerShipZPosition " + game_main.shipInstanceList[0].zPos;

            System.Text.StringBuilder newSaveFile = new System.Text.StringBuilder();

            for (int i = 0; i < split.Length; i++)
            {
                newSaveFile.Append(split[i] + Environment.NewLine);
            }

            WriteAllText(gameSavePath+saveFileName, newSaveFile.ToString());
        }
    }

    public Vector3 GetPlayerShipPosition()
    {
        if(CheckSaveFile() == true)
        {
            string value = ReadAllText(gameSavePath + saveFileName);
            string[] split = SplitStringNewlines(value);

            string key = "PlayerShipXPosition";
            int keyLine = GetLineOfKeyFromLines(split, key);

            // Positions are read back as integers, so any fractional part written by SaveFile does
            // not round-trip through this path.
            return new Vector3(GetIntValueFromString(split[keyLine]), GetIntValueFromString(split[keyLine + 1]), GetIntValueFromString(split[keyLine + 2]));
        }
        return new Vector3(0.0f, 0.0f, 25.0f);
    }

    
    public int GetCurrentWarpSystem()
    {
        if(CheckSaveFile() == true)
        {
            string value = ReadAllText(gameSavePath + saveFileName);
            string[] split = SplitStringNewlines(value);

            string key = "CurrentWarpSystem";
            int keyLine = GetLineOfKeyFromLines(split, key);

            if (keyLine < 0 || keyLine >= split.Length )
            {
                // A save with no CurrentWarpSystem line is treated as corrupt.
                ThrowLoadSaveFileException(null);
                return 1;
            }

            return GetIntValueFromString(split[keyLine]);
        }
        return 1;
    }

    public int GetCurrentGameMode()
    {
        if(CheckSaveFile())
        {
            string value = ReadAllText(gameSavePath + saveFileName);
            string[] split = SplitStringNewlines(value);

            string key = "GameMode";
            int keyLine = GetLineOfKeyFromLines(split,key);

            return GetIntValueFromString(split[keyLine]);
        }
        // With no compatible save, game mode 2 is returned, the warp system defaults to 1, and the
        // ship position to (0, 0, 25).
        return 2;
    }

    public string GetSaveFileMissionIndex()
    {
        if(CheckSaveFile() == true)
        {
            string value = ReadAllText(gameSavePath + saveFileName);
            string[] split = SplitStringNewlines(value);

            string key = "MissionIndex";
            int keyLine = GetLineOfKeyFromLines(split, key);
            // The whole line, key included, is returned. GetSaveFileMissionLocation then parses
            // the number from it.
            return split[keyLine];
        }
        return "MissionIndex 0";
    }

	public void FlagSaveFileAsInLevelType(LevelGenerator.LevelType levelType)
	{
        if(CheckSaveFile() == true)
        {
            string value = ReadAllText(gameSavePath + saveFileName);
            string[] splitFileLines = SplitStringNewlines(value);

            string key = "LevelDataType";
            int keyLine = GetLineOfKeyFromLines(splitFileLines, key);

            if (keyLine == -1)
            {
                return;
            }

            splitFileLines[keyLine] = key + " " + ((int)levelType).ToString();

            System.Text.StringBuilder s = new System.Text.StringBuilder();


            // The file is truncated and then rewritten by appending, so the header line survives
            // only because it is part of splitFileLines.
            WriteAllText(gameSavePath + saveFileName, string.Empty);

            for (int i = 0; i < splitFileLines.Length; i++)
            {
                s.Append(splitFileLines[i] + Environment.NewLine);
            }

            AppendAllText(gameSavePath + saveFileName, s.ToString());
        }
	}

    public void SetSaveFileLevelDataType(int levelData)
    {
        if (CheckSaveFile() == true)
        {
            string value = ReadAllText(gameSavePath + saveFileName);
            string[] splitFileLines = SplitStringNewlines(value);

            string key = "LevelDataType";
            int keyLine = GetLineOfKeyFromLines(splitFileLines, key);

            splitFileLines[keyLine] = key + " " + levelData.ToString();

            System.Text.StringBuilder s = new System.Text.StringBuilder();


            WriteAllText(gameSavePath + saveFileName, string.Empty);

            for (int i = 0; i < splitFileLines.Length; i++)
            {
                s.Append(splitFileLines[i] + Environment.NewLine);
            }

            AppendAllText(gameSavePath + saveFileName, s.ToString());
        }
    }

    public MissionManager.MissionLocation GetSaveFileMissionLocation()
    {
        return (MissionManager.MissionLocation)GetIntValueFromString(GetSaveFileMissionIndex());
    }

    /// <summary>
    /// This matches a key anywhere in the line, not only at the start, and stops at the first hit.
    /// A key that is a substring of an earlier line's key or value is found at that earlier line.
    /// Returns -1 when nothing matches. Most callers index the array with the result directly, so a
    /// missing key throws.
    /// </summary>
    int GetLineOfKeyFromLines(string[] fileLines,string key)
    {
        int keyLineIndex = -1;
        for(int i=0;i<fileLines.Length;i++)
        {
            if (fileLines[i].IndexOf(key, StringComparison.Ordinal) != -1)
            {
                keyLineIndex = i;
                i = fileLines.Length;
            }
        }
        return keyLineIndex;
    }

    public void StripSaveFileOfTacticalData()
    {
        if(SaveFileInUse())
        {
            Invoke("StripSaveFileOfTacticalData",saveFileInUseRetryDelay);
        }

        if (CheckSaveFile() == true)
        {
            string value = ReadAllText(gameSavePath + saveFileName);
            string[] splitFileLines = SplitStringNewlines(value);

            string findKey1 = "mapIndex";
            string findKey2 = "InTacticalField";
            string findKey3 = "enemy";
            string findKey4 = "LevelData_";
            string findKey5 = "LevelDataType";
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            // The file is emptied first and the filtered text is appended afterwards. If this
            // method fails in between, the save is left empty.
            WriteAllText(gameSavePath + saveFileName, string.Empty);

            for (int i = 0; i < splitFileLines.Length; i++)
            {
                // This resets mapIndex to -1 so marines are no longer tied to a tile of the
                // stripped level.
                if (splitFileLines[i].Length >= findKey1.Length && splitFileLines[i].Substring(0, findKey1.Length) == findKey1)
                {
                    string newVal0 = findKey1 + " -1";
                    s.Append(newVal0 + Environment.NewLine);
                }
                else if (splitFileLines[i].Length >= findKey2.Length && splitFileLines[i].Substring(0, findKey2.Length) == findKey2)
                {
                    string newVal0 = findKey2 + " 0";
                    s.Append(newVal0 + Environment.NewLine);
                }
                else if (splitFileLines[i].Length >= findKey3.Length && splitFileLines[i].Substring(0, findKey3.Length) == findKey3)
                {
                    //skip the enemy lines
                    continue;
                }
                else if (splitFileLines[i].Length >= findKey4.Length && splitFileLines[i].Substring(0, findKey4.Length) == findKey4)
                {
                    //remove the maze data, unless it's the levelDataType
                    if (splitFileLines[i].Substring(0, findKey5.Length) != findKey5)
                    {
                        continue;
                    }
                    else
                    {
                        s.Append(splitFileLines[i] + Environment.NewLine);
                    }
                }
                else
                {
                    s.Append(splitFileLines[i] + Environment.NewLine);
                }
            }

            AppendAllText(gameSavePath + saveFileName, s.ToString());
        }
    }

	public void SetSeed(int newSeed)
	{
        if(CheckSaveFile() == true)
        {
            int keyIndex = -1;
            string[] splitFileLines = GetFileLines(gameSavePath + saveFileName, "LevelDataSeed", ref keyIndex);

            if (keyIndex == -1)
            {
                return;
            }

            splitFileLines[keyIndex] = "LevelDataSeed " + newSeed.ToString();

            System.Text.StringBuilder s = new System.Text.StringBuilder();
            WriteAllText(gameSavePath + saveFileName, string.Empty);

            for (int i = 0; i < splitFileLines.Length; i++)
            {
                s.Append(splitFileLines[i] + Environment.NewLine);
            }

            AppendAllText(gameSavePath + saveFileName, s.ToString());

            seed = newSeed;
        }
	}


	public void DeleteSaveFile()
	{
        if (SaveFileInUse())
        {
            // During a save this schedules a relationship reload instead of a retry, and the
            // delete still happens right away.
            Invoke("LoadMarineRelationshipData", saveFileInUseRetryDelay);
        }
        System.IO.File.Delete(gameSavePath + saveFileName);
    }

    public void LoadMarineRelationshipData()
    {
        if (SaveFileInUse())
        {
            Invoke("LoadMarineRelationshipData", saveFileInUseRetryDelay);
        }

        if (!SaveFileExists())
        {
            return;
        }


        GameObject gameMainObj = GameObject.Find("GAME_MAIN");
        string filePath = gameSavePath + saveFileName;
        GAME_MAIN gp = gameMainObj.GetComponent<GAME_MAIN>();
        // Relationships are created fresh before the saved pairs are added from the file.
        gp.InstantiateMarineRelationships();
        
        
        string value = ReadAllText(filePath);

        string[] splitFileLines = SplitStringNewlines(value);
        string findKey = "MarineRelationships";
        int keyLineNumber = -1;
        for (int i = 0; i < splitFileLines.Length; i++)
        {
            if (splitFileLines[i].Length >= findKey.Length && splitFileLines[i].Substring(0, findKey.Length) == findKey)
            {
                keyLineNumber = i;
            }
        }

        if (keyLineNumber != -1)
        {
            int numberOfRelations = GetIntValueFromString(splitFileLines[keyLineNumber]);

            int fromSerial;
            int toSerial;

            int romanceRating;
            int likeRating;
            int dislikeRating;
            // Each relationship takes five consecutive lines in SaveFile's order: from serial, to
            // serial, romance, like, dislike.
            for (int i = 0; i < numberOfRelations; i++)
            {
                keyLineNumber++; //line 0
                fromSerial = GetIntValueFromString(splitFileLines[keyLineNumber]);

                keyLineNumber++; //line 1
                toSerial = GetIntValueFromString(splitFileLines[keyLineNumber]);

                keyLineNumber++; //line 2
                romanceRating = GetIntValueFromString(splitFileLines[keyLineNumber]);

                keyLineNumber++; //line 3
                likeRating = GetIntValueFromString(splitFileLines[keyLineNumber]);

                keyLineNumber++; //line 4
                dislikeRating = GetIntValueFromString(splitFileLines[keyLineNumber]);

                gp.marineRelationshipHandler.AddRelationship(fromSerial, toSerial, romanceRating, likeRating, dislikeRating);
            }
            // This runs only when the save holds a MarineRelationships line.
            gp.AssignTestMarineRelationshipValues();
        }

    }

    /// <summary>
    /// Loads the marine data.
    /// </summary>
    void LoadMarineData(string filePath, bool loadInTacticalScene)
    {
        int keyIndex = -1;
        string[] splitFileLines = GetFileLines(filePath, "MarineData", ref keyIndex);

        int count = GetIntValueFromString(splitFileLines[keyIndex]);
        // This moves onto the first "marine 0" header. Inside the loop every read is preceded by
        // keyIndex++, so the first value taken is the "class" line. The read order below must
        // match the append order in SaveFile line for line, because values are taken by position,
        // not by key.
        keyIndex++;

        int marineClass;
        string portrait;
        string givenName;
        string surName;
        string callsign;
        string militaryRank;
        int serialNumber;
        int level;
        int experience;
        int currentHealth;
        int maximumHealth;
        int currentAction;
        int maximumAction;
        int currentAttacks;
        int maximumAttacks;
        int armorRating;
        int weaponIndex;
        int weaponDamageMod;
        int weaponCritDamageMod;
        int weaponCritRangeMod;
        int weaponAccuracyMod;
        int weaponAmmoToFireMod;
        int aggression;
        int initiative;
        int empathy;
        int confidence;
        int will;
        int mapIndex;
        bool talent11;
        bool talent12;
        bool talent21;
        bool talent22;
        bool talent31;
        bool talent32;
        bool talent41;
        bool talent42;
        int promoted;
        int speedy;
        int assaulted;
        int missed;
        int lizEngland;
        int meatshield;
        int spotted;
        int veteran;
        int boarded;
        int ammoHog;
        int locked;
        int hacked;
        int lootMonger;
        int hulked;
        int promotedRank;
        int speedyRank;
        int assaultedRank;
        int lizEnglandRank;
        int meatshieldRank;
        int veteranRank;
        int ammoHogRank;
        int humanDamageDealt;
        int alienDamageDealt;
        int robotDamageDealt;
        int humanDamageTaken;
        int alienDamageTaken;
        int robotDamageTaken;
        bool isCommander;
        int armor;
        int unitAbility1;
        int unitAbility2;
        int unitAbility3;
        int headArmorIndex;
        int torsoArmorIndex;
        int armsArmorIndex;
        int legsArmorIndex;
        int packArmorIndex;

        UnitSpawner us = null;
        
        // In the tactical scene marines are spawned directly. Elsewhere they are collected into
        // marineRoster and spawned in the ship interior after the loop.
        if(loadInTacticalScene == true)
        {
            GameObject gameMainObj = GameObject.Find("GAME_MAIN");
            if(gameMainObj)
            {
                us = gameMainObj.GetComponent<UnitSpawner>();
            }
            else
            {
                // Without GAME_MAIN, loading stops before any marine is read.
                InitializeMainMenuSavePreview();
                return;
            }
        }
        else
        {
            marineRoster = new List<SaveManager.MarineUnit>();
        }


        GameController game = GameObject.Find("GAME_MAIN").GetComponent<GameController>();
        Unit tempUnit = null;

        for (int i = 0; i < count; i++)
        {
            //class
            keyIndex++;
            marineClass = GetIntValueFromString(splitFileLines[keyIndex]);

            //portrait
            keyIndex++;
            portrait = GetValueFromString(splitFileLines[keyIndex]);

            //givenName
            keyIndex++;
            givenName = GetValueFromString(splitFileLines[keyIndex]);

            //surName
            keyIndex++;
            surName = GetValueFromString(splitFileLines[keyIndex]);

            //callsign
            keyIndex++;
            callsign = GetValueFromString(splitFileLines[keyIndex]);

            //militaryRank
            keyIndex++;
            militaryRank = GetValueFromString(splitFileLines[keyIndex]);

            //serialNumber
            keyIndex++;
            serialNumber = GetIntValueFromString(splitFileLines[keyIndex]);

            //level
            keyIndex++;
            level = GetIntValueFromString(splitFileLines[keyIndex]);

            //experience
            keyIndex++;
            experience = GetIntValueFromString(splitFileLines[keyIndex]);

            //currentHealth
            keyIndex++;
            currentHealth = GetIntValueFromString(splitFileLines[keyIndex]);

            //maximumHealth
            keyIndex++;
            maximumHealth = GetIntValueFromString(splitFileLines[keyIndex]);

            //currentAction
            keyIndex++;
            currentAction = GetIntValueFromString(splitFileLines[keyIndex]);

            //maximumAction
            keyIndex++;
            maximumAction = GetIntValueFromString(splitFileLines[keyIndex]);

            //currentAttacks
            keyIndex++;
            currentAttacks = GetIntValueFromString(splitFileLines[keyIndex]);

            //maximumAttacks
            keyIndex++;
            maximumAttacks = GetIntValueFromString(splitFileLines[keyIndex]);

            //armorRating
            keyIndex++;
            armorRating = GetIntValueFromString(splitFileLines[keyIndex]);

            //weaponIndex
            keyIndex++;
            weaponIndex = GetIntValueFromString(splitFileLines[keyIndex]);

            //weaponDamageMod
            keyIndex++;
            weaponDamageMod = GetIntValueFromString(splitFileLines[keyIndex]);

            //weaponCritDamageMod
            keyIndex++;
            weaponCritDamageMod = GetIntValueFromString(splitFileLines[keyIndex]);

            //weaponCritRangeMod
            keyIndex++;
            weaponCritRangeMod = GetIntValueFromString(splitFileLines[keyIndex]);

            //weaponAccuracyMod
            keyIndex++;
            weaponAccuracyMod = GetIntValueFromString(splitFileLines[keyIndex]);

            //weaponAmmoToFireMod
            keyIndex++;
            weaponAmmoToFireMod = GetIntValueFromString(splitFileLines[keyIndex]);

            //aggression
            keyIndex++;
            aggression = GetIntValueFromString(splitFileLines[keyIndex]);

            //initiative
            keyIndex++;
            initiative = GetIntValueFromString(splitFileLines[keyIndex]);

            //empathy
            keyIndex++;
            empathy = GetIntValueFromString(splitFileLines[keyIndex]);

            //confidence
            keyIndex++;
            confidence = GetIntValueFromString(splitFileLines[keyIndex]);

            //will
            keyIndex++;
            will = GetIntValueFromString(splitFileLines[keyIndex]);

            //mapIndex
            keyIndex++;
            mapIndex = GetIntValueFromString(splitFileLines[keyIndex]);

            //talents
            keyIndex++;
            // Talents are written with bool.ToString(), which gives "True" or "False". Any other
            // text, including a different case, loads as false.
            talent11 = GetValueFromString(splitFileLines[keyIndex]) == "True";
            
            keyIndex++;
            talent12 = GetValueFromString(splitFileLines[keyIndex]) == "True";
           
            keyIndex++;
            talent21 = GetValueFromString(splitFileLines[keyIndex]) == "True";
            
            keyIndex++;
            talent22 = GetValueFromString(splitFileLines[keyIndex]) == "True";
           
            keyIndex++;
            talent31 = GetValueFromString(splitFileLines[keyIndex]) == "True";
          
            keyIndex++;
            talent32 = GetValueFromString(splitFileLines[keyIndex]) == "True";
           
            keyIndex++;
            talent41 = GetValueFromString(splitFileLines[keyIndex]) == "True";
           
            keyIndex++;
            talent42 = GetValueFromString(splitFileLines[keyIndex]) == "True";

            //promoted
            keyIndex++;
            promoted = GetIntValueFromString(splitFileLines[keyIndex]);

            //speedy
            keyIndex++;
            speedy = GetIntValueFromString(splitFileLines[keyIndex]);

            //assaulted
            keyIndex++;
            assaulted = GetIntValueFromString(splitFileLines[keyIndex]);

            //missed
            keyIndex++;
            missed = GetIntValueFromString(splitFileLines[keyIndex]);

            //lizEngland
            keyIndex++;
            lizEngland = GetIntValueFromString(splitFileLines[keyIndex]);

            //meatshield
            keyIndex++;
            meatshield = GetIntValueFromString(splitFileLines[keyIndex]);

            //spotted
            keyIndex++;
            spotted = GetIntValueFromString(splitFileLines[keyIndex]);

            //veteran
            keyIndex++;
            veteran = GetIntValueFromString(splitFileLines[keyIndex]);

            //boarded
            keyIndex++;
            boarded = GetIntValueFromString(splitFileLines[keyIndex]);
            
            //ammoHog
            keyIndex++;
            ammoHog = GetIntValueFromString(splitFileLines[keyIndex]);

            //locked
            keyIndex++;
            locked = GetIntValueFromString(splitFileLines[keyIndex]);
            
            //hacked
            keyIndex++;
            hacked = GetIntValueFromString(splitFileLines[keyIndex]);
            
            //lootMonger
            keyIndex++;
            lootMonger = GetIntValueFromString(splitFileLines[keyIndex]);
            
            //hulked
            keyIndex++;
            hulked = GetIntValueFromString(splitFileLines[keyIndex]);

            //promotedRank
            keyIndex++;
            promotedRank = GetIntValueFromString(splitFileLines[keyIndex]);

            //speedyRank
            keyIndex++;
            speedyRank = GetIntValueFromString(splitFileLines[keyIndex]);

            //assaultedRank
            keyIndex++;
            assaultedRank = GetIntValueFromString(splitFileLines[keyIndex]);

            //lizEnglandRank
            keyIndex++;
            lizEnglandRank = GetIntValueFromString(splitFileLines[keyIndex]);

            //meatshieldRank
            keyIndex++;
            meatshieldRank = GetIntValueFromString(splitFileLines[keyIndex]);

            //veteranRank
            keyIndex++;
            veteranRank = GetIntValueFromString(splitFileLines[keyIndex]);

            //ammoHogRank
            keyIndex++;
            ammoHogRank = GetIntValueFromString(splitFileLines[keyIndex]);

            keyIndex++;
            humanDamageDealt = GetIntValueFromString(splitFileLines[keyIndex]);

            keyIndex++;
            alienDamageDealt = GetIntValueFromString(splitFileLines[keyIndex]);

            keyIndex++;
            robotDamageDealt = GetIntValueFromString(splitFileLines[keyIndex]);

            keyIndex++;
            humanDamageTaken = GetIntValueFromString(splitFileLines[keyIndex]);

            keyIndex++;
            alienDamageTaken = GetIntValueFromString(splitFileLines[keyIndex]);

            keyIndex++;
            robotDamageTaken = GetIntValueFromString(splitFileLines[keyIndex]);

            keyIndex++;
            // isCommander is written as "1" or "0" rather than a bool, so only exactly 1 reads
            // back as true.
            isCommander = GetIntValueFromString(splitFileLines[keyIndex])==1;

            keyIndex++;
            armor = GetIntValueFromString(splitFileLines[keyIndex]);

            keyIndex++;
            unitAbility1 = GetIntValueFromString(splitFileLines[keyIndex]);

            keyIndex++;
            unitAbility2 = GetIntValueFromString(splitFileLines[keyIndex]);

            keyIndex++;
            unitAbility3 = GetIntValueFromString(splitFileLines[keyIndex]);

            //skip the marine actions and the armor name line to reach each armor index line
            keyIndex += 42;
            headArmorIndex = GetIntValueFromString(splitFileLines[keyIndex]);

            // Each armour part takes six lines in GetArmorStringToFile: name, callsign/index, R,
            // G, B, A. Stepping 6 moves from one part's index line to the next part's index line,
            // so head, chest, arms, legs and pack must stay in the order SaveFile writes them.
            keyIndex += 6;
            torsoArmorIndex = GetIntValueFromString(splitFileLines[keyIndex]);

            keyIndex += 6;
            armsArmorIndex = GetIntValueFromString(splitFileLines[keyIndex]);

            keyIndex += 6;
            legsArmorIndex = GetIntValueFromString(splitFileLines[keyIndex]);

            keyIndex += 6;
            packArmorIndex = GetIntValueFromString(splitFileLines[keyIndex]);

            //skip the pack colours
            keyIndex += 5;

            if (loadInTacticalScene == true)
            {
                LevelGenerator lvlGen = GameObject.Find("MasterObject").GetComponent<LevelGenerator>();
                if(lvlGen.map[mapIndex] == null)
                {
                }
                tempUnit = us.SpawnUnitAtPosition(marineClass, portrait, givenName, surName, callsign, militaryRank, serialNumber, level, experience, currentHealth, maximumHealth, currentAction, maximumAction, currentAttacks, maximumAttacks, armorRating, weaponIndex, weaponDamageMod, weaponCritDamageMod, weaponCritRangeMod, weaponAccuracyMod, weaponAmmoToFireMod, mapIndex, talent11, talent12, talent21, talent22, talent31, talent32, talent41, talent42, promoted, speedy, assaulted, missed, lizEngland, meatshield, spotted, veteran, boarded, ammoHog, locked, hacked, lootMonger, hulked, promotedRank, speedyRank, assaultedRank, lizEnglandRank, meatshieldRank, veteranRank, ammoHogRank, humanDamageDealt, alienDamageDealt, robotDamageDealt, humanDamageTaken, alienDamageTaken, robotDamageTaken, isCommander, armor, aggression, initiative, empathy, confidence, will, unitAbility1, unitAbility2, unitAbility3, headArmorIndex, torsoArmorIndex, armsArmorIndex, legsArmorIndex, packArmorIndex);
                game.units[0].Add(tempUnit);
            }
            else//load in the ship, load from file
            {
                MarineUnit temp;
                temp = new MarineUnit();
                temp.marineClass = marineClass;
                temp.portrait = portrait;
                temp.givenName = givenName;
                temp.surName = surName;
                temp.callsign = callsign;
                temp.militaryRank = militaryRank;
                temp.serialNumber = serialNumber;
                temp.level = level;
                temp.experience = experience;
                temp.currentHealth = currentHealth;
                temp.maximumHealth = maximumHealth;
                temp.currentAction = currentAction;
                temp.maximumAction = maximumAction;
                temp.currentAttacks = currentAttacks;
                temp.maximumAttacks = maximumAttacks;
                temp.armorRating = armorRating;
                temp.weaponIndex = weaponIndex;
                temp.weaponDamageMod = weaponDamageMod;
                temp.weaponCritDamageMod = weaponCritDamageMod;
                temp.weaponCritRangeMod = weaponCritRangeMod;
                temp.weaponAccuracyMod = weaponAccuracyMod;
                temp.weaponAmmoToFireMod = weaponAmmoToFireMod;
                
                temp.aggression = aggression;
                temp.initiative = initiative;
                temp.empathy = empathy;
                temp.confidence = confidence;
                temp.will = will;
                temp.mapIndex = mapIndex;
                temp.talent11 = talent11;
                temp.talent12 = talent12;
                temp.talent21 = talent21;
                temp.talent22 = talent22;
                temp.talent31 = talent31;
                temp.talent32 = talent32;
                temp.talent41 = talent41;
                temp.talent42 = talent42;

                temp.promoted = promoted;
                temp.speedy = speedy;
                temp.assaulted = assaulted;
                temp.missed = missed;
                temp.lizEngland = lizEngland;
                temp.meatshield = meatshield;
                temp.spotted = spotted;
                temp.veteran = veteran;
                temp.boarded = boarded;
                temp.ammoHog = ammoHog;
                temp.locked = locked;
                temp.hacked = hacked;
                temp.lootMonger = lootMonger;
                temp.hulked = hulked;

                temp.promotedRank = promotedRank;
                temp.speedyRank = speedyRank;
                temp.assaultedRank = assaultedRank;
                temp.lizEnglandRank = lizEnglandRank;
                temp.meatshieldRank = meatshieldRank;
                temp.veteranRank = veteranRank;
                temp.ammoHogRank = ammoHogRank;

                temp.humanDamageDealt = humanDamageDealt;
                temp.alienDamageDealt = alienDamageDealt;
                temp.robotDamageDealt = robotDamageDealt;
                temp.humanDamageTaken = humanDamageTaken;
                temp.alienDamageTaken = alienDamageTaken;
                temp.robotDamageTaken = robotDamageTaken;

                temp.isCommander = isCommander;

                temp.armor = armor;
                temp.unitAbility1 = unitAbility1;
                temp.unitAbility2 = unitAbility2;
                temp.unitAbility3 = unitAbility3;

                temp.headArmorIndex = headArmorIndex;
                temp.torsoArmorIndex = torsoArmorIndex;
                temp.armsArmorIndex = armsArmorIndex;
                temp.legsArmorIndex = legsArmorIndex;
                temp.packArmorIndex = packArmorIndex;

                marineRoster.Add(temp);
            }
        }
        if (loadInTacticalScene == true)
        {
            // The spawner's lists become the controller's lists, so both refer to the same unit
            // collections from here on. Tile nodes are filled a second later to give spawned units
            // time to be placed.
            game.units = us.units;
            Invoke("FillTileNodeUnits", invokeDelay);
            game.DelaySelectFirstUnit();
        }
        else
        {
            us = base.gameObject.GetComponent<UnitSpawner>();

            // The Unit array is built in marineRoster order, and the ship deck roster receives
            // that same order.
            Unit[] newMarineRoster = new Unit[marineRoster.Count];

            for (int i = 0; i < marineRoster.Count; i++)
            {
                // Passing true here, unlike the false used in GenerateNewCampaign and
                // AddMarineToSaveFile, marks these spawns as a reload from file.
                newMarineRoster[i] = us.SpawnMarineUnitInShipInterior(marineRoster[i], true);
            }

            InitializeGameMain();
            LoadMarineRelationshipData();

            GameObject menuButtons = GameObject.Find("_Ship_Menu_Buttons");
            ShipDeckSelection sds = menuButtons.GetComponent<ShipDeckSelection>();

            sds.SetMarineRoster( newMarineRoster);

            sds.DelayUpdateAllRosterArmor(2f);
        }
    }

    public void LoadShipData()
    {
        InitializeGameMain();
        // The hangar is reset before the three ships' names, types and duties are read back.
        game_main.shipHangar.InitializeHangar();
        //Load ship names, types, duties
        string[] splitFileLines;
        int keyIndex = -1;
        string filePath = gameSavePath + saveFileName;
        
        for (int i=0;i<3;i++)
        {
            splitFileLines = GetFileLines(filePath, "ShipName"+i, ref keyIndex);
            game_main.shipHangar.shipsControlled[i].name = GetValueFromString(splitFileLines[keyIndex]);

            splitFileLines = GetFileLines(filePath, "ShipType" + i, ref keyIndex);
            game_main.shipHangar.shipsControlled[i].type = (ShipHangar.ShipType)GetIntValueFromString(splitFileLines[keyIndex]);

            splitFileLines = GetFileLines(filePath, "ShipDuty" + i, ref keyIndex);
            game_main.shipHangar.shipsControlled[i].duty = (ShipHangar.ShipDuty)GetIntValueFromString(splitFileLines[keyIndex]);
        }
    }

    public bool enemyDataLoaded = false;
    public int enemyUnitCount = 0;
    public Transform enemyUnitsTransform;

    void LoadEnemyData(string filePath, bool newMapGeneration)
    {
        mazeDimension = 64;

        string value = ReadAllText(filePath);

        string[] splitFileLines = SplitStringNewlines(value);
        int unitsLineNumber = -1;
        string findKey = "EnemyUnits";

        for (int i = 0; i < splitFileLines.Length; i++)
        {
            if (splitFileLines[i].Length >= findKey.Length && splitFileLines[i].Substring(0, findKey.Length) == findKey)
            {
                unitsLineNumber = i;
            }
        }

        // If no "EnemyUnits" line exists, unitsLineNumber stays -1 and indexing the array throws.
        int count = GetIntValueFromString(splitFileLines[unitsLineNumber]);

        int enemyType;
        int mapIndex;
        int currentHealth;
        int currentAction;
        int armorRating;
        // This moves onto the first "enemyUnit i" header. Each enemy block is six lines: the
        // header and five values. The trailing increment after armorRating steps over the next
        // header so the following iteration starts on its "enemyType" line.
        unitsLineNumber++;

        //Spawn in Enemy Units
        GameObject unitSpawnerObj = GameObject.Find("GAME_MAIN");
        UnitSpawner us;
        if(unitSpawnerObj)
        {
            us = unitSpawnerObj.GetComponent<UnitSpawner>();
        }
        else
        {
            return;
        }

        // With a freshly generated map the saved enemies are ignored and both enemies and pickups
        // are spawned at random instead.
        if (newMapGeneration)
        {
            us.DelayedEnemyUnitRandomSpawns();

            
            GameObject pickupSpawnerObj = GameObject.Find("_PickupSpawner");
            PickupSpawner ps = pickupSpawnerObj.GetComponent<PickupSpawner>();
            ps.DelayedItemPickupsSpawn();

            return;
        }
        else
        {
            GameController game = GameObject.Find("GAME_MAIN").GetComponent<GameController>();
            Unit enemyUnit;
            int removeEnemyCount = 0;
            enemyUnitCount = count;
            for (int i = 0; i < count; i++)
            {
                unitsLineNumber++;
                enemyType = GetIntValueFromString(splitFileLines[unitsLineNumber]);

                unitsLineNumber++;
                mapIndex = GetIntValueFromString(splitFileLines[unitsLineNumber]);

                unitsLineNumber++;
                currentHealth = GetIntValueFromString(splitFileLines[unitsLineNumber]);

                unitsLineNumber++;
                currentAction = GetIntValueFromString(splitFileLines[unitsLineNumber]);

                unitsLineNumber++;
                armorRating = GetIntValueFromString(splitFileLines[unitsLineNumber]);

                unitsLineNumber++;

                // Enemies saved with zero or less health are not respawned. enemyUnitCount still
                // holds the full saved count, so CheckEnemyUnitsLoaded compares against a number
                // that includes them.
                if(currentHealth>0)
                {
                    enemyUnit = us.SpawnEnemyUnitAtPosition(enemyType, currentHealth, currentAction, armorRating, mapIndex, true);
                    game.units[1].Add(enemyUnit);
                }
                else
                {
                    removeEnemyCount++;
                }
            }
            count -= removeEnemyCount;
            if (count < 0)
            {
                count = 0;
            }
            CheckEnemyUnitsLoaded();
        }
    }

    public void CheckEnemyUnitsLoaded()
    {
        // Loading counts as finished only once the saved enemy count is at least both the children
        // under enemyUnitsTransform and the spawner's enemy list. Until then this polls every 0.1
        // s.
        if (enemyUnitCount >= enemyUnitsTransform.childCount && enemyUnitCount >= GameObject.Find("GAME_MAIN").GetComponent<UnitSpawner>().units[1].Count)
        {
            enemyDataLoaded = true;
        }
        else
        {
            Invoke("CheckEnemyUnitsLoaded", 0.1f);
        }
    }

    public void LoadCurrentGalaxyLocationMapType()
    {
        MissionManager.MissionLocation missionLocation = GetSaveFileMissionLocation();
        MissionManager mm = GameObject.Find("_MissionManager").GetComponent<MissionManager>();
        SetSaveFileLevelDataType(mm.LoadCurrentGalaxyLocationMapType(missionLocation));

        if(game_main)
        {
            game_main.SetPlayerShipPosition ();
        }
    }

    /// <summary>
    /// A class name outside Unit.MarineClass gives index -1, so the default rating of 1.
    /// </summary>
    int GetMarineClassBaseArmor(string className)
    {
        int rating = 0;
        int index = Array.IndexOf(Enum.GetNames(typeof(Unit.MarineClass)), className);

        rating = GetMarineClassBaseArmorRating(index);

        return rating;
    }

    int GetMarineClassBaseArmorRating(int className)
    {
        // The default of 1 keeps unknown class numbers from getting a zero rating.
        int rating = 1; //so it's never zero.  0 armor rating crashes some stuff (like divide by 0)

        switch(className)
        {
            case 0://leader
                rating = 2;
                break;
            case 1://scout
                rating = 1;
                break;
            case 2://grenadier
                rating = 3;
                break;
            case 3://support
                rating = 3;
                break;
            case 4://engineer
                rating = 2;
                break;
        }

        return rating;
    }

    public void GenerateNewCampaign()
    {
        GameObject g = GameObject.Find("GAME_MAIN");
        UnitSpawner us = g.GetComponent<UnitSpawner>();
        
        // Level type 3 is written to the save before the galaxy map type is looked up.
        // LoadCurrentGalaxyLocationMapType then overwrites it from the mission location stored in
        // the file.
        levelType = 3;
        SetSaveFileLevelDataType(levelType);

        LoadCurrentGalaxyLocationMapType();

        

        MarineUnit mr;
        mr = new MarineUnit();

        marineRoster = new List<MarineUnit>();

        int marineClass = us.GetRandomMarineClass();
        string militaryRank = string.Empty;

        int level = 0;
        int experience = 0;
        int maximumHealth = 4;
        int currentAction = 4;
        int maximumAction = 4;
        int currentAttacks = 1;
        int maximumAttacks = 1;
        int weaponIndex = marineClass;
        bool talentCommand = false;
        bool talentMuse = false;
        bool talentInspire = false;
        bool talentInfect = false;
        bool talentDemolitions = false;
        bool talentArmouring = false;
        bool talentLight = false;
        bool talentDark = false;
        int unitMapIndex = -1;

        int marineCount = 4;
        Unit[] testUnits = new Unit[marineCount];

        GameObject commanderPersistentObject = GameObject.Find("_PersistCommanderData");
        PersistCommanderData commandData = commanderPersistentObject.GetComponent<PersistCommanderData>();
        
        // The null check on commanderPersistentObject comes after GetComponent has already been
        // called on it, so it only guards the switch and the commander setup below. When the
        // commander data is missing, no commander is added and the loop below still fills slots
        // from index 1, so testUnits[0] stays null.
        if(commanderPersistentObject && commandData != null)
        {
            // Class names must match these strings exactly. Any other name keeps the random class
            // picked above.
            switch(commandData.className)
            {
                case "Leader":
                    marineClass = 0;
                    break;
                case "Scout":
                    marineClass = 1;
                    break;
                case "Grenadier":
                    marineClass = 2;
                    break;
                case "Support":
                    marineClass = 3;
                    break;
                case "Engineer":
                    marineClass = 4;
                    break;
            }

            mr.marineClass = marineClass;
            mr.givenName = commandData.givenName;
            mr.surName = commandData.surname;
            mr.callsign = commandData.callsign;
            mr.militaryRank = militaryRank;
            mr.serialNumber = GetCommanderSerialNumber();
            mr.level = level;
            mr.experience = experience;
            mr.maximumHealth = maximumHealth;
            mr.currentAction = currentAction;
            mr.maximumAction = maximumAction;
            mr.currentAttacks = currentAttacks;
            mr.maximumAttacks = maximumAttacks;
            mr.armorRating = GetMarineClassBaseArmor(commandData.className);

            mr.weaponIndex = weaponIndex;

            //stat0
            mr.aggression = commandData.aggression;
            //stat1
            mr.initiative = commandData.initiative;
            //stat2
            mr.empathy = commandData.empathy;
            //stat3
            mr.confidence = commandData.confidence;
            //stat4
            mr.will = commandData.will;
            
            mr.mapIndex = unitMapIndex;
            mr.talent11 = talentCommand;
            mr.talent12 = talentInspire;
            mr.talent21 = talentMuse;
            mr.talent22 = talentInfect;
            mr.talent31 = talentDemolitions;
            mr.talent32 = talentLight;
            mr.talent41 = talentDark;
            mr.talent42 = talentArmouring;

            marineRoster.Add(mr);
            //[0]
            testUnits[0] = us.SpawnMarineUnitInShipInterior(marineRoster[0], false);
            UnitClass testUnitClass0 = testUnits[0].gameObject.GetComponent<UnitClass>();
            Unit testUnit0 = testUnits[0].gameObject.GetComponent<Unit>();
            testUnitClass0.isCommander = true;
            testUnitClass0.armorRating = GetMarineClassBaseArmor(commandData.className);
            testUnit0.armor = GetMarineClassBaseArmor(commandData.className);
            //have to reset names as they get overwritten in unitSpawner during Awake()
            testUnitClass0.givenName = commandData.givenName; ;
            testUnitClass0.callsign = commandData.callsign;
            testUnitClass0.surName = commandData.surname;
            testUnitClass0.serialNumber = mr.serialNumber;
            testUnitClass0.aggression = commandData.aggression;
            testUnitClass0.initiative = commandData.initiative;
            testUnitClass0.empathy = commandData.empathy;
            testUnitClass0.confidence = commandData.confidence;
            testUnitClass0.will = commandData.will;
        }
        // Destroying the carrier object right away means a later visit to this scene cannot
        // rebuild a campaign from the same commander data.
        Destroy(commanderPersistentObject, 0);


        //set up marineCount-1
        for (int i = 1; i < marineCount; i++)
        {
            //serial number generation solution
            int[] serialNumbers = new int[marineRoster.Count];

            for(int k = 0; k < marineRoster.Count; k++)
            {
                serialNumbers[k] = marineRoster[k].serialNumber;
            }
            
            mr = GenerateRandomMarine(serialNumbers);
            marineRoster.Add(mr);
            testUnits[i] = us.SpawnMarineUnitInShipInterior(marineRoster[i], false);
        }

        //adjust difficulty here
        InitializeGameMain();
        // commandData is read again here, outside the earlier check, so the persistent commander
        // object is required for difficulty to be set.
        game_main.gameMode = (GAME_MAIN.GameMode)commandData.gameMode;

        int changeHealth=0;
        int changeAction=0;
        int changeArmor=0;
        int changeAttacks=0;

        // These offsets are applied on top of the base stats set in GenerateNewCampaign and
        // GenerateRandomMarine. With base health 4 and 4 action points, Easy gives 7 health and 6
        // actions, while Brutal gives 3 health and 3 actions. Attacks go from 1 to 3 on Easy and
        // stay at 1 on Brutal. A game mode not listed leaves all offsets at zero.
        switch (game_main.gameMode)
        {
            case GAME_MAIN.GameMode.Easy:
                changeHealth = 3;
                changeAction = 2;
                changeArmor = 3;
                changeAttacks = 2;
                break;
            case GAME_MAIN.GameMode.Normal:
                changeHealth = 2;
                changeAction = 1;
                changeArmor = 1;
                changeAttacks = 1;
                break;
            case GAME_MAIN.GameMode.Hard:
                changeHealth = 0;
                changeAction = 0;
                changeArmor = 0;
                changeAttacks = 0;
                break;
            //lower starting stats
            case GAME_MAIN.GameMode.Brutal:
                changeHealth = -1;
                changeAction = -1;
                changeArmor = -1;
                changeAttacks = 0;
                break;
        }

        
        // Current and maximum values are raised together so each marine starts the campaign at
        // full health, moves and attacks.
        for(int i=0; i<marineCount;i++)
        {
            testUnits[i].GetComponent<Unit>().health += changeHealth;
            testUnits[i].GetComponent<UnitClass>().maximumHealth += changeHealth;

            testUnits[i].GetComponent<Unit>().currMoves += changeAction;
            testUnits[i].GetComponent<UnitClass>().maximumAction +=changeAction;

            testUnits[i].GetComponent<UnitClass>().armorRating += changeArmor;


            testUnits[i].GetComponent<Unit>().currAttacks += changeAttacks;
            testUnits[i].GetComponent<UnitClass>().maximumAttacks += changeAttacks;
        }
        
        SetMarineRoster(testUnits);
        InitializeGameMain();
        game_main.SetDefaultValues();
        game_main.InitializeMarineRelationships(testUnits);

        // Saving is delayed by invokeDelay (1 s) so the spawned units exist in the scene before
        // SaveFile collects them.
        Invoke("SaveFromShipInterior", invokeDelay);
    }

    private void SetMarineRoster(Unit[] newMarineRoster)
    {

        GameObject menuButtons = GameObject.Find("_Ship_Menu_Buttons");
        ShipDeckSelection sds = menuButtons.GetComponent<ShipDeckSelection>();
        sds.SetMarineRoster(newMarineRoster);
    }

    public Unit AddMarineToSaveFile(MarineUnit mr)
    {
        GameObject g = GameObject.Find("GAME_MAIN");
        UnitSpawner us = g.GetComponent<UnitSpawner>();

        Unit temp = us.SpawnMarineUnitInShipInterior(mr, false);
        marineRoster.Add(mr);

        GameObject menuButtons = GameObject.Find("_Ship_Menu_Buttons");
        ShipDeckSelection sds = menuButtons.GetComponent<ShipDeckSelection>();

        //ExpandArray
        Unit[] newMarineRoster = new Unit[sds.marineRoster.Length + 1];

        for(int i=0;i<sds.marineRoster.Length;i++)
        {
            newMarineRoster[i] = sds.marineRoster[i];
        }

        newMarineRoster[newMarineRoster.Length-1] = temp;
        SetMarineRoster(newMarineRoster);
        return temp;
    }

    private int GetRandomMarineSerialNumber()
    {
        return UnityEngine.Random.Range(100000, 999999);
    }

    private int GetCommanderSerialNumber()
    {
        return GetRandomMarineSerialNumber();
    }

    public MarineUnit GenerateRandomMarine(int[] serialNumbers)
    {
        GameObject g = GameObject.Find("GAME_MAIN");
        UnitSpawner us = g.GetComponent<UnitSpawner>();
        
        MarineUnit mr;
        mr = new MarineUnit();

        int marineClass = us.GetRandomMarineClass();
        // Names, callsign and rank start empty here. The spawner or the caller fills them in.
        string givenName = string.Empty;
        string surName = string.Empty;
        string callsign = string.Empty;
        string militaryRank = string.Empty;
        int serialNumber = GetRandomMarineSerialNumber();

        // This redraws whenever the candidate matches an existing serial number and rescans the
        // list. The range is 100000–999998, because Random.Range with integers excludes the
        // maximum.
        for(int i=0;i<serialNumbers.Length;i++)
        {
            if(serialNumber == serialNumbers[i])
            {
                serialNumber = GetRandomMarineSerialNumber();
                i = 0;
            }
        }
        

        int level = 0;
        int experience = 0;
        int maximumHealth = 4;
        int currentAction = 4;
        int maximumAction = 4;
        int currentAttacks = 1;
        int maximumAttacks = 1;
        int armorRating = GetMarineClassBaseArmorRating(marineClass);
        int weaponIndex = marineClass;
        // Each personality stat is drawn from 0 to 9 inclusive.
        int aggression = UnityEngine.Random.Range(0, 10);
        int initiative = UnityEngine.Random.Range(0, 10);
        int empathy = UnityEngine.Random.Range(0, 10);
        int confidence = UnityEngine.Random.Range(0, 10);
        int will = UnityEngine.Random.Range(0, 10);
        int marineMapIndex = -1;
        bool talentCommand = false;
        bool talentMuse = false;
        bool talentInspire = false;
        bool talentInfect = false;
        bool talentDemolitions = false;
        bool talentArmouring = false;
        bool talentLight = false;
        bool talentDark = false;

        //unique marine data
        mr.marineClass = marineClass;
        mr.givenName = givenName;
        mr.surName = surName;
        mr.callsign = callsign;
        mr.militaryRank = militaryRank;
        mr.serialNumber = serialNumber;
        mr.level = level;
        mr.experience = experience;
        mr.maximumHealth = maximumHealth;
        mr.currentAction = currentAction;
        mr.maximumAction = maximumAction;
        mr.currentAttacks = currentAttacks;
        mr.maximumAttacks = maximumAttacks;
        mr.armorRating = armorRating;
        mr.weaponIndex = weaponIndex;
        //stat0
        mr.aggression = aggression;
        //stat1
        mr.initiative = initiative;
        //stat2
        mr.empathy = empathy;
        //stat3
        mr.confidence = confidence;
        //stat4
        mr.will = will;
        mr.mapIndex = marineMapIndex;
        mr.talent11 = talentCommand;
        mr.talent12 = talentInspire;
        mr.talent21 = talentMuse;
        mr.talent22 = talentInfect;
        mr.talent31 = talentDemolitions;
        mr.talent32 = talentLight;
        mr.talent41 = talentDark;
        mr.talent42 = talentArmouring;

        return mr;
    }

    
    public void SetLevelLighting()
    {
        
        GameObject lighting;
        switch ((LevelGenerator.LevelType)levelType)
		{
		case LevelGenerator.LevelType.humanShipInterior:
			lighting = humanShipLightingPrefab;
			break;
		case LevelGenerator.LevelType.alienShipInterior:
			lighting = alienShipLightingPrefab;
			break;
        case LevelGenerator.LevelType.robotShipInterior:
            lighting = robotShipLightingPrefab;
            break;
        case LevelGenerator.LevelType.alienTempleRuins:
            lighting = alienTempleLightingPrefab;
            break;
        case LevelGenerator.LevelType.firePlanet:
            lighting = firePlanetLightingPrefab;
            break;
        case LevelGenerator.LevelType.icePlanet:
            lighting = icePlanetLightingPrefab;
            break;
        default:
			lighting = humanShipLightingPrefab;
			break;
		}

		Instantiate(lighting,new Vector3(0f,0f,0f),Quaternion.identity);
    }

    private string GetArmorStringFromArmorName(string armorName)
    {
        // The name is cut at its first '(' so an instance name like "Helmet(Clone)" stores as
        // "Helmet". A name without '(' makes IndexOf return -1 and Substring throws.
        string truncName = armorName.Substring(0, armorName.IndexOf('(',0));
        return truncName;
    }

    //this function determines what should be stored into the file
    private string GetArmorStringToFile(string filePath, string armorType, string armorName, string armorCSign, Color armorColor)
    {
        // Callsigns not found in the table save as -1.
        int armorSaveIndex = GetArmorIndexByCallsign(armorCSign);
        string saveString =
            armorType + " " + armorName + Environment.NewLine +
                armorCSign + " " + armorSaveIndex + Environment.NewLine +
                armorType + "ColorR " + armorColor.r + Environment.NewLine +
                armorType + "ColorG " + armorColor.g + Environment.NewLine +
                armorType + "ColorB " + armorColor.b + Environment.NewLine +
                armorType + "ColorA " + armorColor.a + Environment.NewLine;
        return saveString;
    }
    /// <summary>
    /// The index is class*5 + part, where part is head 0, chest 1, arms 2, legs 3, pack 4, and T2
    /// pieces add 25. For example Grenadier_Leggings is 2*5+3 = 13 and Grenadier_Leggings_T2 is 38.
    /// GetArmorCallsignByIndex must stay the exact inverse of this table.
    /// </summary>
    public int GetArmorIndexByCallsign (string armorCallsign)
    {
        int saveIndex = -1;
        switch(armorCallsign)
        {

            case "Leader_Helmet":
                saveIndex = 0;
                break;
            case "Leader_Chestplate":
                saveIndex = 1;
                break;
            case "Leader_Vambraces":
                saveIndex = 2;
                break;
            case "Leader_Leggings":
                saveIndex = 3;
                break;
            case "Leader_Pack":
                saveIndex = 4;
                break;
            case "Scout_Helmet":
                saveIndex = 5;
                break;
            case "Scout_Chestplate":
                saveIndex = 6;
                break;
            case "Scout_Vambraces":
                saveIndex = 7;
                break;
            case "Scout_Leggings":
                saveIndex = 8;
                break;
            case "Scout_Pack":
                saveIndex = 9;
                break;
            case "Grenadier_Helmet":
                saveIndex = 10;
                break;
            case "Grenadier_Chestplate":
                saveIndex = 11;
                break;
            case "Grenadier_Vambraces":
                saveIndex = 12;
                break;
            case "Grenadier_Leggings":
                saveIndex = 13;
                break;
            case "Grenadier_Pack":
                saveIndex = 14;
                break;
            case "Support_Helmet":
                saveIndex = 15;
                break;
            case "Support_Chestplate":
                saveIndex = 16;
                break;
            case "Support_Vambraces":
                saveIndex = 17;
                break;
            case "Support_Leggings":
                saveIndex = 18;
                break;
            case "Support_Pack":
                saveIndex = 19;
                break;
            case "Engineer_Helmet":
                saveIndex = 20;
                break;
            case "Engineer_Chestplate":
                saveIndex = 21;
                break;
            case "Engineer_Vambraces":
                saveIndex = 22;
                break;
            case "Engineer_Leggings":
                saveIndex = 23;
                break;
            case "Engineer_Pack":
                saveIndex = 24;
                break;

            //t2

            case "Leader_Helmet_T2":
                saveIndex = 25;
                break;
            case "Leader_Chestplate_T2":
                saveIndex = 26;
                break;
            case "Leader_Vambraces_T2":
                saveIndex = 27;
                break;
            case "Leader_Leggings_T2":
                saveIndex = 28;
                break;
            case "Leader_Pack_T2":
                saveIndex = 29;
                break;
            case "Scout_Helmet_T2":
                saveIndex = 30;
                break;
            case "Scout_Chestplate_T2":
                saveIndex = 31;
                break;
            case "Scout_Vambraces_T2":
                saveIndex = 32;
                break;
            case "Scout_Leggings_T2":
                saveIndex = 33;
                break;
            case "Scout_Pack_T2":
                saveIndex = 34;
                break;
            case "Grenadier_Helmet_T2":
                saveIndex = 35;
                break;
            case "Grenadier_Chestplate_T2":
                saveIndex = 36;
                break;
            case "Grenadier_Vambraces_T2":
                saveIndex = 37;
                break;
            case "Grenadier_Leggings_T2":
                saveIndex = 38;
                break;
            case "Grenadier_Pack_T2":
                saveIndex = 39;
                break;
            case "Support_Helmet_T2":
                saveIndex = 40;
                break;
            case "Support_Chestplate_T2":
                saveIndex = 41;
                break;
            case "Support_Vambraces_T2":
                saveIndex = 42;
                break;
            case "Support_Leggings_T2":
                saveIndex = 43;
                break;
            case "Support_Pack_T2":
                saveIndex = 44;
                break;
            case "Engineer_Helmet_T2":
                saveIndex = 45;
                break;
            case "Engineer_Chestplate_T2":
                saveIndex = 46;
                break;
            case "Engineer_Vambraces_T2":
                saveIndex = 47;
                break;
            case "Engineer_Leggings_T2":
                saveIndex = 48;
                break;
            case "Engineer_Pack_T2":
                saveIndex = 49;
                break;
        }
        return saveIndex;
    }

    /// <summary>
    /// Indices outside 0–49, including the -1 used for unknown callsigns, return an empty string.
    /// </summary>
    public string GetArmorCallsignByIndex(int armorIndex)
    {
        string newArmorCallsign = string.Empty;
        switch (armorIndex)
        {
            case 0:
                newArmorCallsign = "Leader_Helmet";
                break;
            case 1:
                newArmorCallsign = "Leader_Chestplate";
                break;
            case 2:
                newArmorCallsign = "Leader_Vambraces";
                break;
            case 3:
                newArmorCallsign = "Leader_Leggings";
                break;
            case 4:
                newArmorCallsign = "Leader_Pack";
                break;
            case 5:
                newArmorCallsign = "Scout_Helmet";
                break;
            case 6:
                newArmorCallsign = "Scout_Chestplate";
                break;
            case 7:
                newArmorCallsign = "Scout_Vambraces";
                break;
            case 8:
                newArmorCallsign = "Scout_Leggings";
                break;
            case 9:
                newArmorCallsign = "Scout_Pack";
                break;
            case 10:
                newArmorCallsign = "Grenadier_Helmet";
                break;
            case 11:
                newArmorCallsign = "Grenadier_Chestplate";
                break;
            case 12:
                newArmorCallsign = "Grenadier_Vambraces";
                break;
            case 13:
                newArmorCallsign = "Grenadier_Leggings";
                break;
            case 14:
                newArmorCallsign = "Grenadier_Pack";
                break;
            case 15:
                newArmorCallsign = "Support_Helmet";
                break;
            case 16:
                newArmorCallsign = "Support_Chestplate";
                break;
            case 17:
                newArmorCallsign = "Support_Vambraces";
                break;
            case 18:
                newArmorCallsign = "Support_Leggings";
                break;
            case 19:
                newArmorCallsign = "Support_Pack";
                break;
            case 20:
                newArmorCallsign = "Engineer_Helmet";
                break;
            case 21:
                newArmorCallsign = "Engineer_Chestplate";
                break;
            case 22:
                newArmorCallsign = "Engineer_Vambraces";
                break;
            case 23:
                newArmorCallsign = "Engineer_Leggings";
                break;
            case 24:
                newArmorCallsign = "Engineer_Pack";
                break;

            //t2

            case 25:
                newArmorCallsign = "Leader_Helmet_T2";
                break;
            case 26:
                newArmorCallsign = "Leader_Chestplate_T2";
                break;
            case 27:
                newArmorCallsign = "Leader_Vambraces_T2";
                break;
            case 28:
                newArmorCallsign = "Leader_Leggings_T2";
                break;
            case 29:
                newArmorCallsign = "Leader_Pack_T2";
                break;
            case 30:
                newArmorCallsign = "Scout_Helmet_T2";
                break;
            case 31:
                newArmorCallsign = "Scout_Chestplate_T2";
                break;
            case 32:
                newArmorCallsign = "Scout_Vambraces_T2";
                break;
            case 33:
                newArmorCallsign = "Scout_Leggings_T2";
                break;
            case 34:
                newArmorCallsign = "Scout_Pack_T2";
                break;
            case 35:
                newArmorCallsign = "Grenadier_Helmet_T2";
                break;
            case 36:
                newArmorCallsign = "Grenadier_Chestplate_T2";
                break;
            case 37:
                newArmorCallsign = "Grenadier_Vambraces_T2";
                break;
            case 38:
                newArmorCallsign = "Grenadier_Leggings_T2";
                break;
            case 39:
                newArmorCallsign = "Grenadier_Pack_T2";
                break;
            case 40:
                newArmorCallsign = "Support_Helmet_T2";
                break;
            case 41:
                newArmorCallsign = "Support_Chestplate_T2";
                break;
            case 42:
                newArmorCallsign = "Support_Vambraces_T2";
                break;
            case 43:
                newArmorCallsign = "Support_Leggings_T2";
                break;
            case 44:
                newArmorCallsign = "Support_Pack_T2";
                break;
            case 45:
                newArmorCallsign = "Engineer_Helmet_T2";
                break;
            case 46:
                newArmorCallsign = "Engineer_Chestplate_T2";
                break;
            case 47:
                newArmorCallsign = "Engineer_Vambraces_T2";
                break;
            case 48:
                newArmorCallsign = "Engineer_Leggings_T2";
                break;
            case 49:
                newArmorCallsign = "Engineer_Pack_T2";
                break;
        }
        return newArmorCallsign;
    }

    
    void InitializeMainMenuSavePreview()
    {
    }

    void FillTileNodeUnit(NaviUnit unit)
    {
        TileNode node;
        int xPos = (int)unit.gameObject.transform.position.x;
        int zPos = (int)unit.gameObject.transform.position.z;

        GameObject tileNodeObj = GameObject.Find("node_" + xPos + "_" + zPos);

        if (tileNodeObj != null)
        {
            node = tileNodeObj.GetComponent<TileNode>();
            node.units.Add(unit);
        }
    }

    /// <summary>
    /// Tile nodes are found by name from the unit's truncated x and z, for example position (12.7,
    /// 0, 5.2) looks for "node_12_5". Each matching node's unit list is cleared first, so it holds
    /// exactly one unit afterwards.
    /// </summary>
    void FillTileNodeUnits()
    {
        GameController gm = GameObject.Find("GAME_MAIN").GetComponent<GameController>();

        Unit unit;
        GameObject tileNodeObj;
        TileNode node;
        int x;
        int z;
        for (int i = 0; i < gm.units[0].Count; i++)
        {
            unit = gm.units[0][i];
            x = (int)unit.transform.position.x;
            z = (int)unit.transform.position.z;
            tileNodeObj = GameObject.Find("node_" + x + "_" + z);

            if (tileNodeObj != null)
            {
                node = tileNodeObj.GetComponent<TileNode>();
                node.units.Clear();
                node.units.Add(unit);
            }
        }

        gm.DelaySelectFirstUnit();

        for (int i = 0; i < gm.units[1].Count; i++)
        {
            unit = gm.units[1][i];
            x = (int)unit.transform.position.x;
            z = (int)unit.transform.position.z;
            tileNodeObj = GameObject.Find("node_" + x + "_" + z);

            if (tileNodeObj != null)
            {
                node = tileNodeObj.GetComponent<TileNode>();

                
                node.units.Clear();
                node.units.Add(unit);
            }
        }
    }

    public void SpawnMarine()
    {
        // The random marine is checked only against serial numbers in marineRoster, not against
        // units already spawned in the scene.
        int[] serialNumbers = new int[marineRoster.Count];

        for (int i = 0; i < serialNumbers.Length; i++)
        {
            serialNumbers[i] = marineRoster[i].serialNumber;
        }
        
        MarineUnit newMarine = GenerateRandomMarine(serialNumbers);

        UnitSpawner us = null;
        GameObject gameMainObj = GameObject.Find("GAME_MAIN");
        if (gameMainObj)
        {
            us = gameMainObj.GetComponent<UnitSpawner>();
        }
        
        Unit unitTemp = us.SpawnUnitAtPosition(newMarine.marineClass, 
                                                 newMarine.portrait, 
                                                 newMarine.givenName,
                                                 newMarine.surName,
                                                 newMarine.callsign,
                                                 newMarine.militaryRank,
                                                 newMarine.serialNumber,
                                                 newMarine.level,
                                                 newMarine.experience,
                                                 newMarine.currentHealth,
                                                 newMarine.maximumHealth,
                                                 newMarine.currentAction,
                                                 newMarine.maximumAction,
                                                 newMarine.currentAttacks,
                                                 newMarine.maximumAttacks,
                                                 newMarine.armorRating,
                                                 newMarine.weaponIndex,
                                                 newMarine.weaponDamageMod,
                                                 newMarine.weaponCritDamageMod ,
                                                 newMarine.weaponCritRangeMod,
                                                 newMarine.weaponAccuracyMod ,
                                                 newMarine.weaponAmmoToFireMod,
                                                 newMarine.mapIndex,
                                                 newMarine.talent11,
                                                 newMarine.talent12,
                                                 newMarine.talent21,
                                                 newMarine.talent22,
                                                 newMarine.talent31,
                                                 newMarine.talent32,
                                                 newMarine.talent41,
                                                 newMarine.talent42,
                                                 newMarine.promoted,
                                                 newMarine.speedy,
                                                 newMarine.assaulted,
                                                 newMarine.missed,
                                                 newMarine.lizEngland,
                                                 newMarine.meatshield,
                                                 newMarine.spotted,
                                                 newMarine.veteran,
                                                 newMarine.boarded,
                                                 newMarine.ammoHog,
                                                 newMarine.locked,
                                                 newMarine.hacked,
                                                 newMarine.lootMonger,
                                                 newMarine.hulked,
                                                 newMarine.promotedRank,
                                                 newMarine.speedyRank,
                                                 newMarine.assaultedRank,
                                                 newMarine.lizEnglandRank,
                                                 newMarine.meatshieldRank,
                                                 newMarine.veteranRank,
                                                 newMarine.ammoHogRank,
                                                 newMarine.humanDamageDealt,
                                                 newMarine.alienDamageDealt,
                                                 newMarine.robotDamageDealt,
                                                 newMarine.humanDamageTaken,
                                                 newMarine.alienDamageTaken,
                                                 newMarine.robotDamageTaken,
                                                 newMarine.isCommander,
                                                 newMarine.armor,
                                                 newMarine.aggression,
                                                 newMarine.initiative,
                                                 newMarine.empathy,
                                                 newMarine.confidence,
                                                 newMarine.will,
                                                 newMarine.unitAbility1,
                                                 newMarine.unitAbility2,
                                                 newMarine.unitAbility3,
                                                 newMarine.headArmorIndex,
                                                 newMarine.torsoArmorIndex,
                                                 newMarine.armsArmorIndex,
                                                 newMarine.legsArmorIndex,
                                                 newMarine.packArmorIndex);

        GameController g = GameObject.Find("GAME_MAIN").GetComponent<GameController>();
        unitTemp.GetComponent<UnitClass>().InitializeUnitState();
        // Health, moves and attacks are filled to their maximums after InitializeUnitState,
        // because the generated struct leaves the current values at zero.
        unitTemp.health = unitTemp.GetComponent<UnitClass>().maximumHealth;
        unitTemp.currMoves = unitTemp.GetComponent<UnitClass>().maximumAction;
        unitTemp.currAttacks = unitTemp.GetComponent<UnitClass>().maximumAttacks;

        // These use the same class*5 + part layout as the armour table, giving the tier-one set
        // for the class. A Support marine (class 3), for example, gets 15, 16, 17, 18 and 19. They
        // are set after SpawnUnitAtPosition, so that call still received the struct's default
        // indices.
        newMarine.headArmorIndex = newMarine.marineClass * 5;
        newMarine.torsoArmorIndex = newMarine.marineClass * 5 + 1;
        newMarine.armsArmorIndex = newMarine.marineClass * 5 + 2;
        newMarine.legsArmorIndex = newMarine.marineClass * 5 + 3;
        newMarine.packArmorIndex = newMarine.marineClass * 5 + 4;
        ArmourManager am = unitTemp.gameObject.GetComponent<ArmourManager>();
        am.QueueLoadCustomArmorSet(newMarine.headArmorIndex, newMarine.torsoArmorIndex, newMarine.armsArmorIndex, newMarine.legsArmorIndex, newMarine.packArmorIndex);

        rosterCount = g.units[0].Count;
    }

    public bool RunScoreFileExists()
    {
        if (!System.IO.Directory.Exists(GetRunScoresPath()))
        {
            System.IO.Directory.CreateDirectory(GetRunScoresPath());
            return false;
        }

        if (System.IO.File.Exists(GetRunScoresPath() + runScoresFileName))
        {
            return true;
        }

        return false;
    }

    public void SaveRunScore()
    {
        WriteRunScoreToFile(game_main.playerRunScore);
    }

    public string[] GetRunScores()
    {
        string filePath = GetRunScoresPath()+ runScoresFileName;

        if (!RunScoreFileExists())
        {
            ClearRunScoresFile();
        }

        string value = ReadAllText(filePath);

        string[] splitFileLines = value.Split('\n');
        return splitFileLines;
    }

    private void WriteRunScoreToFile(int runScore)
    {

        string filePath = GetRunScoresPath() + runScoresFileName;
        

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(runScore + " " + gameVersion + Environment.NewLine);

        ThreadedSaveFile(filePath, sb);
    }

    public void ClearRunScoresFile()
    {
        string filePath = GetRunScoresPath() + runScoresFileName;
        WriteAllText(filePath, string.Empty);
    }

    public void WriteRunScoresToFile(string[] runScores, string[] versions, int records)
    {
        // Scores and versions must be parallel arrays. When their lengths differ, nothing is
        // written.
        if (runScores.Length == versions.Length)
        {
            string filePath = GetRunScoresPath() + runScoresFileName;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The last element is skipped because splitting text that ends in a newline leaves an
            // empty final entry. Up to `records` entries are then written newest-first. For
            // example, with 6 entries (5 scores plus the empty one) and records 3, i runs 4, 3, 2.
            for (int i = runScores.Length - 2; i > runScores.Length - records - 2; i--)
            {
                // This bound keeps a records value larger than the number of scores from indexing
                // below zero.
                if (i >= 0 && i < runScores.Length)
                {
                    sb.Append(runScores[i] + " " + versions[i] + Environment.NewLine);
                }
            }

            ThreadedSaveFile(filePath, sb);
        }
    }
    
    private void ThreadedRunScoreSaveFile(string filePath, StringBuilder sb)
    {
        SaveOnlyRunScore(filePath, sb);
    }

    private void SaveOnlyRunScore(string filePath, StringBuilder sb)
    {
        AppendAllText(filePath, sb.ToString());
    }

    public bool LevelScoresFileExists()
    {
        if (!System.IO.Directory.Exists(GetLevelScoresPath()))
        {
            System.IO.Directory.CreateDirectory(GetLevelScoresPath());
            return false;
        }

        if (System.IO.File.Exists(GetLevelScoresPath() + levelScoresFileName))
        {
            return true;
        }

        return false;
    }

    public void ClearLevelScoreStats()
    {
        string newLevelScores = string.Empty;

        string[] scoreRatings = Enum.GetNames(typeof(GAME_MAIN.PlayerScoreRatings));

        // Index 0 of the enum is skipped, so line i of the file holds enum name i+1 with a
        // starting value of 0. Every line ends in a newline, which leaves an empty final entry
        // when the file is split.
        for (int i = 1; i < scoreRatings.Length; i++)
        {
            newLevelScores += scoreRatings[i] + " 0" + Environment.NewLine;
        }

        // Level scores are written under the run scores path even though LevelScoresFileExists
        // checks the level scores path. The file is only found by that check when the two paths
        // are the same.
        string filePath = GetRunScoresPath() + levelScoresFileName;
        WriteAllText(filePath, newLevelScores);
    }

    public void WriteLevelScoreStats(GAME_MAIN.PlayerScoreRatings psr, int value)
    {
        if (LevelScoresFileExists())
        {
            string[] splitFileLines = GetLevelScoreStats();
            string key = psr.ToString();
            int keyLine = GetLineOfKeyFromLines(splitFileLines, key);

            // The given value is added to the stored count rather than replacing it. A key missing
            // from the file makes keyLine -1 and throws.
            int originalValue = GetIntValueFromString(splitFileLines[keyLine]);
            splitFileLines[keyLine] = key + " " + (originalValue + value);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            string filePath = GetRunScoresPath() + levelScoresFileName;

            WriteAllText(GetRunScoresPath() + levelScoresFileName, string.Empty);

            for (int i = 0; i < splitFileLines.Length; i++)
            {
                // No newline is written after the last line, so an existing trailing empty entry
                // is written back without gaining another newline.
                if (i < splitFileLines.Length - 1)
                {
                    sb.Append(splitFileLines[i] + Environment.NewLine);
                }
                else
                {
                    sb.Append(splitFileLines[i]);
                }
            }

            AppendAllText(filePath, sb.ToString());
        }
    }

    public string[] GetLevelScoreStats()
    {
        string filePath = GetRunScoresPath() + levelScoresFileName;

        string scoresList = ReadAllText(filePath);

        string[] splitFileLines = SplitStringNewlines(scoresList);

        return splitFileLines;
    }

    public string[,] GetSplitLevelScoreStats()
    {
        string[] filePathLines = GetLevelScoreStats();
        // SplitStringNewlines has dropped the empty trailing entry, so every line is a row. Rows
        // whose line does not split into exactly two words stay null.
        string[,] newString = new string[filePathLines.Length, 3];
        for (int i = 0; i < filePathLines.Length; i++)
        {
            string[] tempString = filePathLines[i].Split(' ');

            if(tempString.Length == 2)
            {
                newString[i, 0] = AddSpaceBeforeUpperChars(tempString[0]);
                newString[i, 1] = tempString[1]; //playerScore to display
                // The +1 undoes the offset from ClearLevelScoreStats, so line i pairs with score
                // value i+1.
                newString[i, 2] = GAME_MAIN.scoreValues[i+1].ToString();
            }
        }
        return newString;
    }

    /// <summary>
    /// Holds unit lists for players at index 0 and enemies at index 1, matching how SaveFile and
    /// FillTileNodeUnits index GameController.units.
    /// </summary>
    struct GameControllerUnits
    {
        public List<Unit>[] units;
    }

    /// <summary>
    /// A plain copy of one marine's saved fields. The field order mirrors the per-marine lines in
    /// SaveFile and the read order in LoadMarineData.
    /// </summary>
    public struct MarineUnit
    {
        public int marineClass;
        public string portrait;
        public string givenName;
        public string surName;
        public string callsign;
        public string militaryRank;
        public int serialNumber;
        public int level;
        public int experience;
        public int currentHealth;
        public int maximumHealth;
        public int currentAction;
        public int maximumAction;
        public int currentAttacks;
        public int maximumAttacks;
        public int armorRating;
        public int weaponIndex;
        public int weaponDamageMod;
        public int weaponCritDamageMod;
        public int weaponCritRangeMod;
        public int weaponAccuracyMod;
        public int weaponAmmoToFireMod;
        public int aggression;
        public int initiative;
        public int empathy;
        public int confidence;
        public int will;
        public int mapIndex;
        public bool talent11;
        public bool talent12;
        public bool talent21;
        public bool talent22;
        public bool talent31;
        public bool talent32;
        public bool talent41;
        public bool talent42;
        public int promoted;
        public int speedy;
        public int assaulted;
        public int missed;
        public int lizEngland;
        public int meatshield;
        public int spotted;
        public int veteran;
        public int boarded;
        public int ammoHog;
        public int locked;
        public int hacked;
        public int lootMonger;
        public int hulked;
        public int promotedRank;
        public int speedyRank;
        public int assaultedRank;
        public int lizEnglandRank;
        public int meatshieldRank;
        public int veteranRank;
        public int ammoHogRank;

        public int humanDamageDealt;
        public int alienDamageDealt;
        public int robotDamageDealt;
        public int humanDamageTaken;
        public int alienDamageTaken;
        public int robotDamageTaken;

        public bool isCommander;
        public int armor;
        public int unitAbility1;
        public int unitAbility2;
        public int unitAbility3;

        public int headArmorIndex;
        public int torsoArmorIndex;
        public int armsArmorIndex;
        public int legsArmorIndex;
        public int packArmorIndex;
    }
}
