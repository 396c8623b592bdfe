/*
 * Runs the player side of a turn-based tactical battle in Unity. It keeps the squad in units[0]
 * and the enemies in units[1], and turns mouse, keyboard, game-pad and UI-button input into
 * selection, movement, targeting and firing for one selected marine. It also drives turn changes,
 * random turn events and the mission's end. Update first checks whether either side is wiped out;
 * then, on the player's turn, it feeds input through HandleInput and HandlePlayerInput and keeps
 * the depth-of-field focus and action bar in step. Targeting lives in shared fields rather than a
 * call chain: CycleNextTarget, CyclePrevTarget or TargetEnemyFromClick set currentTarget and
 * turningTowardTarget, and KeyedAttack or TriggerFireAction then turn the marine a step per frame
 * and fire once it faces the target, with actionLocked and the overlay bookkeeping bracketing the
 * action. Many steps run later through Invoke by method name, so renaming such a method breaks its
 * delayed call without any compile error.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds on TMNController: the overrides below (OnTileNodeClick, OnTileNodeHover, OnNaviUnitClick,
/// OnClearNaviUnitSelection) each call the base step at a particular point, and that position is
/// part of their behavior.
/// </summary>
public class GameController : TMNController
{
    /// <summary>
    /// Layer mask for the line-of-sight Linecast in CycleNextTarget and CyclePrevTarget: any
    /// collider on these layers between the marine and an enemy drops that enemy from the cycle.
    /// </summary>
    private static LayerMask mask = 21;
    /// <summary>
    /// Height in world units by which verticalShift lifts both ends of the line-of-sight test and
    /// the targeting icon, so the test runs above floor level.
    /// </summary>
    private static float linecastHeight = 0.5f;
    public CameraMove camMover;
    public SelectionIndicator selectionMarker;
    public RadiusMarker attackRangeMarker;
    /// <summary>
    /// Prefabs handed to UnitSpawner when SpawnRandomUnits builds both teams.
    /// </summary>
    public GameObject[] unitFabs;
    /// <summary>
    /// With useTurns set, only units of the side whose turn it is can be selected, and clicking
    /// another unit tries an attack. Without it, a click attacks when it can and selects otherwise
    /// (see OnNaviUnitClick).
    /// </summary>
    public bool useTurns;
    public bool combatOn;
    /// <summary>
    /// When set, Update stops passing input to HandleInput, and a unit's code-1 event sends it to a
    /// random tile instead of reselecting it.
    /// </summary>
    public bool randomMovement;

    /// <summary>
    /// Start overwrites both counts to 8 before base.Start runs, so the values written on these two
    /// fields are replaced when the scene starts.
    /// </summary>
    [HideInInspector]
    public int playerUnitCount = 8;
    [HideInInspector]
    public int enemyUnitCount = 18;

    /// <summary>
    /// With both flags set, OnTileNodeClick hides the selection marker and the old tile's reach
    /// markers as soon as a move starts. With hideMarkersOnMove cleared, OnUnitEvent clears those
    /// markers instead when the unit's code-1 event arrives.
    /// </summary>
    public bool hideSelectorOnMove = true;
    public bool hideMarkersOnMove = true;


    /// <summary>
    /// Update moves Init to Running on the first player-turn frame and sets allowInput; HandleInput
    /// is called only in Running.
    /// </summary>
    [System.Serializable]
    enum State
    {
        Init,
        Running,
        DontRun,
    }

    State state;

    /// <summary>
    /// SpawnRandomUnits replaces the whole array and PreUnitDestructionDeselect removes squad
    /// entries, so positions in units[0] can shift during a mission.
    /// </summary>
    public List<Unit>[] units = new List<Unit>[2]
    {
        new List<Unit>(), // Team Player
        new List<Unit>()  // Team Enemy
    };
    /// <summary>
    /// Names the two indices into units: playerUnit.Player (0, the squad) and playerUnit.Enemy (1,
    /// the enemies).
    /// </summary>
    public UnitListIndex playerUnit;

    /// <summary>
    /// Has no fields, so every instance, including the default one in playerUnit, returns the same
    /// two indices.
    /// </summary>
    public struct UnitListIndex
    {
        public int Player { get { return 0; } }
        public int Enemy { get { return 1; } }
    }
    /// <summary>
    /// Null whenever nothing is selected. Besides deselection, Update clears it on every frame that
    /// is not the player's turn or that has the ship strafe menu open, so callers must check it
    /// before use.
    /// </summary>
    public Unit selectedUnit;
    public bool isPlayerTurn = true;
    /// <summary>
    /// Index into the list of targetable enemies built by the last cycle. With -1, the next
    /// CycleNextTarget lands on 0 and the next CyclePrevTarget on the last entry.
    /// </summary>
    public int targetIndex = -1;
    /// <summary>
    /// Index into the LevelGenerator's map of the tile the game-pad cursor sits on. -1 means there
    /// is no pad cursor, and steps then start from the selected marine's own tile.
    /// </summary>
    public int currentHoverNode = -1;

    /// <summary>
    /// Tile last lit by mouse hover, kept so it can be unlit when the hover moves or ends.
    /// </summary>
    TileNode hoverNode;
    /// <summary>
    /// Tile the selected marine stood on when its last move began; its reach markers are cleared
    /// either at move start or on the unit's code-1 event.
    /// </summary>
    TileNode prevNode;

    /// <summary>
    /// Time.time in milliseconds at the last accepted game-pad step; HandlePlayerInput allows
    /// another step only after more than 150 ms.
    /// </summary>
    public float lastTimeCheck;

    /// <summary>
    /// Set by EngageActionLock when TriggerFireAction starts a fire action. It is cleared by
    /// ReleaseActionLock, which firing calls through Invoke two seconds later. While it is set,
    /// TriggerFireAction will not start a new target cycle.
    /// </summary>
    public bool actionLocked;
    /// <summary>
    /// Set when a target is picked: the marine turns toward currentTarget until it faces it and
    /// fires. ResetTargetingInfo clears both.
    /// </summary>
    public bool turningTowardTarget;
    /// <summary>
    /// Set together with turningTowardTarget whenever a cycle or click picks a target, and cleared
    /// with it by ResetTargetingInfo.
    /// </summary>
    public bool inTargetingMode;
    public GameObject targetingIcon;
    public GameObject targetingIconPrefab;
    /// <summary>
    /// Field initializers run after static ones, so linecastHeight already holds 0.5 here and the
    /// shift is (0, 0.5, 0).
    /// </summary>
    Vector3 verticalShift = new Vector3(0, linecastHeight, 0);
    /// <summary>
    /// IsFlaggedAsAttackState reports a non-null value as attacking. The value also takes over the
    /// depth-of-field focus from the marine and feeds the target panel, its pips and the sub-target
    /// labels.
    /// </summary>
    public Unit currentTarget;
    public GameObject tacticalElementControl;

    public bool spawnRandomUnits;
    public GameObject fow;

    public GameObject dialogueBox;
    public DialogueManager dm;
    private DialogueBoxFollow dbf;

    public GameObject unitTargetPanel;
    public GameObject headShotTargetPanel;
    public GameObject headShotTargetDialogue;
    public GameObject centerMassTargetPanel;
    public GameObject centerMassTargetDialogue;
    public GameObject crosshairHolder;
    public GameObject healthPaneName;
    public GameObject healthPipsSetLeft;
    public GameObject healthPipsSetRight;
    public GameObject armorPipsSet;

    public GameObject headShotTarget;
    public Text headShotTargetText;

    public GameObject centerMassTarget;
    public Text centerMassTargetText;

    public GameObject health1;
    public GameObject health2;
    public GameObject health3;
    public GameObject health4;
    public GameObject health5;
    public GameObject health6;
    public GameObject health7;
    public GameObject health8;
    public GameObject health9;
    public GameObject health10;

    public GameObject armor1;
    public GameObject armor2;
    public GameObject armor3;
    public GameObject armor4;
    public GameObject armor5;
    public GameObject armor6;
    public GameObject armor7;
    public GameObject armor8;

    /// <summary>
    /// Pips are indexed from 0. UpdateTargetingHealthArmor reads the first 10 of healthPips and the
    /// first 8 of armorPips, so both arrays must be at least that long.
    /// </summary>
    public GameObject[] healthPips;
    public GameObject[] armorPips;

    EnemyController ec;

    public GameObject ammoBar;
    public GameObject ammoFill;

    public GameObject activeTalentsPanel;

    ActiveTalentTooltips activeTalentTooltips;

    public GameObject enemyTurnEffectObject;
    EnemyTurnEffect ete;

    public GameObject camPivot;
    CameraMove cm;

    public GameObject playerWinUIObject;
    public GameObject enemyWinUIObject;

    public LevelGenerator lg;

    public GameObject playerTurnEffectObject;
    public PlayerTurnEffect pte;

    private CameraOrbit co;
    /// <summary>
    /// The "_DeveloperConsole" object's console: key presses are read through it, so none reach
    /// the squad while the console is open or input is locked.
    /// </summary>
    public DeveloperConsole developerConsole;

    public MarineRelationshipEventHandler marineRelationshipEventHandler;

    public bool useDepthOfField;
    public DepthOfFieldScatter dofScatter;

    public TacticalEventLog tel;

    public GameObject tertiaryCanvas;

    SidePanelController sidePanelController;

    public GameObject masterObject;
    /// <summary>
    /// Tiles of the path the game-pad cursor last previewed; each new preview first turns these
    /// back to the plain tile color and stops their animation.
    /// </summary>
    TileNode[] tileNodePath;

    /// <summary>
    /// Whether unit overlays were showing when the current action lock began, so ReleaseActionLock
    /// can bring them back.
    /// </summary>
    bool overlayStatusAtLockTime;

    SkinnedMeshRenderer[] skinnedMeshRenderers;
    MeshRenderer[] meshRenderers;

    Unit enemyUnit;
    /// <summary>
    /// Rebuilt on every cycle call with room for every enemy. Only the first losEnemyCount entries
    /// are filled, and targetIndex indexes into that filled part.
    /// </summary>
    Unit[] losEnemyList;
    int losEnemyCount;
    Unit closestEnemyUnit;

    [System.Serializable]
    enum MissionState
    {
        Neutral,
        PlayerWin,
        EnemyWin,
    }

    /// <summary>
    /// Neutral until a wipe-out check sets PlayerWin or EnemyWin; IsMissionStateEnded reads it each
    /// frame.
    /// </summary>
    MissionState missionState;
    /// <summary>
    /// True until UnlockMissionEndState is called. While it is true, HandleMissionEndStateTriggers
    /// changes nothing, so no win or loss can register.
    /// </summary>
    bool missionEndStateLocked = true;
    /// <summary>
    /// Latch set once the end has been handled, so the win routine runs a single time; the victory
    /// screen and the commander-loss path set it too.
    /// </summary>
    public bool missionEndSet;

    Unit tempEnemyUnit;
    int enemyDeadCount;
    /// <summary>
    /// Base blast damage of the melee attack, before the talent bonus for enemies and before
    /// GetCappedAoeDamage's cap.
    /// </summary>
    int marineExplosiveMeleeAttackDamage = 1;
    /// <summary>
    /// Percent chance used by FireRandomTurnEvent. Random.Range(1, 101) gives 1 to 100 and 30 of
    /// those pass, so the chance is 30 percent.
    /// </summary>
    int turnEventChance = 30;

    public int headShotDamageBonus = 2;
    public int headShotAimPenalty = -15;

    public GameObject shipTargetingObject;
    public ShipTargeting shipTargeting;
    /// <summary>
    /// Set while the ship strafe menu is open and for five seconds after a strafe. It blocks every
    /// per-marine key in HandlePlayerInput, but the end-turn key is read before this check.
    /// </summary>
    bool handlePlayerInputLocked;

    public GameObject shipStrafeMenu;
    public Text shipStrafeDescription;
    /// <summary>
    /// While this is set, Update takes its non-player branch, which clears selectedUnit every
    /// frame. AbortShipStrafe therefore reselects squad index 0 when it closes the menu.
    /// </summary>
    bool shipStrafeMenuOn;
    public TurnEvents currentTurnEvents;
    /// <summary>
    /// Delay in seconds for the Invoke calls that change scene from the debrief screen.
    /// </summary>
    float loadSceneDelay = 0.01f;

    /// <summary>
    /// Ammo cost of the selected marine's weapon, written in SelectedUnitFireWeapon right before
    /// HaveAmmoToFire reads it.
    /// </summary>
    public int currentAmmoCount;

    public Canvas targetingCanvas;
    public RectTransform targetUI;
    /// <summary>
    /// Gates UpdateUnitTargetPanelPosition; clearing it ends that method's self-rescheduling chain.
    /// </summary>
    bool targetPanelEnabled = false;

    /// <summary>
    /// Which part of the target the shot aims at. ResetSubtargeting puts it back to CenterMass, and
    /// the sub-target cycle methods and UISubcycleButton switch it.
    /// </summary>
    public SubtargetMode subtargetMode;

    [System.Serializable]
    public enum SubtargetMode
    {
        CenterMass,
        HeadShot
    }

    public GameObject selectedUnitPanel;

    public GameObject asidButtonControl;
    TacticalButtoncControls tbc;

    /// <summary>
    /// Panel tint for the chosen sub-target. The unchosen one gets untargetPanelColor, which has
    /// the same color with alpha 0.05 instead of 0.35.
    /// </summary>
    Color targetPanelColor = new Color(0.61f, 0.16f, 0.81f, 0.35f);



    Color untargetPanelColor = new Color(0.61f, 0.16f, 0.81f, 0.05f);

    /// <summary>
    /// Alpha given to the unchosen sub-target's label text; the chosen one's text gets alpha 1.
    /// </summary>
    float fadedTransparency = 0.20f;

    public Text playerWinTopText;
    public Text playerWinLeftText;
    public Text playerWinMiddleText;
    public Text playerWinRightText;
    public GameObject playerWinContinueButton;

    public GameObject playerGameVictoryPanel;
    public Text playerGameVictoryText;

    public Text enemyWinUIText;

    /// <summary>
    /// Holds one saved material, so only one enemy can carry the targeted material at a time;
    /// ChangeToOriginalMaterial puts it back and clears this field.
    /// </summary>
    Material originalTargetMaterial;

    public Material targetChangedMaterial;

    public GameObject rotatingCrosshair;

    GAME_MAIN gm;

    public GameObject popupMessageBox;
    public Text popupText;
    /// <summary>
    /// Levels per mission. When the level number reaches this, ExecutePlayerMissionWin adds the
    /// cleared-set scores and CloseMissionDebriefingScreen leaves the mission.
    /// </summary>
    public static int levelsPerSet = 3;

    /// <summary>
    /// Shared arguments for FaceTarget and AttackTarget, which take none; both fields are set right
    /// before each pair of calls.
    /// </summary>
    Unit queuedAttacker;
    Unit targetPaintedTarget;

    /// <summary>
    /// Gates HandleInput in Update. It is cleared when a click starts an attack in OnNaviUnitClick
    /// and set again when a unit event arrives.
    /// </summary>
    public bool allowInput { get; set; }
    /// <summary>
    /// Side now acting, 0 or 1. ChangeTurn flips it, and with useTurns OnNaviUnitClick selects only
    /// units whose playerSide equals it plus one.
    /// </summary>
    public int currPlayerTurn { get; set; }

    /// <summary>
    /// Caches components, most of them through GameObject.Find by object name. If a named object is
    /// missing, GetComponent on the null result throws and the remaining lookups are skipped.
    /// </summary>
    public override void Start()
    {
        playerUnitCount = 8;
        enemyUnitCount = 8;

        base.Start();

        allowInput = false;

        currPlayerTurn = 0;

        state = State.Init;
        ec = gameObject.GetComponent<EnemyController>();
        dm = gameObject.GetComponent<DialogueManager>();

        activeTalentTooltips = activeTalentsPanel.GetComponent<ActiveTalentTooltips>();
        activeTalentTooltips.SetCurrentMarine(selectedUnit);

        ete = enemyTurnEffectObject.GetComponent<EnemyTurnEffect>();

        cm = camPivot.GetComponent<CameraMove>();

        lg = masterObject.GetComponent<LevelGenerator>();

        pte = playerTurnEffectObject.GetComponent<PlayerTurnEffect>();

        co = GameObject.Find("Main Camera").GetComponent<CameraOrbit>();

        marineRelationshipEventHandler = GameObject.Find("GAME_MAIN").GetComponent<MarineRelationshipEventHandler>();

        // The depth-of-field component is taken from the main camera only when none was assigned
        // in the inspector.
        if (dofScatter == null)
        {
            dofScatter = Camera.main.GetComponent<DepthOfFieldScatter>();
        }

        sidePanelController = GameObject.Find("QuinaryCanvas").GetComponent<SidePanelController>();

        developerConsole = GameObject.Find("_DeveloperConsole").GetComponent<DeveloperConsole>();
    }

    /// <summary>
    /// Clears the turning and targeting flags and restarts target cycling from the first entry.
    /// currentTarget stays set, so callers that end targeting also call SetCurrentTarget(null).
    /// </summary>
    public void ResetTargetingInfo()
    {
        turningTowardTarget = false;
        inTargetingMode = false;
        targetIndex = -1;
    }

    /// <summary>
    /// Replaces both teams with newly spawned units and registers OnUnitEvent with every unit, so
    /// their events come back here. It then selects squad index 0.
    /// </summary>
    void SpawnRandomUnits()
    {
        units = gameObject.GetComponent<UnitSpawner>().SpawnRandomUnits(map, unitFabs, playerUnitCount, enemyUnitCount);

        for (int i = 0; i < units[0].Count; i++)
        {
            units[0][i].Init(new NaviUnit.UnitEventDelegate(OnUnitEvent));
        }

        for (int i = 0; i < units[1].Count; i++)
        {
            units[1][i].Init(new NaviUnit.UnitEventDelegate(OnUnitEvent));
        }

        SelectUnitAtIndex(0);
    }

    /// <summary>
    /// Restores overlays only if they were showing at lock time and are hidden now. Example:
    /// overlays are on at EngageActionLock, so they get hidden; on release they are turned back on.
    /// If the player toggled them during the lock, ToggleUnitOverlays recorded the new status, and
    /// release leaves that status as it is.
    /// </summary>
    public void ReleaseActionLock()
    {
        actionLocked = false;

        if (overlayStatusAtLockTime && !GetUnitOverlayStatus())
        {
            ToggleUnitOverlays();
        }
    }

    /// <summary>
    /// The status must be recorded before the overlays are hidden; otherwise release would read
    /// false and leave them off.
    /// </summary>
    public void EngageActionLock()
    {
        overlayStatusAtLockTime = GetUnitOverlayStatus();

        if (overlayStatusAtLockTime)
        {
            ToggleUnitOverlays();
        }

        actionLocked = true;
    }

    /// <summary>
    /// Records a new status only during a lock, so an overlay toggle outside an action has no
    /// effect on the next release.
    /// </summary>
    public void SetOverlayStatusAtLockTime(bool overlayStatusAtLockTime)
    {
        if (actionLocked)
        {
            this.overlayStatusAtLockTime = overlayStatusAtLockTime;
        }
    }

    /// <summary>
    /// Range in world units by marine class. With no selection, or for a class not listed, it
    /// returns 0, and every range test then fails except at a distance of exactly 0. Example: a
    /// Scout (7.5) reaches an enemy 7 units away; an Engineer (3.5) does not.
    /// </summary>
    float GetMaxFireDistance()
    {
        float maxFireDistance = 0f;

        if (selectedUnit != null)
        {
            switch ((Unit.MarineClass)selectedUnit.marineClass)
            {
                case Unit.MarineClass.Leader:
                    maxFireDistance = 4.5f;
                    break;

                case Unit.MarineClass.Scout:
                    maxFireDistance = 7.5f;
                    break;

                case Unit.MarineClass.Grenadier:
                    maxFireDistance = 5.5f;
                    break;

                case Unit.MarineClass.Support:
                    maxFireDistance = 4.5f;
                    break;

                case Unit.MarineClass.Engineer:
                    maxFireDistance = 3.5f;
                    break;
            }
        }

        return maxFireDistance;
    }

    /// <summary>
    /// The target is valid when it is within range and the first collider hit by a ray from the
    /// marine, raised 0.5, toward it is tagged Enemy and not dead. That first hit need not be the
    /// target itself: another live enemy in the way also passes the test.
    /// </summary>
    bool IsTargetValid(NaviUnit target)
    {
        if (selectedUnit != null && target != null)
        {
            float maxFireDistance = GetMaxFireDistance();

            float distanceToTarget = Mathf.Abs(Vector3.Distance(selectedUnit.gameObject.transform.position, target.gameObject.transform.position));

            if (distanceToTarget <= maxFireDistance)
            {
                Vector3 dirToTarget = target.gameObject.transform.position - selectedUnit.gameObject.transform.position;

                RaycastHit hit;
                if (Physics.Raycast(selectedUnit.gameObject.transform.position + new Vector3(0, 0.5f, 0), dirToTarget, out hit))
                {
                    GameObject go = hit.collider.gameObject;

                    if (go.CompareTag("Enemy") && !go.GetComponent<Unit>().enemyIsDead)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Builds the list of enemies the selected marine can target, then steps targetIndex forward
    /// with wrap-around. Example: with three targets and targetIndex 2, the index becomes 3 and
    /// wraps to 0. The list is rebuilt on each call, so an index can point at a different enemy if
    /// visibility changed in between.
    /// </summary>
    public override void CycleNextTarget()
    {
        if (selectedUnit == null)
        {
            return;
        }

        losEnemyList = new Unit[units[1].Count];
        losEnemyCount = 0;

        // Search thru unit arrays
        for (int i = 0; i < units[1].Count; i++)
        {
            enemyUnit = units[1][i];

            // Make sure the unit appears on camera, not dead, and we have LoS to them
            if (enemyUnit.gameObject.activeInHierarchy && !enemyUnit.enemyIsDead && !Physics.Linecast(selectedUnit.transform.position + verticalShift, enemyUnit.transform.position + verticalShift, mask.value))
            {
                // Enemies counted here must be active, alive and unobstructed. The Ripsaw class is
                // checked on a SkinnedMeshRenderer and all others on a MeshRenderer; only the
                // first renderer found in the hierarchy decides whether the enemy is showing, and
                // it must also be within fire range.
                if (enemyUnit.gameObject.GetComponent<UnitClass>().GetClassName() == "Ripsaw")
                {
                    skinnedMeshRenderers = enemyUnit.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

                    if (skinnedMeshRenderers != null && skinnedMeshRenderers.Length > 0 && skinnedMeshRenderers[0] != null && skinnedMeshRenderers[0].enabled)
                    {
                        // if enemey is within the cull radius of the marine
                        if (Mathf.Abs(Vector3.Distance(selectedUnit.transform.position, enemyUnit.transform.position)) <= GetMaxFireDistance())
                        {
                            losEnemyList[losEnemyCount] = enemyUnit;
                            losEnemyCount++;
                        }
                    }
                }
                else
                {
                    meshRenderers = enemyUnit.gameObject.GetComponentsInChildren<MeshRenderer>();

                    if (meshRenderers != null && meshRenderers.Length > 0 && meshRenderers[0] != null && meshRenderers[0].enabled)
                    {
                        // if enemey is within the cull radius of the marine
                        if (Mathf.Abs(Vector3.Distance(selectedUnit.transform.position, enemyUnit.transform.position)) <= GetMaxFireDistance())
                        {
                            losEnemyList[losEnemyCount] = enemyUnit;
                            losEnemyCount++;
                        }
                    }
                }
            }
        }

        // With no target at all, the lock taken by TriggerFireAction is released here, so the
        // marine is not left locked.
        if (losEnemyCount > 0)
        {
            targetIndex++;

            if (targetIndex >= losEnemyCount)
            {
                targetIndex = 0;
            }


            closestEnemyUnit = losEnemyList[targetIndex];

            if (closestEnemyUnit != null)
            {
                SetupTargetingUI(closestEnemyUnit);
            }
        }
        else
        {
            ReleaseActionLock();
        }
    }

    /// <summary>
    /// The icon is replaced, not added to. currentTarget must be set before PopupUnitTargetPanel,
    /// which reads it for the name, hit chances and pips.
    /// </summary>
    void SetupTargetingUI(Unit closestEnemyUnit)
    {
        DestroyTargetingIcon();
        targetingIcon = Instantiate(targetingIconPrefab, closestEnemyUnit.transform.position + verticalShift, Quaternion.identity);

        SetCurrentTarget(closestEnemyUnit);
        selectedUnit.SetCurrentTarget(currentTarget);

        inTargetingMode = true;
        turningTowardTarget = true;
        PopupUnitTargetPanel();
    }

    /// <summary>
    /// Mirror of CycleNextTarget that steps backward; its inline target setup matches
    /// SetupTargetingUI. Example: a fresh targetIndex of -1 becomes -2, which wraps to the last
    /// entry.
    /// </summary>
    public override void CyclePrevTarget()
    {
        if (selectedUnit == null)
        {
            return;
        }

        losEnemyList = new Unit[units[1].Count];
        losEnemyCount = 0;

        // Search thru unit arrays
        for (int i = 0; i < units[1].Count; i++)
        {
            enemyUnit = units[1][i];

            // Make sure the unit appears on camera, not dead, and we have LoS to them
            if (enemyUnit.gameObject.activeInHierarchy && !enemyUnit.enemyIsDead && !Physics.Linecast(selectedUnit.transform.position + verticalShift, enemyUnit.transform.position + verticalShift, mask.value))
            {
                if (enemyUnit.gameObject.GetComponent<UnitClass>().GetClassName() == "Ripsaw")
                {
                    skinnedMeshRenderers = enemyUnit.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

                    if (skinnedMeshRenderers != null && skinnedMeshRenderers.Length > 0 && skinnedMeshRenderers[0] != null && skinnedMeshRenderers[0].enabled)
                    {
                        // if enemey is within the cull radius of the marine
                        if (Mathf.Abs(Vector3.Distance(selectedUnit.transform.position, enemyUnit.transform.position)) <= GetMaxFireDistance())
                        {
                            losEnemyList[losEnemyCount] = enemyUnit;
                            losEnemyCount++;
                        }
                    }
                }
                else
                {
                    meshRenderers = enemyUnit.gameObject.GetComponentsInChildren<MeshRenderer>();

                    if (meshRenderers != null && meshRenderers.Length > 0 && meshRenderers[0] != null && meshRenderers[0].enabled)
                    {
                        // if enemey is within the cull radius of the marine
                        if (Mathf.Abs(Vector3.Distance(selectedUnit.transform.position, enemyUnit.transform.position)) <= GetMaxFireDistance())
                        {
                            losEnemyList[losEnemyCount] = enemyUnit;
                            losEnemyCount++;
                        }
                    }
                }
            }
        }

        if (losEnemyCount > 0)
        {
            targetIndex--;

            if (targetIndex < 0)
            {
                targetIndex = losEnemyCount - 1;
            }


            closestEnemyUnit = losEnemyList[targetIndex];

            if (closestEnemyUnit != null)
            {
                DestroyTargetingIcon();
                targetingIcon = Instantiate(targetingIconPrefab, closestEnemyUnit.transform.position + verticalShift, Quaternion.identity);

                SetCurrentTarget(closestEnemyUnit);
                selectedUnit.SetCurrentTarget(currentTarget);

                inTargetingMode = true;
                turningTowardTarget = true;
                PopupUnitTargetPanel();
            }
        }
        else
        {
            ReleaseActionLock();
        }
    }

    /// <summary>
    /// Object.Destroy takes effect at the end of the frame. The field keeps the reference, but
    /// Unity's null test treats the destroyed object as null afterward, so a second call skips the
    /// Destroy.
    /// </summary>
    public void DestroyTargetingIcon()
    {
        if (targetingIcon != null)
        {
            Object.Destroy(targetingIcon, 0.0f);
        }
    }

    /// <summary>
    /// Lets HandleMissionEndStateTriggers start checking; until this runs, wiping out a side ends
    /// nothing.
    /// </summary>
    public void UnlockMissionEndState()
    {
        missionEndStateLocked = false;
    }

    /// <summary>
    /// Turns the marine toward currentTarget by at most 220 degrees per second. Example: at 60
    /// frames per second each call turns about 3.7 degrees, so a 90 degree turn takes about 25
    /// calls. RotateTowards stops exactly on the goal, which lets the 0.1 degree facing test in
    /// KeyedAttack pass.
    /// </summary>
    void TurnTowardCurrentTarget()
    {
        selectedUnit.animationState = Unit.AnimationStateType.turnInPlace;

        float turnSpeed = 220f;
        float maxDistance = turnSpeed * Time.deltaTime;

        Vector3 dirToTarget = currentTarget.transform.position - selectedUnit.transform.position;

        Quaternion toRotate = Quaternion.LookRotation(dirToTarget);

        selectedUnit.transform.rotation = Quaternion.RotateTowards(selectedUnit.transform.rotation, toRotate, maxDistance);
    }

    /// <summary>
    /// Returns true only on the frame the latch is first set. For PlayerWin it also runs
    /// ExecutePlayerMissionWin, while EnemyWin only sets the latch. Once missionEndSet is true it
    /// returns false.
    /// </summary>
    bool IsMissionStateEnded()
    {
        if (!missionEndSet)
        {
            if (missionState == MissionState.PlayerWin)
            {
                missionEndSet = true;
                ExecutePlayerMissionWin();
                return true;
            }
            else if (missionState == MissionState.EnemyWin)
            {
                missionEndSet = true;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sets EnemyWin when every squad entry is flagged dead; HandleMissionEndStateTriggers covers
    /// an empty squad itself.
    /// </summary>
    void CheckPlayerDead()
    {
        Unit temp;
        int deadCount = 0;

        for (int i = 0; i < units[0].Count; i++)
        {
            temp = units[0][i];

            if (temp.playerUnitIsDead)
            {
                deadCount++;
            }
        }

        if (deadCount >= units[0].Count)
        {
            missionState = MissionState.EnemyWin;
        }
    }

    /// <summary>
    /// Counts enemies flagged dead; when the count reaches the list length the state becomes
    /// PlayerWin.
    /// </summary>
    void CheckEnemyDead()
    {
        enemyDeadCount = 0;

        for (int i = 0; i < units[1].Count; i++)
        {
            tempEnemyUnit = units[1][i];

            if (tempEnemyUnit.enemyIsDead)
            {
                enemyDeadCount++;
            }
        }

        if (enemyDeadCount >= units[1].Count)
        {
            missionState = MissionState.PlayerWin;
        }
    }

    /// <summary>
    /// Reads the player's keys and pad for the selected marine on each player-turn frame. The
    /// end-turn key works even with no selection or while input is locked; everything else needs a
    /// selection and no lock.
    /// </summary>
    void HandlePlayerInput(bool playerUnitSelected)
    {
        if (developerConsole && developerConsole.GetKeyUp(KeybindingManager.endTurnKeybind))
        {
            EndPlayerTurn();
        }

        if (playerUnitSelected)
        {
            if (handlePlayerInputLocked)
            {
                return;
            }

            // Space toggles the tactical panel, and closing it runs the full targeting reset. The
            // key is ignored while the marine is turning toward a target.
            if (developerConsole.GetKeyUp(KeyCode.Space) && !turningTowardTarget)
            {
                tacticalElementControl.GetComponent<TacticalElementControl>().state = 0;

                if (tacticalElementControl.GetComponent<TacticalElementControl>().tacticalElementPanelActive == true)
                {   
                    ResetTacticalAndTargeting();
                }
                else
                {
                    tacticalElementControl.GetComponent<TacticalElementControl>().ShowTacticalElementPanel();
                }
            }

            // KeyedAttack returns true when it turned the marine a step or fired, and then no
            // other key is handled this frame.
            if (turningTowardTarget && KeyedAttack(false))
            {
                return;
            }

            // The pause key closes an open tactical panel without clearing the target.
            if (developerConsole.GetKeyUp(KeybindingManager.pauseMenuKeybind) && tacticalElementControl.GetComponent<TacticalElementControl>().tacticalElementPanelActive == true)
            {
                tacticalElementControl.GetComponent<TacticalElementControl>().state = 0;
                tacticalElementControl.GetComponent<TacticalElementControl>().HideTacticalElementPanel();
            }

            // Keyboard attack or pad button 1 starts or continues an attack; with no target, this
            // begins a target cycle through TriggerFireAction.
            if (developerConsole.GetKeyUp(KeybindingManager.attackKeybind) || Input.GetKeyDown(KeyCode.JoystickButton1))
            {
                KeyedAttack(false);
            }

            if (developerConsole && developerConsole.GetKeyUp(KeybindingManager.subselect1Keybind))
            {
                SubtargetCycle();
            }
            else if (developerConsole && developerConsole.GetKeyUp(KeybindingManager.subselect2Keybind))
            {
                SubtargetPrevCycle();
            }

            // Keeps the tactical element controls anchored on the selected marine every frame.
            SetTacticalElementTarget(selectedUnit.gameObject.transform);

            float currTimeCheck = Time.time * 1000f;

            // Pad steps are throttled: a step is taken only when more than 150 ms have passed
            // since the last accepted one, and the timer restarts only when the cursor actually
            // moves.
            if (currTimeCheck - lastTimeCheck > 150f)
            {
                float x = Input.GetAxis("HorizontalDPad");
                float y = Input.GetAxis("VerticalDPad");

                // Only a purely horizontal or purely vertical press moves the cursor; a diagonal
                // moves nothing. Left subtracts 1 from the map index and right adds 1.
                if (x != 0 && y == 0)
                {
                    int xMod = 1;

                    if (x < 0)
                    {
                        xMod = -1;
                    }

                    int cHoverVal = currentHoverNode;

                    if (currentHoverNode == -1)
                    {
                        cHoverVal = selectedUnit.mapIndex;
                    }

                    TileNode horTestNode = lg.map[xMod + cHoverVal];

                    // A path is requested from the marine's tile to the candidate tile. When none
                    // exists, the cursor stays and the timer is not restarted, so the next frame
                    // tries again.
                    TileNode[] lastTestNodePath = horTestNode.mapnav.GetPath(lg.map[selectedUnit.mapIndex], lg.map[xMod + cHoverVal], TileNode.TileType.Normal);

                    if (lastTestNodePath != null)
                    {
                        // assign new node to highlight
                        currentHoverNode = xMod + cHoverVal;

                        // reset movement path color
                        if (tileNodePath != null)
                        {
                            // The old path goes back to the plain tile color and stops animating;
                            // null entries are skipped because confirming a move nulls them.
                            for (int i = 0; i < tileNodePath.Length; i++)
                            {
                                if (tileNodePath[i])
                                {
                                    tileNodePath[i].GetComponent<TileNode>().GetComponent<Renderer>().material.color = new Color(0f, 0.71f, 1f, 1f);
                                    tileNodePath[i].GetComponent<TileNode>().GetComponent<Animation>().Stop();
                                }
                            }
                        }

                        // assign new path
                        tileNodePath = lastTestNodePath;

                        // color movement path differently
                        for (int i = 0; i < tileNodePath.Length; i++)
                        {
                            // The new path is lit green, its last tile (the cursor) yellow, and
                            // every tile on it animates.
                            if (i == tileNodePath.Length - 1)
                            {
                                // last node will be yellow
                                tileNodePath[i].GetComponent<TileNode>().GetComponent<Renderer>().material.color = Color.yellow;
                            }
                            else
                            {
                                // others will be green
                                tileNodePath[i].GetComponent<TileNode>().GetComponent<Renderer>().material.color = Color.green;
                            }

                            tileNodePath[i].GetComponent<TileNode>().GetComponent<Animation>().Play();
                        }

                        lastTimeCheck = currTimeCheck;
                    }
                }

                if (y != 0 && x == 0)
                {
                    // Vertical steps move 64 map indices: up subtracts 64 and down adds 64.
                    // Example: from index 200, up gives 136 and a second up gives 72.
                    int yMod = 64;

                    if (y > 0)
                    {
                        yMod = -64;
                    }

                    int cHoverVal = currentHoverNode;

                    if (currentHoverNode == -1)
                    {
                        cHoverVal = selectedUnit.mapIndex;
                    }

                    TileNode vertTestNode = lg.map[yMod + cHoverVal];

                    TileNode[] lastTestNodePath = vertTestNode.mapnav.GetPath(lg.map[selectedUnit.mapIndex], lg.map[yMod + cHoverVal], TileNode.TileType.Normal);

                    if (lastTestNodePath != null)
                    {
                        // assign new node to highlight
                        currentHoverNode = yMod + cHoverVal;

                        // reset movement path color
                        if (tileNodePath != null)
                        {
                            for (int i = 0; i < tileNodePath.Length; i++)
                            {
                                if (tileNodePath[i])
                                {
                                    tileNodePath[i].GetComponent<TileNode>().GetComponent<Renderer>().material.color = new Color(0f, 0.71f, 1f, 1f);
                                    tileNodePath[i].GetComponent<TileNode>().GetComponent<Animation>().Stop();
                                }
                            }
                        }

                        // assign new path
                        tileNodePath = lastTestNodePath;

                        // color movement path differently
                        for (int i = 0; i < tileNodePath.Length; i++)
                        {
                            if (i == tileNodePath.Length - 1)
                            {
                                // last node will be yellow
                                tileNodePath[i].GetComponent<TileNode>().GetComponent<Renderer>().material.color = Color.yellow;
                            }
                            else
                            {
                                // others will be green
                                tileNodePath[i].GetComponent<TileNode>().GetComponent<Renderer>().material.color = Color.green;
                            }

                            tileNodePath[i].GetComponent<TileNode>().GetComponent<Animation>().Play();
                        }

                        lastTimeCheck = currTimeCheck;
                    }
                }

                // Pad button 2 cancels the preview and drops the cursor back to -1.
                if (Input.GetKeyDown(KeyCode.JoystickButton2))
                {
                    ResetDPadControls();
                    currentHoverNode = -1;

                    lastTimeCheck = currTimeCheck;
                }

                // Pad button 0 confirms: the path array is emptied first, then the cursor tile is
                // clicked as a mouse click would be.
                if (currentHoverNode != -1 && Input.GetKeyDown(KeyCode.JoystickButton0))
                {
                    TileNode testNode = lg.map[currentHoverNode];

                    if (tileNodePath != null)
                    {
                        for (int i = 0; i < tileNodePath.Length; i++)
                        {
                            tileNodePath[i] = null;
                        }
                    }

                    OnTileNodeClick(testNode.gameObject);
                    currentHoverNode = -1;
                    ResetDPadControls();

                    // Setting the timer 150 ms ahead means the next pad step waits more than 300
                    // ms after a confirm.
                    lastTimeCheck = currTimeCheck + 150f;
                }
            }

            // ability slot keys
            if (Input.GetKeyDown(KeybindingManager.abilitySlot1Keybind))
            {
                TriggerUnitAbilitySlot1();
            }
            else if (Input.GetKeyDown(KeybindingManager.abilitySlot2Keybind))
            {
                TriggerUnitAbilitySlot2();
            }
            else if (Input.GetKeyDown(KeybindingManager.abilitySlot3Keybind))
            {
                TriggerUnitAbilitySlot3();
            }

            // The strafe order needs a commander, enough resources and a tile under the mouse.
            // Each failed condition plays its own dialogue; success locks marine input and opens
            // the confirmation menu.
            if (developerConsole && developerConsole.GetKeyUp(KeybindingManager.shipTargetingKeybind))
            {
                if (selectedUnit.gameObject.GetComponent<UnitClass>().isCommander)
                {
                    if (selectedUnit.CanPaintShipTarget())
                    {
                        if (shipTargeting == null)
                        {
                            shipTargeting = shipTargetingObject.GetComponent<ShipTargeting>();
                        }

                        if (_hoverNodeGo != null)
                        {
                            LockHandlePlayerInput();
                            ShowShipStrafeMenu();
                        }
                        else
                        {
                            selectedUnit.TriggerPaintShipTargetFailNoTileDialogue(selectedUnit.gameObject);
                        }
                    }
                    else
                    {
                        selectedUnit.TriggerPaintShipTargetFailNoResourcesDialogue(selectedUnit.gameObject);
                    }
                }
                else
                {
                    selectedUnit.TriggerPaintShipTargetFailNotCommanderDialogue(selectedUnit.gameObject);
                }
            }

            if (developerConsole && developerConsole.GetKeyUp(KeybindingManager.guardKeybind))
            {
                ActivateGuardMode();
            }

            if (developerConsole && developerConsole.GetKeyUp(KeybindingManager.meleeKeybind))
            {
                ActivateMelee();
            }
        }
    }

    /// <summary>
    /// Writes the menu text from ShipStrafingRun's damage and tile radius, using rich-text color
    /// tags; ExecuteShipStrafe and AbortShipStrafe close the menu.
    /// </summary>
    void ShowShipStrafeMenu()
    {
        shipStrafeMenuOn = true;
        shipStrafeMenu.SetActive(shipStrafeMenuOn);

        shipStrafeDescription.text = "You are about" + System.Environment.NewLine + 
            "to order the" + System.Environment.NewLine +
            "I.S.S. Delhi to" + System.Environment.NewLine +
            "strafe this tile," + System.Environment.NewLine +
            "destroying walls" + System.Environment.NewLine +
            "and dealing " + "<color=red>[" + ShipStrafingRun.shipStrafeDamage + " damage]" + "</color>" + System.Environment.NewLine +
            "to any units within" + System.Environment.NewLine +
            "<color=orange>[" + ShipStrafingRun.wallTileRadius + " tiles]" + "</color>" +
            "." +
            "\n\n<color=#28FF00FF>Proceed?</color>";
    }



    void HideShipStrafeMenu()
    {
        shipStrafeMenuOn = false;
        shipStrafeMenu.SetActive(shipStrafeMenuOn);
    }

    /// <summary>
    /// Scores the strike, fires at the hovered tile and closes the menu. Marine input stays locked
    /// for five seconds, until the Invoke by name runs UnlockHandlePlayerInput.
    /// </summary>
    public void ExecuteShipStrafe()
    {
        gm.ModScore(GAME_MAIN.PlayerScoreRatings.SpaceStrikes, 1);
        LockHandlePlayerInput();
        Invoke("UnlockHandlePlayerInput", 5f);
        shipTargeting.TriggerShipTargeting(_hoverNodeGo);
        RefreshTileNodes();

        HideShipStrafeMenu();
    }

    /// <summary>
    /// Update cleared the selection while the menu was open, so squad index 0 is selected again
    /// here before input is unlocked.
    /// </summary>
    public void AbortShipStrafe()
    {
        selectedUnit = units[0][0];
        HideShipStrafeMenu();
        UnlockHandlePlayerInput();
    }

    private void LockHandlePlayerInput()
    {
        handlePlayerInputLocked = true;
    }

    private void UnlockHandlePlayerInput()
    {
        handlePlayerInputLocked = false;
    }

    /// <summary>
    /// Hides every tile marker, then shows the tiles reachable with the marine's remaining moves;
    /// it does nothing without a selection.
    /// </summary>
    public void RefreshTileNodes()
    {
        if (selectedUnit != null)
        {
            selectedUnit.node.mapnav.ShowAllTileNodes(false);
            selectedUnit.node.ShowNeighbours(selectedUnit.currMoves, selectedUnit.tileLevel, true, true);
        }
    }

    /// <summary>
    /// Guarding needs currMoves of at least 4, costs 4 action through ModAction(-4) and sets
    /// attacks to 0; reach is then redrawn for what is left. With currMoves of 3, the marine only
    /// says it can't guard. A marine already guarding is ignored.
    /// </summary>
    void ActivateGuardMode()
    {
        if (selectedUnit != null && !selectedUnit.isGuarding)
        {
            if (selectedUnit.currMoves >= 4)
            {
                selectedUnit.ModAction(-4);
                selectedUnit.SetAttack(0);
                selectedUnit.node.mapnav.ShowAllTileNodes(false);
                selectedUnit.node.ShowNeighbours(selectedUnit.currMoves, selectedUnit.tileLevel, true, true);
                selectedUnit.EnterGuardMode();
            } else
            {
                dm.MarineCantGuardDialogue(selectedUnit.transform);
            }
        }
    }

    /// <summary>
    /// Spends one attack up front; ExecuteMelee then plays the animation and runs the blast 0.79 s
    /// later. With no attack left, only a dialogue plays.
    /// </summary>
    void ActivateMelee()
    {
        if (selectedUnit != null)
        {
            if (selectedUnit.currAttacks >= 1)
            {
                selectedUnit.ModAttack(-1);
                ExecuteMelee();
            } else
            {
                dm.MarineCantMeleeDialogue(selectedUnit.transform);
            }
        }
    }

    void ExecuteMelee()
    {
        selectedUnit.animationState = Unit.AnimationStateType.melee;

        Invoke("ExecuteMeleeExplosion", 0.79f);
    }

    /// <summary>
    /// Returns every enemy list entry within the radius (inclusive), in list order; entries are not
    /// filtered for being dead or hidden.
    /// </summary>
    public List<Unit> GetEnemyUnitsInRange(Vector3 targetPosition, float radius)
    {
        List<Unit> enemyUnitsInRange = new List<Unit>();

        for (int i = 0; i < units[1].Count; i++)
        {
            if (Mathf.Abs(Vector3.Distance(units[1][i].gameObject.transform.position, targetPosition)) <= radius)
            {
                enemyUnitsInRange.Add(units[1][i]);
            }
        }

        return enemyUnitsInRange;
    }

    /// <summary>
    /// Runs by Invoke 0.79 s after ExecuteMelee and centers everything on whichever marine is
    /// selected at that moment, so a selection must exist when it runs.
    /// </summary>
    void ExecuteMeleeExplosion()
    {
        // spawn explosion
        GameObject.Find("_ExplosionHandler").GetComponent<ExplosionTrigger>().SpawnBlueExplosion(selectedUnit.gameObject.transform.position);


        // damage marines
        GameObject centerOfExplosion = selectedUnit.gameObject;
        // Half-width of the square of wall tiles the blast reaches: 1 gives a 3 by 3 square.
        int aoeDir = 1;
        float meleeRadius = 1.5f;
        GameController gameController = GameObject.Find("GAME_MAIN").GetComponent<GameController>();

        for (int i = 0; i < units[0].Count; i++)
        {
            if (Mathf.Abs(Vector3.Distance(units[0][i].gameObject.transform.position, centerOfExplosion.transform.position)) <= meleeRadius)
            {
                Unit structTarget = units[0][i];

                // The attacker itself is skipped. Every other marine within 1.5 units takes capped
                // damage, which adds a friendly-fire score and an Attacked relationship event.
                if (gameController.selectedUnit != structTarget)
                {
                    int finalDamage = GetCappedAoeDamage(marineExplosiveMeleeAttackDamage, structTarget.health);
                    structTarget.ModHealth(finalDamage);
                    structTarget.TriggerMarineDamageDialogue(-1 * finalDamage, 0);
                    marineRelationshipEventHandler.TriggerRelationshipEvent(MarineRelationshipEventHandler.RelationshipEvent.Attacked, gameController.selectedUnit.gameObject, structTarget.gameObject);
                    gm.ModScore(GAME_MAIN.PlayerScoreRatings.FriendlyFire, 1);
                }
            }
        }

        // Enemies take the base damage plus the talent modifier at index 13, still capped so the
        // blast cannot kill.
        int[] talentModifiers = TalentManager.GetTalentModifiers(gameController.selectedUnit);
        int bonusBlastDamage = talentModifiers[13];

        // damage aliens
        for (int i = 0; i < units[1].Count; i++)
        {
            if (Mathf.Abs(Vector3.Distance(units[1][i].gameObject.transform.position, centerOfExplosion.transform.position)) <= meleeRadius)
            {
                Unit structTarget = units[1][i];


                int finalDamage = GetCappedAoeDamage(marineExplosiveMeleeAttackDamage + bonusBlastDamage, structTarget.health);
                structTarget.ModHealth(finalDamage);
                structTarget.TriggerMarineDamageDialogue(-1 * finalDamage, 0);
            }
        }

        // The blast center is rounded to whole tile coordinates. Example: a marine at (4.6, 7.2)
        // gives (5, 7), and the square runs from WallTile_4_6 to WallTile_6_8.
        int oX = Mathf.RoundToInt(centerOfExplosion.transform.position.x);
        int oZ = Mathf.RoundToInt(centerOfExplosion.transform.position.z);
        GameObject tempTile;

        // destroy wall tiles.
        for (int c = -1 * aoeDir + oX; c <= aoeDir + oX; c++)
        {
            for (int r = -1 * aoeDir + oZ; r <= aoeDir + oZ; r++)
            {
                // Wall tiles are found by an object name built from the coordinates; each one
                // found is marked destroyed in mazeRoom in this first pass.
                tempTile = GameObject.Find("WallTile_" + c + "_" + r);

                if (tempTile != null)
                {
                    lg.mazeRoom[(int)tempTile.transform.position.x, (int)tempTile.transform.position.z] = (int)LevelGenerator.NodeType.destroyed;
                }
            }
        }

        // tell tile node to destroy visible neighbors
        for (int c = -1 * aoeDir + oX; c <= aoeDir + oX; c++)
        {
            for (int r = -1 * aoeDir + oZ; r <= aoeDir + oZ; r++)
            {
                // This second pass destroys the tiles, so every tile in the square is already
                // marked destroyed before any DestroyWallTile call runs.
                tempTile = GameObject.Find("WallTile_" + c + "_" + r);

                if (tempTile != null)
                {
                    lg.DestroyWallTile(tempTile);
                }
            }
        }        

        // The fog-of-war update for the destroyed tiles waits 2 s, while the reach markers are
        // redrawn at once.
        lg.DelayedUpdateDestroyedTilesForFoW(2f);
        RefreshTileNodes();
    }

    /// <summary>
    /// Returns the damage as a negative number, ready for ModHealth, capped at health minus 1 so
    /// the unit keeps at least 1 health. Example: damage 3 against health 2 gives -1; damage 1
    /// against health 5 gives -1; against health 1 it gives 0.
    /// </summary>
    public int GetCappedAoeDamage(int damage, int unitHealth)
    {
        int finalDamage = damage;

        if (finalDamage >= unitHealth)
        {
            finalDamage = unitHealth - 1;
        }

        return -1 * finalDamage;
    }



    /// <summary>
    /// Enemies are checked before the squad, so if both sides are wiped out in the same frame the
    /// result is EnemyWin. An empty list counts as a wiped-out side.
    /// </summary>
    void HandleMissionEndStateTriggers()
    {
        if (units[1].Count > 0 && !missionEndStateLocked)
        {
            CheckEnemyDead();
        }
        else if (units[1].Count <= 0 && !missionEndStateLocked)
        {
            missionState = MissionState.PlayerWin;
        }

        if (units[0].Count > 0 && !missionEndStateLocked)
        {
            CheckPlayerDead();
        }
        else if (units[0].Count <= 0 && !missionEndStateLocked)
        {
            missionState = MissionState.EnemyWin;
        }
    }

    /// <summary>
    /// The mission-end check comes first; on the frame it fires, only the side panel update runs.
    /// HandleInput is first called on the frame after the switch from Init to Running.
    /// </summary>
    void Update()
    {
        if (!IsMissionStateEnded())
        {
            HandleMissionEndStateTriggers();

            if (isPlayerTurn && !shipStrafeMenuOn)
            {
                if (state == State.Running && !randomMovement && allowInput)
                {
                    HandleInput();
                }
                else if (state == State.Init)
                {
                    state = State.Running;
                    allowInput = true;
                }

                // HandlePlayerInput runs even in Init or with random movement on; its own checks
                // decide what it reads.
                HandlePlayerInput(selectedUnit != null);

                if (useDepthOfField && dofScatter != null)
                {
                    dofScatter.enabled = true;

                    if (selectedUnit != null)
                    {
                        dofScatter.focalTransform = selectedUnit.gameObject.transform;
                    }

                    // The target, when set, overrides the marine as the depth-of-field focus.
                    if (currentTarget != null)
                    {
                        dofScatter.focalTransform = currentTarget.gameObject.transform;
                    }
                }
                else if (!useDepthOfField && dofScatter != null)
                {
                    dofScatter.enabled = false;
                }
            }
            else
            {
                // Off the player's turn, and while the strafe menu is open, the selection is
                // dropped every frame.
                selectedUnit = null;

                if (!useDepthOfField && dofScatter != null)
                {
                    dofScatter.enabled = false;
                }
            }

            HandleStateUI();
        }

        // Runs every frame, including after the mission has ended, and passes null when nothing is
        // selected.
        sidePanelController.UpdateSelectedMarinePanel(selectedUnit);
    }

    /// <summary>
    /// The action bar shows only while a marine is selected on the player's turn.
    /// </summary>
    void HandleStateUI()
    {
        if (selectedUnit == null || !isPlayerTurn)
        {
            ete.SetActionBarPanelActive(false);
        }
        else
        {
            ete.SetActionBarPanelActive(true);
        }
    }

    /// <summary>
    /// The F key refills the selected marine's action and attacks to its class maximums and redraws
    /// its reach.
    /// </summary>
    void ExecuteEditorOnlyFunctionality()
    {
        if (developerConsole && developerConsole.GetKeyUp(KeyCode.F) && selectedUnit != null)
        {
            selectedUnit.node.mapnav.ShowAllTileNodes(false);
            selectedUnit.SetAction(selectedUnit.gameObject.GetComponent<UnitClass>().maximumAction);
            selectedUnit.SetAttack(selectedUnit.gameObject.GetComponent<UnitClass>().maximumAttacks);
            selectedUnit.node.ShowNeighbours(selectedUnit.currMoves, selectedUnit.tileLevel, true, true);
        }
    }

    /// <summary>
    /// Reads currentTarget only; the state number written to TacticalElementControl is not
    /// consulted.
    /// </summary>
    public bool IsFlaggedAsAttackState()
    {
        return currentTarget != null;
    }

    /// <summary>
    /// Writes 1 to TacticalElementControl.state, the value this class uses while attacking;
    /// FlagAsNeutralState writes 0.
    /// </summary>
    void FlagAsAttackState()
    {
        tacticalElementControl.GetComponent<TacticalElementControl>().state = 1;
    }

    void FlagAsNeutralState()
    {
        tacticalElementControl.GetComponent<TacticalElementControl>().state = 0;
    }

    public void SelectFirstUnit()
    {
        SelectUnitAtIndex(0);
    }

    /// <summary>
    /// Selects the squad's marine at index as a click on it would: the old selection is cleared
    /// first. An index outside the squad is ignored.
    /// </summary>
    public void SelectUnitAtIndex(int index)
    {
        if (index >= 0 && index < units[0].Count && units[0][index] != null)
        {
            OnClearNaviUnitSelection(units[0][index].gameObject);
            OnNaviUnitClick(units[0][index].gameObject);
        }
    }

    /// <summary>
    /// Selects the next living marine after the selected one, wrapping round to the first; with
    /// nothing selected it starts at the first.
    /// </summary>
    public void CycleNextMarineUnit()
    {
        int count = units[0].Count;
        // IndexOf gives -1 when the selection is not in the squad, so the search then starts at
        // index 0. Example: with four marines and index 2 selected, indices 3, 0, 1 and 2 are
        // tried in turn, and the first living one is chosen. With an empty squad the loop does
        // nothing.
        int start = selectedUnit != null ? units[0].IndexOf(selectedUnit) : -1;

        for (int step = 1; step <= count; step++)
        {
            int index = (start + step) % count;

            if (units[0][index] != null && !units[0][index].playerUnitIsDead)
            {
                SelectUnitAtIndex(index);
                return;
            }
        }
    }


    /// <summary>
    /// Selects squad index 0 after 0.1 s through Invoke.
    /// </summary>
    public void DelaySelectFirstUnit()
    {
        Invoke("SelectFirstUnit", 0.1f);
    }

    /// <summary>
    /// Requires a selection; hides all markers, then shows the remaining reach.
    /// </summary>
    public void ShowSelectedUnitMovementNodes()
    {
        selectedUnit.node.mapnav.ShowAllTileNodes(false);
        selectedUnit.node.ShowNeighbours(selectedUnit.currMoves, selectedUnit.tileLevel, true, true);
    }

    /// <summary>
    /// Clears the pad preview: the path from the marine to the cursor is recomputed and returned to
    /// the plain color, and the cursor is left on the marine's own tile rather than at -1. With no
    /// cursor it returns at once.
    /// </summary>
    public override void ResetDPadControls()
    {
        if (currentHoverNode < 0)
        {
            return;
        }

        // reset movement path color
        TileNode testNode = lg.map[currentHoverNode];
        tileNodePath = testNode.mapnav.GetPath(lg.map[selectedUnit.mapIndex], lg.map[currentHoverNode], TileNode.TileType.Normal);

        if (tileNodePath != null)
        {
            for (int i = 0; i < tileNodePath.Length; i++)
            {
                tileNodePath[i].GetComponent<TileNode>().GetComponent<Renderer>().material.color = new Color(0f, 0.71f, 1f, 1f);
                tileNodePath[i].GetComponent<TileNode>().GetComponent<Animation>().Stop();
            }
        }

        currentHoverNode = selectedUnit.mapIndex;
    }

    /// <summary>
    /// Flips the acting side between 0 and 1, clears the selection, and calls Reset on every unit
    /// of the side that acts next.
    /// </summary>
    public void ChangeTurn()
    {
        currPlayerTurn = currPlayerTurn == 0 ? 1 : 0;

        OnClearNaviUnitSelection(null);

        foreach (Unit unit in units[currPlayerTurn])
        {
            unit.Reset();
        }
    }



    /// <summary>
    /// A click is ignored while the selected marine's animation state is anything but idle.
    /// prevNode is taken before MoveTo, which spends currMoves through its ref argument, so the old
    /// tile's markers can still be cleared afterward.
    /// </summary>
    protected override void OnTileNodeClick(GameObject nodeGo)
    {
        if (selectedUnit != null && selectedUnit.animationState != Unit.AnimationStateType.idle)
        {
            return;
        }

        base.OnTileNodeClick(nodeGo);

        TileNode node = nodeGo.GetComponent<TileNode>();

        if (selectedUnit != null && node.IsVisible)
        {
            prevNode = selectedUnit.node;

            if (selectedUnit.MoveTo(node, ref selectedUnit.currMoves))
            {
                PreUnitMoving();
                if (hideMarkersOnMove)
                {
                    prevNode.ShowNeighbours(selectedUnit.gameObject.GetComponent<UnitClass>().maximumAction, false);
                }
                if (hideSelectorOnMove)
                {
                    selectionMarker.Hide();
                }
                if (combatOn)
                {
                    attackRangeMarker.HideAll();
                }

                camMover.Follow(selectedUnit.transform);

                // mapIndex is set to the destination as soon as the move starts, so pad steps and
                // paths use the new tile while the marine is still walking.
                selectedUnit.GetComponent<Unit>().mapIndex = node.idx;

                tacticalElementControl.GetComponent<TacticalElementControl>().state = 0;
                tacticalElementControl.GetComponent<TacticalElementControl>().HideTacticalElementPanel();

                MarineUnitUIChange();
            }
        }
    }

    /// <summary>
    /// Keeps at most one tile lit. A null tile, no selection or a hidden tile unlights the old one,
    /// and a tile is lit only when it differs from the last one, so OnHover(true) is not repeated
    /// every frame.
    /// </summary>
    protected override void OnTileNodeHover(GameObject nodeGo)
    {
        base.OnTileNodeHover(nodeGo);

        if (nodeGo == null)
        {
            if (hoverNode != null)
            {
                hoverNode.OnHover(false);
                hoverNode = null;
            }

            return;
        }

        TileNode node = nodeGo.GetComponent<TileNode>();

        if (selectedUnit != null && node.IsVisible)
        {
            if (hoverNode != node)
            {
                if (hoverNode != null)
                {
                    hoverNode.OnHover(false);
                }

                hoverNode = node;
                node.OnHover(true);
            }
        }
        else
        {
            if (hoverNode != null)
            {
                hoverNode.OnHover(false);
                hoverNode = null;
            }
        }
    }



    /// <summary>
    /// Clicks on side-2 units return at once. With useTurns, a unit of the acting side becomes the
    /// selection with its reach and attack range shown. Any other unit is attacked instead when
    /// combat is on and Attack accepts it, which also clears allowInput until a later unit event
    /// sets it. Without turns, an attack is tried first and didAttack is cleared so the marine may
    /// attack again; otherwise the unit is selected.
    /// </summary>
    public override void OnNaviUnitClick(GameObject unitGo)
    {
        if (unitGo.GetComponent<Unit>().playerSide == 2)
        {
            return;
        }

        // All tile markers are hidden before the base click runs, so only the new selection's
        // reach remains visible.
        map.ShowAllTileNodes(false);

        base.OnNaviUnitClick(unitGo);

        Unit unit = unitGo.GetComponent<Unit>();

        camMover.Follow(unitGo.transform);

        if (useTurns)
        {
            if (unit.playerSide == (currPlayerTurn + 1))
            {
                selectedUnit = unitGo.GetComponent<Unit>();
                MarineSelected();
                activeTalentTooltips.SetCurrentMarine(selectedUnit);
                selectionMarker.Show(unitGo.transform);
                selectedUnit.node.ShowNeighbours(selectedUnit.currMoves, selectedUnit.tileLevel, true, true);

                if (!selectedUnit.didAttack && combatOn)
                {
                    attackRangeMarker.Show(selectedUnit.transform.position, selectedUnit.attackRange, false);
                }

                MarineUnitUIChange();
            }
            else if (selectedUnit != null && combatOn && selectedUnit.Attack(unit))
            {
                allowInput = false;
                attackRangeMarker.HideAll();
            }
        }
        else
        {
            bool selectUnit = true;

            if (selectedUnit != null && combatOn && selectedUnit.Attack(unit))
            {
                selectUnit = false;
                allowInput = false;
                selectedUnit.didAttack = false;
                attackRangeMarker.HideAll();
            }

            if (selectUnit)
            {
                selectedUnit = unit;
                MarineSelected();
                activeTalentTooltips.SetCurrentMarine(selectedUnit);
                selectionMarker.Show(unitGo.transform);

                if (selectedUnit.node != null)
                {
                    selectedUnit.node.ShowNeighbours(selectedUnit.currMoves, selectedUnit.tileLevel, true, true);
                }

                if (combatOn)
                {
                    attackRangeMarker.ShowOutline(selectedUnit.transform.position, selectedUnit.attackRange, false);
                }

                if (!selectedUnit.didAttack && combatOn)
                {
                    attackRangeMarker.Show(selectedUnit.transform.position, selectedUnit.attackRange, false);
                }

                MarineUnitUIChange();
            }
        }
    }

    /// <summary>
    /// Call before a marine is destroyed. It drops the selection both here and in the base field,
    /// then removes the first matching squad entry; enemies are not searched.
    /// </summary>
    public void PreUnitDestructionDeselect(Unit unitToDestruct)
    {
        OnClearNaviUnitSelection(null);
        selectedUnit = null;
        _selectedUnitGo = null;

        // remove unit from team roster
        for (int i = 0; i < units[0].Count; i++)
        {
            if (units[0][i] == unitToDestruct)
            {
                units[0].RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// The targeting icon, the selected-unit panel and the camera follow are always cleared. The
    /// selection is kept only when the click is on another unit: with turns, one of a different
    /// side; without turns, one the marine CanAttack. Otherwise markers, ranges and targeting are
    /// reset and the selection becomes null.
    /// </summary>
    protected override void OnClearNaviUnitSelection(GameObject clickedAnotherUnit)
    {
        DestroyTargetingIcon();
        DisableSelectedUnitPanel();
        base.OnClearNaviUnitSelection(clickedAnotherUnit);

        camMover.ClearFollowTarget();

        bool deselect = true;

        if (clickedAnotherUnit != null && selectedUnit != null)
        {
            Unit unit = clickedAnotherUnit.GetComponent<Unit>();

            if (useTurns)
            {
                if (unit.playerSide != selectedUnit.playerSide)
                {
                    deselect = false;
                }
            }
            else if (selectedUnit.CanAttack(unit))
            {
                deselect = false;
            }
        }

        if (deselect)
        {
            selectionMarker.Hide();

            if (combatOn && attackRangeMarker)
            {
                attackRangeMarker.HideAll();
            }

            if (selectedUnit != null)
            {
                // The old tile's markers are hidden over the class's full action range, which
                // covers any reach the marine could have shown.
                selectedUnit.node.ShowNeighbours(selectedUnit.gameObject.GetComponent<UnitClass>().maximumAction, false);
                ResetTacticalAndTargeting();
                selectedUnit = null;
                activeTalentTooltips.SetCurrentMarine(selectedUnit);
            }
            else
            {
                map.ShowAllTileNodes(false);
            }
        }
    }

    /// <summary>
    /// Resets in this order: targeting flags, target panel, action lock (with any overlay restore),
    /// idle animation, tactical panel, target, action camera and sub-target mode. Clearing the
    /// target here leaves the target's material untouched.
    /// </summary>
    public void ResetTacticalAndTargeting()
    {
        ResetTargetingInfo();
        DisablePopupUnitTargetPanel();
        ReleaseActionLock();

        if (selectedUnit)
        {
            selectedUnit.ReturnToIdleAnimationState();
        }

        tacticalElementControl.GetComponent<TacticalElementControl>().state = 0;
        tacticalElementControl.GetComponent<TacticalElementControl>().HideTacticalElementPanel();
        SetCurrentTarget(null);
        cm.DisableActionCam();

        ResetSubtargeting();
    }

    /// <summary>
    /// Hooks OnUnitEvent into a unit created outside SpawnRandomUnits.
    /// </summary>
    public void InitOnUnitEvent(NaviUnit unit)
    {
        unit.Init(new NaviUnit.UnitEventDelegate(OnUnitEvent));
    }

    /// <summary>
    /// Code 1 either sends the unit to a random tile or clears the old tile's markers (when they
    /// were not hidden at move start), reselects the unit and restores input. Code 2 restores input
    /// and, without turns, reselects the unit. Other codes are ignored.
    /// </summary>
    private void OnUnitEvent(NaviUnit unit, int eventCode)
    {
        if (eventCode == 1)
        {
            Unit u = unit as Unit;

            if (randomMovement)
            {
                u.ChooseRandomTileAndMove();
            }
            else
            {
                if (!hideMarkersOnMove && prevNode != null)
                {
                    prevNode.ShowNeighbours(selectedUnit.gameObject.GetComponent<UnitClass>().maximumAction, false);
                }

                OnNaviUnitClick(unit.gameObject);
                allowInput = true;
            }
        }

        if (eventCode == 2)
        {
            allowInput = true;

            if (!useTurns)
            {
                OnNaviUnitClick(unit.gameObject);
            }
        }
    }

    public CameraMove GetCameraMove()
    {
        return cm;
    }

    /// <summary>
    /// Runs by Invoke two seconds after EndPlayerTurn; the enemy turn is initialized before it
    /// runs.
    /// </summary>
    public void EnemyTurn()
    {
        
        ec.InitializeEnemyTurn();
        ec.EnemyTurn();
    }

    public void SetTacticalElementTarget(Transform target)
    {
        TacticalElementControl te = tacticalElementControl.GetComponent<TacticalElementControl>();
        te.SetTargets(target);
    }

    /// <summary>
    /// A slot lookup returns -1 when the slot holds no talent, and then nothing happens. Otherwise
    /// the talent is used on the current target (or on null without one), and TriggerFireAction
    /// follows. HandlePlayerInput's ability keys call the TriggerUnitAbilitySlot methods, not
    /// these.
    /// </summary>
    public void TriggerAbilitySlot1()
    {
        // make sure talent is active
        TalentManager tm = selectedUnit.GetComponent<TalentManager>();

        int index = tm.GetIndexOfTalentSlot1();

        if (index != -1)
        {
            ClassTalent ct = tm.talentList[index];

            TriggerClassTalentDirectedFire(ct);
        }
    }

    public void TriggerAbilitySlot2()
    {
        // make sure talent is active
        TalentManager tm = selectedUnit.GetComponent<TalentManager>();

        int index = tm.GetIndexOfTalentSlot2();

        if (index != -1)
        {
            ClassTalent ct = tm.talentList[index];
            TriggerClassTalentDirectedFire(ct);
        }
    }

    public void TriggerAbilitySlot3()
    {
        // make sure talent is active
        TalentManager tm = selectedUnit.GetComponent<TalentManager>();

        int index = tm.GetIndexOfTalentSlot3();

        if (index != -1)
        {
            ClassTalent ct = tm.talentList[index];

            TriggerClassTalentDirectedFire(ct);
        }
    }

    public void TriggerAbilitySlot4()
    {
        // make sure talent is active
        TalentManager tm = selectedUnit.GetComponent<TalentManager>();

        int index = tm.GetIndexOfTalentSlot4();

        if (index != -1)
        {
            ClassTalent ct = tm.talentList[index];

            TriggerClassTalentDirectedFire(ct);
        }
    }

    private void TriggerClassTalentDirectedFire(ClassTalent ct)
    {
        ct.UseTalent(currentTarget != null ? currentTarget.gameObject : null);

        TriggerFireAction();
    }

    /// <summary>
    /// With turningTowardTarget set, it fires once the marine faces the target within 0.1 degrees,
    /// and otherwise turns one step and keeps the attack state. Without it, it presses the attack
    /// button and, when the marine is idle and no lock is held, opens the panel, takes the lock and
    /// cycles to the first target. That cycle sets turningTowardTarget, so the next call takes the
    /// first branch.
    /// </summary>
    public void TriggerFireAction()
    {
        TacticalElementControl te = tacticalElementControl.GetComponent<TacticalElementControl>();

        if (turningTowardTarget)
        {
            float epsAngle = 0.1f;

            if (Vector3.Angle(selectedUnit.transform.forward, currentTarget.transform.position - selectedUnit.transform.position) < epsAngle)
            {
                ResetTargetingInfo();
                // The lock outlives the shot by two seconds through Invoke by name.
                Invoke("ReleaseActionLock", 2f);


                SelectedUnitFireWeapon(currentTarget);


                te.state = 0;
                te.HideTacticalElementPanel();
            }
            else
            {
                selectedUnit.animationState = Unit.AnimationStateType.turnInPlace;

                float turnSpeed = 220f;
                float maxDistance = turnSpeed * Time.deltaTime;

                Vector3 dirToTarget = currentTarget.transform.position - selectedUnit.transform.position;

                Quaternion toRotate = Quaternion.LookRotation(dirToTarget);

                selectedUnit.transform.rotation = Quaternion.RotateTowards(selectedUnit.transform.rotation, toRotate, maxDistance);

                te.state = 1;
            }

            
        }
        else
        {
            te.AttackButton();

            if (selectedUnit.animationState == Unit.AnimationStateType.idle && !turningTowardTarget && !actionLocked)
            {
                te.state = 1;
                te.ShowTacticalElementPanel();

                SetOverlayStatusAtLockTime(GetUnitOverlayStatus());

                EngageActionLock();

                CycleNextTarget();    
            }
        }
    }

    /// <summary>
    /// Ends a fire action at once, unlike the two-second release after a shot; needs a selection.
    /// </summary>
    public void EndFireAction()
    {
        ResetTargetingInfo();
        ReleaseActionLock();            
        selectedUnit.ReturnToIdleAnimationState();
    }

    /// <summary>
    /// Destroyed marines are skipped through Unity's null test.
    /// </summary>
    void TriggerPersonalityEffects()
    {
        for (int i = 0; i < units[0].Count; i++)
        {
            if (units[0][i])
            {
                units[0][i].GetComponent<UnitClass>().TriggerPersonalityEffects();
            }
        }
    }

    /// <summary>
    /// Shows the player-turn banner for five seconds.
    /// </summary>
    void StartPlayerTurnText()
    {
        pte.isShown = true;

        Invoke("EndPlayerTurnText", 5f);
    }

    void EndPlayerTurnText()
    {
        pte.isShown = false;
    }

    /// <summary>
    /// Guard modes end and personality effects run before the banner. Squad index 0 is selected
    /// after 1 s, and turn-start talents apply before the random turn event 2 s later.
    /// </summary>
    public void StartPlayerTurn()
    {
        ete.isShown = false;
        isPlayerTurn = true;
        EndAllGuardModes();
        TriggerPersonalityEffects();
        StartPlayerTurnText();

        Invoke("DelaySelectCommanderMarine", 1f);

        // On Turn Started Talents activated before turn events
        for (int i = 0; i < units[0].Count; i++)
        {
            int[] talentModifiers = TalentManager.GetTalentModifiers(units[0][i]);
            int wingItBonus = talentModifiers[21];

            // Random.Range(0, 100) gives 0 to 99, so a value v passes with a v + 1 percent chance.
            // Example: 25 passes on 26 of the 100 possible rolls. A value of 0 is excluded
            // outright.
            if (wingItBonus != 0 && wingItBonus >= Random.Range(0, 100))
            {
                units[0][i].ModAttack(1);
                dm.MarineWingItDialogue(units[0][i].transform);
            }
        }

        Invoke("FireRandomTurnEvent", 2f);
    }

    /// <summary>
    /// Random.Range(1, 101) gives 1 to 100, so at the default chance the event fires on 30 of the
    /// 100 possible rolls.
    /// </summary>
    public void FireRandomTurnEvent()
    {
        if (turnEventChance >= Random.Range(1, 101))
        {
            SetRandomTurnEvent();
        }
    }

    /// <summary>
    /// Picks uniformly from every TurnEvents value, including Null, by casting a random index; this
    /// works because the values run 0 to 4 in declaration order. A value added to the enum becomes
    /// pickable at once, and without a case in the switch its popup shows an empty title and
    /// effect.
    /// </summary>
    public void SetRandomTurnEvent()
    {
        currentTurnEvents = (TurnEvents)Random.Range(0, System.Enum.GetNames(typeof(TurnEvents)).Length);

        string popupTitleText = string.Empty;
        string popupEffectText = string.Empty;

        switch (currentTurnEvents)
        {
            case TurnEvents.Null:
                popupTitleText = "All Clear";
                popupEffectText = "Nothing happens.";
                break;

            case TurnEvents.GammaRayBurst:
                popupTitleText = "Gamma Ray Burst";
                popupEffectText = "Organics all gain <color=#009607FF>1 Health</color> and <color=red>are sterilized.</color>";

                for (int i = 0; i < units[0].Count; i++)
                {
                    units[0][i].ModHealth(1);
                }

                for (int i = 0; i < units[1].Count; i++)
                {
                    if (units[1][i].GetComponent<UnitClass>().isAlien)
                    {
                        units[1][i].ModHealth(1);
                    }
                }
                break;

            case TurnEvents.GravityWell:
                popupTitleText = "Gravity Well";
                popupEffectText = "All units lose <color=#008CA8FF>2 Action.</color>";

                for (int i = 0; i < units[0].Count; i++)
                {
                    // Every unit on both sides loses 2 action, whatever its state.
                    units[0][i].ModAction(-2);
                }

                for (int i = 0; i < units[1].Count; i++)
                {
                    units[1][i].ModAction(-2);
                }
                break;

            case TurnEvents.SpookyAction:
                popupTitleText = "Spooky Action";
                popupEffectText = "All marines gain <color=#948F4CFF>1 Attack.</color>";

                for (int i = 0; i < units[0].Count; i++)
                {
                    units[0][i].ModAttack(1);
                }
                break;

            case TurnEvents.OvalineRain:
                popupTitleText = "Ovaline Rain";
                popupEffectText = "All mechanical units lose <color=#FF69DD>1 Armor.</color>";

                for (int i = 0; i < units[1].Count; i++)
                {
                    if (units[1][i].GetComponent<UnitClass>().isRobot)
                    {
                        units[1][i].GetComponent<UnitClass>().ModArmor(-1);
                    }
                }
                break;
        }

        // Popup Message
        string popupText = "<color=yellow>Turn Event:</color>" + "\n\n" + "<color=orange>" + popupTitleText + "</color>" + "\n\n" + popupEffectText;
        // PopupMessage sets timeScale to 0, so the game and every pending Invoke pause until
        // ClosePopupMessage.
        PopupMessage(popupText);
    }

    /// <summary>
    /// SetRandomTurnEvent picks by numeric value, so reordering changes which event each roll gives
    /// but not the odds.
    /// </summary>
    [System.Serializable]
    public enum TurnEvents
    {
        Null,
        GammaRayBurst,
        GravityWell,
        SpookyAction,
        OvalineRain,
    }

    public void DelaySelectCommanderMarine()
    {
        SelectUnitAtIndex(0);
    }

    /// <summary>
    /// Scores the turn, applies each marine's end-of-turn talents, calls Reset on each marine, and
    /// starts the enemy turn through Invoke 2 s later. isPlayerTurn is cleared first, so Update
    /// drops the selection from the next frame.
    /// </summary>
    public void EndPlayerTurn()
    {
        gm.ModScore(GAME_MAIN.PlayerScoreRatings.TurnsTaken, 1);
        ete.isShown = true;
        isPlayerTurn = false;

        for (int i = 0; i < units[0].Count; i++)
        {
            int[] talentModifiers = TalentManager.GetTalentModifiers(units[0][i]);
            int caseShotMod = talentModifiers[31];
            int maxArmaorRating = talentModifiers[32];
            int improviseAndAdaptBonus = talentModifiers[40];

            if (caseShotMod != 0)
            {
                int potentialArmorMod = caseShotMod;

                // The armor gain is cut so armor stops at the cap. Example: armor 3, gain 2 and
                // cap 4 give +1.
                if (units[0][i].GetComponent<UnitClass>().armorRating + potentialArmorMod > maxArmaorRating)
                {
                    potentialArmorMod = maxArmaorRating - units[0][i].GetComponent<UnitClass>().armorRating;
                }

                units[0][i].GetComponent<UnitClass>().ModArmor(potentialArmorMod);
                units[0][i].TriggerMarineCustomDialogue(units[0][i].gameObject, "Hardened Shell: +" + potentialArmorMod + " Armor!", true);
            }

            if (improviseAndAdaptBonus != 0)
            {
                units[0][i].gameObject.GetComponent<UnitClass>().SetRandomAbilities();
                units[0][i].TriggerMarineCustomDialogue(units[0][i].gameObject, "Improvise and Adapt: Cycling skills!", true);
            }

            units[0][i].GetComponent<Unit>().Reset();

            if (selectedUnit)
            {
                OnNaviUnitClick(selectedUnit.gameObject);
            }
        }

        if (selectedUnit)
        {
            selectedUnit.node.mapnav.ShowAllTileNodes(false);
        }


        Invoke("EnemyTurn", 2f);
    }

    void EndAllGuardModes()
    {
        for (int i = 0; i < units[0].Count; i++)
        {
            units[0][i].ExitGuardMode();
        }
    }

    /// <summary>
    /// True when the selected marine is within 1.2 world units of the door; false with no
    /// selection.
    /// </summary>
    public bool IsSelectedUnitNearDoor(GameObject door)
    {
        if (selectedUnit == null)
        {
            return false;
        }


        if (Mathf.Abs(Vector3.Distance(selectedUnit.transform.position, door.transform.position)) <= 1.2f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Hides markers through each marine's map navigation, then shows the selected marine's reach.
    /// </summary>
    public void RefreshNearbyTileNodes()
    {
        for (int i = 0; i < units[0].Count; i++)
        {
            units[0][i].node.mapnav.ShowAllTileNodes(false);
        }

        if (selectedUnit != null)
        {
            selectedUnit.node.ShowNeighbours(selectedUnit.currMoves, selectedUnit.tileLevel, true, true);
        }
    }

    /// <summary>
    /// AmmoBarTween holds the squad's ammo; this method and the next two only start its tweens.
    /// </summary>
    public void TweenShrinkAmmoFill()
    {
        ammoFill.GetComponent<AmmoBarTween>().TweenCurrentAmmoBar();
    }

    public void RefillSquadAmmo()
    {
        ammoFill.GetComponent<AmmoBarTween>().TweenFullAmmoBar();
    }

    public void RefillAmmoCrate()
    {
        ammoFill.GetComponent<AmmoBarTween>().TweenAmmoCrateAmmoBar();
    }

    /// <summary>
    /// Passes currentAmmoCount to AmmoBarTween; SelectedUnitFireWeapon sets it just before this
    /// call.
    /// </summary>
    public bool HaveAmmoToFire(int ammoCost)
    {
        return ammoFill.GetComponent<AmmoBarTween>().HaveAmmoToFire(currentAmmoCount);
    }

    /// <summary>
    /// Checks attacks, then ammo, then fires. Ammo use is added to the marine's stats, the target
    /// panel closes, the weapon fires, and the ammo bar shrinks 0.7 s later. Each failed check
    /// plays its own dialogue, and DelayedDisableActionCam is called in every case.
    /// </summary>
    private void SelectedUnitFireWeapon(Unit currentTarget)
    {

        if (selectedUnit.GetComponent<Unit>().currAttacks > 0)
        {
            currentAmmoCount = selectedUnit.GetComponent<WeaponLoadout>().ammoToFire;

            if (HaveAmmoToFire(currentAmmoCount))
            {
                selectedUnit.GetComponent<UnitClass>().IncreaseAmmoHog(currentAmmoCount);
                PreSelectedUnitAttack();
                selectedUnit.GetComponent<Unit>().FireWeapon(currentTarget);
                Invoke("TweenShrinkAmmoFill", 0.7f);

                // Packmate
                GameObject closestOtherMarine = null;
                float checkDist;
                float minCheckDist = 9999.9f;
                // Of the other marines within 1.5 units of the target, the nearest one takes part
                // in an Attacked relationship event with the shooter. Example: marines at 1.2 and
                // 0.9 units give the one at 0.9; one at 1.6 is ignored.
                float maxPackDist = 1.5f;

                for (int i = 0; i < units[0].Count; i++)
                {
                    if (selectedUnit != units[0][i])
                    {
                        checkDist = Mathf.Abs(Vector3.Distance(currentTarget.transform.position, units[0][i].gameObject.transform.position));

                        if (checkDist <= maxPackDist && checkDist < minCheckDist)
                        {
                            closestOtherMarine = units[0][i].gameObject;
                            minCheckDist = checkDist;
                        }
                    }
                }

                if (closestOtherMarine != null)
                {
                    marineRelationshipEventHandler.TriggerRelationshipEvent(MarineRelationshipEventHandler.RelationshipEvent.Attacked, selectedUnit.gameObject, closestOtherMarine);
                }
            }
            else
            {
                dm.MarineNotEnoughAmmoDialogue(selectedUnit.transform);
            }
        }
        else
        {
            dm.MarineCantAttackDialogue(selectedUnit.transform);
        }

        GetCameraMove().DelayedDisableActionCam();
    }

    /// <summary>
    /// Places the target panel over the target and reschedules itself every 0.01 s until
    /// targetPanelEnabled is cleared or the target or canvas is gone.
    /// </summary>
    void UpdateUnitTargetPanelPosition()
    {
        if (targetingCanvas == null || currentTarget == null || targetUI == null)
        {
            return;
        }



        if (!targetPanelEnabled)
        {
            return;
        }

        RectTransform CanvasRect = targetingCanvas.GetComponent<RectTransform>();

        Vector3 targetWorldPosition = currentTarget.transform.position + new Vector3(0f, 0.5f, 0f);

        Vector2 viewportPosition =  Camera.main.WorldToViewportPoint(targetWorldPosition);
        // Viewport coordinates run 0 to 1, while the panel's anchored position is measured from
        // the canvas center. Example: viewport (0.75, 0.5) on a 1920 by 1080 canvas gives (480,
        // 0).
        Vector2 proportionalPosition = new Vector2(viewportPosition.x * CanvasRect.sizeDelta.x - CanvasRect.sizeDelta.x * 0.5f,
                                                   viewportPosition.y * CanvasRect.sizeDelta.y - CanvasRect.sizeDelta.y * 0.5f);

        targetUI.anchoredPosition = proportionalPosition;

        Invoke("UpdateUnitTargetPanelPosition", 0.01f);
    }

    /// <summary>
    /// Opens the target panel with the enemy's name, the sub-target labels and the pips; the target
    /// must be set and must carry an EnemyController.
    /// </summary>
    private void PopupUnitTargetPanel()
    {
        crosshairHolder.SetActive(true);

        InitializeSubtargeting();

        healthPaneName.GetComponent<Text>().text = currentTarget.GetComponent<EnemyController>().GetEnemyUnitName();

        targetPanelEnabled = true;

        UpdateTargetingHealthArmor(currentTarget);
        UpdateUnitTargetPanelPosition();
    }

    private void DisablePopupUnitTargetPanel()
    {
        crosshairHolder.SetActive(false);
        targetPanelEnabled = false;
    }

    /// <summary>
    /// Builds a multi-line summary of the target's health, armor and action plus the marine's class
    /// effect, and stores the given mode in subtargetMode along the way.
    /// </summary>
    private string GetUnitTargetPanelText(SubtargetMode mode)
    {
        subtargetMode = mode;

        string enemyUnitName = currentTarget.gameObject.GetComponent<EnemyController>().GetEnemyUnitName();

        return
            enemyUnitName + " Health: " + currentTarget.health + System.Environment.NewLine +
            enemyUnitName + " Armor: " + currentTarget.gameObject.GetComponent<UnitClass>().armorRating + System.Environment.NewLine +
            enemyUnitName + " Action: " + currentTarget.currMoves + System.Environment.NewLine +
            GetMarineClassAttackEffectDescription(selectedUnit.gameObject.GetComponent<UnitClass>().className);
    }

    /// <summary>
    /// An unlisted class gives an empty string.
    /// </summary>
    public string GetMarineClassAttackEffectDescription(string className)
    {
        string attackDescription = string.Empty;

        string marineClassWithColorCoding = TextCodes.GetClassWithColorCodes(className);

        switch (className)
        {
            case "Leader":
                attackDescription = marineClassWithColorCoding + ": Can knock target to an adjacent tile.";
                break;

            case "Scout":
                attackDescription = marineClassWithColorCoding + ": Missing grants 2 Action.";
                break;

            case "Grenadier":
                attackDescription = marineClassWithColorCoding + ": Deals splash damage that cannot kill units.";
                break;

            case "Support":
                attackDescription = marineClassWithColorCoding + ": Strips 2 Action from target.";
                break;

            case "Engineer":
                attackDescription = marineClassWithColorCoding + ": Strips additional 1 Armor from target.";
                break;
        }

        return attackDescription;
    }

    public void EnableSelectedUnitPanel()
    {
    }

    public void DisableSelectedUnitPanel()
    {
        selectedUnitPanel.SetActive(false);
    }

    public void TriggerTargetKilledDialogue(Unit u)
    {

        dm.MarineTargetKillDialogue(u.transform);
    }

    void PreSelectedUnitAttack()
    {
        // disable Popup UnitTargetPanel
        DisablePopupUnitTargetPanel();
    }

    private void ResetSubtargeting()
    {
        subtargetMode = SubtargetMode.CenterMass;
    }

    /// <summary>
    /// Both labels show the selected marine's projected hit chance, each read while subtargetMode
    /// holds that label's mode. The method ends with Center Mass chosen and Head Shot faded.
    /// </summary>
    private void InitializeSubtargeting()
    {
        subtargetMode = SubtargetMode.HeadShot;
        headShotTargetText.text = "<size=32>" + selectedUnit.GetTargetProjectedHitChance().ToString() + "%</size>" + System.Environment.NewLine + "Head Shot";
        centerMassTarget.GetComponent<Image>().color = untargetPanelColor;

        centerMassTarget.GetComponent<Image>().color = targetPanelColor;
        centerMassTargetText.color = new Color(
                                centerMassTargetText.color.r,
                                centerMassTargetText.color.g,
                                centerMassTargetText.color.b,
                                1.00f);

        subtargetMode = SubtargetMode.CenterMass;
        centerMassTargetText.text = "<size=32>" + selectedUnit.GetTargetProjectedHitChance().ToString() + "%</size>" + System.Environment.NewLine + "Center Mass";
        headShotTarget.GetComponent<Image>().color = untargetPanelColor;

        headShotTargetText.color = new Color(
                                headShotTargetText.color.r,
                                headShotTargetText.color.g,
                                headShotTargetText.color.b,
                                fadedTransparency);
    }



    void PreUnitMoving()
    {
        dm.MarineMovingDialogue(selectedUnit.transform);
    }

    public void PreUnitGuarding()
    {
        dm.MarineGuardingDialogue(selectedUnit.transform);
    }

    /// <summary>
    /// Adds one to a counter on the selected marine's UnitClass when a door opens; does nothing
    /// without a selection.
    /// </summary>
    public void TriggerDoorOpen()
    {
        if (selectedUnit)
        {
            selectedUnit.GetComponent<UnitClass>().IncreaseLizEngland(1);
        }
    }



    /// <summary>
    /// IsMissionStateEnded calls this once when the player wins. Every marine gains a veteran
    /// point, and the level number and score go up. The debrief is filled from the SaveManager's
    /// level stats before the game is saved and before those stats are cleared. The continue button
    /// appears 2 s later.
    /// </summary>
    public void ExecutePlayerMissionWin()
    {
        if (gm == null)
        {
            gm = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
        }

        for (int i = 0; i < units[0].Count; i++)
        {
            units[0][i].gameObject.GetComponent<UnitClass>().IncreaseVeteran(1);
        }

        gm.FlagCurrentMissionSuccess();
        gm.levelNumber++;
        gm.ModScore(GAME_MAIN.PlayerScoreRatings.LevelCleared, 1);

        MissionManager mm = GameObject.Find("_MissionManager").GetComponent<MissionManager>();

        string planetString = string.Empty;

        // Mission indices 1 to 7 have place names; any other index leaves the name empty.
        switch (mm.missionIndex)
        {
            case 1:
                planetString = "Mandrake Moon";
                break;

            case 2:
                planetString = "Scred Minor";
                break;

            case 3:
                planetString = "Memik Vox";
                break;

            case 4:
                planetString = "Kado Hel";
                break;

            case 5:
                planetString = "Alien Ship";
                break;

            case 6:
                planetString = "Robot Ship";
                break;

            case 7:
                planetString = "Space Station";
                break;
        }

        // On the last level of a set, PlanetCleared is added once and then another score by
        // mission kind. Example: mission index 2 on level 3 adds PlanetCleared twice; index 5 adds
        // PlanetCleared and ShipCleared.
        if (gm.levelNumber >= levelsPerSet)
        {
            gm.ModScore(GAME_MAIN.PlayerScoreRatings.PlanetCleared, 1);

            switch (mm.missionIndex)
            {
                case 1:
                    gm.ModScore(GAME_MAIN.PlayerScoreRatings.PlanetCleared, 1);
                    break;

                case 2:
                    gm.ModScore(GAME_MAIN.PlayerScoreRatings.PlanetCleared, 1);
                    break;

                case 3:
                    gm.ModScore(GAME_MAIN.PlayerScoreRatings.PlanetCleared, 1);
                    break;

                case 4:
                    gm.ModScore(GAME_MAIN.PlayerScoreRatings.PlanetCleared, 1);
                    break;

                case 5:
                    gm.ModScore(GAME_MAIN.PlayerScoreRatings.ShipCleared, 1);
                    break;

                case 6:
                    gm.ModScore(GAME_MAIN.PlayerScoreRatings.ShipCleared, 1);
                    break;

                case 7:
                    gm.ModScore(GAME_MAIN.PlayerScoreRatings.StationCleared, 1);
                    break;
            }
        }

        // score debriefing
        SaveManager sm = GetSaveManager();
        // The run score is the one the win's save below writes.
        int playerRunScore = gm.playerRunScore;


        playerWinTopText.text = string.Empty;
        playerWinLeftText.text = "<color=orange>Event\n--------\n";
        playerWinMiddleText.text = "<color=cyan>Count\n--------\n";
        playerWinRightText.text = "<color=purple>Value\n--------\n";

        playerWinTopText.text += "\n" + planetString + "\n" + "Level " + gm.levelNumber + " of " + levelsPerSet + " cleared!" + "\n\n" + "Run Score: " + playerRunScore + "\n";

        // Each row of the split stats adds one line to each of the three columns: event, count and
        // value.
        string[,] splitStats = sm.GetSplitLevelScoreStats();

        for (int i = 0; i < splitStats.GetLength(0); i++)
        {
            playerWinLeftText.text += splitStats[i, 0] + "\n";
            playerWinMiddleText.text += splitStats[i, 1] + "\n";
            playerWinRightText.text += splitStats[i, 2] + "\n";
        }

        playerWinLeftText.text += "</color>";
        playerWinMiddleText.text += "</color>";
        playerWinRightText.text += "</color>";

        playerWinUIObject.SetActive(true);

        GetSaveManager().SetSaveFileMissionIndex(mm.missionIndex);
        SaveGameFromTacticalField();

        // clear level stat object
        sm.ClearLevelScoreStats();

        Invoke("ShowContinueButton", 2f);
    }

    void ShowContinueButton()
    {
        playerWinContinueButton.SetActive(true);
    }

    /// <summary>
    /// Below levelsPerSet the next level loads. Otherwise mission index 7 shows the game victory,
    /// and any other mission resets the level number to 0, saves, and returns to the ship.
    /// </summary>
    public void CloseMissionDebriefingScreen()
    {
        if (gm == null)
        {
            gm = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
        }

        MissionManager mm = GameObject.Find("_MissionManager").GetComponent<MissionManager>();

        if (gm.levelNumber < levelsPerSet)
        {
            Invoke("SlowLoadTacticalFieldScene", loadSceneDelay);
        }
        else
        {
            if (mm.missionIndex == 7)
            {
                Invoke("SlowLoadPlayerGameVictory", loadSceneDelay);
            }
            else
            {
                gm.levelNumber = 0;
                SaveGameFromTacticalField();

                Invoke("SlowLoadShipInteriorScene", loadSceneDelay);
            }
        }
    }

    /// <summary>
    /// The run score is saved and shown before the save file is deleted, and missionEndSet is set
    /// so IsMissionStateEnded handles no further end.
    /// </summary>
    void SlowLoadPlayerGameVictory()
    {
        playerGameVictoryPanel.SetActive(true);
        missionEndSet = true;

        SaveManager sm = GetSaveManager();

        sm.SaveRunScore();

        playerGameVictoryText.text = "Congratulations on completing" + "\n" + "<color=#00b4ff>Steam Marines 2</color>!" + "\n\n" + "Your <color=yellow>Score</color> this run was:" + "\n" + sm.GetPlayerRunScore() + "\n\n" + "Thank you for playing!";


        sm.DeleteSaveFile();
    }

    /// <summary>
    /// Losing the commander ends the run. The score is saved before the save file is deleted, and
    /// shown as saved. The screen names the fallen commander, or without one (the console) the
    /// first of the squad.
    /// </summary>
    public void EnemyWinCommanderKilled(Unit commander = null)
    {
        missionEndSet = true;

        SaveManager sm = GetSaveManager();

        sm.SaveRunScore();

        int playerRunScore = GetComponent<GAME_MAIN>().playerRunScore;

        sm.DeleteSaveFile();

        ContentFillEnemyWinUIObject(playerRunScore, commander ? commander : units[0][0]);
        enemyWinUIObject.SetActive(true);
    }

    /// <summary>
    /// The commander must carry a UnitClass for its name and rank.
    /// </summary>
    void ContentFillEnemyWinUIObject(int runScore, Unit commander)
    {
        enemyWinUIText.text = commander.gameObject.GetComponent<UnitClass>().GetFullNameAndRank() + " has died.\nThe space station remains in enemy hands." + "\n\n" + "Run Score: " + runScore;

        // assure that debrief box appears on top.
        GameObject.Find("TacticalEventLogBackpanel").transform.SetAsLastSibling();
    }

    /// <summary>
    /// Releases the developer console's input lock, then loads the scene named mainMenu, which must
    /// be in the build's scene list.
    /// </summary>
    public void SlowLoadMainMenuScene()
    {
        developerConsole.LockInput(false);
        SceneManager.LoadScene("mainMenu");
    }

    void SlowLoadTacticalFieldScene()
    {
        tbc = asidButtonControl.GetComponent<TacticalButtoncControls>();
        tbc.ResetMissionLevel();
        tbc.ReturnToLevel();
    }

    void SlowLoadShipInteriorScene()
    {
        tbc = asidButtonControl.GetComponent<TacticalButtoncControls>();
        tbc.AbortMission();
        tbc.ReturnToShip();
    }

    void SaveGameFromTacticalField()
    {
        GetSaveManager().SaveGameFromTacticalField();
    }

    /// <summary>
    /// Looks the save manager up by object name on every call.
    /// </summary>
    public SaveManager GetSaveManager()
    {
        return GameObject.Find("_SaveManager").GetComponent<SaveManager>();
    }

    /// <summary>
    /// Works only when a target exists and Center Mass is chosen: it highlights Head Shot,
    /// refreshes its hit chance, fades Center Mass and refreshes the pips.
    /// </summary>
    void SubtargetCycle()
    {
        if (currentTarget && subtargetMode == SubtargetMode.CenterMass)
        {
            headShotTarget.GetComponent<Image>().color = targetPanelColor;
            headShotTargetText.color = new Color(
                                headShotTargetText.color.r,
                                headShotTargetText.color.g,
                                headShotTargetText.color.b,
                                1.00f);

            subtargetMode = SubtargetMode.HeadShot;
            headShotTargetText.text = "<size=32>" + selectedUnit.GetTargetProjectedHitChance().ToString() + "%</size>" + System.Environment.NewLine + "Head Shot";


            centerMassTarget.GetComponent<Image>().color = untargetPanelColor;
            centerMassTargetText.color = new Color(
                                centerMassTargetText.color.r,
                                centerMassTargetText.color.g,
                                centerMassTargetText.color.b,
                                fadedTransparency);

            UpdateTargetingHealthArmor(currentTarget);


        }
    }

    /// <summary>
    /// Reverse of SubtargetCycle: works only from Head Shot and leaves Center Mass chosen.
    /// </summary>
    void SubtargetPrevCycle()
    {
        if (currentTarget && subtargetMode == SubtargetMode.HeadShot)
        {
            centerMassTarget.GetComponent<Image>().color = targetPanelColor;
            centerMassTargetText.color = new Color(
                                centerMassTargetText.color.r,
                                centerMassTargetText.color.g,
                                centerMassTargetText.color.b,
                                1.00f);

            subtargetMode = SubtargetMode.CenterMass;
            centerMassTargetText.text = "<size=32>" + selectedUnit.GetTargetProjectedHitChance().ToString() + "%</size>" + System.Environment.NewLine + "Center Mass";

            headShotTarget.GetComponent<Image>().color = untargetPanelColor;

            headShotTargetText.color = new Color(
                                headShotTargetText.color.r,
                                headShotTargetText.color.g,
                                headShotTargetText.color.b,
                                fadedTransparency);



            UpdateTargetingHealthArmor(currentTarget);
        }
    }

    /// <summary>
    /// Only stores the reference; the material swap is PreChangeTarget's job.
    /// </summary>
    public void SetCurrentTarget(Unit newTarget)
    {
        currentTarget = newTarget;
    }

    /// <summary>
    /// Swaps materials only when changing between no target and a target; a direct change from one
    /// target to another leaves both materials as they are.
    /// </summary>
    void PreChangeTarget(Unit newTarget)
    {
        if (currentTarget == null && newTarget != null)
        {
            ChangeToTargetedMaterial(newTarget);
        }
        else if (currentTarget != null && newTarget == null)
        {
            ChangeToOriginalMaterial(currentTarget);
        }
    }

    /// <summary>
    /// Renderer.material returns the renderer's own material instance, which is saved so
    /// ChangeToOriginalMaterial can put it back.
    /// </summary>
    void ChangeToTargetedMaterial(Unit target)
    {
        EnemyController ec = target.gameObject.GetComponent<EnemyController>();

        GameObject bodyMaterialParentObject = ec.bodyMaterialParentObject;
        SkinnedMeshRenderer smr = bodyMaterialParentObject.GetComponent<SkinnedMeshRenderer>();

        originalTargetMaterial = smr.material;
        smr.material = targetChangedMaterial;
    }

    void ChangeToOriginalMaterial(Unit target)
    {
        EnemyController ec = target.gameObject.GetComponent<EnemyController>();

        GameObject bodyMaterialParentObject = ec.bodyMaterialParentObject;
        SkinnedMeshRenderer smr = bodyMaterialParentObject.GetComponent<SkinnedMeshRenderer>();

        smr.material = originalTargetMaterial;
        originalTargetMaterial = null;
    }



    /// <summary>
    /// A valid target clears any earlier targeting, becomes the new target, and KeyedAttack(true)
    /// then either fires (if the marine already faces it) or turns one step this frame. Later
    /// frames continue the turn through HandlePlayerInput, where a shot after facing needs the
    /// attack key or pad button.
    /// </summary>
    public override void TargetEnemyFromClick(GameObject target)
    {
        
        if (IsTargetValid(target.GetComponent<NaviUnit>()))
        {
            turningTowardTarget = false;
            SetCurrentTarget(null);
            tacticalElementControl.GetComponent<TacticalElementControl>().HideTacticalElementPanel();
            ResetTacticalAndTargeting();

            SetCurrentTarget(target.GetComponent<Unit>());

            SetupTargetingUI(currentTarget);

            KeyedAttack(true);
        }
        else
        {
            dm.UpdateDialogue(selectedUnit.gameObject.transform, "Can't attack that target!", true, true);
        }
    }

    /// <summary>
    /// Returns true when it turned or fired this frame, which tells HandlePlayerInput to stop. It
    /// always flags the attack state first. Without a selection or target it resets targeting and
    /// still falls through to the last block, so an attack press with no target starts a new cycle
    /// in the same call.
    /// </summary>
    public bool KeyedAttack(bool fromUI)
    {
        FlagAsAttackState();

        if (currentTarget)
        {
            cm.EnableActionCam(currentTarget.gameObject.transform);
        }

        if (selectedUnit == null || currentTarget == null)
        {
            turningTowardTarget = false;
            SetCurrentTarget(null);
            tacticalElementControl.GetComponent<TacticalElementControl>().HideTacticalElementPanel();
            ResetTacticalAndTargeting();
        }
        else if (selectedUnit && currentTarget)
        {
            float epsAngle = 0.1f;

            // Facing means within 0.1 degrees of the direction to the target; fromUI counts as the
            // key press.
            if (Vector3.Angle(selectedUnit.transform.forward, currentTarget.transform.position - selectedUnit.transform.position) < epsAngle)
            {
                if (fromUI || developerConsole.GetKeyUp(KeybindingManager.attackKeybind) || Input.GetKeyDown(KeyCode.JoystickButton1))
                {
                    ResetTargetingInfo();
                    Invoke("ReleaseActionLock", 2f);
                    SelectedUnitFireWeapon(currentTarget);

                    FlagAsNeutralState();
                    tacticalElementControl.GetComponent<TacticalElementControl>().HideTacticalElementPanel();


                    // Artillery Calibrator
                    int[] talentModifiers = TalentManager.GetTalentModifiers(selectedUnit);
                    // With the talent modifier at index 44 set, every other marine also fires at
                    // the target through ExecuteTargetPainting.
                    int targetPaintActivated = talentModifiers[44];

                    if (targetPaintActivated != 0)
                    {
                        ExecuteTargetPainting();
                    }

                    return true;
                }
                else if (developerConsole.GetKeyUp(KeybindingManager.pauseMenuKeybind))
                {
                    // The pause key, pressed while facing the target, cancels targeting.
                    ResetTacticalAndTargeting();
                }
            }
            else
            {
                TurnTowardCurrentTarget();

                return true;
            }
        }

        if (selectedUnit && !currentTarget)
        {
            if ((fromUI || developerConsole.GetKeyUp(KeybindingManager.attackKeybind) || Input.GetKeyDown(KeyCode.JoystickButton1)))
            {
                if (selectedUnit.currAttacks > 0)
                {
                    TriggerFireAction();
                }
                else
                {
                    dm.MarineCantAttackDialogue(selectedUnit.transform);
                }
            }
        }

        // Needed to correctly jump back to Attack from Turn if not facing target while pressing attack.
        return false;
    }

    /// <summary>
    /// The UI buttons from here act only on the player's turn, except the two camera buttons.
    /// </summary>
    public void UIGuardButton()
    {
        if (isPlayerTurn)
        {
            ActivateGuardMode();
        }
    }

    public void UIMeleeButton()
    {
        if (isPlayerTurn)
        {
            ActivateMelee();
        }
    }

    public void UIAttackButton()
    {
        if (isPlayerTurn)
        {
            KeyedAttack(true);
        }
    }

    public void UICycleTargetButton()
    {
        if (isPlayerTurn)
        {
            CycleNextTarget();
        }
    }

    public void UISubcycleButton()
    {
        if (isPlayerTurn)
        {
            if (subtargetMode == SubtargetMode.CenterMass)
            {
                SubtargetCycle();
            }
            else
            {
                SubtargetPrevCycle();
            }
        }
    }

    public void UICycleMarineButton()
    {
        if (isPlayerTurn)
        {
            CycleNextMarineUnit();
        }
    }

    public void UICamRotateButton()
    {
        co.RotateCameraQuadrant();
    }

    public void UICamAngleButton()
    {
        co.ToggleCameraAngle();
    }

    public void UIEndTurnButton()
    {
        if (isPlayerTurn)
        {
            EndPlayerTurn();
        }
    }

    /// <summary>
    /// Counts living marines, skipping destroyed entries.
    /// </summary>
    public int GetPlayerUnitCount()
    {
        int count = 0;

        for (int i = 0; i < units[0].Count; i++)
        {
            if (units[0][i] && !units[0][i].GetComponent<Unit>().playerUnitIsDead)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Forces the selection to squad index 0, plays its strafe dialogue and sets its attacks and
    /// action to 0.
    /// </summary>
    public void TriggerShipStrafe()
    {
        if (isPlayerTurn)
        {
            selectedUnit = units[0][0];
            selectedUnit.TriggerPaintShipTargetDialogue(selectedUnit.gameObject);
            selectedUnit.SetAttack(0);
            selectedUnit.SetAction(0);
        }
    }

    /// <summary>
    /// Forwards to the selected marine's UnitAbilities; needs a selection on the player's turn.
    /// </summary>
    public void TriggerUnitAbilitySlot1()
    {
        if (isPlayerTurn)
        {
            selectedUnit.gameObject.GetComponent<UnitAbilities>().TriggerUnitAbilitySlot1();
        }
    }

    public void TriggerUnitAbilitySlot2()
    {
        if (isPlayerTurn)
        {
            selectedUnit.gameObject.GetComponent<UnitAbilities>().TriggerUnitAbilitySlot2();
        }
    }

    public void TriggerUnitAbilitySlot3()
    {
        if (isPlayerTurn)
        {
            selectedUnit.gameObject.GetComponent<UnitAbilities>().TriggerUnitAbilitySlot3();
        }
    }

    /// <summary>
    /// Refreshes the pips only when u is the current target.
    /// </summary>
    public void UnitTextUpdate(Unit u)
    {
        if (currentTarget != null && currentTarget == u)
        {
            UpdateTargetingHealthArmor(u);
        }
    }

    /// <summary>
    /// Shows current health and armor as pips and marks those the next shot would remove. Armor
    /// pierce is 1, or 2 for an Engineer, capped at the target's armor; projected health stops at
    /// 0. Example: health 5 and projected damage 2 give projected health 3, so pips 0 to 4 show and
    /// 3 and 4 are marked. Health above 10 or armor above 8 shows only the first 10 or 8 pips.
    /// </summary>
    private void UpdateTargetingHealthArmor(Unit u)
    {
        int projectedDamage = selectedUnit.GetTargetProjectedDamage(selectedUnit, u, false);

        int previewUnitArmorRating = u.gameObject.GetComponent<UnitClass>().armorRating;

        int armorPierce = 1;

        if ("Engineer" == selectedUnit.gameObject.GetComponent<UnitClass>().GetClassName())
        {
            armorPierce++;
        }

        if (previewUnitArmorRating < armorPierce)
        {
            armorPierce = previewUnitArmorRating;
        }



        int projectedHealth = u.health - projectedDamage;

        if (projectedHealth < 0)
        {
            projectedHealth = 0;
        }



        for (int i = 0; i < 10; i++)
        {
            SetHealthPip(healthPips[i], false);

            if (u.health > i)
            {
                SetHealthPip(healthPips[i], true);

                if (i >= projectedHealth)
                {
                    MarkHealthPip(healthPips[i], true);
                }
                else
                {
                    MarkHealthPip(healthPips[i], false);
                }
            }
        }

        int projectedArmorRating = previewUnitArmorRating - armorPierce;

        if (projectedArmorRating < 0)
        {
            projectedArmorRating = 0;
        }

        for (int i = 0; i < 8; i++)
        {
            SetArmorPip(armorPips[i], false);

            if (previewUnitArmorRating > i)
            {
                SetArmorPip(armorPips[i], true);

                if (i >= projectedArmorRating)
                {
                    MarkArmorPip(armorPips[i], true);
                }
                else
                {
                    MarkArmorPip(armorPips[i], false);
                }
            }
        }
    }

    void SetHealthPip(GameObject healthPip, bool enabled)
    {
        if (enabled)
        {
            healthPip.SetActive(true);
        }
        else
        {
            healthPip.SetActive(false);
        }
    }

    void MarkHealthPip(GameObject healthPip, bool mark)
    {
        HealthPip hp = healthPip.GetComponent<HealthPip>();

        hp.Mark(mark);
    }

    void SetArmorPip(GameObject armorPip, bool enabled)
    {
        if (enabled)
        {
            armorPip.SetActive(true);
        }
        else
        {
            armorPip.SetActive(false);
        }
    }

    void MarkArmorPip(GameObject armorPip, bool mark)
    {
        ArmorPip ap = armorPip.GetComponent<ArmorPip>();

        ap.Mark(mark);
    }



    /// <summary>
    /// Brings the selected marine's info panel to the top, recolors every squad panel and refreshes
    /// the action bar tooltips; needs a selection.
    /// </summary>
    public void MarineUnitUIChange()
    {
        selectedUnit.ShowUnitInfoPanelUIOnTop();

        for (int i = 0; i < units[0].Count; i++)
        {
            units[0][i].UpdateUnitInfoPanelColor();
        }

        // update bottom right text
        if (gm == null)
        {
            gm = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
        }

        gm.RefreshActionBarTooltips();
    }

    /// <summary>
    /// After a level-up renames a marine, rewrites the bottom-right action bar text, where the
    /// selected marine's rank and name stand.
    /// </summary>
    public void SetSelectedUnitNamePlateText()
    {
        if (gm == null)
        {
            gm = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
        }

        gm.RefreshActionBarTooltips();
    }

    /// <summary>
    /// Each unit flips its own overlay flag, so units that were out of step stay out of step.
    /// During an action lock, the new status is recorded so ReleaseActionLock respects it.
    /// </summary>
    public void ToggleUnitOverlays()
    {
        for (int i = 0; i < units[0].Count; i++)
        {
            units[0][i].ToggleUnitOverlay(); 
        }

        for (int i = 0; i < units[1].Count; i++)
        {
            units[1][i].ToggleUnitOverlay();
        }

        SetOverlayStatusAtLockTime(GetUnitOverlayStatus());
    }

    /// <summary>
    /// Reports the first non-null marine's flag as the status of all units; false when there is no
    /// marine.
    /// </summary>
    bool GetUnitOverlayStatus()
    {
        for (int i = 0; i < units[0].Count; i++)
        {
            if (units[0][i] != null)
            {
                return units[0][i].showUnitInfoOverlay;
            }
        }

        return false;
    }

    /// <summary>
    /// Setting timeScale to 0 pauses movement, turning and every pending Invoke until
    /// ClosePopupMessage sets it back to 1.
    /// </summary>
    public void PopupMessage(string message)
    {
        popupMessageBox.SetActive(true);
        popupText.text = message;
        Time.timeScale = 0f;
    }

    public void ClosePopupMessage()
    {
        popupMessageBox.SetActive(false);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Every squad member except the shooter turns toward and fires at the painted target, one
    /// after another within this call.
    /// </summary>
    void ExecuteTargetPainting()
    {
        targetPaintedTarget = currentTarget;

        for (int i = 0; i < units[0].Count; i++)
        {
            if (selectedUnit != units[0][i])
            {
                queuedAttacker = units[0][i];
                FaceTarget();
                AttackTarget();
            }
        }
    }

    void FaceTarget()
    {
        queuedAttacker.TurnTowardTarget(targetPaintedTarget.gameObject.transform);
    }

    void AttackTarget()
    {
        queuedAttacker.FireWeaponAtTarget(targetPaintedTarget);
    }

    /// <summary>
    /// Every marine whose talent modifier at index 43 is set turns toward and fires at the given
    /// enemy.
    /// </summary>
    public void HandleEnemyAttackStep(EnemyController ec)
    {
        for (int i = 0; i < units[0].Count; i++)
        {
            int[] talentModifiers = TalentManager.GetTalentModifiers(units[0][i]);

            int overwatchModifier = talentModifiers[43];

            if (overwatchModifier != 0)
            {
                queuedAttacker = units[0][i];
                targetPaintedTarget = ec.gameObject.GetComponent<Unit>();
                FaceTarget();
                AttackTarget();
            }
        }
    }

    /// <summary>
    /// The sound-off plays only on the player's turn, so selections made during the enemy turn are
    /// silent.
    /// </summary>
    void MarineSelected()
    {
        if (isPlayerTurn)
        {
            dm.MarineSelectionSoundOffDialogue(selectedUnit.gameObject, (Unit.MarineClass)selectedUnit.marineClass, selectedUnit.gameObject.GetComponent<UnitClass>().isCommander);
        }
    }

    /// <summary>
    /// Points the camera at the squad member at that index; an out-of-range index is ignored.
    /// </summary>
    public void HoverOverMarine(int marineIndex)
    {
        if (marineIndex >= 0 && marineIndex < units[0].Count)
        {
            camMover.SetCameraTarget(units[0][marineIndex].gameObject.transform);
        }
    }

    /// <summary>
    /// Fixed-index wrappers for 0 to 5, for callers that pass no argument.
    /// </summary>
    public void HoverOverMarine0()
    {
        HoverOverMarine(0);
    }

    public void HoverOverMarine1()
    {
        HoverOverMarine(1);
    }

    public void HoverOverMarine2()
    {
        HoverOverMarine(2);
    }

    public void HoverOverMarine3()
    {
        HoverOverMarine(3);
    }

    public void HoverOverMarine4()
    {
        HoverOverMarine(4);
    }

    public void HoverOverMarine5()
    {
        HoverOverMarine(5);
    }
}
