/*
 * Drives one tactical unit, marine or enemy, on top of NaviUnit's tile movement: per-frame
 * animation, move sounds, enemy move picks, and the attack, damage and death rules. Update runs
 * the death stages first and stops there for a dead unit; otherwise it advances the marine
 * animation and re-runs whichever enemy pick is stored. A marine shot flows from FireWeapon
 * through timed Invokes to AttackTarget, which rolls the hit chance, gets damage from
 * GetTargetProjectedDamage and the CalculateDamageDealt helpers, and applies class effects, splash
 * and kill handling. The Mod/Set accessors change health, actions and attacks, record score for
 * player units and refresh the text panels and overlay. Much state is shared with the
 * GameController on GAME_MAIN, such as the selected unit, subtarget mode and squad ammo bar.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A unit whose playerSide is 1 counts as the player's; NaviUnit supplies node, mapnav, isMoving,
/// MoveTo, CanStandOn and the movement hooks overridden here.
/// </summary>
public class Unit : NaviUnit {
    /// <summary>
    /// Side number compared in CanAttack so units never attack their own side; IsPlayerUnit treats
    /// 1 as the player's side.
    /// </summary>
    public int playerSide;
    [HideInInspector]
    public int attackRange;
    [HideInInspector]
    public int attackDamage;
    /// <summary>
    /// Remaining action points: Reset fills it from UnitClass.maximumAction, MoveTo deducts move
    /// cost through the ref argument, and ModAction or SetAction adjust it; the enemy picks end the
    /// turn once it reaches zero.
    /// </summary>
    public int currMoves;
    /// <summary>
    /// Remaining attacks, filled by Reset; AttackTarget spends one per shot and clamps the result
    /// at zero.
    /// </summary>
    public int currAttacks;
    /// <summary>
    /// Armed by the enemy pick starters; the pick methods act only while it is set and the unit is
    /// not moving, and clear it while they choose a tile.
    /// </summary>
    private bool waitingToChooseMoveNode;
    // The enemy's move pick that Update runs each frame, so a failed pick is tried again after the timer.
    private Action enemyPick;
    /// <summary>
    /// Countdown before the next enemy pick; the starters set it to 0 so the first pick is
    /// immediate, and it is re-armed with updateMoveDelayTimer when a pick leaves the unit
    /// standing.
    /// </summary>
    private float timer;
    /// <summary>
    /// Counts delayed movement steps; OnMovementDelayed resets it and re-picks a tile when it
    /// reaches 5.
    /// </summary>
    private int deadlockDetection;
    public GameObject gameMain;
    public GameObject unitObject;
    public AudioClip weaponFireSFX1;
    public AudioClip weaponFireSFX2;
    public AudioClip weaponFireSFX3;
    public AudioClip moveSFX1;
    public AudioClip moveSFX2;
    public AudioClip moveSFX3;
    public AudioClip moveSFX4;

    /// <summary>
    /// Read every frame by HandleAnimationState; timed Invokes step it through the firing sequence.
    /// </summary>
    public Unit.AnimationStateType animationState;
    public GameObject unitPrefabLabel;
    public GameObject unitTacticalControlElement;
    public GameObject menuAttackButton;
    public Unit currentTarget;
    public EnemyController enemyController;
    public bool enemyIsDead;
    public bool isGuarding;
    public GameObject unitInfoOverlayObject;
    public GameObject unitInfoOverlay;
    private TextMesh unitInfoOverlayTextMesh;
    public int marineClass;
    public bool playerUnitIsDead;
    public bool loadedFromFile;
    public Vector3 targetingOffset = Vector3.zero;

    private WeaponSoundFX wsfx;
    public GameObject fowRevealer;
    private bool canPlayMoveSFX = true;
    /// <summary>
    /// Cached GAME_MAIN component; GameMainActive fills it on first need before any score update.
    /// </summary>
    public GAME_MAIN gm;

    private Animation marineSkeletonAnimation;
    /// <summary>
    /// Name of the clip last played on the marine skeleton; a clip is played only when the wanted
    /// name differs, so the per-frame HandleAnimationState does not restart it.
    /// </summary>
    public string lastPlayedAnimationState = string.Empty;

    private GameController gc;
    public bool isActing;

    /// <summary>
    /// Seconds between steps of the marine firing sequence: idleToCombat moves to firePrimaryWeapon
    /// after 0.5, that to combatToIdle after 0.475, and that to idle after 0.5; melee returns to
    /// idle after 1.8.
    /// </summary>
    private float idleToCombatTimer = 0.5f;
    private float primaryWeaponFireTimer = 0.475f;
    private float combatToIdleTimer = 0.5f;
    private float meleeToIdleTimer = 1.8f;

    private SidePanelController sidePanelController;

    private FOWRevealer fowRevealerScript;

    public string unitName = string.Empty;
    /// <summary>
    /// Current health; the accessors change it, while splash damage and Emergency Stim write it
    /// directly.
    /// </summary>
    public int health = 4;
    public int armor = 1;

    /// <summary>
    /// Proximity aim bonus: when the truncated distance to the target is under 4, each unit closer
    /// adds 10 to the hit chance.
    /// </summary>
    private int minimumProximityAimBonus = 4;

    private int aimBonusPerUnit = 10;

    /// <summary>
    /// Stages of IsUnitDead's marine death sequence; each is set once, so each stage runs on a
    /// single frame.
    /// </summary>
    private bool finalizeDeath = false;
    private bool finalizeDestruction = false;

    /// <summary>
    /// With low squad ammo a shot loses 25 hit chance and 2 damage, the damage part waived when the
    /// modifier marked NECESSARY_EVIL is nonzero.
    /// </summary>
    private int lowAmmoHitPenalty = 25;
    private int lowAmmoDamagePenalty = 2;

    /// <summary>
    /// Offsets added to idleToCombatTimer: the flash stops at 0.7 s, the casing effect at 0.75 s,
    /// and AttackTarget runs at 0.6 s after firing starts.
    /// </summary>
    private float stopMuzzleFlashDelay = 0.2f;
    private float stopCasingEffectDelay = 0.25f;
    private float attackTargetDelay = 0.1f;

    /// <summary>
    /// Seconds after death before the fog-of-war revealer is switched off.
    /// </summary>
    private float fowDeathDelay = 4f;

    private bool allowGuardMode = true;

    public bool showUnitInfoOverlay;
    /// <summary>
    /// Index into mapnav of the tile the enemy pick logic takes as this unit's position; it is the
    /// centre passed to GetIndicesWithinRange.
    /// </summary>
    public int mapIndex;
    /// <summary>
    /// Wait before an enemy pick is retried, 0.05 s.
    /// </summary>
    private float updateMoveDelayTimer = 0.05f;
    private MusicManager mm;
    /// <summary>
    /// Used both as the delay before HandleChainsplosion and as the gap between move sounds in
    /// PlayMoveSFX.
    /// </summary>
    const float chainsplosionDelay = 0.25f;

    /// <summary>
    /// Seconds the hit reaction plays before the marine returns to idle.
    /// </summary>
    private float hitIdleDelay = 0.7f;
    /// <summary>
    /// Scene name cached by UpdateUnitText on its first call; an empty string means it has not been
    /// read yet.
    /// </summary>
    private string activeSceneName = string.Empty;

    /// <summary>
    /// Clip name chosen by HandleAnimationState on the current call; empty means keep what is
    /// playing.
    /// </summary>
    private string futureAnimationState;

    private ResourceLoader rlo;
    private ResourcePanel rp;

    private UnitInfoPanelUI unitInfoPanelUI;

    private UnitInfoPanelUI unitInfoPanelUISide;

    private GameObject tertiaryCanvas;
    private GameObject suspo;
    private SelectedUnitSidePanel susp;

    [Serializable]
    public enum AnimationStateType {
        idle,
        walk,
        hit,
        death,
        idleToCombat,
        firePrimaryWeapon,
        combatToIdle,
        melee,
        turnInPlace
    }

    [Serializable]
    public enum MarineClass {
        Leader,
        Scout,
        Grenadier,
        Support,
        Engineer
    }

    /// <summary>
    /// Set by Attack and cleared by Reset; CanAttack refuses every target while it is set.
    /// </summary>
    public bool didAttack {
        get;
        set;
    }

    /// <summary>
    /// Clears isActing after the delay; Invoke finds SetDeActive by its name, so renaming that
    /// method breaks this without a compile error.
    /// </summary>
    public void DelayDeActive(float delay) {
        Invoke("SetDeActive", delay);
    }

    private void SetDeActive() {
        isActing = false;
    }

    /// <summary>
    /// Caches GAME_MAIN pieces, prepares the marine animation or resets enemy counters, then builds
    /// and shows the overlay. The side panel controller is looked up only in the
    /// squareTileShipInterior scene, and later calls to it are gated on the same scene name.
    /// </summary>
    public override void Start() {
        gameMain = GameObject.Find("GAME_MAIN");
        gm = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
        if(SceneManager.GetActiveScene().name == "squareTileShipInterior") {
            var canvas = GameObject.Find("QuinaryCanvas");
            sidePanelController = canvas.GetComponent<SidePanelController>();
        }

        base.Start();
        attackRange = 2;
        attackDamage = 1;
        if(unitObject) {
            if(unitObject.CompareTag("Player")) {
                // Marines get their skeleton's Animation, and each clip state starts at a random
                // time between 0 and 10 s, so marines placed together do not move in step.
                GameObject componentInChildren = unitObject.transform.Find("SM2_Marine_Skeleton").gameObject;
                marineSkeletonAnimation = componentInChildren.gameObject.GetComponent<Animation>();
                foreach(AnimationState state in marineSkeletonAnimation) {
                    float rnd = UnityEngine.Random.Range(0f, 10f);
                    state.time = rnd;
                }
            }
            else if(unitObject.CompareTag("Enemy")) {
                // Enemies start with full moves and attacks taken from their UnitClass.
                Reset();
            }
        }

        if(SceneManager.GetActiveScene().name == "shipInteriorView") {
            // In shipInteriorView health starts at the UnitClass maximum instead of the field
            // default of 4.
            health = gameObject.GetComponent<UnitClass>().maximumHealth;
        }

        enemyController = gameObject.GetComponent<EnemyController>();
        gc = gameMain.GetComponent<GameController>();

        // The overlay must exist before UpdateUnitInfoOverlay, which reaches the resource panel
        // and text mesh through it.
        SetUnitInfoOverlay();

        showUnitInfoOverlay = true;
        UpdateUnitInfoOverlay();

        // Only marines in the tactical scene check the field talent, and they do so 0.1 s after
        // Start by Invoke.
        if(SceneManager.GetActiveScene().name == "squareTileShipInterior"
            && IsPlayerUnit()) {
            Invoke("DelayedTacticalFieldTalentChecking", 0.1f);
        }
    }

    /// <summary>
    /// A nonzero modifier at index 28, marked SENSOR_JAMMING, sets the fog-of-war revealer range to
    /// (1.5, 7.5); the FOWRevealer component is looked up on first need and cached.
    /// </summary>
    private void DelayedTacticalFieldTalentChecking() {
        var talentModifiers = TalentManager.GetTalentModifiers(this);

        int effectValue = talentModifiers[28]; // SENSOR_JAMMING;
        if(effectValue != 0) {
            if(fowRevealerScript == null) {
                fowRevealerScript = fowRevealer.GetComponent<FOWRevealer>();
            }
            fowRevealerScript.range = new Vector2(1.5f, 7.5f);
        }
    }

    /// <summary>
    /// Invoked by name from IsUnitDead two seconds after the destruction stage begins.
    /// </summary>
    private void SetUnitInactive() {
        MakeUnitInactive();
    }

    /// <summary>
    /// The overlay key is handled before the death check, so it still toggles the overlay of a dead
    /// unit.
    /// </summary>
    public override void Update() {
        if(unitInfoOverlayTextMesh && Input.GetKeyUp(KeybindingManager.showOverlayKeybind)) {
            ToggleUnitOverlay();
        }

        // IsUnitDead also advances the death stages, so it has to run every frame; a dead unit
        // skips animation, enemy picks and movement sound.
        if(IsUnitDead()) {
            return;
        }

        HandleAnimationState();

        if(enemyPick != null) {
            enemyPick();
        }

        // While moving, the step sound is throttled by canPlayMoveSFX and the walk state is pushed
        // both to the marine animation and to any EnemyController on this object.
        if(isMoving) {
            PlayMoveSFX();
            animationState = AnimationStateType.walk;

            if(isMoving && enemyController != null) {
                enemyController.animationState = Unit.AnimationStateType.walk;
                enemyController.HandleAnimationState();
            }
        }
    }


    /// <summary>
    /// Random move for an enemy. When the timer runs out it draws up to 10 random indices from
    /// GetIndicesWithinRange around mapIndex and takes the first tile CanStandOn accepts. Having no
    /// moves left, or finding no tile in 10 draws, ends the turn by zeroing actions and calling
    /// EnemyTurn. If a tile was taken but the unit is still not moving afterwards, the pick is
    /// re-armed with a 0.05 s timer and Update retries it.
    /// </summary>
    private void EnemyChooseMoveTile() {
        if(waitingToChooseMoveNode && isMoving == false) {
            timer -= Time.deltaTime;
            if(timer <= 0.0f) {
                waitingToChooseMoveNode = false;
                int tries = 0;
                int limit = 10;
                TileNode tileToMoveTo = null;
                int newMapIndex = -1;
                while(tileToMoveTo == null && tries < limit) {
                    if(isMoving == true) {
                        waitingToChooseMoveNode = true;
                        timer = updateMoveDelayTimer;
                    }
                    else if(currMoves > 0) {
                        int[] indices = enemyController.GetIndicesWithinRange(mapIndex, currMoves, 64);
                        newMapIndex = indices[UnityEngine.Random.Range(0, indices.Length)];
                        if(CanStandOn(mapnav[newMapIndex], true) == true) {
                            tileToMoveTo = mapnav[newMapIndex];
                        }
                        // Only draws are counted, so at most 10 random picks happen per timer
                        // expiry.
                        tries++;
                    }
                    else {
                        // Out of moves: actions are zeroed and the turn goes back to
                        // EnemyController.
                        SetAction(0);
                        isMoving = false;
                        enemyController.EnemyTurn();
                        return;
                    }
                }

                if(tileToMoveTo != null) {
                    // MoveTo takes currMoves by reference, so the move cost is deducted there.
                    // The index follows only a move that started, so a failed pick does not shift the next range.
                    if(MoveTo(tileToMoveTo, ref currMoves)) {
                        mapIndex = newMapIndex;
                    }
                }
                else {
                    // No standable tile after all draws: both actions and attacks are zeroed
                    // before the turn is handed back.
                    SetAction(0);
                    SetAttack(0);
                    isMoving = false;
                    enemyController.EnemyTurn();
                    return;
                }

                // A MoveTo that did not start leaves isMoving false; re-arming here lets Update
                // run the pick again after updateMoveDelayTimer.
                if(isMoving == false) {
                    waitingToChooseMoveNode = true;
                    timer = updateMoveDelayTimer;
                }
            }
        }
    }

    /// <summary>
    /// Melee move for an enemy, with a single try per timer expiry. GetClosestEnemyMeleeTargetIndex
    /// decides the case: -1 means a random tile in range, 0 means walking toward the closest marine
    /// along a path, and any other value leaves no tile, so the turn ends. Unlike
    /// EnemyChooseMoveTile, mapIndex is set to the chosen tile before MoveTo and again after it,
    /// whether or not the move starts.
    /// </summary>
    private void EnemyChooseMeleeMoveTile() {
        if(waitingToChooseMoveNode && isMoving == false) {
            timer -= Time.deltaTime;
            if(timer <= 0.0f) {
                waitingToChooseMoveNode = false;
                int tries = 0;
                int limit = 1;
                TileNode tileToMoveTo = null;
                int newMapIndex = -1;
                while(tileToMoveTo == null && tries < limit) {
                    if(isMoving == true) {
                        waitingToChooseMoveNode = true;
                        timer = updateMoveDelayTimer;
                    }
                    else if(currMoves > 0) {
                        int[] indices = enemyController.GetIndicesWithinRange(mapIndex, currMoves, 64);
                        newMapIndex = enemyController.GetClosestEnemyMeleeTargetIndex(indices, mapIndex, transform.position, currMoves);
                        if(newMapIndex == -1) {
                            // No marines in range, do default "random" move
                            newMapIndex = indices[UnityEngine.Random.Range(0, indices.Length)];
                            mapIndex = newMapIndex;
                            tileToMoveTo = mapnav[newMapIndex];
                        }
                        else if(newMapIndex == 0) { // closest marine in range
                            // A null path leaves no tile, so the turn ends below; a path of a
                            // single node gives nothing to walk, so the turn ends at once.
                            TileNode[] tilePath = enemyController.GetPathToTargetUnit(this, enemyController.GetClosestMarineUnit(gameObject.transform.position));
                            if(tilePath != null) {
                                if(tilePath.Length > 1) {
                                    // Walk as far as clear tiles allow, then cap by currMoves.
                                    // Example: a 6-node path, currMoves 3, node 3 blocked:
                                    // GetClearSubPath keeps nodes 0 to 2, subLength = min(3, 2) =
                                    // 2, so the destination is subPath[2].
                                    var subPath = GetClearSubPath(tilePath, 0, currMoves);
                                    int subLength = currMoves > subPath.Length - 1 ? subPath.Length - 1 : currMoves;
                                    mapIndex = subPath[subLength].idx;
                                    newMapIndex = mapIndex;
                                    tileToMoveTo = mapnav[mapIndex];
                                }
                                else {
                                    SetAction(0);
                                    SetAttack(0);
                                    isMoving = false;
                                    enemyController.EnemyTurn();
                                    return;
                                }
                            }
                        }
                        tries++;
                    }
                    else {
                        // No moves left: actions are zeroed and the turn goes back to
                        // EnemyController.
                        SetAction(0);
                        isMoving = false;
                        enemyController.EnemyTurn();
                        return;
                    }
                }

                if(tileToMoveTo != null) {
                    MoveTo(tileToMoveTo, ref currMoves);
                    mapIndex = newMapIndex;
                }
                else {
                    SetAction(0);
                    SetAttack(0);
                    isMoving = false;
                    enemyController.EnemyTurn();
                    return;
                }

                if(isMoving == false) {
                    waitingToChooseMoveNode = true;
                    timer = updateMoveDelayTimer;
                }
            }
        }
    }

    // Gets all nodes that the unit can actually move to
    // Since a path can pass over a node the enemy could move to
    // but still have a portion of the path that wasn't possible to route.
    // The path can't be returned until the unit arrives at the terminal node
    // and the path is constructed from the end to the beginning through the
    // recursive PathToParent method.
    private TileNode[] GetClearSubPath(TileNode[] path, int first, int last) {
        // Clamps last to the final index of the path, then scans from first + 1, never checking
        // first itself. Each standable node moves tempLast up to it, and the first unstandable one
        // ends the scan by pushing i past newLast. Example: first 0, last 4, node 3 blocked gives
        // tempLast 2 and a 3-node result; a scan with no blocked node returns the whole clamped
        // range.
        int newLast = last;
        if(last > path.Length - 1) {
            newLast = path.Length - 1;
        }
        int tempLast = newLast;
        for(int i = first + 1; i <= newLast; i++) {
            if(CanStandOn(mapnav[path[i].idx], true)) {
                tempLast = i;
            }
            else {
                i = newLast + 1;
            }
        }

        return GetSubPath(path, first, tempLast);
    }

    private TileNode[] GetSubPath(TileNode[] path, int first, int last) {
        // Copies path[first..last] inclusive into a new array of last - first + 1 nodes; first 0
        // and last 2 give 3 nodes. last must be at least first - 1, or the array size goes
        // negative.
        var subPath = new TileNode[last - first + 1];
        int subPathIndex = 0;
        for(int i = first; i <= last; i++) {
            subPath[subPathIndex] = path[i];
            subPathIndex++;
        }

        return subPath;
    }

    /// <summary>
    /// Checks only the interior nodes, skipping the first and the last, so any path of two nodes or
    /// fewer counts as walkable.
    /// </summary>
    private bool CanWalkPath(TileNode[] path) {
        for(int i = 1; i < path.Length - 1; i++) {
            if(CanStandOn(mapnav[path[i].idx], true) == false) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// NaviUnit's hook for the end of a move. An enemy ends its turn here by zeroing actions and
    /// calling EnemyTurn; if this unit is the selected one, tile highlights are cleared and rebuilt
    /// from its new node using the moves it has left.
    /// </summary>
    protected override void OnMovementStopped() {
        isMoving = false;

        if(enemyController) {
            SetAction(0);
            enemyController.EnemyTurn();
        }

        if(gc.selectedUnit == this) {
            gc.map.ShowAllTileNodes(false);
            node.ShowNeighbours(currMoves, tileLevel, true, true);
        }
    }

    public string GetMarineClassName() {
        switch((MarineClass)marineClass) {
            case MarineClass.Leader:
                return "Leader";
            case MarineClass.Scout:
                return "Scout";
            case MarineClass.Grenadier:
                return "Grenadier";
            case MarineClass.Support:
                return "Support";
            case MarineClass.Engineer:
                return "Engineer";
        }
        // marineClass outside 0 to 4 lands here, so callers switching on the name match no class.
        return string.Empty;
    }

    /// <summary>
    /// A marine's death runs in stages over frames: the first call after playerUnitIsDead plays the
    /// death clip held on its last frame by ClampForever, the next removes the collider, deselects
    /// the unit and schedules SetUnitInactive 2 s later, and each later call only returns true. A
    /// dead enemy has its overlay text blanked and actions zeroed on every call.
    /// </summary>
    private bool IsUnitDead() {
        if(playerUnitIsDead && finalizeDeath == false) {
            GameObject skeleton = unitObject.transform.Find("SM2_Marine_Skeleton").gameObject;
            skeleton.GetComponent<Animation>()["Marine_A_Death_01"].wrapMode = WrapMode.ClampForever;
            skeleton.GetComponent<Animation>().Play(
                "Marine_A_Death_01",
                PlayMode.StopSameLayer
            );
            finalizeDeath = true;
            return true;
        }
        else if(finalizeDeath && !finalizeDestruction) {
            Destroy(gameObject.GetComponent<BoxCollider>());
            gc.PreUnitDestructionDeselect(gameObject.GetComponent<Unit>());
            // play animation before destroying
            Invoke("SetUnitInactive", 2f);
            finalizeDestruction = true;
            return true;
        }
        else if(finalizeDestruction) {
            return true;
        }
        else if(enemyIsDead) {
            RemoveUnitInfoOverlay();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stores the callback through NaviUnit's Init, then refills moves and attacks.
    /// </summary>
    public override void Init(UnitEventDelegate callback) {
        base.Init(callback);
        Reset();
    }

    /// <summary>
    /// Refills moves and attacks to the UnitClass maxima and allows a new attack; needs a UnitClass
    /// on the same object.
    /// </summary>
    public void Reset() {
        currMoves = gameObject.GetComponent<UnitClass>().maximumAction;
        currAttacks = gameObject.GetComponent<UnitClass>().maximumAttacks;

        didAttack = false;
    }

    // Games that fully utilize phsyical attributes on the map such as terrain levels
    // like those based on hex map (JRPGs) need more complex checking. For this game
    // though is just checks the distance of the target from the attacking node.
    public bool CanAttack(Unit target) {
        if(didAttack) {
            return false;
        }
        if(target.playerSide == playerSide) {
            return false;
        }
        // A target sharing this unit's node is refused even though it would be in range.
        if(node.units.Contains(target)) {
            return false;
        }

        return node.IsInRange(target.node, attackRange);
    }

    /// <summary>
    /// Marks the attack as used and turns the unit to face the target; it deals no damage itself
    /// and returns false without turning when CanAttack refuses.
    /// </summary>
    public bool Attack(Unit target) {
        if(!CanAttack(target)) {
            return false;
        }

        didAttack = true;

        // Unit is always facing target when attacking
        Vector3 lookPos = target.transform.position - transform.position;
        // Zeroing y keeps the rotation level, so a target at another height does not tilt the
        // unit.
        lookPos.y = 0;
        transform.rotation = Quaternion.LookRotation(lookPos);

        return true;
    }

    /// <summary>
    /// Starts from index 0 and, while that tile cannot be stood on, draws random indices from 0 to
    /// 4095; the unit is then placed on the chosen tile without pathing.
    /// </summary>
    public void SendUnitToRandomTile() {
        TileNode tileToMoveTo = null;
        int index = 0;

        while(CanStandOn(mapnav[index], true) == false) {
            index = UnityEngine.Random.Range(0, 4096);
        }

        tileToMoveTo = mapnav[index];
        SendUnitToTile(tileToMoveTo);
    }

    /// <summary>
    /// Places the unit directly: sets node and snaps the position to it with no movement or
    /// animation.
    /// </summary>
    public void SendUnitToTile(TileNode targetTile) {
        node = targetTile;
        gameObject.transform.position = node.transform.position;
    }

    /// <summary>
    /// Arms the random pick with a zero timer and stores it in enemyPick, then calls it once so the
    /// first pick happens now; any retries come from Update.
    /// </summary>
    public void ChooseRandomTileAndMove() {
        waitingToChooseMoveNode = true;
        isMoving = false;
        timer = 0.0f;
        enemyPick = EnemyChooseMoveTile;

        EnemyChooseMoveTile();
    }

    public void SelectEnemyMoveTile() {
        ChooseRandomTileAndMove();
    }

    /// <summary>
    /// Same arming as ChooseRandomTileAndMove, but stores the melee pick, so Update retries
    /// EnemyChooseMeleeMoveTile instead.
    /// </summary>
    public void SelectEnemyMeleeTile() {
        waitingToChooseMoveNode = true;
        isMoving = false;
        timer = 0.0f;
        enemyPick = EnemyChooseMeleeMoveTile;

        EnemyChooseMeleeMoveTile();
    }

    /// <summary>
    /// Reports event code 2 to the delegate given to Init, if one was given.
    /// </summary>
    private void OnAttackDone(NaviUnit unit, int eventCode) {
        if(onUnitEvent != null) {
            onUnitEvent(this, 2);
        }
    }

    /// <summary>
    /// Each delayed step is counted; on the fifth the counter resets and the unit re-picks a random
    /// tile. Example: four delays do nothing, the fifth calls ChooseRandomTileAndMove.
    /// </summary>
    protected override void OnMovementDelayed() {
        deadlockDetection++;
        if(deadlockDetection >= 5) {
            deadlockDetection = 0;
            ChooseRandomTileAndMove();
        }
    }

    /// <summary>
    /// Invoked by name at the end of the combat, melee and hit sequences; an EnemyController
    /// already in its death state is not returned to idle.
    /// </summary>
    public void ReturnToIdleAnimationState() {
        animationState = AnimationStateType.idle;
        HandleAnimationState();

        if(enemyController != null
        && enemyController.animationState != AnimationStateType.death) {
            enemyController.animationState = AnimationStateType.idle;
            enemyController.HandleAnimationState();
        }
    }

    /// <summary>
    /// Finds the music manager by its spawned clone name once and caches it; later calls reuse the
    /// cached one.
    /// </summary>
    private void GetMusicManager() {
        if(mm == null) {
            mm = GameObject.Find("_MusicManager(Clone)").GetComponent<MusicManager>();
        }
    }

    /// <summary>
    /// Scales every AudioSource on this object to master volume times sfx volume, e.g. 0.8 × 0.5
    /// gives 0.4; needs the music manager to exist.
    /// </summary>
    public void PreTriggerSFX() {
        GetMusicManager();
        AudioSource[] audioSources = gameObject.GetComponents<AudioSource>();
        foreach(var audioSource in audioSources) {
            audioSource.volume = mm.masterVolume * mm.sfxVolume;
        }
    }

    /// <summary>
    /// Plays one of three fire clips, Random.Range(0, 3) giving 0, 1 or 2. The clips come from the
    /// first WeaponSoundFX child, cached on first use; without one, the unit's own clips and
    /// AudioSource are used.
    /// </summary>
    public void PlayPrimaryWeaponSFX() {
        PreTriggerSFX();

        if(!wsfx) {
            WeaponSoundFX[] childrenSFXArray = gameObject.GetComponentsInChildren<WeaponSoundFX>();
            if(childrenSFXArray.Length > 0) {
                wsfx = childrenSFXArray[0];
            }
            else {
                wsfx = null;
            }
        }
        if(wsfx) {

            switch(UnityEngine.Random.Range(0, 3)) {
                case 0:
                    wsfx.GetComponent<AudioSource>().PlayOneShot(wsfx.weaponFireSFX1, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
                    break;
                case 1:
                    wsfx.GetComponent<AudioSource>().PlayOneShot(wsfx.weaponFireSFX2, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
                    break;
                case 2:
                    wsfx.GetComponent<AudioSource>().PlayOneShot(wsfx.weaponFireSFX3, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
                    break;
            }
        }
        else {
            switch(UnityEngine.Random.Range(0, 3)) {
                case 0:
                    this.GetComponent<AudioSource>().PlayOneShot(weaponFireSFX1, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
                    break;
                case 1:
                    this.GetComponent<AudioSource>().PlayOneShot(weaponFireSFX2, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
                    break;
                case 2:
                    this.GetComponent<AudioSource>().PlayOneShot(weaponFireSFX3, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
                    break;
            }
        }
    }

    public void DelayPlayPrimaryWeaponSFX(float delay) {
        Invoke("PlayPrimaryWeaponSFX", delay);
    }

    /// <summary>
    /// Muzzle flash and casing eject are child objects found by name and switched on or off; a
    /// missing child is skipped, so FireWeapon's timed calls never fail on it.
    /// </summary>
    private void PlayMuzzleFlash() {

        var muzzleFlashGameObject = UnitSpawner.GetChildGameObject(this.gameObject, "muzzleflash_04");
        if(muzzleFlashGameObject) {
            muzzleFlashGameObject.SetActive(true);
        }
    }

    private void StopMuzzleFlash() {

        var muzzleFlashGameObject = UnitSpawner.GetChildGameObject(this.gameObject, "muzzleflash_04");
        if(muzzleFlashGameObject) {
            muzzleFlashGameObject.SetActive(false);
        }
    }

    private void PlayCasingEject() {

        var casingEjectGameObject = UnitSpawner.GetChildGameObject(this.gameObject, "case ejector");
        if(casingEjectGameObject) {
            casingEjectGameObject.SetActive(true);
        }
    }

    private void StopCasingEject() {

        var casingEjectGameObject = UnitSpawner.GetChildGameObject(this.gameObject, "case ejector");
        if(casingEjectGameObject) {
            casingEjectGameObject.SetActive(false);
        }
    }

    public void SetCurrentTarget(Unit newTarget) {
        currentTarget = newTarget;
    }

    /// <summary>
    /// Distance is truncated to an int before comparing. Example: 1.7 units gives 1 and a bonus of
    /// (4 - 1) × 10 = 30; 4.2 units gives 4 and no bonus. currentTarget must be set.
    /// </summary>
    private int GetBonusProximityHitChance() {
        int bonus = 0;
        float distance = Vector3.Distance(this.gameObject.transform.position, currentTarget.gameObject.transform.position);
        if((int)distance < minimumProximityAimBonus) {
            bonus += ((minimumProximityAimBonus - (int)distance) * aimBonusPerUnit);
            if(bonus < 0) {
                bonus = 0;
            }
        }
        return bonus;
    }

    /// <summary>
    /// Percent chance compared with a roll of 1 to 100. It starts from the selected weapon's
    /// accuracy; a head shot adds gc.headShotAimPenalty in place of the modifier at index 33, then
    /// proximity, nextHitChance, the low-ammo penalty and the modifier at index 3 are added. The
    /// total is floored at 0 with no upper cap. Example: accuracy 60, distance 2 adds 20, low ammo
    /// takes 25, giving 55.
    /// </summary>
    public int GetTargetProjectedHitChance() {
        var talentModifiers = TalentManager.GetTalentModifiers(this);

        int modSurePuncher = talentModifiers[3];
        int effectValue = talentModifiers[33];

        // Gets the unit's weapon selected in tactical action panel and then gets its accuracy.
        WeaponLoadout wepLoad = this.gameObject.GetComponentsInChildren<WeaponLoadout>()[1];
        int hitChance = wepLoad.accuracy;

        if(gc.subtargetMode == GameController.SubtargetMode.HeadShot) {
            hitChance += gc.headShotAimPenalty;
        }
        else if(effectValue != 0) {
            hitChance += effectValue;
        }

        hitChance += GetBonusProximityHitChance();
        hitChance += this.gameObject.GetComponent<UnitClass>().nextHitChance;
        if(LowSquadAmmo()) {
            hitChance -= lowAmmoHitPenalty;
        }
        hitChance += modSurePuncher;

        // Hit chance cannot drop below zero no matter how many penalities there are.
        if(hitChance < 0) {
            hitChance = 0;
        }

        return hitChance;
    }

    /// <summary>
    /// As in the other weapon reads, the weapon in use is the second WeaponLoadout among the
    /// children, so at least two must be present.
    /// </summary>
    public int GetMarineWeaponDamage() {
        WeaponLoadout wepLoad = this.gameObject.GetComponentsInChildren<WeaponLoadout>()[1];
        int baseDmg = wepLoad.damage;
        return baseDmg;
    }

    /// <summary>
    /// Damage of one shot from this unit's selected weapon against targetUnit. Armor comes from the
    /// target's UnitClass.armorRating and is read only when an ArmorLoadout exists under the
    /// target's root; otherwise it counts as 0. The preview branch adds crit damage only when
    /// nextCritChance is at least 100, so a guaranteed crit shows in the projection.
    /// </summary>
    public int GetTargetProjectedDamage(Unit attackingUnit, Unit targetUnit, bool actuallyDealDamage) {

        WeaponLoadout wepLoad = this.gameObject.GetComponentsInChildren<WeaponLoadout>()[1];
        WeaponLoadout.AmmoType ammoType = wepLoad.ammoType;
        int baseDmg = wepLoad.damage;
        int niceJob = wepLoad.critDamage;
        int critRange = wepLoad.critRange;
        int accuracy = wepLoad.accuracy;

        int armorIntegrity = 0;
        int armorFireResistance = 0;
        int armorFrostResistance = 0;
        int armorAcidResistance = 0;

        ArmorLoadout armLoad = targetUnit.gameObject.transform.root.GetComponentInChildren<ArmorLoadout>();
        if(armLoad) {
            armorIntegrity = targetUnit.gameObject.GetComponent<UnitClass>().armorRating;
            armorFireResistance = armLoad.fireResistance;
            armorFrostResistance = armLoad.frostResistance;
            armorAcidResistance = armLoad.acidResistance;
        }

        int damageRange = CalculateDamageDealt(attackingUnit,
                                            targetUnit,
                                            ammoType,
                                            baseDmg,
                                            niceJob,
                                            critRange,
                                            accuracy,
                                            armorIntegrity,
                                            armorFireResistance,
                                            armorFrostResistance,
                                            armorAcidResistance);
        // When true, this is a real attack. The attacker's talent gains to actions, health and
        // armor and the BACK_PATTING change to the target's maximum health are applied, the crit
        // is actually rolled, and target armor is stripped. When false, this is a side-effect-free
        // preview.
        if(actuallyDealDamage) {
            // Each real hit, splash hits included, applies these attacker gains again and grows
            // the target's maximum health by the BACK_PATTING value; tiles are refreshed only when
            // actions changed, since the shown reachable tiles depend on them.
            var talentModifiers = TalentManager.GetTalentModifiers(this);
            int modActionPoints = talentModifiers[7];
            int modHealth = talentModifiers[8];
            int modArmor = talentModifiers[9];
            int modTargetMaximumHealth = talentModifiers[22]; // BACK_PATTING;

            ModAction(modActionPoints);
            if(modActionPoints != 0) {
                gc.RefreshNearbyTileNodes();
            }
            ModHealth(modHealth);
            gameObject.GetComponent<UnitClass>().ModArmor(modArmor);
            targetUnit.gameObject.GetComponent<UnitClass>().maximumHealth += modTargetMaximumHealth;

            // A crit adds a second full damage calculation plus crit damage: base 4 and critDamage
            // 2 give 4 + (4 + 2) = 10, before talents. Armor is stripped either way.
            if(GetCritRollHit(critRange)) {
                damageRange += CalculateCritDamageDealt(attackingUnit,
                                                        targetUnit,
                                                        ammoType,
                                                        baseDmg,
                                                        niceJob,
                                                        critRange,
                                                        accuracy,
                                                        armorIntegrity,
                                                        armorFireResistance,
                                                        armorFrostResistance,
                                                        armorAcidResistance);
                StripTargetArmor(targetUnit, true);
            }
            else {
                StripTargetArmor(targetUnit, false);
            }
        }
        else {
            if(gameObject.GetComponent<UnitClass>().nextCritChance >= 100) {
                damageRange += CalculateCritDamageDealt(attackingUnit,
                                                        targetUnit,
                                                        ammoType,
                                                        baseDmg,
                                                        niceJob,
                                                        critRange,
                                                        accuracy,
                                                        armorIntegrity,
                                                        armorFireResistance,
                                                        armorFrostResistance,
                                                        armorAcidResistance);
            }
        }

        return damageRange;
    }

    /// <summary>
    /// "Steel the Fort" talent
    /// </summary>
    private void StripTargetArmor(Unit targetUnit, bool wasCrit) {
        // Strips 1 minus the modifier at index 5, flooring armor at 0. Example with modifier 0 and
        // a crit: 2 are stripped, armor 3 becomes 1 and armor 2 becomes 0.
        var talentModifiers = TalentManager.GetTalentModifiers(this);
        int effectValue = talentModifiers[5];

        // This value can increase by 1 if you crit.
        int armorToStrip = 1 + (-1 * effectValue);
        if(wasCrit == true) {
            armorToStrip += 1;
        }
        if(targetUnit.gameObject.GetComponent<UnitClass>().armorRating > armorToStrip) {
            targetUnit.gameObject.GetComponent<UnitClass>().armorRating -= armorToStrip;
        }
        else {
            targetUnit.gameObject.GetComponent<UnitClass>().armorRating = 0;
        }
    }

    /// <summary>
    /// Base damage before crits. Armor is reduced by the modifier at index 4 and floored at 0, then
    /// damage is weapon damage minus armor plus assaultedRank. Head shots add
    /// gc.headShotDamageBonus and may triple; low ammo subtracts 2 unless the NECESSARY_EVIL value
    /// is nonzero; laser ammo adds the FOR_THE_GREATER_GOOD value. The floor at 0 comes before the
    /// alien, robot and LAST_LEGS additions, which are not floored.
    /// </summary>
    private int CalculateDamageDealt(Unit attackingUnit, Unit targetUnit, WeaponLoadout.AmmoType ammoType, int weaponDamage, int weaponCritDamage, int weaponCritRange, int weaponAccuracy, int armorIntegrity, int armorFireResistance, int armorFrostResistance, int armorAcidResistance) {
        var talentModifiers = TalentManager.GetTalentModifiers(attackingUnit);
        int effectValue = talentModifiers[0]; // LAST_LEGS;
        int influenceBonus = talentModifiers[4];
        int modEnemyResistance = talentModifiers[14];
        int effectValue3 = talentModifiers[23]; // NECESSARY_EVIL;
        int effectValue4 = talentModifiers[24]; // FOR_THE_GREATER_GOOD;
        int effectValue5 = talentModifiers[36];

        // Talent modifiers belong to attackingUnit, while assaultedRank and the alien and robot
        // bonuses come from this object's UnitClass.
        UnitClass uClass = gameObject.GetComponent<UnitClass>();

        int armorRating = armorIntegrity;

        // Subtract armor
        if(influenceBonus != 0) {
            armorRating = armorIntegrity - influenceBonus;
        }
        // Assure that armor ratings don't go below zero.
        if(armorRating < 0) {
            armorRating = 0;
        }

        // Example: weapon 5 against armor 2 reduced by 1 gives 4; assaultedRank 1 makes 5; low
        // ammo makes 3; an alien target with alienDamageDealt 1 makes 4.
        int finalDamage = weaponDamage - armorRating;

        int assessAssaulted = uClass.assaultedRank;
        finalDamage += assessAssaulted;

        // Check crit if targeting precision shot;
        if(gc.subtargetMode == GameController.SubtargetMode.HeadShot) {
            finalDamage += gc.headShotDamageBonus;

            // Critical hit;
            if(effectValue5 != 0 && UnityEngine.Random.Range(0,100) <= effectValue5) {
                finalDamage *= 3;
            }
        }

        if(LowSquadAmmo() && effectValue3 == 0) 
        {
            finalDamage -= lowAmmoDamagePenalty;
        }

        if(effectValue4 != 0 && ammoType == WeaponLoadout.AmmoType.Laser) {
            finalDamage += effectValue4;
        }

        // Assure that damage done doesn't drop below zero.
        if(finalDamage < 0) {
            finalDamage = 0;
        }

        UnitClass targUnitClass = targetUnit.gameObject.GetComponent<UnitClass>();

        // Alien stuff first since it's more common, Enemy_Resilience combined.
        if(targUnitClass.isAlien) {
            finalDamage += uClass.alienDamageDealt;
        }

        // Robot stuff second.
        if(targUnitClass.isRobot) {
            finalDamage += uClass.robotDamageDealt;
            finalDamage += modEnemyResistance;
        }
        return finalDamage + effectValue;
    }

    /// <summary>
    /// Invoked by name 1.25 s after a hit that leaves the squad low on ammo.
    /// </summary>
    private void DelayedLowAmmoMessage() {
        gc.dm.MarineLowAmmoDialogue(this.gameObject.transform);
    }

    /// <summary>
    /// True when the shared squad ammo count held by the ammo bar is below one shot of the selected
    /// weapon, e.g. 3 left with ammoToFire 4.
    /// </summary>
    private bool LowSquadAmmo() {
        return gc.ammoFill.GetComponent<AmmoBarTween>().totalAmmoCount < this.gameObject.GetComponentsInChildren<WeaponLoadout>()[1].ammoToFire;
    }

    /// <summary>
    /// Recomputes the full base damage, so its head-shot triple roll is drawn again independently,
    /// then adds the FATE_IS_A_TYRANT value on head shots, the weapon's crit damage and the
    /// RIGHT_IN_THE_EYE value. These talent modifiers are read from gc.selectedUnit, not from
    /// attackingUnit.
    /// </summary>
    private int CalculateCritDamageDealt(Unit attackingUnit, Unit targetUnit, WeaponLoadout.AmmoType ammoType, int weaponDamage, int weaponCritDamage, int weaponCritRange, int weaponAccuracy, int armorIntegrity, int armorFireResistance, int armorFrostResistance, int armorAcidResistance) {
        var talentModifiers = TalentManager.GetTalentModifiers(gc.selectedUnit);
        int effectValue = talentModifiers[1]; // RIGHT_IN_THE_EYE;
        int effectValue2 = talentModifiers[25]; // 'FATE_IS_A_TYRANT'
        int finalTotalCritDmg = CalculateDamageDealt(attackingUnit,
                                                    targetUnit,
                                                    ammoType,
                                                    weaponDamage,
                                                    weaponCritDamage,
                                                    weaponCritRange,
                                                    weaponAccuracy,
                                                    armorIntegrity,
                                                    armorFireResistance,
                                                    armorFrostResistance,
                                                    armorAcidResistance);

        // Critical Values when targeting specific head shot add;
        if(gc.subtargetMode == GameController.SubtargetMode.HeadShot && effectValue2 != 0) {
            finalTotalCritDmg += effectValue2;
        }
        finalTotalCritDmg += weaponCritDamage;

        return finalTotalCritDmg + effectValue;
    }

    // Necessary bug fix after implementing BONUS PROXIMITY.
    private void ResetOneShotAttackModifiers() {
        // Clears the one-shot hit and crit boosts after each resolved shot, hit or miss, and after
        // each splash target.
        this.gameObject.GetComponent<UnitClass>().nextHitChance = 0;
        this.gameObject.GetComponent<UnitClass>().nextCritChance = 0;
    }

    /// <summary>
    /// Random.Range(0, 100) gives 0 to 99, so a crit range r succeeds on r + 1 of the 100 values; 9
    /// gives 10 percent.
    /// </summary>
    private bool GetCritRollHit(int weaponCritRange) {
        return (UnityEngine.Random.Range(0, 100) <= weaponCritRange);
    }

    /// <summary>
    /// Holds conversion for weapon selected at the tactical action panel in int form
    /// </summary>
    private int GetWeaponDamageType() {

        // Includes inactive children in the search, and casts the second loadout's ammo type to
        // int for the damage and miss popups.
        WeaponLoadout[] wLoadoutSet = gameObject.GetComponentsInChildren<WeaponLoadout>(true);
        int case_data = (int)wLoadoutSet[1].ammoType;

        return case_data;
    }

    /// <summary>
    /// Pushes the target to the adjacent node farthest from this unit, only when that node exists
    /// and holds no unit at the target's tile level. The unit is removed from its old node's list
    /// before node is reassigned and then added to the new one, keeping each node's units list in
    /// step with positions.
    /// </summary>
    private void ExecuteLeaderWeaponEffect() {
        if(currentTarget != null) {

            Unit unitToMove = currentTarget.GetComponent<Unit>();
            
            TileNode nextNode = unitToMove.GetFarthestAdjacentNode(gameObject.transform.position);

            if(nextNode != null && nextNode.GetUnitInLevel(unitToMove.tileLevel) == null) {

                unitToMove.node.units.Remove(unitToMove);

                unitToMove.node = nextNode;
                currentTarget.transform.position = unitToMove.node.gameObject.transform.position;

                unitToMove.node.units.Add(unitToMove);

                gc.RefreshNearbyTileNodes();
            }
        }
    }

    /// <summary>
    /// On a miss the scout regains 2 actions; tiles are refreshed because the shown reachable tiles
    /// depend on actions.
    /// </summary>
    private void ExecuteScoutWeaponEffect() {
        ModAction(2);
        gc.RefreshNearbyTileNodes();
    }

    /// <summary>
    /// On a hit the support marine takes 2 actions from the target.
    /// </summary>
    private void ExecuteSupportWeaponEffect() {
        if(currentTarget != null) {
            currentTarget.GetComponent<Unit>().ModAction(-2);
        }
    }

    /// <summary>
    /// On a hit the engineer lowers the target's armor by 1.
    /// </summary>
    private void ExecuteEngineerWeaponEffect() {
        if(currentTarget != null) {
            currentTarget.GetComponent<UnitClass>().ModArmor(-1);
        }
    }

    /// <summary>
    /// Resolves a marine shot, normally reached by the Invoke from FireWeapon 0.6 s after firing
    /// starts. It spends squad ammo and one attack, lays grenadier splash, then rolls 1 to 100
    /// against GetTargetProjectedHitChance. A hit applies the class effect, damage, talent weapon
    /// effects and kill or wound handling; a miss applies the scout effect and a miss popup. Both
    /// paths reset the one-shot modifiers and clear the GameController's target.
    /// </summary>
    public void AttackTarget() {

        if(currentTarget == null) {
            return;
        }

        var talentModifiers = TalentManager.GetTalentModifiers(this);
        int effectValue3 = talentModifiers[26]; // 'ON_the_OUTSIDE'
        int effectValue4 = talentModifiers[27]; // 'MY_ENEMY_ENEMY'
        int effectValue5 = talentModifiers[35]; // 'TAKE_NOTES'

        WeaponLoadout weapon = this.gameObject.GetComponentsInChildren<WeaponLoadout>()[1];
        int ammoUsed = weapon.ammoToFire;
        AmmoBarTween ammoBarTween = gc.ammoFill.GetComponent<AmmoBarTween>();

        // With less than one shot left the count is raised to exactly one shot, so the subtraction
        // below takes it to 0 and the shot still fires. Example: 2 left and a shot costing 4
        // becomes 4, then 0.
        if(LowSquadAmmo()) {
            ammoBarTween.totalAmmoCount = ammoUsed;
        }

        if(ammoBarTween.totalAmmoCount < ammoUsed) {
            ammoBarTween.totalAmmoCount = 0;
        }

        ammoBarTween.totalAmmoCount -= ammoUsed;
        ammoBarTween.TweenCurrentAmmoBar();

        // ModAttack(-1) from 0 gives -1, which SetAttack(0) brings back to 0.
        ModAttack(-1);
        if(currAttacks < 0) {
            SetAttack(0);
        }

        Unit unitToGetAttacked = currentTarget.GetComponent<Unit>();
        Vector3 targetPosition = unitToGetAttacked.transform.position;

        var unitClass = this.gameObject.GetComponent<UnitClass>();
        // Grenadier splash is keyed on UnitClass.className, while the class effects below use
        // marineClass through GetMarineClassName. Splash is laid before the hit roll, so it
        // happens whether the main shot hits or misses.
        if(unitClass.className == "Grenadier") {
            float radiusMultiplier = 1.0f; // this is the base splash size
            if(effectValue3 != 0) {
                radiusMultiplier += effectValue3;
            }
            WeaponLoadout weaponSelected = this.gameObject.GetComponentsInChildren<WeaponLoadout>()[1];
            Instantiate(weaponSelected.ballisticGrenadeLauncher, unitToGetAttacked.transform.position, Quaternion.identity);
            PlayBallisticGrenadeSFX();
            // The sphere starts 3 units below the target and is cast along this unit's up axis
            // with no distance limit, sweeping a column of radius 1 plus the ON_the_OUTSIDE value.
            // Enemy-tagged hits other than the main target each take splash, and the chain
            // explosion follows 0.25 s later.
            Vector3 testPos = targetPosition + new Vector3(0, -3, 0);
            RaycastHit[] hits;
            hits = Physics.SphereCastAll(testPos, radiusMultiplier, transform.up);
            if(hits.Length > 0) {
                for(int i = 0; i < hits.Length; i++) {
                    if(hits[i].collider.gameObject.CompareTag("Enemy")
                    && hits[i].collider.gameObject != unitToGetAttacked.gameObject) {
                        DealGrenadierAoeSplashDamage(hits[i].collider.gameObject);
                    }
                }
            }

            Invoke("HandleChainsplosion", chainsplosionDelay);
        }

        // Calculate hit chance and factor in any temporary modifiers via talents, gear, or feats
        int roll = UnityEngine.Random.Range(1, 101);

        if(roll <= GetTargetProjectedHitChance()) {
            //Hits
            //what is our class?

            switch(GetMarineClassName()) {
                case "Leader":
                    ExecuteLeaderWeaponEffect();
                    break;
                case "Support":
                    ExecuteSupportWeaponEffect();
                    break;
                case "Engineer":
                    ExecuteEngineerWeaponEffect();
                    break;
            }

            this.gameObject.GetComponent<UnitClass>().IncreaseAssaulted(1);

            // currentTarget must carry an EnemyController, as its hit sound and accuracy are used
            // without a check.
            EnemyController target = currentTarget.GetComponent<EnemyController>();

            target.PlayHitDamageSFX();

            // The real damage call applies attacker talent gains and strips armor, so it runs
            // exactly once per hit.
            int damage = GetTargetProjectedDamage(this, currentTarget, true);
            int damageType = GetWeaponDamageType();
            gc.dm.MarineDamageTarget(currentTarget.transform, damage, damageType);

            if(LowSquadAmmo()) {
                Invoke("DelayedLowAmmoMessage", 1.25f);
            }

            #region Weapon Effects
            // MY_ENEMY_ENEMY lowers the target's weaponAccuracy; TAKE_NOTES penalizes one random
            // stat, only when subtargetMode is its first value, 0.
            if(effectValue4 != 0) {
                target.weaponAccuracy -= effectValue4;
            }
            if(effectValue5 != 0 && gc.subtargetMode == 0) {
                PenalizeRandomStats(currentTarget);
            }
            #endregion

            #region Health Check
            // Check for unit death in case we hit target with crit
            if(unitToGetAttacked.health - damage <= 0) {

                damage = -1 * unitToGetAttacked.health;
                unitToGetAttacked.ModHealth(damage);
                
                currentTarget.GetComponent<Unit>().enemyIsDead = true;
                
                currentTarget.GetComponent<BoxCollider>().enabled = false;

                if(target) {
                    gm.ModScore(GAME_MAIN.PlayerScoreRatings.EnemyUnitKilled, 1);

                    // this should be refactored since we already know which unit is being attacked
                    GameObject closestMarineNearDeadUnit = null;
                    float closestMarineNearDeadUnitDistance;
                    float closestMarineNearDeadUnitClosestDistance = 9999.9f;
                    float maxRangeForSavedLife = 3.0f;
                    float healthThresholdForSavedLife = 2.0f;
                    // SavedLife search: among the squad in gc.units[0], excluding the selected
                    // unit, it keeps the closest marine within 3 units of the dead target whose
                    // health is 2 or less; the relationship event then links the selected unit to
                    // that marine.
                    for(int i = 0; i < gc.units[0].Count; i++) {
                        if(gc.selectedUnit != gc.units[0][i]) {
                            closestMarineNearDeadUnitDistance = Mathf.Abs(Vector3.Distance(currentTarget.transform.position, gc.units[0][i].gameObject.transform.position));
                            if(closestMarineNearDeadUnitDistance <= maxRangeForSavedLife
                            && closestMarineNearDeadUnitDistance < closestMarineNearDeadUnitClosestDistance
                            && gc.units[0][i].health <= healthThresholdForSavedLife) {
                                closestMarineNearDeadUnit = gc.units[0][i].gameObject;
                                closestMarineNearDeadUnitClosestDistance = closestMarineNearDeadUnitDistance;
                            }
                        }
                    }
                    if(closestMarineNearDeadUnit != null) {
                        gc.marineRelationshipEventHandler.TriggerRelationshipEvent(
                            MarineRelationshipEventHandler.RelationshipEvent.SavedLife,
                            gc.selectedUnit.gameObject,
                            closestMarineNearDeadUnit
                        );
                    }
                    // Kill follow-up: the enemy's own death handling runs, its attacks are zeroed,
                    // and the attacker gains the enemy's experience value before the kill
                    // dialogue.
                    target.SetUnitDeath();
                    target.gameObject.GetComponent<Unit>().SetAttack(0);
                    UnitClass uClass = gameObject.GetComponent<UnitClass>();

                    uClass.GrantExperience(target.experienceGivenUponKilled);
                    gc.TriggerTargetKilledDialogue(this);
                }
                // After the target is made inactive, the attacker's reachable tiles are redrawn
                // from its node with its remaining moves.
                unitToGetAttacked.MakeUnitInactive();
                node.ShowNeighbours(currMoves, tileLevel, true, true);
                ClearCurrentTarget();
            }
            else {
                // Non-lethal hit: health goes down through ModHealth, so score and overlay update,
                // and the enemy plays its hit reaction.
                unitToGetAttacked.ModHealth(-1 * damage);

                unitToGetAttacked.GetComponent<EnemyController>().TriggerHitAnimation();

                switch(gameObject.GetComponent<WeaponLoadout>().type) {
                    case WeaponLoadout.WeaponType.Precision:
                        break;
                    case WeaponLoadout.WeaponType.Explosive:
                        // This is all grenadier
                        // chainsplosion already handled
                        break;
                    case WeaponLoadout.WeaponType.Impact:
                        // Nothing
                        break;
                    case WeaponLoadout.WeaponType.Rapid:
                        // This is support
                        break;
                }

                ClearCurrentTarget();
            }
            #endregion

            ResetOneShotAttackModifiers();
        }
        else {
            // Missed, what was our class?
            switch (GetMarineClassName()) {
                case "Scout":
                    ExecuteScoutWeaponEffect();
                    break;
            }

            this.gameObject.GetComponent<UnitClass>().IncreaseMissed(1);

            int damageType = GetWeaponDamageType();
            TriggerMarineMissDialogue(currentTarget.gameObject, damageType);
            ResetOneShotAttackModifiers();
            ClearCurrentTarget();
        }
    }

    /// <summary>
    /// Random.Range(0, 3) picks 0, 1 or 2 with equal odds: the target loses all attacks, all
    /// actions, or all armor.
    /// </summary>
    private void PenalizeRandomStats(Unit target) {
        UnitClass uClass = target.GetComponent<UnitClass>();
        int randStatToPenalize = UnityEngine.Random.Range(0,3);
        switch(randStatToPenalize) {
            // Attack Penalty
            case 0:
                target.SetAttack(0);
                break;
            // Action Penalty
            case 1:
                target.SetAction(0);
                break;
            // Armor Penalty
            case 2:
                uClass.SetArmor(0);
                break;
        }
    }

    /// <summary>
    /// Invoked 0.25 s after a grenadier shot. When the modifier at index 37 is nonzero, it repeats
    /// the splash sweep around currentTarget, and each other enemy found takes splash again with
    /// its own grenade effect, sound and dialogue. currentTarget must still be set when it runs.
    /// </summary>
    private void HandleChainsplosion() {
        var unitTalentModifiers = TalentManager.GetTalentModifiers(gc.selectedUnit);
        // The chain-explosion talent is read from this marine's modifiers, while the splash radius
        // comes from the selected unit's modifiers.
        var splashTalentModifiers =  TalentManager.GetTalentModifiers(this);
        int splashEffectValue = unitTalentModifiers[26]; // ON_The_OUTSIDE
        int chainsplosionEffectValue = splashTalentModifiers[37]; // "Splash Make Absolutely Sure
        if(chainsplosionEffectValue != 0) {
            Unit unitToGetAttacked = currentTarget.GetComponent<Unit>();
            Vector3 targetPosition = unitToGetAttacked.transform.position;
            float radiusMultiplier = 1.0f; // this is the base splash size
            if (splashEffectValue != 0) {
                radiusMultiplier += splashEffectValue;
            }
            Vector3 testPos = targetPosition + new Vector3(0, -3, 0);
            RaycastHit[] hits;
            hits = Physics.SphereCastAll(testPos, radiusMultiplier, transform.up);
            if(hits.Length > 0) {
                for (int i = 0; i < hits.Length; i++)
                {
                    if(hits[i].collider.gameObject.CompareTag("Enemy")
                    && hits[i].collider.gameObject != unitToGetAttacked.gameObject) {
                        DealGrenadierAoeSplashDamage(hits[i].collider.gameObject);
                        WeaponLoadout weaponSelected = this.gameObject.GetComponentsInChildren<WeaponLoadout>()[1];
                        Instantiate(weaponSelected.ballisticGrenadeLauncher, hits[i].collider.gameObject.transform.position, Quaternion.identity);
                        PlayBallisticGrenadeSFX();
                        TriggerMarineCustomDialogue(hits[i].collider.gameObject, "CHAINSPLOSION", true);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Splash on one object, which must carry a Unit. With the modifier at index 42 set, player
    /// units are spared. Each splash target gets its own hit roll and real damage call, so attacker
    /// talent gains and armor stripping repeat per target. Damage is capped at health minus 1, so
    /// splash leaves at least 1 health: health 3 and damage 5 deal 2 and leave 1.
    /// </summary>
    private void DealGrenadierAoeSplashDamage(GameObject target) {
        var talentModifiers = TalentManager.GetTalentModifiers(this);
        int effectValue4 = talentModifiers[42]; // detached
        Unit unitToGetAttacked = target.GetComponent<Unit>();
        if(effectValue4 != 0 && unitToGetAttacked.IsPlayerUnit()) {
            return;
        }
        int roll = UnityEngine.Random.Range(1, 101);
        int damageType = GetWeaponDamageType();
        if(roll <= GetTargetProjectedHitChance()) {
            this.gameObject.GetComponent<UnitClass>().IncreaseAssaulted(1);

            int damage = GetTargetProjectedDamage(this, unitToGetAttacked, true);

            if(unitToGetAttacked.health - damage <= 0) {
                damage = unitToGetAttacked.health - 1;
            }
            // Health is written directly, bypassing ModHealth and its score and overlay refresh.
            unitToGetAttacked.health -= damage;
            gc.dm.MarineDamageTarget(target.transform, damage, damageType);
            gc.dm.MarineAttackStatus(target.transform, damage.ToString() + " splash damage!", damageType);
        }
        else {
            gc.dm.MarineDamageTarget(target.transform, 0, damageType);
            gc.dm.MarineAttackStatus(target.transform, "0 splash damage!", damageType);
        }

        ResetOneShotAttackModifiers();
    }

    /// <summary>
    /// Clears the GameController's target and its targeting icon; this unit's own currentTarget
    /// field is left as it is.
    /// </summary>
    private void ClearCurrentTarget() {
        gc.SetCurrentTarget(null);
        gc.DestroyTargetingIcon();
    }

    /// <summary>
    /// Starts the firing sequence only from idle or turnInPlace, so a second call mid-sequence does
    /// nothing. All steps are timed by Invoke from the same moment: sound, weapon effect, flash and
    /// casing at 0.5 s, the attack at 0.6 s, the flash off at 0.7 s and the casing off at 0.75 s.
    /// </summary>
    public void FireWeapon(Unit target) {

        SetCurrentTarget(target);
        if(currentTarget == null) {
            return;
        }

        if(animationState != AnimationStateType.idle
        && animationState != AnimationStateType.turnInPlace) {
            return;
        }

        animationState = AnimationStateType.idleToCombat;
        Invoke("PlayPrimaryWeaponSFX", idleToCombatTimer);
        Invoke("PlayWeaponFX", idleToCombatTimer);
        Invoke("PlayMuzzleFlash", idleToCombatTimer);
        Invoke("StopMuzzleFlash", idleToCombatTimer + stopMuzzleFlashDelay);
        Invoke("PlayCasingEject", idleToCombatTimer);
        Invoke("StopCasingEject", idleToCombatTimer + stopCasingEffectDelay);
        Invoke("AttackTarget", idleToCombatTimer + attackTargetDelay);
    }

    /// <summary>
    /// Same schedule as FireWeapon but without the null and animation-state checks, so a call
    /// during a running sequence queues a second AttackTarget.
    /// </summary>
    public void FireWeaponAtTarget(Unit target) {

        SetCurrentTarget(target);

        animationState = AnimationStateType.idleToCombat;
        Invoke("PlayPrimaryWeaponSFX", idleToCombatTimer);
        Invoke("PlayWeaponFX", idleToCombatTimer);
        Invoke("PlayMuzzleFlash", idleToCombatTimer);
        Invoke("StopMuzzleFlash", idleToCombatTimer + stopMuzzleFlashDelay);
        Invoke("PlayCasingEject", idleToCombatTimer);
        Invoke("StopCasingEject", idleToCombatTimer + stopCasingEffectDelay);
        Invoke("AttackTarget", idleToCombatTimer + attackTargetDelay);
    }

    /// <summary>
    /// Jumps straight to the looping fire clip, skipping idleToCombat; HandleAnimationState then
    /// moves on to combatToIdle.
    /// </summary>
    public void RangedAttackSequence(Unit target) {
        animationState = AnimationStateType.firePrimaryWeapon;
    }

    public void MeleeAttackSequence(Unit target) {
        animationState = AnimationStateType.firePrimaryWeapon;
    }

    /// <summary>
    /// Fires the first WeaponFX found among the children; with none, nothing happens.
    /// </summary>
    public void PlayWeaponFX() {
        WeaponFX[] weaponFxArray = gameObject.GetComponentsInChildren<WeaponFX>();
        if(weaponFxArray.Length > 0) {

            WeaponFX weaponFX = weaponFxArray[0];
            if(weaponFX) {
                weaponFX.FireWeapon();
            }
        }
    }

    public void DelayPlayWeaponFX(float delay) {
        Invoke("PlayWeaponFX", delay);
    }

    /// <summary>
    /// Update calls this on every moving frame; canPlayMoveSFX limits it to one of four random step
    /// sounds per 0.25 s, Random.Range(0, 4) giving 0 to 3.
    /// </summary>
    public void PlayMoveSFX() {
        if(canPlayMoveSFX) {
            PreTriggerSFX();
            canPlayMoveSFX = false;

            switch(UnityEngine.Random.Range(0,4)) {
                case 0:
                    this.GetComponent<AudioSource>().PlayOneShot(moveSFX1, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
                    break;
                case 1:
                    this.GetComponent<AudioSource>().PlayOneShot(moveSFX2, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
                    break;
                case 2:
                    this.GetComponent<AudioSource>().PlayOneShot(moveSFX3, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
                    break;
                case 3:
                    this.GetComponent<AudioSource>().PlayOneShot(moveSFX4, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
                    break;
            }

            // The value we deliver here has nothing to do with whatever
            // moveSFX we setting but isn't neglectable to consistency.
            Invoke("ResetCanPlayMoveSFX", chainsplosionDelay);

        }
    }

    public void ResetCanPlayMoveSFX() {
        canPlayMoveSFX = true;
    }

    /// <summary>
    /// Turns animationState into a marine skeleton clip and schedules the next step of the timed
    /// sequences. Enemy-tagged units return at once, as EnemyController animates them, and death
    /// returns too, so the clip held by IsUnitDead is not replaced. Update calls this every frame,
    /// so each frame spent in a timed state schedules another Invoke of that state's next step.
    /// </summary>
    public void HandleAnimationState() {

        if(unitObject != null) {
            if(unitObject.tag == "Enemy") {
                return;
            }

            if(animationState == AnimationStateType.death) {
                //Ignore idleToCombat when a target is killed by a unit's attack.
                return;
            }

            futureAnimationState = string.Empty;
            switch(animationState) {
                case AnimationStateType.idle:
                    futureAnimationState = "Marine_A_Idle_01";
                    break;
                case AnimationStateType.walk:
                    futureAnimationState = "Marine_A_Walk_01";
                    break;
                case AnimationStateType.hit:
                    futureAnimationState = "Marine_A_HitReaction_01";
                    break;
                case AnimationStateType.death:
                    // play death once
                    futureAnimationState = "Marine_A_Death_01";
                    break;
                case AnimationStateType.idleToCombat:
                    // play once, after setting up model
                    futureAnimationState = "Marine_A_IdletoCombat";
                    Invoke("SetAnimationStateToPrimaryFire", idleToCombatTimer);
                    break;
                case AnimationStateType.firePrimaryWeapon:
                    futureAnimationState = "Marine_A_Attack_machinegunloop";
                    Invoke("SetAnimationStateToCombatToIdle", primaryWeaponFireTimer);
                    break;
                case AnimationStateType.combatToIdle:
                    futureAnimationState = "Marine_A_CombattoIdle";
                    Invoke("ReturnToIdleAnimationState", combatToIdleTimer);
                    break;
                case AnimationStateType.melee:
                    futureAnimationState = "Marine_A_Melee_01";
                    Invoke("ReturnToIdleAnimationState", meleeToIdleTimer);
                    break;
                case AnimationStateType.turnInPlace:
                    break;                
            }

            // turnInPlace leaves the name empty, so the clip already playing continues; only
            // Player-tagged units play clips and record the name.
            if(futureAnimationState.Length > 0 && lastPlayedAnimationState != futureAnimationState) {
                if(unitObject.tag == "Player") {
                    marineSkeletonAnimation.Play(
                        futureAnimationState,
                        PlayMode.StopSameLayer
                    );
                    lastPlayedAnimationState = futureAnimationState;
                }
            }
        }
    }

    /// <summary>
    /// Invoked by name from HandleAnimationState, as is SetAnimationStateToCombatToIdle below;
    /// renaming either breaks the timed sequence.
    /// </summary>
    public void SetAnimationStateToPrimaryFire() {
        animationState = AnimationStateType.firePrimaryWeapon;
    }

    public void SetAnimationStateToCombatToIdle() {
        animationState = AnimationStateType.combatToIdle;
    }

    /// <summary>
    /// Sets the death state and the flag that IsUnitDead acts on during the next Update.
    /// </summary>
    public void SetAnimationStateToDeath() {
        animationState = AnimationStateType.death;
        playerUnitIsDead = true;
    }

    // Handle AI enemy or teammate tile is reached.
    public void OnTargetTile() {
    }

    /// <summary>
    /// True while any action points remain; currAttacks is not consulted.
    /// </summary>
    public bool HasActionToAttack()  {
        if(currMoves > 0) {
            return true;
        }

        return false;
    }

    private bool UnitIsCommander() {
        return gameObject.GetComponent<UnitClass>().isCommander;
    }
    /// <summary>
    /// Handles a marine reaching death. Emergency Stim may cancel it; a commander's death also
    /// locks input and hands the enemy the win after 5 s. Every death not averted then enters the
    /// death state, keeps its fog-of-war reveal for 4 more seconds and plays the death sound.
    /// </summary>
    public void TriggerDeath(Unit unitResponsible) {
        // A further hit on a unit that has died runs no second death.
        if(playerUnitIsDead) {
            return;
        }
        // Overwrites Dying declaration to allowtEmergencyStim to take effect first if present;
        var baseModifiers = TalentManager.GetTalentModifiers(this);
        // With the modifier at index 39 nonzero, the first Medstim slot found is emptied, the
        // icons refreshed and health set to that modifier's value, and the death is cancelled.
        // Without a Medstim slot the death goes ahead.
        int emergencyStim = baseModifiers[39];
        if(emergencyStim != 0) {
            var baseUnitClass = this.gameObject.GetComponent<UnitClass>();
            // Find Medstim, use it up, and replenish however big the stim is based off abilityy data in talent. ; 
            for(int i = 0; i < baseUnitClass.unitAbilities.Length; i++) {
                if(baseUnitClass.unitAbilities[i] == UnitClass.UnitAbilities.Medstim) {
                    // Remove and display = emoty;
                    baseUnitClass.unitAbilities[i] = UnitClass.UnitAbilities.Null;
                    baseUnitClass.RefreshUnitAbilityIcons();

                    // ADD HEALTH; effectively healing PLR;
                    health = emergencyStim;

                    string alertNotif = "<color=yellow>Emergency Stim activated:</color>\n\n<color=#bbbbbb>Death averted</color>\n\n<color=green>Health set to 4</color>";
                    gc.PopupMessage(alertNotif);
                    gc.dm.UpdateDialogue(this.gameObject.transform, "Emergency Stim: Death averted!", true, true);

                    return;
                }
            }
        }

        // Detects if a commander has died and hands the win to the enemy
        if(UnitIsCommander()) {
            // Locks developer console input and fixes the camera on this unit with the action cam
            // off; the enemy win waits on the 5 s Invoke below.
            GameObject _DevConsole = GameObject.Find("_DeveloperConsole");
            _DevConsole.GetComponent<DeveloperConsole>().LockInput(true);

            GameObject camPivot = GameObject.Find("CamPivot");
            CameraMove camMove = camPivot.GetComponent<CameraMove>();
            camMove.playerDeathLock = true;
            camMove.DisableActionCam();
            camMove.Follow(this.transform);

            // Let the death animation play for a little bit (maybe not so little
            // so the player can see whats actually happening)
            Invoke("DelayedEnemyWinCommanderKilled", 5f);
        }

        // Unit specific stuff
        SetAnimationStateToDeath();
        Invoke("DisableFowRevealer", fowDeathDelay);
        //Play Death Sound
        GetComponent<AudioSource>().PlayOneShot( Resources.Load("Audio/SFX/FANFARE NEGATIVE") as AudioClip, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());

    }

    private void DelayedEnemyWinCommanderKilled() {
        gc.EnemyWinCommanderKilled(this);
    }

    /// <summary>
    /// Guarding tells the GameController first, then starts this unit's ConeFire; allowGuardMode
    /// starts true and is not changed in this class.
    /// </summary>
    public void EnterGuardMode() {
        if(allowGuardMode) {
            gc.PreUnitGuarding();
            isGuarding = true;
            GetComponent<ConeFire>().StartConeFire();
        }
    }

    public void ExitGuardMode() {
        isGuarding = false;
        GetComponent<ConeFire>().StopConeFire();
    }

    // perhaps would be better placed elsewhere but there's not really a "unit controller";
    public void PlayBallisticGrenadeSFX() {
        // One of five grenade clips from the selected weapon's loadout, Random.Range(0, 5) giving
        // 0 to 4.
        WeaponLoadout wepLoad = this.gameObject.GetComponentsInChildren<WeaponLoadout>()[1];
        switch(UnityEngine.Random.Range(0,5)) {
            case 0:
                GetComponent<AudioSource>().PlayOneShot(wepLoad.ballisticGrenadeSoundFX1, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
                break;
            case 1:
                GetComponent<AudioSource>().PlayOneShot(wepLoad.ballisticGrenadeSoundFX2, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
                break;
            case 2:
                GetComponent<AudioSource>().PlayOneShot(wepLoad.ballisticGrenadeSoundFX3, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
                break;
            case 3:
                GetComponent<AudioSource>().PlayOneShot(wepLoad.ballisticGrenadeSoundFX4, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
                break;
            case 4:
                GetComponent<AudioSource>().PlayOneShot(wepLoad.ballisticGrenadeSoundFX5, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
                break;
        }
    }

    /// <summary>
    /// Spawns the overlay at the unit and parents it so it follows, then makes it face the main
    /// camera raised by 1 unit. Called once from Start; later code reaches the resource panel
    /// through the overlay's first child.
    /// </summary>
    private void SetUnitInfoOverlay() {
        unitInfoOverlay = Instantiate(unitInfoOverlayObject, gameObject.transform.position, Quaternion.identity);
        unitInfoOverlay.transform.parent = gameObject.transform;
        unitInfoOverlayTextMesh = unitInfoOverlay.GetComponent<TextMesh>();
        var billboard = unitInfoOverlay.GetComponent<CameraBillboardBehavior>();
        billboard.cam = UnityEngine.Camera.main;
        billboard.SetYBuffer(1f);
    }

    /// <summary>
    /// The ResourcePanel is taken from the overlay's first child on first use; with no overlay yet
    /// the call does nothing.
    /// </summary>
    private void TrySetResourcePanel(bool active) {
        if(rp == null && unitInfoOverlay != null) {
            rp = unitInfoOverlay.transform.GetChild(0).gameObject.GetComponent<ResourcePanel>();
        }
        if(rp != null) {
            rp.gameObject.SetActive(active);
        }
    }

    public void ToggleUnitOverlay() {
        showUnitInfoOverlay = !showUnitInfoOverlay;
        UpdateUnitInfoOverlay();
    }

    /// <summary>
    /// Recolors the info panel by selection and side, only in the tactical scene; GAME_MAIN is
    /// looked up here when Start has not yet cached it.
    /// </summary>
    public void UpdateUnitInfoPanelColor() {
        if(SceneManager.GetActiveScene().name == "squareTileShipInterior") {
            if(unitInfoPanelUI == null) {
                unitInfoPanelUI = gameObject.GetComponent<UnitInfoPanelUI>();
            }
            if(gc == null) {
                gameMain = GameObject.Find("GAME_MAIN");
                gc = gameMain.GetComponent<GameController>();
            }
            // This gets called all over the place including before this unit
            // has actually awakened so it may have neither by the time we, noramlly,
            // try to update its overlay.
            if(unitInfoPanelUI == null || gc == null) {
                return;
            }
            unitInfoPanelUI.UpdateInfoPanelColor(this == gc.selectedUnit, IsPlayerUnit());
        }
    }

    /// <summary>
    /// Refreshes the overlay after a stat change or toggle. When shown it activates the resource
    /// panel, sets the portrait by name through the ResourceLoader, refreshes the info panel and
    /// shows the GameController's tertiary canvas; when hidden it hides the resource panel and that
    /// canvas. In the tactical scene the side panel is refreshed in both cases, and
    /// sidePanelController is set only in that scene, hence the scene check.
    /// </summary>
    public void UpdateUnitInfoOverlay() {
        if(enemyIsDead) {
            return;
        }

        if(tertiaryCanvas == null && gc != null) {
            tertiaryCanvas = gc.tertiaryCanvas;
        }

        if(showUnitInfoOverlay) {
            TrySetResourcePanel(true);
            if(unitInfoOverlay != null) {
                string portrait = this.gameObject.GetComponent<UnitClass>().portrait;
                if(rlo == null) {
                    rlo = GameObject.Find("_ResourceLoader").GetComponent<ResourceLoader>();
                }
                Sprite CIF = rlo.GetPortraitSpriteByName(portrait);
                rp.portrait.sprite = CIF;
            }

            //Destroy if unit is dead
            if(playerUnitIsDead || enemyIsDead) {
                Destroy(unitInfoOverlayTextMesh, 0.0f);
                Destroy(unitInfoOverlay, 0.0f);
                return;
            }

            if(unitInfoOverlayTextMesh == null) {
                return;
            }

            if(unitInfoPanelUI == null) {
                unitInfoPanelUI = gameObject.GetComponent<UnitInfoPanelUI>();
            }

            if(unitInfoPanelUI != null) {
                if(SceneManager.GetActiveScene().name == "squareTileShipInterior") {
                    unitInfoPanelUI.UpdateInfoPanel();
                    unitInfoPanelUI.UpdateInfoPanelColor(this == gc.selectedUnit, IsPlayerUnit());
                }
            }

            if(SceneManager.GetActiveScene().name == "squareTileShipInterior") {
                if(tertiaryCanvas != null) {
                    tertiaryCanvas.SetActive(true);
                }
            }
        }
        else {
            if(SceneManager.GetActiveScene().name == "squareTileShipInterior") {
                if(tertiaryCanvas != null) {
                    TrySetResourcePanel(false);
                    tertiaryCanvas.SetActive(false);
                }
            }
        }

        if(SceneManager.GetActiveScene().name == "squareTileShipInterior") {
            sidePanelController.UpdateSidePanel(this);
        }
    }

    /// <summary>
    /// Possibly obsolete function, move to somewhere else to determine the future of this method
    /// </summary>
    private void ClearUnitInfoOverlay() {
        if(playerUnitIsDead || enemyIsDead) {
            RemoveUnitInfoOverlay();
            return;
        }
    }

    /// <summary>
    /// Blanks the overlay text and zeroes actions; IsUnitDead calls it on every frame for a dead
    /// enemy.
    /// </summary>
    private void RemoveUnitInfoOverlay() {
        unitInfoOverlayTextMesh.text = string.Empty;
        SetAction(0);
    }

    public void TriggerPickupDialogue(GameObject target, string message) {
        gc.dm.MarinePickupDialogue(target, message);
    }

    /// <summary>
    /// Invoked by name from TriggerDeath after fowDeathDelay.
    /// </summary>
    private void DisableFowRevealer() {
        fowRevealer.SetActive(false);
    }

    public void TriggerPersonalityDialogue(GameObject target, string trait) {
        gc.dm.MarinePersonalityDialogue(target, trait);
    }

    public void TriggerWillDamageReductionDialogue(int damageDealt) {
        gc.dm.MarineWillSaveDialogue(this.gameObject);
    }

    public void TriggerPaintShipTargetDialogue(GameObject target) {
        gc.dm.MarinePaintShipTargetDialogue(target);
    }

    public void TriggerPaintShipTargetFailNoTileDialogue(GameObject target) {
        gc.dm.MarinePaintShipTargetFailNoTileDialogue(target);
    }

    public void TriggerPaintShipTargetFailNoResourcesDialogue(GameObject target) {
        gc.dm.MarinePaintShipTargetFailNoResourcesDialogue(target);
    }

    public void TriggerPaintShipTargetFailNotCommanderDialogue(GameObject target) {
        gc.dm.MarinePaintShipTargetFailNotCommanderDialogue(target);
    }

    /// <summary>
    /// Besides the damage popup, plays the hit reaction and returns the marine to idle after 0.7 s.
    /// </summary>
    public void TriggerMarineDamageDialogue(int damageDealt, int damageType) {
        gc.dm.MarineDamagedDialogue(this.gameObject, damageDealt, damageType);
        animationState = AnimationStateType.hit;
        Invoke("ReturnToIdleAnimationState", hitIdleDelay);
    }

    public void TriggerMarineMissDialogue(GameObject target, int damageType) {
        // The popup is placed over currentTarget, so it must be set when this runs.
        gc.dm.MarineAttackStatus(currentTarget.transform, "Miss!", damageType);
    }

    public void TriggerMarineAcidBombDialogue(Transform target, string status) {
        gc.dm.MarineAcidBombStatus(target, status);
    }

    public void TriggerMarineCustomDialogue(GameObject target, string dialogue, bool immediate) {
        gc.dm.MarineCustomDialogue(target, dialogue, immediate);
    }

    #region UnitTextUpdates
    /// <summary>
    /// In the tactical scene, refreshes the selected-unit side panel and the GameController's text
    /// for this unit. The scene name is read once and cached, and the panel object is searched for
    /// by name until it is found.
    /// </summary>
    public void UpdateUnitText() {

        if(0 == activeSceneName.Length) {
            activeSceneName = SceneManager.GetActiveScene().name;
        }
        
        // There's occasions when a unit is recognized as no longer being a distinct object
        // and this stopped happening when this logic was put in place so each time the
        // unit's stats changed the panel updates are triggered which would stop happening
        // when the game reached those state changes.
        if(susp == null) {
            suspo = GameObject.Find("_SelectedUnitPanel");

            if(suspo != null) {
                susp = suspo.GetComponent<SelectedUnitSidePanel>();
            }
        }

        if(activeSceneName == "squareTileShipInterior" && susp != null) {
            susp.UpdateUnitText();
            if(gc != null) {
                gc.UnitTextUpdate(this);
            }
        }
    }
    #endregion

    // Should utilize this across the board instead of gameobject.find repeatedly
    private bool GameMainActive() {
        // Fills gm on first need and reports whether the GAME_MAIN component is there for score
        // updates.
        if(gm == null) {
            gm = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
        }
        if(gm == null) {
            return false;
        }
        return true;
    }

    public bool IsPlayerUnit() {
        return playerSide == 1;
    }
    #region AccessorFunctions
    /// <summary>
    /// Accessor function to currHealth
    /// Do not manually modify. Update calls to add exceptions
    /// </summary>
    /// <param name="value"></param>
    public void ModHealth(int value) {
        // Adds value to health. For player units the change is scored first: a positive value as
        // HealthGained, zero or less as HealthLost with the value as given, e.g. -3. Text panels
        // and the overlay refresh after every call.
        if(IsPlayerUnit() && GameMainActive()) {
            if(value > 0) {
                gm.ModScore(GAME_MAIN.PlayerScoreRatings.HealthGained, value);
            }
            else {
                gm.ModScore(GAME_MAIN.PlayerScoreRatings.HealthLost, value);
            }
        }
        health += value;
        UpdateUnitText();
        UpdateUnitInfoOverlay();
    }

    public void SetHealth(int value) {
        // Scores the difference from current health before overwriting it: 5 to 2 records
        // HealthLost 3, 2 to 5 records HealthGained 3, and the same value records a gain of 0.
        if(IsPlayerUnit() && GameMainActive()) {
            if(value >= health) {
                gm.ModScore(GAME_MAIN.PlayerScoreRatings.HealthGained, value - health);
            }
            else {
                gm.ModScore(GAME_MAIN.PlayerScoreRatings.HealthLost, health - value);
            }
        }
        health = value;
        UpdateUnitText();
        UpdateUnitInfoOverlay();
    }

    /// <summary>
    /// Accessor function to currAction
    /// Do not manually modify. Update calls to add exceptions
    /// </summary>
    /// <param name="value"></param>
    public void ModAction(int value) {
        // Same scoring pattern as ModHealth for action points; no floor is applied, so currMoves
        // can go below 0.
        if(IsPlayerUnit() && GameMainActive()) {
            if(value > 0) {
                gm.ModScore(GAME_MAIN.PlayerScoreRatings.ActionGained, value);
            }
            else {
                gm.ModScore(GAME_MAIN.PlayerScoreRatings.ActionLost, value);
            }
        }
        currMoves += value;
        UpdateUnitText();
        UpdateUnitInfoOverlay();
    }

    public void SetAction(int value) {
        // Scores the difference from currMoves before overwriting it, as SetHealth does for
        // health.
        if(IsPlayerUnit() && GameMainActive()) {
            if(value >= currMoves) {
                gm.ModScore(GAME_MAIN.PlayerScoreRatings.ActionGained, value - currMoves);
            }
            else {
                gm.ModScore(GAME_MAIN.PlayerScoreRatings.ActionLost, currMoves - value);
            }
        }
        currMoves = value;
        UpdateUnitText();
        UpdateUnitInfoOverlay();
    }

    /// <summary>
    /// Accessor function to currAttack
    /// Do not manually modify. Update calls to add exceptions
    /// </summary>
    /// <param name="value"></param>
    public void ModAttack(int value) {
        // Same pattern for attacks; AttackTarget relies on a result of -1 being possible before it
        // clamps with SetAttack(0).
        if(IsPlayerUnit() && GameMainActive()) {
            if(value > 0) {
                gm.ModScore(GAME_MAIN.PlayerScoreRatings.AttackGained, value);
            }
            else {
                gm.ModScore(GAME_MAIN.PlayerScoreRatings.AttackLost, value);
            }
        }
        currAttacks += value;
        UpdateUnitText();
        UpdateUnitInfoOverlay();
    }

    public void SetAttack(int value) {
        // Scores the difference from currAttacks before overwriting it, as SetHealth does for
        // health.
        if(IsPlayerUnit() && GameMainActive()) {
            if(value >= currAttacks) {
                gm.ModScore(GAME_MAIN.PlayerScoreRatings.AttackGained, value - currAttacks);
            }
            else {
                gm.ModScore(GAME_MAIN.PlayerScoreRatings.AttackLost, currAttacks - value);
            }
        }
        currAttacks = value;
        UpdateUnitText();
        UpdateUnitInfoOverlay();
    }
    #endregion

    /// <summary>
    /// Needs at least one attack, four action points and ship ammo on GAME_MAIN; e.g. 1 attack with
    /// 3 actions fails.
    /// </summary>
    public bool CanPaintShipTarget() {
        bool canPaint = false;
        if(currAttacks >= 1 && currMoves >= 4 && gm.shipAmmo > 0) {
            canPaint = true;
        }
        return canPaint;
    }

    /// <summary>
    /// SetAsLastSibling moves the panel to the end of its parent's children, so it draws on top of
    /// its siblings.
    /// </summary>
    public void ShowUnitInfoPanelUIOnTop() {
        if(unitInfoPanelUI != null) {
            if(unitInfoPanelUI.unitInfoPanel != null) {
                unitInfoPanelUI.unitInfoPanel.transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// LookAt turns on every axis, unlike Attack, which levels the direction first.
    /// </summary>
    public void TurnTowardTarget(Transform target) {
        // SEE PROCESSING IN NAVIUNIT CLASS FOR ROTATION!
        transform.LookAt(target);
    }

}
