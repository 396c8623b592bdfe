/*
 * Keeps one squad unit's identity, class, stats, ability slots, personality traits and
 * commendation counters, and runs its leveling and action-bar icons. Each enable fills any empty
 * names, resets level and experience, restores base maxima and class action permissions, and rolls
 * abilities once per component. Start then locates the game controllers and, in the ship-interior
 * scene, the side panel and action-bar buttons. GrantExperience feeds ExecuteLevelUp, which
 * promotes, heals, spawns an effect and renames the GameObject. TriggerPersonalityEffects sets
 * flags that other methods read, and AssignSaveFileData overwrites everything from a save, so it
 * must follow the enable-time reset.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

/// <summary>
/// Expects sibling Unit and TalentManager components and a scene object named GAME_MAIN carrying
/// GameController and GAME_MAIN. Several methods fetch these on each call instead of caching them.
/// </summary>
public class UnitClass : MonoBehaviour
{
    /// <summary>
    /// Replaced by a random portrait only in the same step that generates a given name. A unit that
    /// already has a given name keeps this placeholder unless a save supplies a portrait.
    /// </summary>
    public string portrait = "portraitName";
    /// <summary>
    /// An empty string tells InitializeUnitState to generate a value. The same holds for surName
    /// and callsign, and each is checked on its own.
    /// </summary>
    public string givenName = string.Empty;
    public string surName = string.Empty;
    public string callsign = string.Empty;

    /// <summary>
    /// Compared as an exact, case-sensitive string in SetDefaultUnitClassActions,
    /// GetSpriteByImageName and TriggerPersonalityEffects. Only Leader, Scout, Grenadier, Support
    /// and Engineer are matched; any other value gets just the basic actions, the generic attack
    /// icon name and no class-specific roll range.
    /// </summary>
    public string className;

    /// <summary>
    /// Chooses which exclusion list GetRandomCycleUnitAbility uses: a commander may roll
    /// MarineBeacon and anyone else may not. It is read only when abilities are rolled, so setting
    /// it later through AssignSaveFileData rerolls nothing.
    /// </summary>
    public bool isCommander;
    /// <summary>
    /// Only human units get the delayed SetRankAndName call, so others keep their GameObject name.
    /// </summary>
    public bool isHuman;
    public bool isAlien;
    public bool isRobot;
    private List<string> givenNameList;
    private List<string> surNameList;
    private List<string> callsignList;
    public string militaryRank;

    public List<MarineRelationshipHandler> marineRelationships = new List<MarineRelationshipHandler>();

    public int serialNumber;

    /// <summary>
    /// Starts at 0 on every enable and rises by one per ExecuteLevelUp. It selects the rank string,
    /// the experience threshold and how many ability slots RefreshUnitAbilityIcons shows.
    /// </summary>
    public int level;

    /// <summary>
    /// Cumulative: level-ups compare this running total against a growing threshold and never
    /// subtract from it.
    /// </summary>
    public int experience;

    public int maximumHealth;

    public int maximumAction;

    public int maximumAttacks;

    /// <summary>
    /// Changed through ModArmor, which clamps at zero, and SetArmor, which does not clamp. It is
    /// separate from the armor field.
    /// </summary>
    public int armorRating;

    public int weaponIndex;
    public int weaponDamageMod;
    public int weaponCritDamageMod;
    public int weaponCritRangeMod;
    public int weaponAccuracyMod;
    public int weaponAmmoToFireMod;

    /// <summary>
    /// Personality traits, each compared against a roll in TriggerPersonalityEffects. A trait
    /// triggers when it is at least the roll, so a value of 0 still triggers about 1 time in 101,
    /// and 100 or more always triggers.
    /// </summary>
    public int aggression;
    public int initiative;
    public int empathy;
    public int confidence;
    public int will;

    /// <summary>
    /// Results of the latest TriggerPersonalityEffects call, each cleared just before its own roll.
    /// GrantExperience reads confidenceTriggered to double experience.
    /// </summary>
    public bool aggressionTriggered;
    public bool initiativeTriggered;
    public bool empathyTriggered;
    public bool confidenceTriggered;
    public bool willTriggered;

    [System.Serializable]
    public enum UnitAbilities
    {
        /// <summary>
        /// Saves store abilities as ints that are cast back to this enum, so member order fixes
        /// their meaning: inserting or moving a member changes which ability an existing save
        /// loads. Null is 0 and marks an empty slot.
        /// </summary>
        Null,
        BasicAttack,
        AdrenalShot,
        Medkit,
        SecurityReset,
        AmmoCrate,
        FragBomb,
        FlashBomb,
        SmokeGrenade,
        AcidBomb,
        ArmorPlating,
        TorberryReserve,
        RoboLube,
        TacticsManual,
        LeadershipWhitepaper,
        Medstim,
        AtomPort,
        AlienPDA,
        MatrixJack,
        AlienSerum,
        NaniteSlurry,
        Hourglass,
        Multipass,
        SpaceStrike,
        Flamethrower,
        RocketLauncher,
        GravityBomb,
        Lasershot,
        MarineBeacon,
        MercenaryBeacon,
        RobotBeacon,
        AlienBeacon,
        LuckyDice,
        CursedDice,
        NanasGlasses,
        RhamanRay,
        BabhasBasket,
        BooseBomb,
        JozheesHandbook,
        AmmaalsPetal,
        ShohoniesNectar,
        KUPRIPetriDish,
        YusBeaker,
        KimsTheorem,
        MaPeisBlackHole,
        SpaceAvocado
    }

    /// <summary>
    /// Static, so it is shared by every unit. Arrays are sized from it, but AssignSaveFileData and
    /// RefreshUnitAbilityIcons address slots 0 to 2 directly.
    /// </summary>
    public static int maxAbilitySlots = 3;
    /// <summary>
    /// Indexed by slot; slot i is drawn on action-bar icon 3 + i, as cached by
    /// InitializeSkillButtons.
    /// </summary>
    public UnitAbilities[] unitAbilities;

    public GameObject levelUpEmitterObject;

    public bool[] unitActions;

    [System.Serializable]
    public enum UnitAction
    {
        /// <summary>
        /// Member positions are the indices into unitActions that SetDefaultUnitClassActions
        /// hard-codes, so these 40 members must keep this order and match unitActionSize.
        /// </summary>
        AttackBasic,
        MoveBasic,
        OpenDoorBasic,
        UseItem,
        UseTerminal,
        UseLocker,
        UseAlienMerchant,
        UsePistolBallistic,
        UsePistolLaser,
        UsePistolPlasma,
        UsePistolAlien,
        UseShotgunBallistic,
        UseShotgunLaser,
        UseShotgunPlasma,
        UseShotgunAlien,
        UseLongrifleBallistic,
        UseLongrifleLaser,
        UseLongriflePlasma,
        UseLongrifleAlien, 
        UseGrenadeLauncherBallistic,
        UseGrenadeLauncherLaser,
        UseGrenadeLauncherPlasma,
        UseGrenadeLauncherAlien,
        UseMachinegunBallistic,
        UseMachinegunLaser,
        UseMachinegunPlasma,
        UseMachinegunAlien,
        UseSubMachinegunBallistic,
        UseSubMachinegunLaser,
        UseSubMachinegunPlasma,
        UseSubMachinegunAlien,
        UseLightArmor,
        UseMediumArmor,
        UseHeavyArmor,
        UseMechArmor,
        UseStealthArmor,
        UseHoverArmor,
        UseSpaceArmor,
        UseAlienArmor,
        UseAlienAssaultArmor,
    }

    [System.Serializable]
    public enum UnitGender
    {
        Female,
        Male,
        Custom
    }

    /// <summary>
    /// Limits the ability roll in InitializeUnitState to once per component, so disabling and
    /// re-enabling a unit keeps its abilities. AssignSaveFileData does not set this flag.
    /// </summary>
    public bool abilitiesInitialized = false;
    /// <summary>
    /// Pool for random ability rolls; Null and BasicAttack are absent, so a roll never yields them.
    /// Start replaces this array with a 43-entry list that has no RocketLauncher. Unity calls
    /// OnEnable before Start, so the first roll in InitializeUnitState draws from this initializer.
    /// </summary>
    public UnitAbilities[] cycleAbilities =
    {
        UnitAbilities.AdrenalShot,
        UnitAbilities.Medkit,
        UnitAbilities.SecurityReset,
        UnitAbilities.AmmoCrate,
        UnitAbilities.FragBomb,
        UnitAbilities.FlashBomb,
        UnitAbilities.SmokeGrenade,
        UnitAbilities.AcidBomb,
        UnitAbilities.ArmorPlating,
        UnitAbilities.TorberryReserve,
        UnitAbilities.RoboLube,
        UnitAbilities.TacticsManual,
        UnitAbilities.LeadershipWhitepaper,
        UnitAbilities.Medstim,
        UnitAbilities.AtomPort,
        UnitAbilities.AlienPDA,
        UnitAbilities.MatrixJack,
        UnitAbilities.AlienSerum,
        UnitAbilities.NaniteSlurry,
        UnitAbilities.Hourglass,
        UnitAbilities.Multipass,
        UnitAbilities.SpaceStrike,
        UnitAbilities.Flamethrower,
        UnitAbilities.RocketLauncher,
        UnitAbilities.GravityBomb,
        UnitAbilities.Lasershot,
        UnitAbilities.MarineBeacon,
        UnitAbilities.MercenaryBeacon,
        UnitAbilities.RobotBeacon,
        UnitAbilities.AlienBeacon,
        UnitAbilities.LuckyDice,
        UnitAbilities.CursedDice,
        UnitAbilities.NanasGlasses,
        UnitAbilities.RhamanRay,
        UnitAbilities.BabhasBasket,
        UnitAbilities.BooseBomb, 
        UnitAbilities.JozheesHandbook,
        UnitAbilities.AmmaalsPetal,
        UnitAbilities.ShohoniesNectar,
        UnitAbilities.KUPRIPetriDish,
        UnitAbilities.YusBeaker,
        UnitAbilities.KimsTheorem,
        UnitAbilities.MaPeisBlackHole,
        UnitAbilities.SpaceAvocado
    };

    public int unitAbilitySize = 10;
    /// <summary>
    /// Must equal the count of UnitAction members, 40, because positions in that enum index the
    /// array built from this size.
    /// </summary>
    public int unitActionSize = 40;

    AudioClip fanfareSFX;

    /// <summary>
    /// Base maxima that SetBaseMarineClassRatingStats copies into the maximum stats each time the
    /// unit is enabled.
    /// </summary>
    protected int baseHealth = 4;
    public int baseAction = 4;
    protected int baseAttacks = 1;
    protected int baseArmor = 1;

    public int headArmorIndex, torsoArmorIndex, armsArmorIndex, legsArmorIndex, packArmorIndex;

    /// <summary>
    /// Distinct from armorRating. AssignSaveFileData overwrites it only with non-negative values,
    /// so a negative saved value keeps the current one.
    /// </summary>
    public int armor = 1;
    /// <summary>
    /// Feed the level threshold: (level + 1) * 2 * 2 + level * 2 = 6 * level + 4, which gives 4, 10
    /// and 16 for levels 0, 1 and 2.
    /// </summary>
    int baseLevelExperience = 2;
    int baseLevelExperienceMultiplier = 2;
    int baseLevelExperienceIncrement = 2;

    private GameController gc;
    private GAME_MAIN gm;
    SidePanelController sidePanelController;

    /// <summary>
    /// Commendation and statistics counters that the Increase and Mod methods add to and
    /// AssignSaveFileData restores. Each Rank field counts how many rank-ups its counter has
    /// produced.
    /// </summary>
    public int promoted = 0;
    public int speedy = 0;
    public int assaulted = 0;
    public int missed = 0;
    public int lizEngland = 0;
    public int meatshield = 0;
    public int spotted = 0;
    public int veteran = 0;
    public int boarded = 0;
    public int ammoHog = 0;
    public int locked = 0;
    public int hacked = 0;
    public int lootMonger = 0;
    public int hulked = 0;
    public int promotedRank = 0;
    public int speedyRank = 0;
    public int assaultedRank = 0;
    public int lizEnglandRank = 0;
    public int meatshieldRank = 0;
    public int veteranRank = 0;
    public int ammoHogRank = 0;
    /// <summary>
    /// Damage tallies split by the other side's kind. The Mod methods add without bounds, so a
    /// negative value subtracts.
    /// </summary>
    public int humanDamageDealt = 0;
    public int alienDamageDealt = 0;
    public int robotDamageDealt = 0;
    public int humanDamageTaken = 0;
    public int alienDamageTaken = 0;
    public int robotDamageTaken = 0;
    public int critical = 0;
    public int covered = 0;
    public int exposed = 0;
    public int guarding = 0;
    public int stealthing = 0;
    public int healthRegen = 0;
    public int hasted = 0;
    public int slowed = 0;
    public int sleep = 0;
    public int blind = 0;
    public int silenced = 0;
    public int bleeding = 0;
    public int stunned = 0;
    public int panicked = 0;
    public int poisoned = 0;
    public int diseased = 0;
    public int disoriented = 0;
    public int gravityDistorted = 0;
    public int nextHitChance = 0;
    public int nextCritChance = 0;
    public int adrenaline = 0;
    public int armored = 0;
    public int burning = 0;
    public int freezing = 0;
    public int caustic = 0;

    /// <summary>
    /// Set by every commendation splash, and nothing in this class sets it back to false. While it
    /// is true, IncreaseSpeedy cannot grant its rank-up.
    /// </summary>
    bool fieldPromoted = false;

    /// <summary>
    /// The cached u is filled on the first UpdateUnitText call, and the action-bar objects by
    /// InitializeSkillButtons. actionButtonObject and actionButtonImage are scratch fields that
    /// each RefreshUnitAbilityIcon call reuses.
    /// </summary>
    SelectedUnitSidePanel susp;
    Unit u;
    GameObject actionBarPanelObject;
    GameObject actionButtonObject;
    GameObject actionButton1Object;
    GameObject actionButton2Object;
    GameObject actionButton3Object;
    Image actionButtonImage;
    GameObject attackButtonObject;
    Image attackButtonImage;
    ActionBarAdjuster actionBarAdjuster;

    private void Start()
    {
        // Both lookups need an active object named GAME_MAIN. gc serves level-ups and
        // commendations, and gm serves ModArmor scoring.
        gc = GameObject.Find("GAME_MAIN").GetComponent<GameController>();
        gm = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();

        // The side panel exists only in this scene, so elsewhere sidePanelController stays null.
        // UpdateUnitText depends on it, and it is called from TriggerPersonalityEffects and the
        // armor and attack modifiers.
        if (SceneManager.GetActiveScene().name == "squareTileShipInterior")
        {
            sidePanelController = GameObject.Find("QuinaryCanvas").GetComponent<SidePanelController>();
        }

        // Loaded from a Resources folder; the as-cast yields null if the asset is missing or is
        // not an AudioClip.
        fanfareSFX = Resources.Load("Audio/SFX/FANFARE POSITIVE") as AudioClip;

        // Replaces the initializer list for every later roll, including SetSlotRandomAbility.
        cycleAbilities = new UnitAbilities[]
        {
        UnitAbilities.AdrenalShot,
        UnitAbilities.Medkit,
        UnitAbilities.SecurityReset,
        UnitAbilities.AmmoCrate,
        UnitAbilities.FragBomb,
        UnitAbilities.FlashBomb,
        UnitAbilities.SmokeGrenade,
        UnitAbilities.AcidBomb,
        UnitAbilities.ArmorPlating,
        UnitAbilities.TorberryReserve,
        UnitAbilities.RoboLube,
        UnitAbilities.TacticsManual,
        UnitAbilities.LeadershipWhitepaper,
        UnitAbilities.Medstim,
        UnitAbilities.AtomPort,
        UnitAbilities.AlienPDA,
        UnitAbilities.MatrixJack,
        UnitAbilities.AlienSerum,
        UnitAbilities.NaniteSlurry,
        UnitAbilities.Hourglass,
        UnitAbilities.Multipass,
        UnitAbilities.SpaceStrike,
        UnitAbilities.Flamethrower,
        UnitAbilities.GravityBomb,
        UnitAbilities.Lasershot,
        UnitAbilities.MarineBeacon,
        UnitAbilities.MercenaryBeacon,
        UnitAbilities.RobotBeacon,
        UnitAbilities.AlienBeacon,
        UnitAbilities.LuckyDice,
        UnitAbilities.CursedDice,
        UnitAbilities.NanasGlasses,
        UnitAbilities.RhamanRay,
        UnitAbilities.BabhasBasket,
        UnitAbilities.BooseBomb,
        UnitAbilities.JozheesHandbook,
        UnitAbilities.AmmaalsPetal,
        UnitAbilities.ShohoniesNectar,
        UnitAbilities.KUPRIPetriDish,
        UnitAbilities.YusBeaker,
        UnitAbilities.KimsTheorem,
        UnitAbilities.MaPeisBlackHole,
        UnitAbilities.SpaceAvocado
        };

        // Caches the action-bar buttons in the ship scene so RefreshUnitAbilityIcons can toggle
        // them.
        InitializeSkillButtons();
    }

    private void OnEnable()
    {
        // Runs on every enable, not only the first. Each re-enable resets level and experience and
        // rebuilds base maxima and class actions.
        InitializeUnitState();
    }

    public void InitializeUnitState()
    {
        if (this.givenName.Length == 0)
        {
            // Random.Range with ints excludes the upper bound, so this is 0 or 1. The same value
            // picks both the name and the portrait so they agree.
            int randomGender = Random.Range(0, 2);
            this.givenName = NameGenerator.GetRandomGivenName(randomGender);
            this.portrait = PortraitGenerator.GetRandomPortrait(randomGender);
        }
        if (this.surName.Length == 0)
        {
            this.surName = NameGenerator.GetRandomSurName();
        }
        if (this.callsign.Length == 0)
        {
            this.callsign = NameGenerator.GetRandomCallsign();
        }
        // Progress is reset on every call, so loaded values must be applied afterwards through
        // AssignSaveFileData.
        level = 0;
        experience = 0;

        // Restores the base maxima, discarding max health and action gained from commendations.
        SetBaseMarineClassRatingStats();

        SetDefaultUnitClassActions();

        if(!abilitiesInitialized)
        {
            // Creates the array filled with Null; SetRandomAbilities then overwrites every slot.
            SetDefaultAbilities();
            SetRandomAbilities();
            abilitiesInitialized = true;
        }

        if (isHuman)
        {
            // Invoked by name after one second. SetRankAndName then replaces militaryRank,
            // including a loaded one, with the rank for whatever level the unit has at that
            // moment.
            Invoke("SetRankAndName", 1f);
        }
    }

    private void SetBaseMarineClassRatingStats()
    {
        maximumHealth = baseHealth;
        maximumAction = baseAction;
        maximumAttacks = baseAttacks;
    }

    private void SetDefaultAbilities()
    {
        // Allocates a new array, so any earlier slot contents are dropped.
        unitAbilities = new UnitAbilities[maxAbilitySlots];
        for (int i = 0; i < maxAbilitySlots; i++)
        {
            unitAbilities[i] = UnitAbilities.Null;
        }
    }

    public void SetRandomAbilities()
    {
        for (int i = 0; i < maxAbilitySlots; i++)
        {
            unitAbilities[i] = GetRandomCycleUnitAbility();
        }
    }

    /// <summary>
    /// slot must be between 0 and maxAbilitySlots - 1. The icon is not refreshed here.
    /// </summary>
    public void SetSlotRandomAbility(int slot)
    {
        unitAbilities[slot] = GetRandomCycleUnitAbility();
    }

    /// <summary>
    /// Rejection sampling: draws uniformly from cycleAbilities and redraws while the pick is on the
    /// exclusion list. The two lists differ only in MarineBeacon, which is allowed for commanders
    /// alone. With either pool, 24 entries stay allowed for non-commanders and 25 for commanders,
    /// so each allowed ability has a 1 in 24 or 1 in 25 chance. Slots roll independently, so two
    /// slots can receive the same ability.
    /// </summary>
    private UnitAbilities GetRandomCycleUnitAbility()
    {
        UnitAbilities randomAbility;

        if (isCommander)
        {
            do
            {
                randomAbility = cycleAbilities[Random.Range(0, cycleAbilities.Length)];
            }
            while (randomAbility == UnitAbilities.SpaceStrike ||
                randomAbility == UnitAbilities.SmokeGrenade ||
                randomAbility == UnitAbilities.TorberryReserve ||
                randomAbility == UnitAbilities.AlienSerum ||
                randomAbility == UnitAbilities.NaniteSlurry ||
                randomAbility == UnitAbilities.Multipass ||
                randomAbility == UnitAbilities.Flamethrower ||
                randomAbility == UnitAbilities.RocketLauncher ||
                randomAbility == UnitAbilities.GravityBomb ||
                randomAbility == UnitAbilities.Lasershot ||
                randomAbility == UnitAbilities.MercenaryBeacon ||
                randomAbility == UnitAbilities.AlienBeacon ||
                randomAbility == UnitAbilities.RobotBeacon ||
                randomAbility == UnitAbilities.RhamanRay ||
                randomAbility == UnitAbilities.BabhasBasket ||
                randomAbility == UnitAbilities.JozheesHandbook ||
                randomAbility == UnitAbilities.KUPRIPetriDish ||
                randomAbility == UnitAbilities.YusBeaker ||
                randomAbility == UnitAbilities.KimsTheorem);
        }
        else
        {
            do
            {
                randomAbility = cycleAbilities[Random.Range(0, cycleAbilities.Length)];
            }
            while (randomAbility == UnitAbilities.SpaceStrike ||
                randomAbility == UnitAbilities.SmokeGrenade ||
                randomAbility == UnitAbilities.TorberryReserve ||
                randomAbility == UnitAbilities.AlienSerum ||
                randomAbility == UnitAbilities.NaniteSlurry ||
                randomAbility == UnitAbilities.Multipass ||
                randomAbility == UnitAbilities.Flamethrower ||
                randomAbility == UnitAbilities.RocketLauncher ||
                randomAbility == UnitAbilities.GravityBomb ||
                randomAbility == UnitAbilities.Lasershot ||
                randomAbility == UnitAbilities.MarineBeacon ||
                randomAbility == UnitAbilities.MercenaryBeacon ||
                randomAbility == UnitAbilities.AlienBeacon ||
                randomAbility == UnitAbilities.RobotBeacon ||
                randomAbility == UnitAbilities.RhamanRay ||
                randomAbility == UnitAbilities.BabhasBasket ||
                randomAbility == UnitAbilities.JozheesHandbook ||
                randomAbility == UnitAbilities.KUPRIPetriDish ||
                randomAbility == UnitAbilities.YusBeaker ||
                randomAbility == UnitAbilities.KimsTheorem);
        }

        return randomAbility;
    }

    void SetRankAndName()
    {
        militaryRank = GetCurrentLevelMilitaryRank();
        // Renames the GameObject itself, for example Cpl. given "callsign" surname at level 3.
        this.gameObject.name = militaryRank + ". " + GetFullName();
    }

    public string GetFullRankAndName()
    {
        // Gives the same text as GetFullNameAndRank. It uses the stored militaryRank, which can
        // lag behind level until SetRankAndName runs.
        return militaryRank + ". " + GetFullName();
    }

    /// <summary>
    /// Needs sibling Unit and TalentManager components and a talentList of at least eight entries.
    /// It must run after OnEnable's InitializeUnitState, which zeroes level and experience and,
    /// while abilitiesInitialized is false, rerolls the ability slots.
    /// </summary>
    public void AssignSaveFileData(int marineClass, string portrait, string givenName, string surName, string callsign, string militaryRank, int serialNumber, int level, int experience,
        int currentHealth, int maximumHealth, int currentAction, int maximumAction, int currentAttacks, int maximumAttacks, int armorRating,
        int weaponIndex, int weaponDamageMod, int weaponCritDamageMod, int weaponCritRangeMod, int weaponAccuracyMod, int weaponAmmoToFireMod, 
        int mapIndex, bool talent11, bool talent12, bool talent21, bool talent22, bool talent31, bool talent32, bool talent41, bool talent42, 
        int promoted, int speedy, int assaulted, int missed, int lizEngland, int meatshield, int spotted, int veteran, int boarded, int ammoHog, 
        int locked, int hacked, int lootMonger, int hulked, int promotedRank, int speedyRank, int assaultedRank, int lizEnglandRank, int meatshieldRank, 
        int veteranRank, int ammoHogRank, int humanDamageDealt, int alienDamageDealt, int robotDamageDealt, int humanDamageTaken, int alienDamageTaken, int robotDamageTaken, bool isCommander, 
        int armor, int aggression, int initiative, int empathy, int confidence, int will, int unitAbility1, int unitAbility2, int unitAbility3, int headArmorIndex, int torsoArmorIndex, int armsArmorIndex, 
        int legsArmorIndex, int packArmorIndex)
    {
        Unit unit = this.gameObject.GetComponent<Unit>();
        this.portrait = portrait;
        this.givenName = givenName;
        this.surName = surName;
        this.callsign = callsign;
        this.militaryRank = militaryRank;
        this.serialNumber = serialNumber;
        this.level = level;
        this.experience = experience;
        // Current health, moves and attacks live on Unit, while their maxima live here.
        unit.health = currentHealth;
        this.maximumHealth = maximumHealth;
        unit.currMoves = currentAction;
        this.maximumAction = maximumAction;
        unit.currAttacks = currentAttacks;
        this.maximumAttacks = maximumAttacks;
        this.armorRating = armorRating;
        this.weaponIndex = weaponIndex;
        this.weaponDamageMod = weaponDamageMod;
        this.weaponCritDamageMod = weaponCritDamageMod;
        this.weaponCritRangeMod = weaponCritRangeMod;
        this.weaponAccuracyMod = weaponAccuracyMod;
        this.weaponAmmoToFireMod = weaponAmmoToFireMod;
        this.aggression = aggression;
        this.initiative = initiative;
        this.empathy = empathy;
        this.confidence = confidence;
        this.will = will;

        TalentManager talent = this.gameObject.GetComponent<TalentManager>();

        // Talent flags map to list indices in tier order: tier 1 takes 0 and 1, and tier 4 takes 6
        // and 7.
        talent.talentList[0].talentTaken = talent11;
        talent.talentList[1].talentTaken = talent12;
        talent.talentList[2].talentTaken = talent21;
        talent.talentList[3].talentTaken = talent22;
        talent.talentList[4].talentTaken = talent31;
        talent.talentList[5].talentTaken = talent32;
        talent.talentList[6].talentTaken = talent41;
        talent.talentList[7].talentTaken = talent42;

        this.promoted = promoted;
        this.speedy = speedy;
        this.assaulted = assaulted;
        this.missed = missed;
        this.lizEngland = lizEngland;
        this.meatshield = meatshield;
        this.spotted = spotted;
        this.veteran = veteran;
        this.boarded = boarded;
        this.ammoHog = ammoHog;
        this.humanDamageDealt = humanDamageDealt;
        this.alienDamageDealt = alienDamageDealt;
        this.robotDamageDealt = robotDamageDealt;
        this.humanDamageTaken = humanDamageTaken;
        this.alienDamageTaken = alienDamageTaken;
        this.robotDamageTaken = robotDamageTaken;
        this.locked = locked;
        this.hacked = hacked;
        this.lootMonger = lootMonger;
        this.hulked = hulked;
        this.promotedRank = promotedRank;
        this.speedyRank = speedyRank;
        this.assaultedRank = assaultedRank;
        this.lizEnglandRank = lizEnglandRank;
        this.meatshieldRank = meatshieldRank;
        this.veteranRank = veteranRank;
        this.ammoHogRank = ammoHogRank;
        
        this.isCommander = isCommander;

        if(armor >= 0)
        {
            this.armor = armor;
        }

        // Slots 0 to 2 are filled directly. The ints are cast without checks, so their meaning
        // rests on the UnitAbilities member order.
        unitAbilities = new UnitAbilities[maxAbilitySlots];
        unitAbilities[0] = (UnitAbilities)unitAbility1;
        unitAbilities[1] = (UnitAbilities)unitAbility2;
        unitAbilities[2] = (UnitAbilities)unitAbility3;

        this.headArmorIndex = headArmorIndex;
        this.torsoArmorIndex = torsoArmorIndex;
        this.armsArmorIndex = armsArmorIndex;
        this.legsArmorIndex = legsArmorIndex;
        this.packArmorIndex = packArmorIndex;
    }

    public string GetFullName()
    {
        // Joins given name, callsign in double quotes and surname with single spaces. Empty parts
        // still leave their spaces and quotes.
        return this.givenName + " \"" + this.callsign + "\" " + this.surName;
    }

    public string GetFullNameAndRank()
    {
        return this.militaryRank + ". " + GetFullName();
    }

    public string GetClassName()
    {
        return this.className;
    }

    protected void SetDefaultUnitClassActions()
    {
        // A fresh array, so permissions granted earlier are discarded each time the unit is
        // enabled.
        unitActions = new bool[unitActionSize];
        unitActions[0] = true; // Basic Attack
        unitActions[1] = true; // Basic Move
        unitActions[2] = true; // Basic Door Open
        // No class case below sets indices 3 to 6 (item, terminal, locker, alien merchant), so
        // they stay false for every class.
        for (int i = 3; i < unitActionSize; i++)
        {
            unitActions[i] = false;
        }
        // An unknown class keeps only the three basic actions. Grenadier is the only class without
        // pistol actions.
        switch (className)
        {
            case "Leader":
                unitActions[7] = true; // Use Pistol Ballistic
                unitActions[8] = true; // Use Pistol Laser
                unitActions[9] = true; // Use Pistol Plasma
                unitActions[10] = true; // Use Pistol Alien
                unitActions[11] = true; // Use Shotgun Ballistic
                unitActions[12] = true; // Use Shotgun Laser
                unitActions[13] = true; // Use Shotgun Plasma
                unitActions[14] = true; // Use Shotgun Alien
                unitActions[31] = true; // Use Light Armor
                unitActions[32] = true; // Use Medium Armor
                break;
            case "Scout":
                unitActions[7] = true; // Use Pistol Ballistic
                unitActions[8] = true; // Use Pistol Laser
                unitActions[9] = true; // Use Pistol Plasma
                unitActions[10] = true; // Use Pistol Alien
                unitActions[15] = true; // Use Longrifle Ballistic
                unitActions[16] = true; // Use Longrifle Laser
                unitActions[17] = true; // Use Longrifle Plasma
                unitActions[18] = true; // Use Longrifle Alien
                unitActions[31] = true; // Use Light Armor
                unitActions[35] = true; // Use Stealth Armor
                break;
                
            case "Grenadier":

                unitActions[19] = true; // Use Grenade Launcher Ballistic
                unitActions[20] = true; // Use Grenade Launcher Laser
                unitActions[21] = true; // Use Grenade Launcher Plasma
                unitActions[22] = true; // Use Grenade Launcher Alien
                unitActions[33] = true; // Use Heavy Armor
                unitActions[34] = true; // Use Mech Armor
                break;
            case "Support":
                unitActions[7] = true; // Use Pistol Ballistic
                unitActions[8] = true; // Use Pistol Laser
                unitActions[9] = true; // Use Pistol Plasma
                unitActions[10] = true; // Use Pistol Alien
                unitActions[23] = true; // Use Machinegun Ballistic
                unitActions[24] = true; // Use Machinegun Laser
                unitActions[25] = true; // Use Machinegun Plasma
                unitActions[26] = true; // Use Machinegun Alien
                unitActions[33] = true; // Use Heavy Armor
                unitActions[34] = true; // Use Mech Armor
                break;
            case "Engineer":
                unitActions[7] = true; // Use Pistol Ballistic
                unitActions[8] = true; // Use Pistol Laser
                unitActions[9] = true; // Use Pistol Plasma
                unitActions[10] = true; // Use Pistol Alien
                unitActions[27] = true; // Use Submachinegun Ballistic
                unitActions[28] = true; // Use Submachinegun Laser
                unitActions[29] = true; // Use Submachinegun Plasma
                unitActions[30] = true; // Use Submachinegun Alien
                unitActions[31] = true; // Use Light Armor
                unitActions[36] = true; // Use Hover Armor
                break;
        }
    }

    /// <summary>
    /// Uses the confidence result from the latest personality roll, so a grant of 3 becomes 6.
    /// </summary>
    public void GrantExperience(int experienceToGrant)
    {
        if(confidenceTriggered)
        {
            experienceToGrant *= 2;
        }

        this.experience += experienceToGrant;

        // Checks one threshold only, so one large grant raises at most one level. The surplus
        // stays in experience and can trigger the next level on a later call, even a call that
        // grants 0.
        if (CalculateLevelUp(experienceToGrant))
        {
            ExecuteLevelUp();
        }
    }

    /// <summary>
    /// Compares total experience, not the amount just granted, against the threshold for the
    /// current level.
    /// </summary>
    private bool CalculateLevelUp(int experienceLastGranted)
    {
        bool hasLeveledUp = false;

        int currentLevel = this.level;
        int experienceToLevelUp = CalculateNextExperienceAmountFromCurrentLevel(currentLevel);

        if(this.experience >= experienceToLevelUp)
        {
            hasLeveledUp = true;
        }
        
        return hasLeveledUp;
    }
    private int CalculateNextExperienceAmountFromCurrentLevel(int level)
    {
        // For example, level 0 needs 1 * 4 + 0 = 4, level 1 needs 2 * 4 + 2 = 10, and level 5
        // needs 6 * 4 + 10 = 34.
        return ((level + 1) * baseLevelExperience * baseLevelExperienceMultiplier) + (level * baseLevelExperienceIncrement);
    }

    /// <summary>
    /// Order matters: level rises first so that IncreasePromoted's message and SetRankAndName show
    /// the new rank.
    /// </summary>
    private void ExecuteLevelUp()
    {
        this.level++;
        // Also raises max health by one and restores health to it.
        IncreasePromoted(1);

        // Requires levelUpEmitterObject to be assigned a prefab that carries both ParticleSystem
        // and LevelUpParticleSystem.
        GameObject levelUpEmitter = Instantiate(levelUpEmitterObject, this.gameObject.transform.position, Quaternion.identity);
        var ps = levelUpEmitter.GetComponent<ParticleSystem>();
        ps.GetComponent<LevelUpParticleSystem>().InitiateLevelUp(this.gameObject);

        SetRankAndName();
        gc.SetSelectedUnitNamePlateText();
    }


    /// <summary>
    /// Maps levels 0 to 16 to ranks. Above 16 the label counts on from Col, so level 17 gives "Col
    /// Grade 2" and level 20 gives "Col Grade 5". Negative levels fall back to Pvt.
    /// </summary>
    private string GetCurrentLevelMilitaryRank()
    {
        string rank = "Pvt";
        switch(level)
        {
            case 0:
                rank = "Pvt";
                break;
            case 1:
                rank = "PFC";
                break;
            case 2:
                rank = "LCpl";
                break;
            case 3:
                rank = "Cpl";
                break;
            case 4:
                rank = "Sgt";
                break;
            case 5:
                rank = "SSgt";
                break;
            case 6:
                rank = "GySgt";
                break;
            case 7:
                rank = "MSgt";
                break;
            case 8:
                rank = "MGySgt";
                break;
            case 9:
                rank = "SgtMaj";
                break;
            case 10:
                rank = "3rdLT";
                break;
            case 11:
                rank = "2ndLT";
                break;
            case 12:
                rank = "1stLT";
                break;
            case 13:
                rank = "Capt";
                break;
            case 14:
                rank = "Maj";
                break;
            case 15:
                rank = "LtCol";
                break;
            case 16:
                rank = "Col";
                break;

        }

        if(level > 16)
        {
            rank = "Col Grade " + (level - 15).ToString();
        }

        return rank;
    }


    private void UpdateUnitText()
    {
        // Fetched once and kept in the field.
        if (u == null)
        {
            u = this.gameObject.GetComponent<Unit>();
        }

        // sidePanelController is assigned in Start only in the ship-interior scene, so this works
        // only there and only after Start.
        sidePanelController.UpdateSidePanel(u);
    }

    void SplashCommendation(string commendationText)
    {
        // Shows the text as dialogue at this unit's position through the controller's dialogue
        // manager.
        gc.dm.UpdateDialogue(this.gameObject.transform, commendationText, true, true);
        fieldPromoted = true;
        // Units with an EnemyController component get the message but no fanfare.
        if (!this.gameObject.GetComponent<EnemyController>())
        {
            GetComponent<AudioSource>().PlayOneShot(fanfareSFX, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
        }
    }

    /// <summary>
    /// Called on every level-up. Each call adds one max health and restores health to the new
    /// maximum, so max 4 becomes 5 and health 2 becomes 5.
    /// </summary>
    public void IncreasePromoted(int increase)
    {
        this.promoted += increase;
        this.promotedRank++;
        this.maximumHealth++;
        this.gameObject.GetComponent<Unit>().health = this.maximumHealth;

        SplashCommendation("Commendation: Rank Promotion to " + GetCurrentLevelMilitaryRank() + "!\n+1 Max Health");
    }

    public void IncreaseSpeedy(int increase)
    {
        this.speedy += increase;
        // Applies only to reports of 4 or more, and only while no commendation has been shown on
        // this unit.
        if (!fieldPromoted && increase >= 4)
        {
            // The roll covers 0 to 100, 101 values, and succeeds when it is below maximumAction -
            // 3. At the base 4 action only a roll of 0 wins (1 in 101); at 6 action rolls 0 to 2
            // win (3 in 101). Each success raises the odds of the next.
            int randomChance = Random.Range(0, 101);
            if (randomChance < (1 + this.maximumAction - 4))
            {
                this.speedyRank++;
                this.maximumAction++;
                // Sets the Unit's current action to the new maximum.
                this.gameObject.GetComponent<Unit>().SetAction(this.maximumAction);

                SplashCommendation("Commendation: Speedy Rank Up!\n+1 Max Action");
            }
        }
    }

    public void IncreaseAssaulted(int increase)
    {
        this.assaulted += increase;
        // Same roll shape, succeeding when the roll is below maximumAttacks: 1 in 101 at the base
        // single attack. Only assaultedRank and the splash change here.
        int randomChance = Random.Range(0, 101);
        if (randomChance < (1 + this.maximumAttacks - 1))
        {
            this.assaultedRank++;

            SplashCommendation("Commendation: Assault Rank Up!\n+1 Damage");
        }
    }

    public void IncreaseMissed(int increase)
    {
        this.missed += increase;
    }

    public void IncreaseLizEngland(int increase)
    {
        this.lizEngland += increase;
    }

    public void IncreaseMeatshield(int increase)
    {
        this.meatshield += increase;
    }

    /// <summary>
    /// Works like IncreasePromoted, adding one max health and a full heal, but shows no message and
    /// leaves fieldPromoted untouched.
    /// </summary>
    public void IncreaseVeteran(int increase)
    {
        this.veteran += increase;
        this.veteranRank++;
        this.maximumHealth++;
        this.gameObject.GetComponent<Unit>().health = this.maximumHealth;
    }

    public void IncreaseAmmoHog(int increase)
    {
        this.ammoHog += increase;
    }


    /// <summary>
    /// Rolls five traits independently. Each roll is uniform over 0 to maxValue - 1, where maxValue
    /// is 101, or 91 for the class tied to that trait, and the trait triggers when it is at least
    /// the roll. A Support with aggression 45 rolls 0 to 90 and triggers on 0 to 45, 46 in 91;
    /// another class with 45 triggers 46 in 101. Aggression adds an attack, initiative a move and
    /// empathy health.
    /// </summary>
    public void TriggerPersonalityEffects()
    {
        int randomChance;
        int maxValue;
        int classHighCostAction;

        int defaultMaxValue = 101;
        int defaultClassHighCostAction = -10;

        // This local u shadows the cached field of the same name.
        Unit u = this.gameObject.GetComponent<Unit>();

        // Aggression

        this.aggressionTriggered = false;
        maxValue = defaultMaxValue;
        classHighCostAction = defaultClassHighCostAction;
        if (this.GetClassName() == "Support")
        {
            // Narrowing the range to 0 to 90 makes the trait trigger more often for this class.
            maxValue += classHighCostAction;
        }
        randomChance = Random.Range(0, maxValue);
        if (this.aggression >= randomChance)
        {
            this.aggressionTriggered = true;
            u.ModAttack(1);
            u.TriggerPersonalityDialogue(this.gameObject, "aggression");
        }

        // Initiative

        this.initiativeTriggered = false;
        maxValue = defaultMaxValue;
        classHighCostAction = defaultClassHighCostAction;
        if (this.GetClassName() == "Scout")
        {
            maxValue += classHighCostAction;
        }
        randomChance = Random.Range(0, maxValue);
        if (this.initiative >= randomChance)
        {
            this.initiativeTriggered = true;
            // Adds to current moves directly, not to maximumAction, so current moves can exceed
            // the maximum.
            u.currMoves++;
            u.TriggerPersonalityDialogue(this.gameObject, "initiative");

        }

        // Empathy

        this.empathyTriggered = false;
        maxValue = defaultMaxValue;
        classHighCostAction = defaultClassHighCostAction;
        if (this.GetClassName() == "Engineer")
        {
            maxValue += classHighCostAction;
        }
        randomChance = Random.Range(0, maxValue);
        if (this.empathy >= randomChance)
        {
            this.empathyTriggered = true;
            u.ModHealth(1);
            u.TriggerPersonalityDialogue(this.gameObject, "empathy");

        }

        // Confidence

        this.confidenceTriggered = false;
        maxValue = defaultMaxValue;
        classHighCostAction = defaultClassHighCostAction;
        if (this.GetClassName() == "Grenadier")
        {
            maxValue += classHighCostAction;
        }
        randomChance = Random.Range(0, maxValue);
        if (this.confidence >= randomChance)
        {
            // Has no direct effect; GrantExperience reads the flag.
            this.confidenceTriggered = true;
            u.TriggerPersonalityDialogue(this.gameObject, "confidence");

        }

        // Will

        this.willTriggered = false;
        maxValue = defaultMaxValue;
        classHighCostAction = defaultClassHighCostAction;
        if (this.GetClassName() == "Leader")
        {
            maxValue += classHighCostAction;
        }
        randomChance = Random.Range(0, maxValue);
        if (this.will >= randomChance)
        {
            this.willTriggered = true;
            u.TriggerPersonalityDialogue(this.gameObject, "will");
        }
        // Relies on the ship-interior side panel; see UpdateUnitText.
        UpdateUnitText();
    }

    public void ModArmor(int value)
    {
        // Clamps at zero: a rating of 2 with a value of -5 gives 0.
        if (this.armorRating + value < 0)
        {
            this.armorRating = 0;
        }
        else
        {
            this.armorRating += value;
        }

        // The score uses the requested value, not the clamped change, so in the example above
        // ArmorLost receives -5. A value of 0 is reported as ArmorLost with 0.
        if (value > 0)
        {
            this.gm.ModScore(GAME_MAIN.PlayerScoreRatings.ArmorGained, value);
        }
        else
        {
            this.gm.ModScore(GAME_MAIN.PlayerScoreRatings.ArmorLost, value);
        }
        UpdateUnitText();
    }

    public void SetArmor(int value)
    {
        // Adds rather than assigns, with no clamp and no score change.
        this.armorRating += value;
        UpdateUnitText();
    }

    public void ModMaxAttack(int value)
    {
        this.maximumAttacks += value;
        UpdateUnitText();
    }

    public void SetMaxAttack(int value)
    {
        this.maximumAttacks = value;
        UpdateUnitText();
    }

    public void ModHumanDamageDealt(int value)
    {
        this.humanDamageDealt += value;
    }

    public void ModAlienDamageDealt(int value)
    {
        this.alienDamageDealt += value;
    }

    public void ModRobotDamageDealt(int value)
    {
        this.robotDamageDealt += value;
    }

    public void ModHumanDamageTaken(int value)
    {
        this.humanDamageTaken += value;
    }

    public void ModAlienDamageTaken(int value)
    {
        this.alienDamageTaken += value;
    }

    public void ModRobotDamageTaken(int value)
    {
        this.robotDamageTaken += value;
    }

    public UnitAbilities GetUnitAbilitySlotType(int abilitySlot)
    {
        // abilitySlot must be between 0 and 2.
        return unitAbilities[abilitySlot];
    }

    public void ClearUnitAbilitySlot(int abilitySlot)
    {
        // The slot's ability is discarded, not just hidden.
        unitAbilities[abilitySlot] = UnitAbilities.Null;
        RefreshUnitAbilityIcon(abilitySlot);
    }

    private Sprite GetSpriteByImageName(UnitAbilities ability)
    {
        // Finds the loader by name on every call. The two returned arrays are treated as parallel,
        // with the name at i describing the sprite at i.
        GameObject resourceLoader = GameObject.Find("_ResourceLoader");
        ResourceLoader rl = resourceLoader.GetComponent<ResourceLoader>();
        Sprite[] spritesList = rl.GetAbilitiesSpritesList();
        string[] spriteNameList = rl.GetAbilitiesSpritesNames();
        // Sprite names are "UA" plus the enum member name, so Medkit looks for UAMedkit.
        string prefix = "UA" + ability.ToString();

        // The attack icon depends on class; an unmatched class keeps the name UABasicAttack.
        if (ability == UnitAbilities.BasicAttack)
        {
            switch(className)
            {
                case "Leader":
                    prefix = "UAAttackShotgun";
                    break;
                case "Scout":
                    prefix = "UAAttackSniperRifle";
                    break;
                case "Grenadier":
                    prefix = "UAAttackGrenadeLauncher";
                    break;
                case "Support":
                    prefix = "UAAttackMachineGun";
                    break;
                case "Engineer":
                    prefix = "UAAttackSubmachineGun";
                    break;
            }
        }

        for (int i = 0; i < spritesList.Length; i++)
        {
            if(spriteNameList[i] == prefix)
            {
                return spritesList[i];
            }
        }
        // With no matching name the method returns null, which leaves the button's Image with no
        // sprite.
        return null;
    }

    public void RefreshUnitAbilityIcon(int abilitySlot)
    {
        // Fetches the buttons if Start has not run yet or ran outside the ship scene.
        if (actionButton1Object == null)
        {
            InitializeSkillButtons();
        }

        // Any slot other than 0 to 2 keeps the button that the previous call left in the shared
        // field.
        switch (abilitySlot)
        {
            case 0:
                actionButtonObject = actionButton1Object;
                break;
            case 1:
                actionButtonObject = actionButton2Object;
                break;
            case 2:
                actionButtonObject = actionButton3Object;
                break;


        }

        // Hidden buttons are skipped, so a slot locked by level keeps its old sprite until it is
        // shown and refreshed again.
        if (actionButtonObject != null && actionButtonObject.activeInHierarchy)
        {
            actionButtonImage = actionButtonObject.GetComponent<Image>();
            actionButtonImage.sprite = GetSpriteByImageName(unitAbilities[abilitySlot]);

            // The basic attack icon is reset on every slot refresh, always to the same class-based
            // sprite.
            attackButtonImage = attackButtonObject.GetComponent<Image>();
            attackButtonImage.sprite = GetSpriteByImageName(UnitAbilities.BasicAttack);
        }
    }

    void InitializeSkillButtons()
    {
        // Outside this scene every button field stays null.
        if (SceneManager.GetActiveScene().name == "squareTileShipInterior")
        {
            actionBarPanelObject = GameObject.Find("ActionBarPanel");
            actionBarAdjuster = actionBarPanelObject.GetComponent<ActionBarAdjuster>();

            // Ability slots 0 to 2 use icons 3 to 5, and icon 0 is the attack button. Icons 1 and
            // 2 are not used here.
            actionButton1Object = actionBarAdjuster.abilityIcons[3];
            actionButton2Object = actionBarAdjuster.abilityIcons[4];
            actionButton3Object = actionBarAdjuster.abilityIcons[5];

            attackButtonObject = actionBarAdjuster.abilityIcons[0];
        }
    }

    /// <summary>
    /// Slots open with level: one at level 0, two at level 1 and three from level 2. Icons are
    /// refreshed after visibility changes, so a button shown here gets its slot's icon.
    /// </summary>
    public void RefreshUnitAbilityIcons()
    {
        // The buttons must already be cached, by Start in the ship scene, because they are toggled
        // here before any lazy lookup can run.
        if(level == 0)
        {
            actionButton1Object.SetActive(true);
            actionButton2Object.SetActive(false);
            actionButton3Object.SetActive(false);

            // Clearing writes Null into slots 1 and 2, so the abilities rolled for them are lost.
            // After a later level-up those slots show as empty unless something assigns them, such
            // as SetSlotRandomAbility.
            ClearUnitAbilitySlot(1);
            ClearUnitAbilitySlot(2);
        }
        else if(level == 1)
        {
            actionButton1Object.SetActive(true);
            actionButton2Object.SetActive(true);
            actionButton3Object.SetActive(false);

            ClearUnitAbilitySlot(2);
        }
        else if (level >= 2)
        {
            actionButton1Object.SetActive(true);
            actionButton2Object.SetActive(true);
            actionButton3Object.SetActive(true);

        }
        // Runs for all three slots at every level; RefreshUnitAbilityIcon skips the hidden ones.
        for(int i = 0; i < 3; i++)
        {
            RefreshUnitAbilityIcon(i);
        }

    }
}
