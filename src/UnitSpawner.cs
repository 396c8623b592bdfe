/*
 * Creates marine and enemy units from prefab arrays, places them on tiles of the LevelGenerator
 * map, parents them under named grouping objects and records them in a two-entry list array (entry
 * 0 marines, entry 1 enemies). Tile indices are decoded as x = index % 64 and z = index / 64, and
 * tile placement is measured against a centre point at (32, 0.5, 32). Saved marines go through
 * SpawnUnitAtPosition, which picks a landing tile near the centre when none is given. Random enemy
 * waves start with DelayedEnemyUnitRandomSpawns, which spawns a difficulty-scaled number of
 * enemies far from the centre and reports the count to SaveManager. Scene objects such as
 * "MasterObject" and "GAME_MAIN" are looked up by name on each call, so they must exist when these
 * methods run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitSpawner : MonoBehaviour {
    /// <summary>
    /// Prefabs indexed by class number. Marine spawns read it with the saved class, and enemy
    /// spawns read entries 5 to 14 depending on level type, so an index past its end throws.
    /// </summary>
    public GameObject[] marinePrefabs;
    /// <summary>
    /// Instantiated as a child of commanders and of class 0 marines that have talent32.
    /// </summary>
    public GameObject commanderShieldPrefab;
    /// <summary>
    /// Parent transform for every enemy made by SpawnEnemyUnitAtPosition; SpawnRandomUnits moves it
    /// under the "_Units" grouping object.
    /// </summary>
    public GameObject _EnemyUnits;
    /// <summary>
    /// SpawnUnitAtPosition picks the entry as playerSide - 1, so a unit's playerSide must be 1 or
    /// 2, while enemy paths always use entry 1.
    /// </summary>
    public List<Unit>[] units = new List<Unit>[2] {
        new List<Unit>(),
        new List<Unit>()
    };

    /// <summary>
    /// Searches the parent and all descendants, inactive ones included because of the true
    /// argument, and returns the first object whose name matches exactly, or null when none does.
    /// </summary>
    public static GameObject GetChildGameObject(GameObject parentObject, string childName) {
        Transform[] transforms = parentObject.transform.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in transforms) {
            if (t.gameObject.name == childName) {
                return t.gameObject;
            }
        }

        return null;
    }

    public int GetRandomMarineClass() {
        // The integer overload excludes the upper bound, so the result is 0 to 4.
        return UnityEngine.Random.Range(0, 5);
    }

    /// <summary>
    /// Spawns a marine from saved values. A mapIndex of -1 requests a random landing tile; if that
    /// search fails or the map has no node at the index, it returns null before creating anything.
    /// Otherwise it registers the unit on the tile, then adds weapon, optional shield, name, random
    /// facing, side-list entry, GameController hookup and armour. Last of all, it passes the saved
    /// stats to UnitClass in the same parameter order.
    /// </summary>
    public Unit SpawnUnitAtPosition(int marineClass, string portrait, string givenName, string surName, string callsign, string militaryRank, int serialNumber, int level, int experience, int currentHealth, int maximumHealth, int currentAction, int maximumAction, int currentAttacks, int maximumAttacks, int armorRating, int weaponIndex, int weaponDamageMod, int weaponCritDamageMod, int weaponCritRangeMod, int weaponAccuracyMod, int weaponAmmoToFireMod, int mapIndex, bool talent11, bool talent12, bool talent21, bool talent22, bool talent31, bool talent32, bool talent41, bool talent42, int promoted, int speedy, int assaulted, int missed, int lizEngland, int meatshield, int spotted, int veteran, int boarded, int ammoHog, int locked, int hacked, int lootMonger, int hulked, int promotedRank, int speedyRank, int assaultedRank, int lizEnglandRank, int meatshieldRank, int veteranRank, int ammoHogRank, int humanDamageDealt, int alienDamageDealt, int robotDamageDealt, int humanDamageTaken, int alienDamageTaken, int robotDamageTaken, bool isCommander, int armor, int aggression, int initiative, int empathy, int confidence, int will, int unitAbility1, int unitAbility2, int unitAbility3, int headArmorIndex, int torsoArmorIndex, int armsArmorIndex, int legsArmorIndex, int packArmorIndex) {
        // Reuses an existing "_PlayerUnits" object or creates one, so repeated spawns share one
        // parent.
        GameObject parentObject = GameObject.Find("_PlayerUnits");
        if (parentObject == null) {
            parentObject = new GameObject();
            parentObject.name = "_PlayerUnits";
        }

        var levelGenerator = GameObject.Find("MasterObject").GetComponent<LevelGenerator>();
        Unit uPrefab = marinePrefabs[marineClass].GetComponent<Unit>();
        GameController gameController = GameObject.Find("GAME_MAIN").GetComponent<GameController>();

        if (mapIndex == -1) {
            // A landing search can return -1 when it fails. No unit is spawned in that case.
            mapIndex = GetMarineCapsuleLandingIndex(levelGenerator.map, gameController.unitFabs);
        }

        // Checked after the search because the search itself may yield -1; the second test covers
        // a map slot with no node.
        if (mapIndex == -1 || levelGenerator.map[mapIndex] == null) {
            return null;
        }

        // The tile's unit list is created lazily, on the first unit placed there.
        if (levelGenerator.map[mapIndex].units == null) {
            levelGenerator.map[mapIndex].units = new List<NaviUnit>();
        }

        // The tile's list receives the prefab's Unit component, and NaviUnit.SpawnUnit then
        // creates the instance on that same node.
        levelGenerator.map[mapIndex].units.Add(uPrefab);
        Unit newUnit = (Unit)NaviUnit.SpawnUnit(uPrefab.gameObject, levelGenerator.map, levelGenerator.map[mapIndex]);

        //Spawn weapon
        var wManager = newUnit.gameObject.GetComponent<WeaponManager>();
        // The weapon is requested by index through a delayed load rather than equipped
        // immediately.
        wManager.DelayedLoadAndEquipWeapon(weaponIndex);

        //Spawn shield
        if (isCommander || (talent32 && marineClass == 0)) {
            // The shield is parented before its local offset, scale and rotation are set, so it
            // sits 0.5 above the unit's origin at 1.1 scale and is turned 90 degrees about z.
            GameObject shield = Instantiate(commanderShieldPrefab, Vector3.zero, Quaternion.identity);
            shield.gameObject.transform.parent = newUnit.gameObject.transform;
            shield.transform.localPosition = new Vector3(0, 0.5f, 0);
            shield.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            shield.transform.Rotate(new Vector3(0f, 0f, 90.0f));
        }

        // Builds the display name as rank, dot, given name, quoted callsign, surname; for example
        // Rank, Given, Call and Sur give: Rank. Given "Call" Sur.
        newUnit.gameObject.name = militaryRank + ". " + givenName + " \"" + callsign + "\" " + surName;
        newUnit.mapIndex = mapIndex;
        // Range(0, 4) on integers returns 0 to 3, so the yaw is 0, 90, 180 or 270 degrees.
        float randomRotationIndex = UnityEngine.Random.Range(0, 4);
        newUnit.gameObject.transform.rotation = Quaternion.Euler(0f, 90.0f * randomRotationIndex, 0f);
        units[newUnit.playerSide - 1].Add(newUnit);
        newUnit.transform.parent = parentObject.transform;
        // Runs after the unit is listed and parented, so GameController sees a fully placed unit.
        gameController.InitOnUnitEvent(newUnit);

        var armourManager = newUnit.gameObject.GetComponent<ArmourManager>();
        // The five armour pieces are queued by index for later loading.
        armourManager.QueueLoadCustomArmorSet(headArmorIndex, torsoArmorIndex, armsArmorIndex, legsArmorIndex, packArmorIndex);
        newUnit.gameObject.GetComponent<UnitClass>().AssignSaveFileData(marineClass, portrait, givenName, surName, callsign, militaryRank, serialNumber, level, experience, currentHealth, maximumHealth, currentAction, maximumAction, currentAttacks, maximumAttacks, armorRating, weaponIndex, weaponDamageMod, weaponCritDamageMod, weaponCritRangeMod, weaponAccuracyMod, weaponAmmoToFireMod, mapIndex, talent11, talent12, talent21, talent22, talent31, talent32, talent41, talent42, promoted, speedy, assaulted, missed, lizEngland, meatshield, spotted, veteran, boarded, ammoHog, locked, hacked, lootMonger, hulked, promotedRank, speedyRank, assaultedRank, lizEnglandRank, meatshieldRank, veteranRank, ammoHogRank, humanDamageDealt, alienDamageDealt, robotDamageDealt, humanDamageTaken, alienDamageTaken, robotDamageTaken, isCommander, armor, aggression, initiative, empathy, confidence, will, unitAbility1, unitAbility2, unitAbility3, headArmorIndex, torsoArmorIndex, armsArmorIndex, legsArmorIndex, packArmorIndex);

        return newUnit;
    }

    /// <summary>
    /// Builds a marine for the ship interior without any map tile. It instantiates the prefab
    /// directly at (0, 0, -1) facing 180 degrees, under "_PlayerUnits", and does not add it to the
    /// side lists. With loadFromFile the whole saved record goes to UnitClass; otherwise only
    /// serial number, commander flag, armour and personality stats are copied. Either way Reset
    /// runs before the Unit is returned.
    /// </summary>
    public Unit SpawnMarineUnitInShipInterior(SaveManager.MarineUnit mu, bool loadFromFile) {
        GameObject parentObject = GameObject.Find("_PlayerUnits");
        if (parentObject == null) {
            parentObject = new GameObject();
            parentObject.name = "_PlayerUnits";
        }

        Unit uPrefab = marinePrefabs[mu.marineClass].GetComponent<Unit>();
        var gObject = Instantiate(uPrefab.gameObject);
        gObject.transform.position = new Vector3(0, 0, -1);
        gObject.transform.rotation = Quaternion.Euler(0, 180, 0);
        gObject.name = mu.militaryRank + ". " + mu.givenName + " \"" + mu.callsign + "\" " + mu.surName;
        var newUnit = gObject.GetComponent<Unit>();
        newUnit.marineClass = mu.marineClass;
        newUnit.mapIndex = mu.mapIndex;
        gObject.transform.parent = parentObject.transform;

        if (loadFromFile) {
            // The current action and attack slots receive the saved maximum values rather than
            // separate current ones.
            newUnit.gameObject.GetComponent<UnitClass>().AssignSaveFileData(mu.marineClass, mu.portrait, mu.givenName, mu.surName, mu.callsign, mu.militaryRank, mu.serialNumber, mu.level, mu.experience, mu.currentHealth, mu.maximumHealth, mu.maximumAction, mu.maximumAction, mu.maximumAttacks, mu.maximumAttacks, mu.armorRating, mu.weaponIndex, mu.weaponDamageMod, mu.weaponCritDamageMod, mu.weaponCritRangeMod, mu.weaponAccuracyMod, mu.weaponAmmoToFireMod, mu.mapIndex, mu.talent11, mu.talent12, mu.talent21, mu.talent22, mu.talent31, mu.talent32, mu.talent41, mu.talent42, mu.promoted, mu.speedy, mu.assaulted, mu.missed, mu.lizEngland, mu.meatshield, mu.spotted, mu.veteran, mu.boarded, mu.ammoHog, mu.locked, mu.hacked, mu.lootMonger, mu.hulked, mu.promotedRank, mu.speedyRank, mu.assaultedRank, mu.lizEnglandRank, mu.meatshieldRank, mu.veteranRank, mu.ammoHogRank, mu.humanDamageDealt, mu.alienDamageDealt, mu.robotDamageDealt, mu.humanDamageTaken, mu.alienDamageTaken, mu.robotDamageTaken, mu.isCommander, mu.armor, mu.aggression, mu.initiative, mu.empathy, mu.confidence, mu.will, mu.unitAbility1, mu.unitAbility2, mu.unitAbility3, mu.headArmorIndex, mu.torsoArmorIndex, mu.armsArmorIndex, mu.legsArmorIndex, mu.packArmorIndex);
        } else {
            var uClass = gObject.GetComponent<UnitClass>();
            uClass.serialNumber = mu.serialNumber;
            uClass.isCommander = mu.isCommander;
            uClass.armorRating = mu.armorRating;
            uClass.armor = mu.armor;
            uClass.aggression = mu.aggression;
            uClass.initiative = mu.initiative;
            uClass.empathy = mu.empathy;
            uClass.confidence = mu.confidence;
            uClass.will = mu.will;
        }

        // Reset runs after the stats are assigned in either branch.
        gObject.GetComponent<Unit>().Reset();

        return gObject.GetComponent<Unit>();
    }

    /// <summary>
    /// Spawns one enemy of the given class on mapIndex. It sets name, health, moves and armour
    /// rating from the arguments. Air-tile units are raised by one unit, and difficulty offsets
    /// apply unless loadFromFile is set. Unlike the marine path, there is no check here that the
    /// map slot holds a node.
    /// </summary>
    public Unit SpawnEnemyUnitAtPosition(int enemyClass, int health, int action, int armor, int mapIndex, bool loadFromFile) {
        var levelGenerator = GameObject.Find("MasterObject").GetComponent<LevelGenerator>();
        Unit uPrefab = marinePrefabs[enemyClass].GetComponent<Unit>();

        if (levelGenerator.map[mapIndex].units == null) {
            levelGenerator.map[mapIndex].units = new List<NaviUnit>();
        }

        levelGenerator.map[mapIndex].units.Add(uPrefab);
        Unit newUnit = (Unit)NaviUnit.SpawnUnit(uPrefab.gameObject, levelGenerator.map, levelGenerator.map[mapIndex]);
        newUnit.gameObject.name = "EnemyUnit_" + mapIndex;
        newUnit.unitName = "ENEMYUNIT";
        newUnit.mapIndex = mapIndex;
        newUnit.health = health;
        newUnit.currMoves = action;

        newUnit.gameObject.GetComponent<UnitClass>().armorRating = armor;
        newUnit.loadedFromFile = true; //dont adjust enemy stats

        float randomRotationIndex = UnityEngine.Random.Range(0, 4);
        newUnit.gameObject.transform.rotation = Quaternion.Euler(0f, 90.0f * randomRotationIndex, 0f);
        // Units standing on an air tile are lifted one unit above their spawned position.
        if (newUnit.tileLevel == TileNode.TileType.Air) {
            newUnit.gameObject.transform.position += new Vector3(0f, 1.0f, 0f);
        }


        // Offsets by mode, as health/action/armour/attacks: Easy -2/-2/-2/0, Normal -1/-1/-1/0,
        // Hard none, Brutal +2/+1/+2/+1. For example, health 10, action 4 and armour 3 become 12,
        // 5 and 5 on Brutal, or 8, 2 and 1 on Easy.
        if (!loadFromFile) {
            int tempHealth = 0;
            int tempAction = 0;
            int tempArmor = 0;
            int tempAttack = 0;

            // A mode not listed here leaves all four offsets at zero.
            switch (GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().gameMode) {
                case GAME_MAIN.GameMode.Easy:
                    tempHealth = -2;
                    tempAction = -2;
                    tempArmor = -2;
                    tempAttack = 0;
                    break;

                case GAME_MAIN.GameMode.Normal:
                    tempHealth = -1;
                    tempAction = -1;
                    tempArmor = -1;
                    tempAttack = 0;
                    break;

                case GAME_MAIN.GameMode.Hard:
                    tempHealth = 0;
                    tempAction = 0;
                    tempArmor = 0;
                    tempAttack = 0;
                    break;

                case GAME_MAIN.GameMode.Brutal:
                    tempHealth = 2;
                    tempAction = 1;
                    tempArmor = 2;
                    tempAttack = 1;
                    break;
            }

            newUnit.health += tempHealth;
            newUnit.currMoves += tempAction;
            newUnit.gameObject.GetComponent<UnitClass>().armorRating += tempArmor;
            // Attacks are not set from an argument, so this adds to whatever currAttacks the
            // spawned prefab already holds.
            newUnit.currAttacks += tempAttack;

        }

        // Enemies always go into entry 1, whatever their playerSide.
        units[1].Add(newUnit);
        newUnit.transform.parent = _EnemyUnits.transform;

        return newUnit;
    }

    /// <summary>
    /// Scans GameController's marine list, not this class's units field, and reports false as soon
    /// as any marine stands on the index.
    /// </summary>
    private bool TileNodeIsClearOfMarines(int index) {
        GameController gameController = GameObject.Find("GAME_MAIN").GetComponent<GameController>();
        for (int i = 0; i < gameController.units[0].Count; i++) {
            if (gameController.units[0][i].mapIndex == index) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same scan as the marine check, over GameController's enemy list.
    /// </summary>
    private bool TileNodeIsClearOfEnemies(int index) {
        GameController gameController = GameObject.Find("GAME_MAIN").GetComponent<GameController>();
        for (int i = 0; i < gameController.units[1].Count; i++) {
            if (gameController.units[1][i].mapIndex == index) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Public entry point that fetches the map and unit prefabs from the scene and runs the landing
    /// search.
    /// </summary>
    public int GetMarineCapsuleLandingIndex() {
        var levelGenerator = GameObject.Find("MasterObject").GetComponent<LevelGenerator>();
        GameController gameController = GameObject.Find("GAME_MAIN").GetComponent<GameController>();
        GameObject[] unitFabs = gameController.unitFabs;

        return GetMarineCapsuleLandingIndex(levelGenerator.map, unitFabs);
    }

    /// <summary>
    /// Rejection sampling: draw random indices until one is standable for the unitFabs[1] prefab,
    /// free of marines, free of clutter and within 4 of the centre. It returns -1 once count
    /// exceeds 9999, that is after 10000 failed draws.
    /// </summary>
    private int GetMarineCapsuleLandingIndex(MapNav map, GameObject[] unitFabs) {
        LevelGenerator levelGenerator = GameObject.Find("MasterObject").GetComponent<LevelGenerator>();
        float minDistanceToOriginDelta = 4.0f;

        int count = 0;
        int randomIndex = -1;
        int maxIterations = 9999;

        // Tiles are decoded row-major with width 64; index 2081 gives x = 33, z = 32.
        int mapWidth = 64;
        TileNode tile = null;
        // The standability test uses the unitFabs[1] prefab for every marine class.
        Unit uPrefab = unitFabs[1].GetComponent<Unit>();

        while (tile == null) {
            randomIndex = UnityEngine.Random.Range(0, map.Length);

            if (uPrefab.CanStandOn(map[randomIndex], true) && TileNodeIsClearOfMarines(randomIndex)) {
                var tileX = randomIndex % mapWidth;
                var tileZ = randomIndex / mapWidth;

                if (levelGenerator.TileIsClearOfClutter(tileX, tileZ)) { //ensure no walls, healthpacks, ext
                    Vector3 tileLocation = new Vector3(tileX, 0, tileZ);
                    // The centre has y 0.5 while tiles have y 0, which adds 0.25 under the root.
                    // Tile (33, 32) gives about 1.12 and is accepted; tile (36, 32) gives
                    // sqrt(16.25), about 4.03, and is rejected.
                    float distFromOrigin = Mathf.Abs(Vector3.Distance(new Vector3(32, 0.5f, 32), tileLocation));

                    if (distFromOrigin <= minDistanceToOriginDelta) {
                        tile = map[randomIndex];
                    }
                }
            }

            count++;
            if (count > maxIterations) {
                return -1;
            }
        }

        return randomIndex;
    }

    /// <summary>
    /// Mirrors the landing search but requires no enemy on the tile and a distance above 8.5 from
    /// the centre. When count exceeds 9999 the loop stops and the last drawn index is returned as
    /// is.
    /// </summary>
    private int GetRandomEnemySpawnIndex(MapNav map, GameObject[] unitFabs) {
        LevelGenerator levelGenerator = GameObject.Find("MasterObject").GetComponent<LevelGenerator>();
        float minDistanceToOriginDelta = 4.0f;
        int count = 0;
        int randomIndex = -1;
        int maxIterations = 9999;
        float maxDist = 4.5f;

        TileNode tile = null;
        Unit uPrefab = unitFabs[1].GetComponent<Unit>();
        while (tile == null) {
            randomIndex = UnityEngine.Random.Range(0, map.Length);

            if (uPrefab.CanStandOn(map[randomIndex], true) && TileNodeIsClearOfEnemies(randomIndex)) {
                var tileX = randomIndex % 64;
                var tileZ = randomIndex / 64;

                if (levelGenerator.TileIsClearOfClutter(tileX, tileZ)) { //ensure no walls, healthpacks, ext
                    Vector3 tileLocation = new Vector3(tileX, 0, tileZ);
                    float distFromOrigin = Mathf.Abs(Vector3.Distance(new Vector3(32, 0.5f, 32), tileLocation));

                    // 4.0 + 4.5 = 8.5. Tile (41, 32) gives sqrt(81.25), about 9.01, and passes;
                    // tile (40, 32) gives about 8.02 and fails.
                    if (distFromOrigin > (minDistanceToOriginDelta + maxDist)) {
                        tile = map[randomIndex];
                    }
                }
            }

            count++;
            if (count > maxIterations) {
                break;
            }
        }

        return randomIndex;
    }

    public void DelayedEnemyUnitRandomSpawns() {
        // Unity's Invoke finds the method by this string one second later, so the string must
        // track the method name.
        Invoke("SpawnRandomEnemyUnits", 1.0f);
    }

    /// <summary>
    /// Linear membership test over the whole array.
    /// </summary>
    private bool IndexInArray(int[] indexList, int index) {
        for (int i = 0; i < indexList.Length; i++) {
            if (indexList[i] == index) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Picks an enemy class from a fixed list per level type. Each Range upper bound equals its
    /// list length, so every entry can be chosen.
    /// </summary>
    private int GetRandomEnemyClassByLevelType() {
        int randomIndex = 5; //default to butcher
        var levelGenerator = GameObject.Find("MasterObject").GetComponent<LevelGenerator>();
        switch ((LevelGenerator.LevelType)levelGenerator.currentLevelType) {
            case LevelGenerator.LevelType.humanShipInterior: {
                    int[] indices = { 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 };
                    randomIndex = indices[UnityEngine.Random.Range(0, 10)];
                    break;
                }
            case LevelGenerator.LevelType.alienTempleRuins: {
                    int[] indices = { 6, 7, 11, 14 };
                    randomIndex = indices[UnityEngine.Random.Range(0, 4)];
                    break;
                }
            case LevelGenerator.LevelType.alienShipInterior: {
                    int[] indices = { 6, 7, 11, 13, 14 };
                    randomIndex = indices[UnityEngine.Random.Range(0, 5)];
                    break;
                }
            case LevelGenerator.LevelType.robotShipInterior: {
                    int[] indices = { 5, 8, 9 };
                    randomIndex = indices[UnityEngine.Random.Range(0, 3)];
                    break;
                }
            case LevelGenerator.LevelType.robotPlanet: {
                    int[] indices = { 5, 8, 9 };
                    randomIndex = indices[UnityEngine.Random.Range(0, 3)];
                    break;
                }
            case LevelGenerator.LevelType.firePlanet: {
                    int[] indices = { 5, 6, 7, 9, 12 };
                    randomIndex = indices[UnityEngine.Random.Range(0, 5)];
                    break;
                }
            case LevelGenerator.LevelType.icePlanet: {
                    int[] indices = { 5, 9, 10, 11, 13 };
                    randomIndex = indices[UnityEngine.Random.Range(0, 5)];
                    break;
                }
        }
        return randomIndex;
    }

    /// <summary>
    /// Spawns the random enemy wave: 16 enemies adjusted by mode, giving Easy 10, Normal 13, Hard
    /// 16 and Brutal 20. Each enemy gets a far-from-centre tile, a class for the level type, and
    /// health and armour from that class's prefab. It is spawned with difficulty offsets applied,
    /// and the total is handed to SaveManager at the end.
    /// </summary>
    public void SpawnRandomEnemyUnits() {
        int numEnemies = 16;
        int difficultyModifier = 0;
        switch (GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().gameMode) {
            case GAME_MAIN.GameMode.Easy:
                difficultyModifier = -6;
                break;

            case GAME_MAIN.GameMode.Normal:
                difficultyModifier = -3;
                break;

            case GAME_MAIN.GameMode.Hard:
                difficultyModifier = 0;
                break;

            case GAME_MAIN.GameMode.Brutal:
                difficultyModifier = 4;
                break;
        }
        numEnemies += difficultyModifier;

        int enemyClass;
        int enemyHealth;
        // Every enemy starts from 4 action before its difficulty offset.
        int enemyAction = 4;
        int enemyArmor;
        int[] iIndices = new int[numEnemies];
        LevelGenerator levelGenerator = GameObject.Find("MasterObject").GetComponent<LevelGenerator>();
        GameController gameController = GameObject.Find("GAME_MAIN").GetComponent<GameController>();

        int rndIndex;
        int maxAttempts = 0;
        int maxAttemptsC = 40;

        int realEnemyUnitSpawnCount = 0;

        for (int i = 0; i < numEnemies; i++) {
            maxAttempts++;
            rndIndex = GetRandomEnemySpawnIndex(levelGenerator.map, gameController.unitFabs);

            while (IndexInArray(iIndices, rndIndex)) {
                rndIndex = GetRandomEnemySpawnIndex(levelGenerator.map, gameController.unitFabs);
                if (maxAttempts >= maxAttemptsC) {
                    break;
                }
            }

            enemyClass = GetRandomEnemyClassByLevelType();
            // Health and armour come from the chosen class's prefab rather than from saved data.
            enemyHealth = GetEnemyClassHealth(enemyClass);
            enemyArmor = GetEnemyClassArmor(enemyClass);
            // Passing false makes SpawnEnemyUnitAtPosition apply the difficulty offsets.
            SpawnEnemyUnitAtPosition(enemyClass, enemyHealth, enemyAction, enemyArmor, rndIndex, false);

            // Incremented on every loop pass, so the count equals numEnemies.
            realEnemyUnitSpawnCount++;
        }

        var saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();
        // The count is stored before CheckEnemyUnitsLoaded runs so that the check can read it.
        saveManager.enemyUnitCount = realEnemyUnitSpawnCount;
        saveManager.CheckEnemyUnitsLoaded();
    }

    /// <summary>
    /// Reads the prefab's maximumHealth for that class.
    /// </summary>
    private int GetEnemyClassHealth(int enemyClass) {
        UnitClass uPrefab = marinePrefabs[enemyClass].GetComponent<UnitClass>();
        return uPrefab.maximumHealth;
    }

    /// <summary>
    /// Reads the prefab's armorRating for that class.
    /// </summary>
    private int GetEnemyClassArmor(int enemyClass) {
        UnitClass uPrefab = marinePrefabs[enemyClass].GetComponent<UnitClass>();
        return uPrefab.armorRating;
    }

    /// <summary>
    /// Populates a map with random units from the unitFabs argument instead of marinePrefabs.
    /// Marines get a random class from 0 to 4 and a landing tile, and are skipped when the search
    /// returns -1. Enemies all use class 5 and get at most 11 draws for a standable tile beyond 8.5
    /// from the centre, with no occupancy or clutter test; an enemy with no tile is skipped. Units
    /// are appended to the units field, which is not cleared first.
    /// </summary>
    public List<Unit>[] SpawnRandomUnits(MapNav map, GameObject[] unitFabs, int playerUnitCount, int enemyUnitCount) {
        // Always creates a fresh "_PlayerUnits" object, unlike the other spawn methods, which
        // reuse an existing one.
        GameObject parentObject = new GameObject();
        parentObject.name = "_PlayerUnits";

        float minDistanceToOriginDelta = 4.0f;
        float maxDist = 4.5f;

        for (int i = 0; i < playerUnitCount; i++) {
            int randomIndex = GetRandomMarineClass();
            Unit uPrefab = unitFabs[randomIndex].GetComponent<Unit>();

            randomIndex = GetMarineCapsuleLandingIndex(map, unitFabs);
            TileNode randomNode = randomIndex == -1 ? null : map[randomIndex];

            if (randomNode == null) {
                continue;
            }

            Unit uNew = (Unit)NaviUnit.SpawnUnit(uPrefab.gameObject, map, randomNode);
            // Marines here are named by their loop number only, for example "0", "1".
            uNew.name = i.ToString();
            uNew.mapIndex = randomIndex;

            float randomRotationIndex = UnityEngine.Random.Range(0, 4);
            uNew.gameObject.transform.rotation = Quaternion.Euler(0f, 90.0f * randomRotationIndex, 0f);
            units[0].Add(uNew);
            uNew.transform.parent = parentObject.transform;
        }

        GameObject parentEnemyObject = new GameObject();
        parentEnemyObject.name = "_EnemyUnits";

        for (int i = 0; i < enemyUnitCount; i++) {
            int randomIndex = 5; //5 = butcher index from marine prefabs
            Unit uPrefab = unitFabs[randomIndex].GetComponent<Unit>();
            int count = 0;
            TileNode randomNode = null;
            while (randomNode == null) {
                randomIndex = UnityEngine.Random.Range(0, map.Length);

                if (uPrefab.CanStandOn(map[randomIndex], true)) {
                    var tileX = randomIndex % 64;
                    var tileZ = randomIndex / 64;
                    Vector3 tileLocation = new Vector3(tileX, 0, tileZ);
                    float distFromOrigin = Mathf.Abs(Vector3.Distance(new Vector3(32, 0.5f, 32), tileLocation));

                    if (distFromOrigin > (minDistanceToOriginDelta + maxDist)) {
                        randomNode = map[randomIndex];
                    }
                }

                count++;
                // count passes 10 on the eleventh draw, so each enemy gets at most 11 attempts.
                if (count > 10) {
                    break;
                }
            }

            if (randomNode == null) {
                continue;
            }

            Unit uNew = (Unit)NaviUnit.SpawnUnit(uPrefab.gameObject, map, randomNode);
            uNew.mapIndex = randomIndex;
            uNew.name = "Enemy " + i;

            units[1].Add(uNew);
            uNew.transform.parent = parentEnemyObject.transform;
        }

        // Both unit groups are placed under one "_Units" object.
        GameObject manualParent = new GameObject();
        manualParent.name = "_Units";
        parentObject.transform.parent = manualParent.transform;
        _EnemyUnits.transform.parent = manualParent.transform;

        return units;
    }
}
