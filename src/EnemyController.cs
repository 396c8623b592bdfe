/*
 * Runs the enemy side of a turn-based tactical fight and animates each enemy unit. EnemyTurn picks
 * the first enemy in gc.units that still has moves, and EnemyUnitTurn lets it open adjacent doors
 * and then either attack a visible player unit or ask its Unit for a move tile. Attacks land after
 * a delay, when DelayedAttack hands stored inputs to PerformRangedAttack or PerformMeleeAttack.
 * Invoke-based polling waits for the acting unit, then for all enemy moves to reach zero, before
 * ResetPlayerTurn saves and gives the turn back. enemyIndex and currentEnemyUnitActing tie these
 * steps together, while each enemy's own component supplies weapon stats and runs its animation
 * cycle.
 */
using UnityEngine;
using System.Collections;
using AnimationStateType = Unit.AnimationStateType;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EnemyController : MonoBehaviour {
	/// <summary>
	/// Resolved in Start from the object named GAME_MAIN; the turn methods read the unit lists, the
	/// turn flag and the camera mover through it.
	/// </summary>
	private GameController gc;
	/// <summary>
	/// Found on the same object as gc; supplies the difficulty mode, the score and the sound effect
	/// volume.
	/// </summary>
	private GAME_MAIN gm;
    /// <summary>
    /// Position in the enemy list of the unit taking its turn. EnemyTurn sets it, the door check,
    /// EnemyUnitTurn and WaitForCurrentEnemyActions read it, and ResetPlayerTurn sets it back to 0.
    /// </summary>
    private int enemyIndex;
    /// <summary>
    /// Picks the display name and the attack routine in EnemyFireOnTarget; the animation set is
    /// chosen by the skeleton object's name instead.
    /// </summary>
    public EnemyType enemyType;
    /// <summary>
    /// EnemyUnitTurn checks canRanged before canMelee, so a unit with both flags always takes the
    /// ranged branch.
    /// </summary>
    public bool canMelee;
    public bool hasShield;
    public bool canRanged;
    /// <summary>
    /// Ranged sight radius in tiles, multiplied by tileSize for world distance: 5 tiles means 20
    /// world units.
    /// </summary>
    public int maxTileRange;
    /// <summary>
    /// Melee detection radius in tiles, converted the same way; a detected target must still be
    /// closer than maxMeleeAttackRange to be struck rather than approached.
    /// </summary>
    public int maxMeleeTileRange;
    public int experienceGivenUponKilled;
    /// <summary>
    /// Poll interval in seconds for both waiting loops.
    /// </summary>
    private float enemyActionWaitTimer = .1f;
    /// <summary>
    /// Length in world units of each of the four door-probing rays.
    /// </summary>
    private float doorOpenRange = 1f;
    /// <summary>
    /// Stays null when the scene has no _DoorHandler, and doorController then stays null as well.
    /// </summary>
    private GameObject doorHandlerObject;
    private DoorController doorController;
    /// <summary>
    /// World units per tile, used only to turn the tile ranges above into distances.
    /// </summary>
    private float tileSize = 4f;
    /// <summary>
    /// World distance below which a detected melee target is struck instead of approached.
    /// </summary>
    private float maxMeleeAttackRange = 2f;
    /// <summary>
    /// Seconds between an attack order and its damage, muzzle effect and weapon sound, so all three
    /// land together.
    /// </summary>
    private float attackEffectDelay = 1f;
    public AudioClip hitDamageSFX1;
    public AudioClip hitDamageSFX2;
    public AudioClip hitDamageSFX3;
    public AudioClip hitDamageSFX4;
    /// <summary>
    /// Pause between resetting the enemy units and handing the turn to the player.
    /// </summary>
    private float resetPlayerControlsDelayTimer = .2f;
    /// <summary>
    /// Set at the start of EnemyUnitTurn and cleared once the unit is found idle; while it is set
    /// and the unit still has moves, the wait loop keeps polling.
    /// </summary>
    private bool currentEnemyUnitActing;
    /// <summary>
    /// The component on the acting unit's own object, which need not be this instance; its ranges
    /// and flags drive the decision.
    /// </summary>
    private EnemyController currentEnemyController;
    /// <summary>
    /// CalculateEnemyDamage reads these from the attacker's component. Damage is the base value,
    /// accuracy and crit range are thresholds for a 0 to 99 roll, crit damage is the bonus, and
    /// damage types 1, 2 and 3 let the target's detC talent apply.
    /// </summary>
    public int weaponDamage;
    public int weaponAccuracy;
    public int weaponCritDamage;
    public int weaponCritRange;
    public int weaponDamageType;
    /// <summary>
    /// Damage taken off a guarding target's hit, applied only while that damage is still positive.
    /// </summary>
    public const int guardDamageMitigation = 1;

    /// <summary>
    /// Caches the controllers by scene object name. Find runs only here, so these objects must
    /// exist when this component starts.
    /// </summary>
    void Start() {
		gc = GameObject.Find("GAME_MAIN").GetComponent<GameController>();
		gm = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
        doorHandlerObject = GameObject.Find("_DoorHandler");
        // The door handler is optional; doorController is set only when it is found.
        if(doorHandlerObject != null) {
            doorController = doorHandlerObject.GetComponent<DoorController>();
        }
	}

    /// <summary>
    /// Maps the type to its display string. Leader, Scout, Grenadier, Support and Engineer have no
    /// case and yield an empty string.
    /// </summary>
    public string GetEnemyUnitName() {
        string unitName = string.Empty;
        switch(enemyType) {
            case EnemyType.Brute:
                unitName = "Brute";
                break;
            case EnemyType.Torgon:
                unitName = "Torgon";
                break;
            case EnemyType.TorSniper:
                unitName = "TorSniper";
                break;
            case EnemyType.Hulk:
                unitName = "Hulk";
                break;
            case EnemyType.Bruton:
                unitName = "Bruton";
                break;
            case EnemyType.Amputator:
                unitName = "Amputator";
                break;
            case EnemyType.Ripsaw:
                unitName = "Ripsaw";
                break;
            case EnemyType.Sapper:
                unitName = "Sapper";
                break;
            case EnemyType.Patriarch:
                unitName = "Patriarch";
                break;
            case (EnemyType.Brainien):
                unitName = "Brainien";
                break;
        }

        return unitName;
    }

    public void EnemyAction(Unit enemyUnit) {
        
    }

    /// <summary>
    /// Lists the tile indices, in a square grid stored row by row, within range steps of
    /// currentIndex counting rows plus columns, leaving currentIndex out. The rows from range rows
    /// above to range rows below each get a span of half-width h. The span grows by one per row up
    /// to the centre row and shrinks after it, which traces a diamond.
    /// </summary>
    public int[] GetIndicesWithinRange(int currentIndex, int range, int mazeDimension) {
        // A diamond of radius r without its centre holds 2r(r+1) tiles, so range 1 gives 4 and
        // range 2 gives 12.
        int possibleTiles = (range * (range + 1)) * 2;
        int[] indices = new int[possibleTiles];
        int count = 0;
        int h = 0;
        // i steps through whole rows. For currentIndex 7 in a 5-wide grid with range 1, the rows
        // are i = 2, 7 and 12 with h = 0, 1 and 0, which yields tiles 2, 6, 8 and 12.
        for (int i = currentIndex - (range * mazeDimension); i <= currentIndex + (range * mazeDimension);i += mazeDimension) {
            for (int j = (-1) * h; j <= h; j++) {
                // The centre is met only on the middle row at j = 0, so skipping it leaves count
                // at exactly possibleTiles.
                if ((i + j) != currentIndex) {
                    // The column comes from currentIndex's column plus the offset, so a span that
                    // would wrap onto a neighbouring row is marked -1 instead.
                    int column = (currentIndex % mazeDimension) + j;
                    indices[count] = (column >= 0 && column < mazeDimension) ? (i + j) : -1;
                    count++;
                }
            }
            // At the middle row i equals currentIndex, and from there on the span narrows.
            if (i < currentIndex) {
                h++;
            }
            else {
                h--;
            }
        }

        // The second pass drops the -1 markers and the rows above or below the grid. For
        // currentIndex 0 with range 1 in a 5-wide grid, -5 and -1 fall out and 1 and 5 remain.
        int[] validIndices = new int[possibleTiles];
        int validCount = 0;
        int mazeArea = mazeDimension * mazeDimension;
        for (int i = 0; i < possibleTiles; i++) {
            if (indices[i] >= 0 && indices[i] < mazeArea) {
                validIndices[validCount] = indices[i];
                validCount++;
            }
        }

        // A tight copy is made only when something was dropped; otherwise the first array already
        // holds every tile and is returned as it is.
        if (validCount != possibleTiles) {
            int[] validTileIndices = new int[validCount];
            for (int i = 0; i < validCount; i++) {
                validTileIndices[i] = validIndices[i];
            }

            return validTileIndices;
        }

        return indices;
    }

    /// <summary>
    /// Yields -1 when no marine unit exists and 0 otherwise; the tile list, index and move count do
    /// not affect the result.
    /// </summary>
    public int GetClosestEnemyMeleeTargetIndex(int[] validTilesInRange, int mapIndex, Vector3 position, int currMoves) {
        Unit targetUnit = GetClosestMarineUnit(position);
        if(targetUnit == null) {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Asks the enemy's map navigator for a path between the two units' current nodes.
    /// </summary>
    public TileNode[] GetPathToTargetUnit(Unit enemyUnit, Unit targetUnit) {
        return enemyUnit.mapnav.GetPath(enemyUnit.node, targetUnit.node);
    }

    /// <summary>
    /// Scans gc.units[0] linearly by straight-line distance. The strict comparison keeps the
    /// earlier unit on ties, a unit more than 9999.9 units away is never picked, and an empty list
    /// gives null.
    /// </summary>
    public Unit GetClosestMarineUnit(Vector3 position) {
        Unit foundUnit = null;
        float closestDistance = 9999.9f;
        float distanceToTarget;

        for(int i = 0; i < gc.units[0].Count; i++) {
            distanceToTarget = Mathf.Abs(Vector3.Distance(position, gc.units[0][i].gameObject.transform.position));
            if(distanceToTarget < closestDistance) {
                closestDistance = distanceToTarget;
                foundUnit = gc.units[0][i];
            }
        }

        return foundUnit;
    }

    /// <summary>
    /// Clears isMoving on every enemy unit, because WaitForCurrentEnemyActions keeps polling while
    /// that flag is set.
    /// </summary>
    public void InitializeEnemyTurn() {
        for (int i = 0; i < gc.units[(int)gc.playerUnit.Enemy].Count; i++) {
            gc.units[(int)gc.playerUnit.Enemy][i].isMoving = false;
        }
    }

    /// <summary>
    /// Starts at most one enemy per call: the first in list order that is non-null, not dead and
    /// has moves left. It returns once that turn is launched, and the attack branches in
    /// EnemyUnitTurn call it again to move on. When no unit qualifies, it switches to waiting for
    /// all enemy moves to run out.
    /// </summary>
    public void EnemyTurn() {
        for (int i = 0; i < gc.units[(int)gc.playerUnit.Enemy].Count; i++) {
            if(gc.units[(int)gc.playerUnit.Enemy][i] != null && gc.units[(int)gc.playerUnit.Enemy][i].GetComponent<Unit>().currMoves > 0 && !gc.units[(int)gc.playerUnit.Enemy][i].GetComponent<Unit>().enemyIsDead) {
                enemyIndex = i;
                EnemyUnitTurn();
                // Polling starts right after the launch, since moves and attacks finish over later
                // frames.
                WaitForCurrentEnemyActions();
                return;
            }
        }

        // Reached only when no enemy qualified in the loop above.
        WaitForEnemyActions();
    }

    /// <summary>
    /// Schedules itself again every enemyActionWaitTimer seconds while the current unit is busy,
    /// and stops at once if the player turn has begun.
    /// </summary>
    private void WaitForCurrentEnemyActions() {
        if(gc.isPlayerTurn == true) {
            return;
        }

        // By C# precedence this reads as (acting and moves left) or moving or acting. A unit with
        // no moves left therefore keeps the loop alive only while isMoving or isActing is set.
        if(currentEnemyUnitActing && gc.units[(int)gc.playerUnit.Enemy][enemyIndex].GetComponent<Unit>().currMoves > 0 || gc.units[(int)gc.playerUnit.Enemy][enemyIndex].GetComponent<Unit>().isMoving == true || gc.units[(int)gc.playerUnit.Enemy][enemyIndex].GetComponent<Unit>().isActing == true) {
            Invoke("WaitForCurrentEnemyActions", enemyActionWaitTimer);
        }
        else {
            // Reaching here means the unit is neither moving nor acting and, if it was still
            // flagged as acting, has no moves left, so the flag is dropped.
            currentEnemyUnitActing = false;
            gc.units[(int)gc.playerUnit.Enemy][enemyIndex].GetComponent<Unit>().isMoving = false;
        }
    }

    /// <summary>
    /// Waits for the whole enemy side. It sums currMoves over the enemy objects active in the
    /// hierarchy, so disabled units cannot hold up the turn, and polls again until the sum is 0.
    /// </summary>
    private void WaitForEnemyActions() {
        int totalMovesLeft = 0;
        for (int i = 0; i < gc.units[(int)gc.playerUnit.Enemy].Count; i++) {
            if(gc.units[(int)gc.playerUnit.Enemy][i].gameObject.activeInHierarchy)
                totalMovesLeft += (gc.units[(int)gc.playerUnit.Enemy][i].GetComponent<Unit>().currMoves);
        }
        if(totalMovesLeft > 0) {
            Invoke("WaitForEnemyActions", enemyActionWaitTimer);
        }
        else {
            // Hands control back once no active enemy has a move left.
            ResetPlayerTurn();
        }
    }

    /// <summary>
    /// Casts one ray along each of +x, +z, -x and -z from the acting unit, each doorOpenRange long.
    /// Only the nearest collider on each ray counts, so a door behind another object stays shut. A
    /// door hit by two rays gets two OpenDoorSequence calls.
    /// </summary>
    private void CheckAndOpenDoors() {
        Vector3 forward = gc.units[(int)gc.playerUnit.Enemy][enemyIndex].gameObject.transform.position;
        RaycastHit hit;
        if(Physics.Raycast(forward, Vector3.right, out hit, doorOpenRange)) {
            if(hit.collider.gameObject.CompareTag("Door")) {
                doorController.OpenDoorSequence(hit.collider.gameObject);
            }
        }
        if (Physics.Raycast(forward, Vector3.forward, out hit, doorOpenRange)) {
            if (hit.collider.gameObject.CompareTag("Door")) {
                doorController.OpenDoorSequence(hit.collider.gameObject);
            }
        }
        if (Physics.Raycast(forward, Vector3.right * (-1f), out hit, doorOpenRange)) {
            if (hit.collider.gameObject.CompareTag("Door")) {
                doorController.OpenDoorSequence(hit.collider.gameObject);
            }
        }
        if (Physics.Raycast(forward, Vector3.forward * (-1f), out hit, doorOpenRange)) {
            if (hit.collider.gameObject.CompareTag("Door")) {
                doorController.OpenDoorSequence(hit.collider.gameObject);
            }
        }
    }
    
    /// <summary>
    /// Plays out the unit at enemyIndex using the stats on that unit's own EnemyController: doors
    /// first, then a ranged or melee decision. An attack ends the unit's turn and starts the next
    /// enemy at once. A move request leaves the unit to WaitForCurrentEnemyActions.
    /// </summary>
    private void EnemyUnitTurn() {
        currentEnemyUnitActing = true;

        // An inactive unit skips everything below and has its moves zeroed in the else branch.
        if(gc.units[(int)gc.playerUnit.Enemy][enemyIndex].gameObject.activeInHierarchy) {
            CheckAndOpenDoors();

            Unit targetUnit = null;

            // The camera follows the acting enemy unless the camera mover's death lock is set.
            if (gc.camMover.playerDeathLock == false) {
                gc.camMover.Follow(gc.units[(int)gc.playerUnit.Enemy][enemyIndex].transform);
            }

            currentEnemyController = gc.units[(int)gc.playerUnit.Enemy][enemyIndex].gameObject.GetComponent<EnemyController>();

            // Ranged wins over melee when a unit has both flags.
            if (currentEnemyController.canRanged) {
                bool targetInSight = false;
                // Takes the first live player unit in list order that is close enough and in line
                // of sight, not the nearest one.
                for (int i = 0; i < gc.units[(int)gc.playerUnit.Player].Count; i++) {
                    if (gc.units[(int)gc.playerUnit.Player][i] && !gc.units[(int)gc.playerUnit.Player][i].playerUnitIsDead) {
                        float distance = Mathf.Abs(Vector3.Distance(currentEnemyController.gameObject.transform.position, gc.units[(int)gc.playerUnit.Player][i].gameObject.transform.position));
                        // Tile range becomes world distance here: maxTileRange 6 with tileSize 4
                        // allows targets up to 24 units away.
                        if (distance <= (currentEnemyController.maxTileRange * tileSize)) {
                            RaycastHit hit;
                            // Line of sight: the first collider along the ray toward the player
                            // must carry the Player tag, so any collider without that tag in
                            // between blocks the shot. The ray is capped at 200 units.
                            if (Physics.Raycast(currentEnemyController.gameObject.transform.position, gc.units[(int)gc.playerUnit.Player][i].gameObject.transform.position - currentEnemyController.gameObject.transform.position, out hit, 200f)) {
                                if (hit.collider.gameObject.CompareTag("Player")) {
                                    targetUnit = gc.units[(int)gc.playerUnit.Player][i];
                                    targetInSight = true;
                                    // Setting i to Count ends the loop after the first valid
                                    // target.
                                    i = gc.units[(int)gc.playerUnit.Player].Count;
                                }
                            }
                        }
                    }
                }

                if (targetInSight) {
                    // Faces the unit toward the target before the attack animation starts.
                    gc.units[(int)gc.playerUnit.Enemy][enemyIndex].transform.rotation = Quaternion.LookRotation(targetUnit.gameObject.transform.position - gc.units[(int)gc.playerUnit.Enemy][enemyIndex].transform.position);
                    EnemyFireOnTarget(gc.units[(int)gc.playerUnit.Enemy][enemyIndex], targetUnit);
                    // Zeroing the moves before calling EnemyTurn keeps this unit from being picked
                    // again, so the next call moves on to a later enemy.
                    gc.units[(int)gc.playerUnit.Enemy][enemyIndex].GetComponent<Unit>().currMoves = 0;
                    EnemyTurn();
                }
                else {
                    //if target not in sight, run to nearest tile in range
                    gc.units[(int)gc.playerUnit.Enemy][enemyIndex].GetComponent<Unit>().SelectEnemyMoveTile();
                }
            }
            else if (currentEnemyController.canMelee) {
                // Same scan as the ranged branch, but bounded by maxMeleeTileRange.
                bool targetInRange = false;
                // When targetInRange ends up true, distance holds the chosen target's distance,
                // because the loop exits right after setting it.
                float distance = 9999.9f;
                for (int i = 0; i < gc.units[(int)gc.playerUnit.Player].Count; i++) {
                    if (gc.units[(int)gc.playerUnit.Player][i] && !gc.units[(int)gc.playerUnit.Player][i].playerUnitIsDead) {
                        distance = Mathf.Abs(Vector3.Distance(currentEnemyController.gameObject.transform.position, gc.units[(int)gc.playerUnit.Player][i].gameObject.transform.position));
                        if (distance <= (currentEnemyController.maxMeleeTileRange * tileSize)) {
                            RaycastHit hit;
                            if (Physics.Raycast(currentEnemyController.gameObject.transform.position, gc.units[(int)gc.playerUnit.Player][i].gameObject.transform.position - currentEnemyController.gameObject.transform.position, out hit, 200f)) {
                                if (hit.collider.gameObject.CompareTag("Player")) {
                                    targetUnit = gc.units[(int)gc.playerUnit.Player][i];
                                    targetInRange = true;
                                    i = gc.units[(int)gc.playerUnit.Player].Count;
                                }
                            }
                        }
                    }
                }

                if (targetInRange) {
                    // A strike needs the target under 2 world units away: the tiles around the
                    // enemy, which lie 1 unit apart. Anything further means moving closer.
                    if (distance < maxMeleeAttackRange) {
                        //melee attack target
                        gc.units[(int)gc.playerUnit.Enemy][enemyIndex].transform.rotation = Quaternion.LookRotation(targetUnit.gameObject.transform.position - gc.units[(int)gc.playerUnit.Enemy][enemyIndex].transform.position);
                        // Melee goes through the same EnemyFireOnTarget dispatch, which strikes
                        // only for melee-capable types.
                        EnemyFireOnTarget(gc.units[(int)gc.playerUnit.Enemy][enemyIndex], targetUnit);
                        // As with a shot, a strike ends the unit's turn and starts the next enemy.
                        gc.units[(int)gc.playerUnit.Enemy][enemyIndex].GetComponent<Unit>().currMoves = 0;
                        EnemyTurn();
                    }
                    else {
                        //if target is out of melee reach, move closer
                        if (gm.gameMode == GAME_MAIN.GameMode.Easy || gm.gameMode == GAME_MAIN.GameMode.Normal) {
                            // On Easy and Normal a detected but distant target only triggers a
                            // general move; other modes pick a tile within melee reach of the
                            // target.
                            gc.units[(int)gc.playerUnit.Enemy][enemyIndex].GetComponent<Unit>().SelectEnemyMoveTile();
                        }
                        else {
                            gc.units[(int)gc.playerUnit.Enemy][enemyIndex].GetComponent<Unit>().SelectEnemyMeleeTile();
                        }
                    }
                }
                else {
                    //if target not in sight, run to nearest tile in melee range of target
                    gc.units[(int)gc.playerUnit.Enemy][enemyIndex].GetComponent<Unit>().SelectEnemyMeleeTile();
                }
            }

            // If an attack branch already called EnemyTurn, enemyIndex now points at the unit that
            // call selected, so this poll tracks that unit.
            WaitForCurrentEnemyActions();
        }
        else {
            // An inactive unit loses its moves, so EnemyTurn no longer selects it.
            gc.units[(int)gc.playerUnit.Enemy][enemyIndex].GetComponent<Unit>().currMoves = 0;
            currentEnemyUnitActing = false;
            WaitForCurrentEnemyActions();
        }
    }

    /// <summary>
    /// Routes by enemy type. Amputator and Ripsaw strike in melee when canMelee is set, and the
    /// other listed types shoot when canRanged is set. A unit whose flag does not match, or whose
    /// type has no case, does nothing here, though the caller still spends its moves.
    /// </summary>
    private void EnemyFireOnTarget(Unit enemyUnit, Unit target) {
        EnemyController ec = enemyUnit.gameObject.GetComponent<EnemyController>();
        switch (enemyUnit.gameObject.GetComponent<EnemyController>().enemyType) {
            case (EnemyType.Brute):
                if(ec.canRanged) {
                    RangeAttackTarget(ec, EnemyType.Brute, enemyUnit, target);
                }
                break;
            case (EnemyType.Bruton):
                if (ec.canRanged) {
                    RangeAttackTarget(ec, EnemyType.Bruton, enemyUnit, target);
                }
                break;
            case (EnemyType.Hulk):
                if (ec.canRanged) {
                    RangeAttackTarget(ec, EnemyType.Hulk, enemyUnit, target);
                }
                break;
            case (EnemyType.Torgon):
                if(ec.canRanged) {
                    RangeAttackTarget(ec, EnemyType.Torgon, enemyUnit, target);
                }
                break;
            case (EnemyType.TorSniper):
                if (ec.canRanged) {
                    RangeAttackTarget(ec, EnemyType.TorSniper, enemyUnit, target);
                }
                break;
            case (EnemyType.Sapper):
                if(ec.canRanged) {
                    RangeAttackTarget(ec, EnemyType.Sapper, enemyUnit, target);
                }
                break;
            case (EnemyType.Amputator):
                if (ec.canMelee) {
                    MeleeAttackTarget(ec, EnemyType.Amputator, enemyUnit, target);
                }
                break;
            case (EnemyType.Ripsaw):
                if (ec.canMelee) {
                    MeleeAttackTarget(ec, EnemyType.Ripsaw, enemyUnit, target);
                }
                break;
            case (EnemyType.Patriarch):
                if (ec.canRanged) {
                    RangeAttackTarget(ec, EnemyType.Patriarch, enemyUnit, target);
                }
                break;
            case (EnemyType.Brainien):
                if (ec.canRanged) {
                    RangeAttackTarget(ec, EnemyType.Brainien, enemyUnit, target);
                }
                break;
        }
    }

    /// <summary>
    /// Returns the damage one enemy attack deals to target, never below 0. The target's talent
    /// modifiers are checked first: a nonzero aimedShot cancels the attack, and wired reflexes can
    /// dodge ranged fire. Otherwise base damage is rolled against accuracy and crit, then cut by
    /// armour, commander status, talents and guarding.
    /// </summary>
    private int CalculateEnemyDamage(bool isRangedAttack, EnemyController ec, EnemyType et, Unit enemyUnit, Unit target) {
        int[] modifiers = TalentManager.GetTalentModifiers(target);
        int aimedShot = modifiers[(int)TalentModifierType.aimedShot];
        int detA = modifiers[(int)TalentModifierType.detA];
        int detB = modifiers[(int)TalentModifierType.detB];
        int detC = modifiers[(int)TalentModifierType.detC];
        int woundResist = modifiers[(int)TalentModifierType.woundResist];
        int wiredReflexes = modifiers[(int)TalentModifierType.wiredReflexes];
        int improvedMitigation = modifiers[(int)TalentModifierType.improvedMitigation];

        // Any nonzero aimedShot value on the target makes every enemy attack against it deal 0.
        if (aimedShot != 0) {
            return 0;
        }
        else if (wiredReflexes != 0 && isRangedAttack && UnityEngine.Random.Range(0, 100) <= wiredReflexes) {
            target.TriggerMarineCustomDialogue(target.gameObject, "Wired Reflexes avoided the attack!", true);
            return 0;
        }
        else {
            // A worked hit: weaponDamage 6 plus a crit of 3 gives 9, and armorRating 2 leaves 7. A
            // commander drops that to 6, and woundResist 1 to 5. With detA, detB and detC at 0 and
            // the target guarding, 1 more comes off for 4.
            int minDamage = ec.weaponDamage;

            // Same 0 to 99 roll: weaponAccuracy 70 hits on 71 rolls out of 100, and 99 or more
            // always hits.
            if (UnityEngine.Random.Range(0, 100) <= ec.weaponAccuracy) {
                // The crit is rolled only after a hit, with the same inclusive threshold.
                if (UnityEngine.Random.Range(0, 100) <= ec.weaponCritRange) {
                    minDamage += ec.weaponCritDamage;
                }
                // armorRating comes from the target's UnitClass. These reductions can push the
                // value negative, and the clamp below brings it back to 0.
                minDamage -= target.gameObject.GetComponent<UnitClass>().armorRating;
                if (target.gameObject.GetComponent<UnitClass>().isCommander) {
                    minDamage--;
                }
                if (woundResist != 0) {
                    minDamage -= woundResist;
                }
                // detB always comes off a hit.
                minDamage -= detB;
                // detA applies on one roll in five: Range(0, 5) yields 0 to 4, and only 0 passes.
                if (UnityEngine.Random.Range(0, 5) < 1) {
                    minDamage -= detA;
                }
                // damage type talent 1, 2, and 3
                if (ec.weaponDamageType == 1 || ec.weaponDamageType == 2 || ec.weaponDamageType == 3) {
                    minDamage -= detC;
                }

                // Guard mitigation applies only to damage still above 0, and improvedMitigation
                // adds to the base of 1, so a value of 2 removes 3.
                if (target.isGuarding && minDamage > 0) {
                    if (improvedMitigation != 0) {
                        minDamage -= (guardDamageMitigation + improvedMitigation);
                    }
                    else {
                        minDamage -= guardDamageMitigation;
                    }
                }
            }
            else {
                // A missed roll deals 0, the same value as a hit fully absorbed by armour.
                minDamage = 0;
            }

            if (minDamage < 0) {
                minDamage = 0;
            }

            return minDamage;
        }
    }

    /// <summary>
    /// The delayed call carries the attack inputs and puts them into the fields that
    /// PerformRangedAttack reads just before the attack resolves.
    /// </summary>
    private void RangeAttackTarget(EnemyController ec, EnemyType et, Unit enemyUnit, Unit target) {
        // While isActing is set, WaitForCurrentEnemyActions keeps polling this unit.
        enemyUnit.isActing = true;

        // Damage lands attackEffectDelay seconds later, and the effect and sound below use the
        // same delay to match it.
        StartCoroutine(DelayedAttack(true, ec, et, enemyUnit, target));
        enemyUnit.DelayPlayWeaponFX(attackEffectDelay);
        enemyUnit.DelayPlayPrimaryWeaponSFX(attackEffectDelay);
        // The deactivation call is timed two seconds after the hit.
        enemyUnit.DelayDeActive(attackEffectDelay + 2f);
        // The animation cycle runs on the attacker's own controller, ec. It starts at idleToCombat
        // and chains through the fire state back to idle.
        ec.SetAnimationStateToIdleToCombat();
        ec.HandleAnimationState();

        // The report passes this instance, the one running the turn, not the attacker's component.
        gc.HandleEnemyAttackStep(this);
    }

    /// <summary>
    /// Both attack kinds share this coroutine; the ranged flag chooses the resolver.
    /// </summary>
    private IEnumerator DelayedAttack(bool ranged, EnemyController ec, EnemyType et, Unit enemyUnit, Unit target) {
        yield return new WaitForSeconds(attackEffectDelay);
        // The four writes and the resolver call run in one frame without yielding, so no other
        // pending attack can change the fields between them.
        this.ec = ec;
        this.et = et;
        this.enemyUnit = enemyUnit;
        this.target = target;
        if (ranged) {
            PerformRangedAttack();
        }
        else {
            PerformMeleeAttack();
        }
    }

    /// <summary>
    /// Applies one ranged hit. Damage comes from CalculateEnemyDamage and is cancelled by a will
    /// trigger on the target. Then come the dialogue, armour wear, health loss, and either death or
    /// a meatshield increase.
    /// </summary>
    private void PerformRangedAttack() {
        int minDamage = CalculateEnemyDamage(true, ec, et, enemyUnit, target);

        if (minDamage < 0) {
            target.TriggerMarineMissDialogue(target.gameObject, ec.weaponDamageType);
        }
        else {
            UnitClass unitClass = target.gameObject.GetComponent<UnitClass>();
            // willTriggered on the target sets the damage to 0. The damage dialogue and health
            // change below still run, with 0.
            if (unitClass.willTriggered) {
                minDamage = 0;
                if (unitClass.willTriggered) {
                    target.TriggerWillDamageReductionDialogue(minDamage);
                }
            }

            target.TriggerMarineDamageDialogue(minDamage, weaponDamageType);
            // In this branch armour integrity drops by 1 even when the damage is 0.
            target.gameObject.GetComponent<UnitClass>().ModArmor(-1);
            target.ModHealth((-1) * minDamage);
            // Health at or below 0 is pinned to exactly 0 before death is triggered, with the
            // attacker passed as the cause.
            if (target.health <= 0) {
                target.SetHealth(0);
                target.TriggerDeath(enemyUnit);
            }
            else {
                // A surviving target gains 1 meatshield.
                target.gameObject.GetComponent<UnitClass>().IncreaseMeatshield(1);
            }
        }
    }

    /// <summary>
    /// The melee counterpart of RangeAttackTarget: the same delayed resolve and animation start,
    /// but with no weapon effect, no deactivation call and no report to gc.
    /// </summary>
    private void MeleeAttackTarget(EnemyController ec, EnemyType et, Unit enemyUnit, Unit target) {
        enemyUnit.isActing = true;

        StartCoroutine(DelayedAttack(false, ec, et, enemyUnit, target));
        enemyUnit.DelayPlayPrimaryWeaponSFX(attackEffectDelay);
        ec.SetAnimationStateToIdleToCombat();
        ec.HandleAnimationState();
    }

    /// <summary>
    /// Resolves the same way as PerformRangedAttack, except the damage call passes false, so wired
    /// reflexes cannot dodge it.
    /// </summary>
    private void PerformMeleeAttack() {
        int minDamage = CalculateEnemyDamage(false, ec, et, enemyUnit, target);

        if (minDamage < 0) {
            target.TriggerMarineMissDialogue(target.gameObject, ec.weaponDamageType);
        }
        else {
            UnitClass unitClass = target.gameObject.GetComponent<UnitClass>();
            if (unitClass.willTriggered) {
                minDamage = 0;
                if (unitClass.willTriggered) {
                    target.TriggerWillDamageReductionDialogue(minDamage);
                }
            }

            target.TriggerMarineDamageDialogue(minDamage, weaponDamageType);
            target.gameObject.GetComponent<UnitClass>().ModArmor(-1);
            target.ModHealth((-1) * minDamage);
            if (target.health <= 0) {
                target.SetHealth(0);
                target.TriggerDeath(enemyUnit);
            }
            else {
                target.gameObject.GetComponent<UnitClass>().IncreaseMeatshield(1);
            }
        }
    }

    /// <summary>
    /// Ends the enemy phase. It rewinds enemyIndex, calls Reset on every enemy Unit, then waits
    /// resetPlayerControlsDelayTimer before giving the turn back.
    /// </summary>
    private void ResetPlayerTurn() {
        enemyIndex = 0;
        for (int i = 0; i < gc.units[(int)gc.playerUnit.Enemy].Count; i++) {
            gc.units[(int)gc.playerUnit.Enemy][i].GetComponent<Unit>().Reset();
        }
        Invoke("TogglePlayerTurn", resetPlayerControlsDelayTimer);
    }

    /// <summary>
    /// The save is skipped once the mission end flag is set, and the player turn starts either way.
    /// </summary>
    private void TogglePlayerTurn() {
        // Looked up by name on each call, so the save manager object must be in the scene.
        GameObject saveManagerObject = GameObject.Find("_SaveManager");
        SaveManager saveManager = saveManagerObject.GetComponent<SaveManager>();

        if (gc.missionEndSet == false) {
            saveManager.SaveGameFromTacticalField();
        }
        gc.StartPlayerTurn();
    }

    /// <summary>
    /// Attack inputs passed from DelayedAttack to the Perform methods. They stay null until the
    /// first delayed attack fires and keep the last attack's values afterwards.
    /// </summary>
    private Unit enemyUnit;
    private Unit target;
    /// <summary>
    /// The skeleton object: its name picks the animation handler and its Animation component plays
    /// the clips. While it is null, the animation calls do nothing.
    /// </summary>
    public GameObject unitObject;

    private EnemyController ec;
    private EnemyType et;

    public GameObject headMaterialParentObject;
    public GameObject bodyMaterialParentObject;

    /// <summary>
    /// Starts a weapon-fire sequence only from idle or turnInPlace, so a unit already mid-attack
    /// ignores the call. Times count from idleToCombatTimer: at its starting 0.08, the muzzle flash
    /// stops at 0.28 s, the casings at 0.33 s, and AttackTarget runs at 0.18 s. After a per-type
    /// handler has run, that timer is 0 and the times become 0.2, 0.25 and 0.1.
    /// </summary>
    public void FireWeapon(Unit target) {
        if (target == null) {
            return;
        }
        if (animationState != AnimationStateType.idle && animationState != AnimationStateType.turnInPlace) {
            return;
        }
        // Only the state changes here; no handler runs, so this call does not switch the clip.
        animationState = AnimationStateType.idleToCombat;
        Invoke("PlayPrimaryWeaponSFX", idleToCombatTimer);
        Invoke("PlayMuzzleFlash", idleToCombatTimer);
        Invoke("StopMuzzleFlash", idleToCombatTimer + stopMuzzleFlashDelay);
        Invoke("PlayCasingEject", idleToCombatTimer);
        Invoke("StopCasingEject", idleToCombatTimer + stopCasingEffectDelay);
        Invoke("AttackTarget", idleToCombatTimer + attackTargetDelay);
    }

    /// <summary>
    /// Throttle for movement sounds, cleared 0.25 s after each one plays.
    /// </summary>
    bool canPlayMoveSFX = true;

    public AudioClip weaponFireSFX1;
    public AudioClip weaponFireSFX2;
    public AudioClip weaponFireSFX3;
    public AudioClip moveSFX1;
    public AudioClip moveSFX2;
    public AudioClip moveSFX3;
    public AudioClip moveSFX4;

    /// <summary>
    /// Plays one of four move clips at random, at most once per 0.25 s; calls in between are
    /// dropped.
    /// </summary>
    public void PlayMoveSFX() {
        if (canPlayMoveSFX) {
            gameObject.GetComponent<Unit>().PreTriggerSFX();
            canPlayMoveSFX = false;
            // Integer Random.Range excludes the upper bound, so the values 0 to 3 map evenly onto
            // the four clips.
            switch (Random.Range(0, 4)) {
                case (0):
                    GetComponent<AudioSource>().PlayOneShot(moveSFX1, gm.GetSFXVolume());
                    break;
                case (1):
                    GetComponent<AudioSource>().PlayOneShot(moveSFX2, gm.GetSFXVolume());
                    break;
                case (2):
                    GetComponent<AudioSource>().PlayOneShot(moveSFX3, gm.GetSFXVolume());
                    break;
                case (3):
                    GetComponent<AudioSource>().PlayOneShot(moveSFX4, gm.GetSFXVolume());
                    break;
            }
            Invoke("ResetCanPlayMoveSFX", .25f);
        }
    }

    /// <summary>
    /// Unlike move sounds, hit sounds have no throttle; each call plays one of four clips at the
    /// game's effect volume.
    /// </summary>
    public void PlayHitDamageSFX() {
        gameObject.GetComponent<Unit>().PreTriggerSFX();
        switch (Random.Range(0, 4)) {
            case (0):
                GetComponent<AudioSource>().PlayOneShot(hitDamageSFX1, gm.GetSFXVolume());
                break;
            case (1):
                GetComponent<AudioSource>().PlayOneShot(hitDamageSFX2, gm.GetSFXVolume());
                break;
            case (2):
                GetComponent<AudioSource>().PlayOneShot(hitDamageSFX3, gm.GetSFXVolume());
                break;
            case (3):
                GetComponent<AudioSource>().PlayOneShot(hitDamageSFX4, gm.GetSFXVolume());
                break;
        }
    }

    public void ResetCanPlayMoveSFX() {
        canPlayMoveSFX = true;
    }

    /// <summary>
    /// Starting values only. Each per-type handler overwrites idleToCombatTimer,
    /// primaryWeaponFireTimer and combatToIdleTimer whenever it runs. The three delays after them
    /// stay fixed and feed FireWeapon.
    /// </summary>
    private float idleToCombatTimer = .08f;
    private float primaryWeaponFireTimer = .475f;
    private float combatToIdleTimer = 1.5f;
    private float stopMuzzleFlashDelay = 0.2f;
    private float stopCasingEffectDelay = 0.25f;
    private float attackTargetDelay = 0.1f;

    /// <summary>
    /// Current stage of the animation cycle; the setters change it, and HandleAnimationState turns
    /// it into a clip.
    /// </summary>
    public AnimationStateType animationState;
    /// <summary>
    /// Clip name picked by the latest handler run; an empty value means the state has no clip.
    /// </summary>
    private string futureAnimationState;
    /// <summary>
    /// Name of the clip last started. The new pick is compared with it, so a repeated handler call
    /// does not restart the same clip.
    /// </summary>
    public string lastPlayedAnimationState = string.Empty;

    /// <summary>
    /// Dispatches on the skeleton object's name, not on enemyType. A null unitObject, or a name
    /// without a case, leaves the animation untouched.
    /// </summary>
    public void HandleAnimationState() {
        if (unitObject != null) {
            switch (unitObject.name) {
                case ("Brute_Skeleton"):
                    HandleBruteAnimationState();
                    break;
                case ("Torgon_Grunt_Skeleton"):
                    HandleTorgonGruntAnimationState();
                    break;
                case ("Torgon_Sniper_Skeleton"):
                    HandleTorgonSniperAnimationState();
                    break;
                case ("Hulk_Skeleton"):
                    HandleHulkAnimationState();
                    break;
                case ("Bruton_Skeleton"):
                    HandleBrutonAnimationState();
                    break;
                case ("Amputator_Skeleton"):
                    HandleAmputatorAnimationState();
                    break;
                case ("Ripsaw_Skeleton"):
                    HandleRipsawAnimationState();
                    break;
                case ("Torgon_Sapper_Skeleton"):
                    HandleSapperAnimationState();
                    break;
                case ("Patriarch_Skeleton"):
                    HandlePatriarchAnimationState();
                    break;
                case ("Brainien_Skeleton"):
                    HandleBrainienAnimationState();
                    break;
            }
        }
    }

    /// <summary>
    /// Sets the death state and plays it at once, unlike SetAnimationStateToDeath, which only sets
    /// it.
    /// </summary>
    public void SetUnitDeath() {
        animationState = AnimationStateType.death;
        HandleAnimationState();
    }

    /// <summary>
    /// The attack cycle is a chain of Invokes. idleToCombat schedules the fire state, fire
    /// schedules combatToIdle after primaryWeaponFireTimer, and combatToIdle schedules idle after
    /// combatToIdleTimer. For the Brute that is 0 s, then 2 s of shield bash, then 4 s more before
    /// idle, about 6 s in all.
    /// </summary>
    private void HandleBruteAnimationState() {
        if (unitObject != null) {
            idleToCombatTimer = 0f;
            primaryWeaponFireTimer = 2f;
            combatToIdleTimer = 4f;

            futureAnimationState = string.Empty;
            switch (animationState) {
                case AnimationStateType.idle:
                    futureAnimationState = "Brute_Idle_01";
                    break;
                case AnimationStateType.walk:
                    futureAnimationState = "Brute_WalkLoop";
                    break;
                case AnimationStateType.hit:
                    futureAnimationState = "Brute_HitReaction_01";
                    break;
                case AnimationStateType.death:
                    futureAnimationState = "Brute_Death_01";
                    break;
                case AnimationStateType.idleToCombat:
                    futureAnimationState = "Brute_Idle_01";

                    Invoke("SetAnimationStateToPrimaryFire", idleToCombatTimer);
                    Invoke("HandleAnimationState", idleToCombatTimer);
                    break;
                case AnimationStateType.firePrimaryWeapon:
                    futureAnimationState = "Brute_ShieldBash";

                    // SetAnimationStateToCombatToIdle runs the handler itself, so combatToIdle is
                    // handled twice. The lastPlayedAnimationState check keeps the second pass from
                    // restarting the clip.
                    Invoke("SetAnimationStateToCombatToIdle", primaryWeaponFireTimer);
                    Invoke("HandleAnimationState", primaryWeaponFireTimer);
                    break;
                case AnimationStateType.combatToIdle:
                    futureAnimationState = "Brute_Idle_01";

                    Invoke("ReturnToIdleAnimationState", combatToIdleTimer);
                    Invoke("HandleAnimationState", combatToIdleTimer);
                    break;
            }
            // A state with no case leaves futureAnimationState empty and plays nothing, and a clip
            // equal to the last one is not restarted.
            if (!futureAnimationState.Equals(string.Empty) && lastPlayedAnimationState != futureAnimationState) {
                // StopAll halts every other clip on this Animation before the new one starts.
                unitObject.GetComponent<Animation>().Play(futureAnimationState, PlayMode.StopAll);
                lastPlayedAnimationState = futureAnimationState;
            }
        }
    }
    /// <summary>
    /// End of the attack cycle, scheduled by combatToIdle in every per-type handler.
    /// </summary>
    public void ReturnToIdleAnimationState() {
        animationState = AnimationStateType.idle;
        HandleAnimationState();
    }

    /// <summary>
    /// Same Invoke chain as the Brute, with longer fire and recovery times: 3.667 s of firing, then
    /// 5.5 s more before idle.
    /// </summary>
    private void HandleTorgonGruntAnimationState() {
        if (unitObject != null) {
            idleToCombatTimer = 0f;
            primaryWeaponFireTimer = 3.667f;
            combatToIdleTimer = 5.5f;

            futureAnimationState = string.Empty;
            switch (animationState) {
                case AnimationStateType.idle:
                    futureAnimationState = "TGrunt_Idle_01";
                    break;
                case AnimationStateType.walk:
                    futureAnimationState = "TGrunt_Walk_01_loop";
                    break;
                case AnimationStateType.hit:
                    futureAnimationState = "TGrunt_HitReaction_01";
                    break;
                case AnimationStateType.death:
                    futureAnimationState = "TGrunt_Death_01";
                    break;
                case AnimationStateType.idleToCombat:
                    futureAnimationState = "TGrunt_Idle_01";

                    Invoke("SetAnimationStateToPrimaryFire", idleToCombatTimer);
                    Invoke("HandleAnimationState", idleToCombatTimer);
                    break;
                case AnimationStateType.firePrimaryWeapon:
                    futureAnimationState = "TGrunt_FireWeapon_01";

                    Invoke("SetAnimationStateToCombatToIdle", primaryWeaponFireTimer);
                    Invoke("HandleAnimationState", primaryWeaponFireTimer);
                    break;
                case AnimationStateType.combatToIdle:
                    futureAnimationState = "TGrunt_Idle_01";

                    Invoke("ReturnToIdleAnimationState", combatToIdleTimer);
                    Invoke("HandleAnimationState", combatToIdleTimer);
                    break;
            }
            if (!futureAnimationState.Equals(string.Empty) && lastPlayedAnimationState != futureAnimationState) {
                unitObject.GetComponent<Animation>().Play(futureAnimationState, PlayMode.StopAll);
                lastPlayedAnimationState = futureAnimationState;
            }
        }
    }
    /// <summary>
    /// Same timings and chain as the Torgon grunt, using TSniper clips.
    /// </summary>
    private void HandleTorgonSniperAnimationState() {
        if (unitObject != null) {
            idleToCombatTimer = 0f;
            primaryWeaponFireTimer = 3.667f;
            combatToIdleTimer = 5.5f;

            futureAnimationState = string.Empty;
            switch (animationState) {
                case AnimationStateType.idle:
                    futureAnimationState = "TSniper_Idle_01";
                    break;
                case AnimationStateType.walk:
                    futureAnimationState = "TSniper_Walk_01_loop";
                    break;
                case AnimationStateType.hit:
                    futureAnimationState = "TSniper_HitReaction_01";
                    break;
                case AnimationStateType.death:
                    futureAnimationState = "TSniper_Death_01";
                    break;
                case AnimationStateType.idleToCombat:
                    futureAnimationState = "TSniper_Idle_01";

                    Invoke("SetAnimationStateToPrimaryFire", idleToCombatTimer);
                    Invoke("HandleAnimationState", idleToCombatTimer);
                    break;
                case AnimationStateType.firePrimaryWeapon:
                    futureAnimationState = "TSniper_FireWeapon_01";

                    Invoke("SetAnimationStateToCombatToIdle", primaryWeaponFireTimer);
                    Invoke("HandleAnimationState", primaryWeaponFireTimer);
                    break;
                case AnimationStateType.combatToIdle:
                    futureAnimationState = "TSniper_Idle_01";

                    Invoke("ReturnToIdleAnimationState", combatToIdleTimer);
                    Invoke("HandleAnimationState", combatToIdleTimer);
                    break;
            }
            if (!futureAnimationState.Equals(string.Empty) && lastPlayedAnimationState != futureAnimationState) {
                unitObject.GetComponent<Animation>().Play(futureAnimationState, PlayMode.StopAll);
                lastPlayedAnimationState = futureAnimationState;
            }
        }
    }

    // flame thrower dude
    private void HandleHulkAnimationState() {
        // Unlike the others, the Hulk has its own clips for entering and leaving the attack,
        // IdleToFlame and FlameToIdle, around a looping fire clip. Its clip names carry no type
        // prefix.
        if (unitObject != null) {
            idleToCombatTimer = 0f;
            primaryWeaponFireTimer = 2f;
            combatToIdleTimer = 4f;

            futureAnimationState = string.Empty;
            switch (animationState) {
                case AnimationStateType.idle:
                    futureAnimationState = "Idle_01";
                    break;
                case AnimationStateType.walk:
                    futureAnimationState = "Walk_01";
                    break;
                case AnimationStateType.hit:
                    futureAnimationState = "HitReaction_01";
                    break;
                case AnimationStateType.death:
                    futureAnimationState = "Death_01";
                    break;
                case AnimationStateType.idleToCombat:
                    futureAnimationState = "IdleToFlame";

                    Invoke("SetAnimationStateToPrimaryFire", idleToCombatTimer);
                    Invoke("HandleAnimationState", idleToCombatTimer);
                    break;
                case AnimationStateType.firePrimaryWeapon:
                    futureAnimationState = "FlameThrowerLoop";

                    Invoke("SetAnimationStateToCombatToIdle", primaryWeaponFireTimer);
                    Invoke("HandleAnimationState", primaryWeaponFireTimer);
                    break;
                case AnimationStateType.combatToIdle:
                    futureAnimationState = "FlameToIdle";

                    Invoke("ReturnToIdleAnimationState", combatToIdleTimer);
                    Invoke("HandleAnimationState", combatToIdleTimer);
                    break;
            }
            if (!futureAnimationState.Equals(string.Empty) && lastPlayedAnimationState != futureAnimationState) {
                unitObject.GetComponent<Animation>().Play(futureAnimationState, PlayMode.StopAll);
                lastPlayedAnimationState = futureAnimationState;
            }
        }
    }

    /// <summary>
    /// The Bruton reuses the Brute's clip names and timings, so its skeleton's Animation must hold
    /// those Brute_ clips.
    /// </summary>
    private void HandleBrutonAnimationState() {
        if (unitObject != null) {
            idleToCombatTimer = 0f;
            primaryWeaponFireTimer = 2f;
            combatToIdleTimer = 4f;

            futureAnimationState = string.Empty;
            switch (animationState) {
                case AnimationStateType.idle:
                    futureAnimationState = "Brute_Idle_01";
                    break;
                case AnimationStateType.walk:
                    futureAnimationState = "Brute_WalkLoop";
                    break;
                case AnimationStateType.hit:
                    futureAnimationState = "Brute_HitReaction_01";
                    break;
                case AnimationStateType.death:
                    futureAnimationState = "Brute_Death_01";
                    break;
                case AnimationStateType.idleToCombat:
                    futureAnimationState = "Brute_Idle_01";

                    Invoke("SetAnimationStateToPrimaryFire", idleToCombatTimer);
                    Invoke("HandleAnimationState", idleToCombatTimer);
                    break;
                case AnimationStateType.firePrimaryWeapon:
                    futureAnimationState = "Brute_ShieldBash";

                    Invoke("SetAnimationStateToCombatToIdle", primaryWeaponFireTimer);
                    Invoke("HandleAnimationState", primaryWeaponFireTimer);
                    break;
                case AnimationStateType.combatToIdle:
                    futureAnimationState = "Brute_Idle_01";

                    Invoke("ReturnToIdleAnimationState", combatToIdleTimer);
                    Invoke("HandleAnimationState", combatToIdleTimer);
                    break;
            }
            if (!futureAnimationState.Equals(string.Empty) && lastPlayedAnimationState != futureAnimationState) {
                unitObject.GetComponent<Animation>().Play(futureAnimationState, PlayMode.StopAll);
                lastPlayedAnimationState = futureAnimationState;
            }
        }
    }

    /// <summary>
    /// Same chain as the Brute, but each attack picks one of three clips.
    /// </summary>
    private void HandleAmputatorAnimationState() {
        if (unitObject != null) {
            idleToCombatTimer = 0f;
            primaryWeaponFireTimer = 2f;
            combatToIdleTimer = 4f;

            futureAnimationState = string.Empty;
            switch (animationState) {
                case AnimationStateType.idle:
                    futureAnimationState = "Amputator_Idle_01";
                    break;
                case AnimationStateType.walk:
                    futureAnimationState = "Amputator_WalkLoop";
                    break;
                case AnimationStateType.hit:
                    futureAnimationState = "Amputator_HitReaction_01";
                    break;
                case AnimationStateType.death:
                    futureAnimationState = "Amputator_Death_01";
                    break;
                case AnimationStateType.idleToCombat:
                    futureAnimationState = "Amputator_Idle_01";

                    Invoke("SetAnimationStateToPrimaryFire", idleToCombatTimer);
                    Invoke("HandleAnimationState", idleToCombatTimer);
                    break;
                case AnimationStateType.firePrimaryWeapon:
                    // Integer Random.Range(1, 4) gives 1, 2 or 3, naming Amputator_Attack_01 to
                    // Amputator_Attack_03.
                    int attackType = Random.Range(1, 4);
                    futureAnimationState = "Amputator_Attack_0" + attackType.ToString();

                    Invoke("SetAnimationStateToCombatToIdle", primaryWeaponFireTimer);
                    Invoke("HandleAnimationState", primaryWeaponFireTimer);
                    break;
                case AnimationStateType.combatToIdle:
                    futureAnimationState = "Amputator_Idle_01";

                    Invoke("ReturnToIdleAnimationState", combatToIdleTimer);
                    Invoke("HandleAnimationState", combatToIdleTimer);
                    break;
            }
            if (!futureAnimationState.Equals(string.Empty) && lastPlayedAnimationState != futureAnimationState) {
                unitObject.GetComponent<Animation>().Play(futureAnimationState, PlayMode.StopAll);
                lastPlayedAnimationState = futureAnimationState;
            }
        }
    }
    /// <summary>
    /// Same chain as the Brute. The attack always uses clip 01, and the Animation is looked up
    /// through the skeleton's transform list.
    /// </summary>
    private void HandleRipsawAnimationState() {
        if (unitObject != null) {
            idleToCombatTimer = 0f;
            primaryWeaponFireTimer = 2f;
            combatToIdleTimer = 4f;

            futureAnimationState = string.Empty;
            switch (animationState) {
                case AnimationStateType.idle:
                    futureAnimationState = "Ripsaw_Idle_01";
                    break;
                case AnimationStateType.walk:
                    futureAnimationState = "Ripsaw_WalkLoop";
                    break;
                case AnimationStateType.hit:
                    futureAnimationState = "Ripsaw_HitReaction_01";
                    break;
                case AnimationStateType.death:
                    Debug.Log("Ripsaw death animation!");
                    futureAnimationState = "Ripsaw_Death_01";
                    break;
                case AnimationStateType.idleToCombat:
                    futureAnimationState = "Ripsaw_Idle_01";

                    Invoke("SetAnimationStateToPrimaryFire", idleToCombatTimer);
                    Invoke("HandleAnimationState", idleToCombatTimer);
                    break;
                case AnimationStateType.firePrimaryWeapon:
                    int attackType = 1;
                    futureAnimationState = "Ripsaw_Attack_0" + attackType.ToString();

                    Invoke("SetAnimationStateToCombatToIdle", primaryWeaponFireTimer);
                    Invoke("HandleAnimationState", primaryWeaponFireTimer);
                    break;
                case AnimationStateType.combatToIdle:
                    futureAnimationState = "Ripsaw_Idle_01";

                    Invoke("ReturnToIdleAnimationState", combatToIdleTimer);
                    Invoke("HandleAnimationState", combatToIdleTimer);
                    break;
            }
            if (!futureAnimationState.Equals(string.Empty) && lastPlayedAnimationState != futureAnimationState) {
                // GetComponentsInChildren includes unitObject's own Transform, and the Animation
                // is taken from the first Transform in that list.
                Transform[] unitTransforms = unitObject.GetComponentsInChildren<Transform>();
                unitTransforms[0].gameObject.GetComponent<Animation>().Play(futureAnimationState, PlayMode.StopAll);
                lastPlayedAnimationState = futureAnimationState;
            }
        }
    }

    /// <summary>
    /// Same chain as the Brute with TSapper clips. attackType is fixed at 1, so the fire clip is
    /// always TSapper_FireWeapon_01.
    /// </summary>
    private void HandleSapperAnimationState() {
        if (unitObject != null) {
            idleToCombatTimer = 0f;
            primaryWeaponFireTimer = 2f;
            combatToIdleTimer = 4f;

            futureAnimationState = string.Empty;
            switch (animationState) {
                case AnimationStateType.idle:
                    futureAnimationState = "TSapper_Idle_01";
                    break;
                case AnimationStateType.walk:
                    futureAnimationState = "TSapper_Walk_01_loop";
                    break;
                case AnimationStateType.hit:
                    futureAnimationState = "TSapper_HitReaction_01";
                    break;
                case AnimationStateType.death:
                    futureAnimationState = "TSapper_Death_01";
                    break;
                case AnimationStateType.idleToCombat:
                    futureAnimationState = "TSapper_Idle_01";

                    Invoke("SetAnimationStateToPrimaryFire", idleToCombatTimer);
                    Invoke("HandleAnimationState", idleToCombatTimer);
                    break;
                case AnimationStateType.firePrimaryWeapon:
                    int attackType = 1;
                    futureAnimationState = "TSapper_FireWeapon_0" + attackType.ToString();

                    Invoke("SetAnimationStateToCombatToIdle", primaryWeaponFireTimer);
                    Invoke("HandleAnimationState", primaryWeaponFireTimer);
                    break;
                case AnimationStateType.combatToIdle:
                    futureAnimationState = "TSapper_Idle_01";

                    Invoke("ReturnToIdleAnimationState", combatToIdleTimer);
                    Invoke("HandleAnimationState", combatToIdleTimer);
                    break;
            }
            if (!futureAnimationState.Equals(string.Empty) && lastPlayedAnimationState != futureAnimationState) {
                unitObject.GetComponent<Animation>().Play(futureAnimationState, PlayMode.StopAll);
                lastPlayedAnimationState = futureAnimationState;
            }
        }
    }

    /// <summary>
    /// Same chain as the Brute; the attack clip is always Patriarch_Attack_01.
    /// </summary>
    private void HandlePatriarchAnimationState() {
        if (unitObject != null) {
            idleToCombatTimer = 0f;
            primaryWeaponFireTimer = 2f;
            combatToIdleTimer = 4f;

            futureAnimationState = string.Empty;
            switch (animationState) {
                case AnimationStateType.idle:
                    futureAnimationState = "Patriarch_Idle_01";
                    break;
                case AnimationStateType.walk:
                    futureAnimationState = "Patriarch_WalkLoop";
                    break;
                case AnimationStateType.hit:
                    futureAnimationState = "Patriarch_HitReaction_01";
                    break;
                case AnimationStateType.death:
                    futureAnimationState = "Patriarch_Death_01";
                    break;
                case AnimationStateType.idleToCombat:
                    futureAnimationState = "Patriarch_Idle_01";

                    Invoke("SetAnimationStateToPrimaryFire", idleToCombatTimer);
                    Invoke("HandleAnimationState", idleToCombatTimer);
                    break;
                case AnimationStateType.firePrimaryWeapon:
                    int attackType = 1;
                    futureAnimationState = "Patriarch_Attack_0" + attackType.ToString();

                    Invoke("SetAnimationStateToCombatToIdle", primaryWeaponFireTimer);
                    Invoke("HandleAnimationState", primaryWeaponFireTimer);
                    break;
                case AnimationStateType.combatToIdle:
                    futureAnimationState = "Patriarch_Idle_01";

                    Invoke("ReturnToIdleAnimationState", combatToIdleTimer);
                    Invoke("HandleAnimationState", combatToIdleTimer);
                    break;
            }
            if (!futureAnimationState.Equals(string.Empty) && lastPlayedAnimationState != futureAnimationState) {
                unitObject.GetComponent<Animation>().Play(futureAnimationState, PlayMode.StopAll);
                lastPlayedAnimationState = futureAnimationState;
            }
        }
    }

    /// <summary>
    /// Same chain as the Brute; the hit state uses the larger hit-reaction clip.
    /// </summary>
    private void HandleBrainienAnimationState() {
        if (unitObject != null) {
            idleToCombatTimer = 0f;
            primaryWeaponFireTimer = 2f;
            combatToIdleTimer = 4f;

            futureAnimationState = string.Empty;
            switch (animationState) {
                case AnimationStateType.idle:
                    futureAnimationState = "Brainien_Idle_01";
                    break;
                case AnimationStateType.walk:
                    futureAnimationState = "Brainien_WalkLoop";
                    break;
                case AnimationStateType.hit:
                    futureAnimationState = "Brainien_HitReactionLarge";
                    break;
                case AnimationStateType.death:
                    futureAnimationState = "Brainien_Death_01";
                    break;
                case AnimationStateType.idleToCombat:
                    futureAnimationState = "Brainien_Idle_01";

                    Invoke("SetAnimationStateToPrimaryFire", idleToCombatTimer);
                    Invoke("HandleAnimationState", idleToCombatTimer);
                    break;
                case AnimationStateType.firePrimaryWeapon:
                    futureAnimationState = "Brainien_Attack_01";

                    Invoke("SetAnimationStateToCombatToIdle", primaryWeaponFireTimer);
                    Invoke("HandleAnimationState", primaryWeaponFireTimer);
                    break;
                case AnimationStateType.combatToIdle:
                    futureAnimationState = "Brainien_Idle_01";

                    Invoke("ReturnToIdleAnimationState", combatToIdleTimer);
                    Invoke("HandleAnimationState", combatToIdleTimer);
                    break;
            }
            if (!futureAnimationState.Equals(string.Empty) && lastPlayedAnimationState != futureAnimationState) {
                unitObject.GetComponent<Animation>().Play(futureAnimationState, PlayMode.StopAll);
                lastPlayedAnimationState = futureAnimationState;
            }
        }
    }

    /// <summary>
    /// Only sets the state. Callers such as RangeAttackTarget run HandleAnimationState afterwards
    /// to start the cycle.
    /// </summary>
    public void SetAnimationStateToIdleToCombat() {
        animationState = AnimationStateType.idleToCombat;
    }

    /// <summary>
    /// Called by Invoke from the idleToCombat case; the HandleAnimationState Invoke paired with it
    /// plays the fire clip.
    /// </summary>
    public void SetAnimationStateToPrimaryFire() {
        animationState = AnimationStateType.firePrimaryWeapon;
    }

    /// <summary>
    /// Unlike the other setters, this one plays the new state itself.
    /// </summary>
    public void SetAnimationStateToCombatToIdle() {
        animationState = AnimationStateType.combatToIdle;
        HandleAnimationState();
    }

    public void SetAnimationStateToDeath() {
        animationState = AnimationStateType.death;
    }

    public void SetAnimationStateToIdle() {
        animationState = AnimationStateType.idle;
    }

    public void OnTargetTile() {
    }

    private float idleDelay = 0.7f;

    /// <summary>
    /// Plays the hit clip now, then after idleDelay (0.7 s) sets the idle state and runs the
    /// handler again to return to idle.
    /// </summary>
    public void TriggerHitAnimation() {
        animationState = AnimationStateType.hit;
        HandleAnimationState();
        Invoke("SetAnimationStateToIdle", idleDelay);
        Invoke("HandleAnimationState", idleDelay);
    }

    /// <summary>
    /// Adds 1 to the PlayerUnitKilled score entry and sets the death state without playing it;
    /// SetUnitDeath is the call that also plays it.
    /// </summary>
    public void TriggerDeath(Unit unitResponsible) {
        gm.ModScore(GAME_MAIN.PlayerScoreRatings.PlayerUnitKilled, 1);
        SetAnimationStateToDeath();
    }

    /// <summary>
    /// Changes the integrity of the ArmorLoadout found under this object's root, with a floor of 0
    /// and no upper cap. Integrity 1 with mod -3 becomes 0.
    /// </summary>
    public void ModArmor(int mod) {
        ArmorLoadout armorLoadout = gameObject.transform.root.GetComponentInChildren<ArmorLoadout>();
        if (armorLoadout.integrity + mod < 0) {
            armorLoadout.integrity = 0;
        }
        else {
            armorLoadout.integrity += mod;
        }
    }

    /// <summary>
    /// Enum fields are serialized by their numeric value, so inserting a member shifts the meaning
    /// of stored values for every member after it.
    /// </summary>
    [System.Serializable]
    public enum EnemyType {
        Leader,
        Scout,
        Grenadier,
        Support,
        Engineer,
        Brute,
        Torgon,
        TorSniper,
        Hulk,
        Bruton,
        Amputator,
        Ripsaw,
        Sapper,
        Patriarch,
        Brainien
    }
}
