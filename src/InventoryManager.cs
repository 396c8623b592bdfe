/*
 * Builds and queries a starting campaign inventory kept as space-separated text records in one
 * shared list. On Start it fetches the ConfigManager component, then fills the list with 25 weapon
 * records and 50 armor records whose stats are copied from that config's per-category values. Each
 * kind of record has a fixed token layout. The query methods split every record on spaces and
 * compare tokens at fixed positions, so the builders and readers must agree on that layout.
 * AssignWeaponStatsByIndex first narrows the list by class through GetWeaponListByClass, then
 * copies the numbers of the matching record into a loadout.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity component whose whole inventory lives in inventoryList. Every query rescans and re-splits
/// that list rather than holding typed objects.
/// </summary>
public class InventoryManager : FileManager {
    
    /// <summary>
    /// Numeric values are written into records as token 1. Base=0, Medpack=1 and AdrenalShot=2;
    /// weapons start at 1000, running BallisticShotgun=1000 through AlienSubMachinegun=1019. Armor
    /// restarts at 2001, so LightHelmet=2001, MediumHelmet=2006 and HeavyHelmet=2011, with each
    /// weight class taking a block of five in the order Helmet, Torso, Arms, Legs, Pack.
    /// </summary>
    public enum ItemTypes
    {
        Base, Medpack, AdrenalShot,
        /// <summary>
        /// Each weapon family lists its five types in the order Shotgun, Longrifle,
        /// GrenadeLauncher, Machinegun, SubMachinegun. The campaign rows pair these with Leader
        /// through Engineer, so for the Ballistic types (value - 1000) % 5 equals the WeaponClass
        /// number.
        /// </summary>
        BallisticShotgun = 1000, BallisticLongrifle, BallisticGrenadeLauncher, BallisticMachinegun, BallisticSubMachinegun,
        LaserShotgun, LaserLongrifle, LaserGrenadeLauncher, LaserMachinegun, LaserSubMachinegun,
        PlasmaShotgun, PlasmaLongrifle, PlasmaGrenadeLauncher, PlasmaMachinegun, PlasmaSubMachinegun,
        AlienShotgun, AlienLongrifle, AlienGrenadeLauncher, AlienMachinegun, AlienSubMachinegun,
        LightHelmet=2001, LightTorso, LightArms, LightLegs, LightPack,
        MediumHelmet, MediumTorso, MediumArms, MediumLegs, MediumPack,
        HeavyHelmet, HeavyTorso, HeavyArms, HeavyLegs, HeavyPack,
        MechHelmet, MechTorso, MechArms, MechLegs, MechPack,
        StealthHelmet, StealthTorso, StealthArms, StealthLegs, StealthPack,
        HoverHelmet, HoverTorso, HoverArms, HoverLegs, HoverPack,
        SpaceHelmet, SpaceTorso, SpaceArms, SpaceLegs, SpacePack,
        AlienHelmet, AlienTorso, AlienArms, AlienLegs, AlienPack,
        AlienAssaultHelmet, AlienAssaultTorso, AlienAssaultArms, AlienAssaultLegs, AlienAssaultPack
    };
	/// <summary>
	/// WeaponClass and ArmorClass list the same five roles in the same order, so Leader=0 through
	/// Engineer=4 in both. Records store these as integers, and the query methods take plain ints
	/// and compare them as strings.
	/// </summary>
	public enum WeaponClass   {Leader,Scout,Grenadier,Support,Engineer};
	public enum ArmorClass   {Leader,Scout,Grenadier,Support,Engineer};
	/// <summary>
	/// Slot number is token 4 of an armor record: Head=0, Torso=1, Arms=2, Legs=3, Pack=4. This
	/// matches the per-weight-class order of the armor entries in ItemTypes.
	/// </summary>
	public enum ArmorSlot   {Head,Torso,Arms,Legs,Pack};
	/// <summary>
	/// Weight class number is token 3 of an armor record; the starting set uses only Light=0,
	/// Medium=1 and Heavy=2.
	/// </summary>
	public enum ArmorWeightClass   {Light,Medium,Heavy,Mech,Stealth,Hover,Space,Alien,AlienAssault};
	
    /// <summary>
    /// Must be set before Start runs, because Start reads its ConfigManager component and every Add
    /// call below reads stats through that component.
    /// </summary>
    public GameObject configManagerObject;
    public ConfigManager configManager;

    /// <summary>
    /// Each entry is one record whose first token is Weapon or Armor. Records are split on single
    /// spaces, so item names must not contain spaces; the names here use underscores and hyphens
    /// instead.
    /// </summary>
    public List<string> inventoryList;
    
    void Start ( ) {
        // Must run before the build call, since both Add methods dereference configManager for
        // every stat. If the object has no ConfigManager, GetComponent returns null and the first
        // stat read throws.
        configManager = configManagerObject.GetComponent<ConfigManager>();
        CreateNewCampaignInventory ();
    }
    
    /// <summary>
    /// Rebuilds the inventory from scratch. The new list drops any previous contents, so calling
    /// this again restores the 75 starting records instead of appending duplicates.
    /// </summary>
    public void CreateNewCampaignInventory ( ) 
    {
		inventoryList = new List<string>();
		// Weapons go in first, so entries 0-24 are weapons in weaponIndex order and 25-74 are
		// armor. The query methods filter by the type token and do not depend on this position.
		AddCampaignWeapons ();
        AddCampaignArmors ();
    }
    
    /// <summary>
    /// Maps weaponIndex 0-9 to the names that AddCampaignWeapons stores under those indices; for
    /// example, 6 gives Eagle_Rifle, whose record has class 6 % 5 = 1 (Scout). Indices 10-24,
    /// negative values and larger values fall to the default and return an empty string, even
    /// though records exist for 10-24.
    /// </summary>
    public static string GetWeaponCallsignByIndex ( int weaponIndex ) {
        switch ( weaponIndex ) {
            case 0:
            return "Smoothbore_Shotgun";
            case 1:
            return "Longshot_Rifle";
            case 2:
            return "Barrel_Launcher";
            case 3:
            return "Vanguard_Machinegun";
            case 4:
            return "Cho_Submachinegun";
            case 5:
            return "Breach_Shotgun";
            case 6:
            return "Eagle_Rifle";
            case 7:
            return "Grunt_Launcher";
            case 8:
            return "Wargear_Machinegun";
            case 9:
            return "Taz_Submachinegun";
            default:
            return string.Empty;
        }
    }
    
    /// <summary>
    /// Adds weapons 0-24 in five rounds of five. Within each round the class cycles Leader, Scout,
    /// Grenadier, Support, Engineer, so every row satisfies weaponIndex % 5 == (int)class, which
    /// AssignWeaponStatsByIndex depends on. Leader rows use Impact stats, Scout rows Precision,
    /// Grenadier rows Explosive, and both Support and Engineer rows use Rapid.
    /// </summary>
    private void AddCampaignWeapons ( )
    {
        // Every row passes a Ballistic item type that matches its role and a count of 1. Token 1
        // therefore only takes the values 1000-1004, and the last token is 1 in all 25 weapon
        // records.
        AddWeaponString(ItemTypes.BallisticShotgun,"Smoothbore_Shotgun",WeaponClass.Leader,configManager.ImpactWeaponDamage,configManager.ImpactWeaponCritDamage,configManager.ImpactWeaponCritRange,configManager.ImpactWeaponAccuracy,configManager.ImpactWeaponCapacity,0,1);
        AddWeaponString(ItemTypes.BallisticLongrifle,"Longshot_Rifle",WeaponClass.Scout,configManager.PrecisionWeaponDamage,configManager.PrecisionWeaponCritDamage,configManager.PrecisionWeaponCritRange,configManager.PrecisionWeaponAccuracy,configManager.PrecisionWeaponCapacity,1,1);
        AddWeaponString(ItemTypes.BallisticGrenadeLauncher,"Barrel_Launcher",WeaponClass.Grenadier,configManager.ExplosiveWeaponDamage,configManager.ExplosiveWeaponCritDamage,configManager.ExplosiveWeaponCritRange,configManager.ExplosiveWeaponAccuracy,configManager.ExplosiveWeaponCapacity,2,1);
        AddWeaponString(ItemTypes.BallisticMachinegun,"Vanguard_Machinegun",WeaponClass.Support,configManager.RapidWeaponDamage,configManager.RapidWeaponCritDamage,configManager.RapidWeaponCritRange,configManager.RapidWeaponAccuracy,configManager.RapidWeaponCapacity,3,1);
        AddWeaponString(ItemTypes.BallisticSubMachinegun,"Cho_Submachinegun",WeaponClass.Engineer,configManager.RapidWeaponDamage,configManager.RapidWeaponCritDamage,configManager.RapidWeaponCritRange,configManager.RapidWeaponAccuracy,configManager.RapidWeaponCapacity,4,1);
        AddWeaponString(ItemTypes.BallisticShotgun,"Breach_Shotgun",WeaponClass.Leader,configManager.ImpactWeaponDamage,configManager.ImpactWeaponCritDamage,configManager.ImpactWeaponCritRange,configManager.ImpactWeaponAccuracy,configManager.ImpactWeaponCapacity,5,1);
        // From index 6 onward, Scout rows add 1 damage, 5 accuracy and 1 capacity to the Precision
        // values; index 1 uses them unchanged. For example, if PrecisionWeaponAccuracy were 60,
        // Longshot_Rifle would store 60 and Eagle_Rifle 65.
        AddWeaponString(ItemTypes.BallisticLongrifle,"Eagle_Rifle",WeaponClass.Scout,configManager.PrecisionWeaponDamage+1,configManager.PrecisionWeaponCritDamage,configManager.PrecisionWeaponCritRange,configManager.PrecisionWeaponAccuracy+5,configManager.PrecisionWeaponCapacity+1,6,1);
        AddWeaponString(ItemTypes.BallisticGrenadeLauncher,"Grunt_Launcher",WeaponClass.Grenadier,configManager.ExplosiveWeaponDamage,configManager.ExplosiveWeaponCritDamage,configManager.ExplosiveWeaponCritRange,configManager.ExplosiveWeaponAccuracy,configManager.ExplosiveWeaponCapacity,7,1);
        AddWeaponString(ItemTypes.BallisticMachinegun,"Wargear_Machinegun",WeaponClass.Support,configManager.RapidWeaponDamage,configManager.RapidWeaponCritDamage,configManager.RapidWeaponCritRange,configManager.RapidWeaponAccuracy,configManager.RapidWeaponCapacity,8,1);
        AddWeaponString(ItemTypes.BallisticSubMachinegun,"Taz_Submachinegun",WeaponClass.Engineer,configManager.RapidWeaponDamage,configManager.RapidWeaponCritDamage,configManager.RapidWeaponCritRange,configManager.RapidWeaponAccuracy,configManager.RapidWeaponCapacity,9,1);
        // Rows 10-24 repeat the same per-role stats and differ only in name and index, apart from
        // the Scout bonus. None of them has a case in GetWeaponCallsignByIndex.
        AddWeaponString(ItemTypes.BallisticShotgun,"PK-Vaporizer",WeaponClass.Leader,configManager.ImpactWeaponDamage,configManager.ImpactWeaponCritDamage,configManager.ImpactWeaponCritRange,configManager.ImpactWeaponAccuracy,configManager.ImpactWeaponCapacity,10,1);
        AddWeaponString(ItemTypes.BallisticLongrifle,"FG-11_Laser_Drop",WeaponClass.Scout,configManager.PrecisionWeaponDamage+1,configManager.PrecisionWeaponCritDamage,configManager.PrecisionWeaponCritRange,configManager.PrecisionWeaponAccuracy+5,configManager.PrecisionWeaponCapacity+1,11,1);
        AddWeaponString(ItemTypes.BallisticGrenadeLauncher,"BV-E_Plasma_Launcher",WeaponClass.Grenadier,configManager.ExplosiveWeaponDamage,configManager.ExplosiveWeaponCritDamage,configManager.ExplosiveWeaponCritRange,configManager.ExplosiveWeaponAccuracy,configManager.ExplosiveWeaponCapacity,12,1);
        AddWeaponString(ItemTypes.BallisticMachinegun,"XT-Laz_Machine",WeaponClass.Support,configManager.RapidWeaponDamage,configManager.RapidWeaponCritDamage,configManager.RapidWeaponCritRange,configManager.RapidWeaponAccuracy,configManager.RapidWeaponCapacity,13,1);
        AddWeaponString(ItemTypes.BallisticSubMachinegun,"VT-Mng_SubMachine",WeaponClass.Engineer,configManager.RapidWeaponDamage,configManager.RapidWeaponCritDamage,configManager.RapidWeaponCritRange,configManager.RapidWeaponAccuracy,configManager.RapidWeaponCapacity,14,1);
        AddWeaponString(ItemTypes.BallisticShotgun,"Double_Barrel_Slammer",WeaponClass.Leader,configManager.ImpactWeaponDamage,configManager.ImpactWeaponCritDamage,configManager.ImpactWeaponCritRange,configManager.ImpactWeaponAccuracy,configManager.ImpactWeaponCapacity,15,1);
        AddWeaponString(ItemTypes.BallisticLongrifle,"Felm_Penetrator",WeaponClass.Scout,configManager.PrecisionWeaponDamage+1,configManager.PrecisionWeaponCritDamage,configManager.PrecisionWeaponCritRange,configManager.PrecisionWeaponAccuracy+5,configManager.PrecisionWeaponCapacity+1,16,1);
        AddWeaponString(ItemTypes.BallisticGrenadeLauncher,"Plasma_Overshell",WeaponClass.Grenadier,configManager.ExplosiveWeaponDamage,configManager.ExplosiveWeaponCritDamage,configManager.ExplosiveWeaponCritRange,configManager.ExplosiveWeaponAccuracy,configManager.ExplosiveWeaponCapacity,17,1);
        AddWeaponString(ItemTypes.BallisticMachinegun,"Las_Pounder",WeaponClass.Support,configManager.RapidWeaponDamage,configManager.RapidWeaponCritDamage,configManager.RapidWeaponCritRange,configManager.RapidWeaponAccuracy,configManager.RapidWeaponCapacity,18,1);
        AddWeaponString(ItemTypes.BallisticSubMachinegun,"Bullpup_Barker",WeaponClass.Engineer,configManager.RapidWeaponDamage,configManager.RapidWeaponCritDamage,configManager.RapidWeaponCritRange,configManager.RapidWeaponAccuracy,configManager.RapidWeaponCapacity,19,1);
        AddWeaponString(ItemTypes.BallisticShotgun,"Pumpcharger_9000",WeaponClass.Leader,configManager.ImpactWeaponDamage,configManager.ImpactWeaponCritDamage,configManager.ImpactWeaponCritRange,configManager.ImpactWeaponAccuracy,configManager.ImpactWeaponCapacity,20,1);
        AddWeaponString(ItemTypes.BallisticLongrifle,"KOD-Beamshot",WeaponClass.Scout,configManager.PrecisionWeaponDamage+1,configManager.PrecisionWeaponCritDamage,configManager.PrecisionWeaponCritRange,configManager.PrecisionWeaponAccuracy+5,configManager.PrecisionWeaponCapacity+1,21,1);
        AddWeaponString(ItemTypes.BallisticGrenadeLauncher,"Overtank_Bomber",WeaponClass.Grenadier,configManager.ExplosiveWeaponDamage,configManager.ExplosiveWeaponCritDamage,configManager.ExplosiveWeaponCritRange,configManager.ExplosiveWeaponAccuracy,configManager.ExplosiveWeaponCapacity,22,1);
        AddWeaponString(ItemTypes.BallisticMachinegun,"Thunderstrucken",WeaponClass.Support,configManager.RapidWeaponDamage,configManager.RapidWeaponCritDamage,configManager.RapidWeaponCritRange,configManager.RapidWeaponAccuracy,configManager.RapidWeaponCapacity,23,1);
        AddWeaponString(ItemTypes.BallisticSubMachinegun,"Azure_Cycler",WeaponClass.Engineer,configManager.RapidWeaponDamage,configManager.RapidWeaponCritDamage,configManager.RapidWeaponCritRange,configManager.RapidWeaponAccuracy,configManager.RapidWeaponCapacity,24,1);    }
    /// <summary>
    /// Adds 50 armor records: a full five-slot set for each of the five classes, then a second set
    /// with a _T2 suffix. Stats follow the weight class: Leader uses Medium values, Scout and
    /// Engineer use Light, and Grenadier and Support use Heavy. Classes that share a weight class
    /// therefore get equal numbers.
    /// </summary>
    private void AddCampaignArmors ( )
    {
        // Within each class the slot order is Head, Torso, Arms, Legs, Pack. The item type is the
        // weight class's entry for that slot; for example, MediumHelmet=2006 pairs with slot
        // Head=0.
        AddArmorString(ItemTypes.MediumHelmet,"Leader_Helmet",ArmorWeightClass.Medium,ArmorSlot.Head,ArmorClass.Leader,configManager.MediumArmorIntegrity,configManager.MediumArmorSpeed,configManager.MediumArmorRepair,configManager.MediumArmorFireResistance,configManager.MediumArmorFrostResistance,configManager.MediumArmorAcidResistance,1);
        AddArmorString(ItemTypes.MediumTorso,"Leader_Chestplate",ArmorWeightClass.Medium,ArmorSlot.Torso,ArmorClass.Leader,configManager.MediumArmorIntegrity,configManager.MediumArmorSpeed,configManager.MediumArmorRepair,configManager.MediumArmorFireResistance,configManager.MediumArmorFrostResistance,configManager.MediumArmorAcidResistance,1);
        AddArmorString(ItemTypes.MediumArms,"Leader_Vambraces",ArmorWeightClass.Medium,ArmorSlot.Arms,ArmorClass.Leader,configManager.MediumArmorIntegrity,configManager.MediumArmorSpeed,configManager.MediumArmorRepair,configManager.MediumArmorFireResistance,configManager.MediumArmorFrostResistance,configManager.MediumArmorAcidResistance,1);
        AddArmorString(ItemTypes.MediumLegs,"Leader_Leggings",ArmorWeightClass.Medium,ArmorSlot.Legs,ArmorClass.Leader,configManager.MediumArmorIntegrity,configManager.MediumArmorSpeed,configManager.MediumArmorRepair,configManager.MediumArmorFireResistance,configManager.MediumArmorFrostResistance,configManager.MediumArmorAcidResistance,1);
        AddArmorString(ItemTypes.MediumPack,"Leader_Pack",ArmorWeightClass.Medium,ArmorSlot.Pack,ArmorClass.Leader,configManager.MediumArmorIntegrity,configManager.MediumArmorSpeed,configManager.MediumArmorRepair,configManager.MediumArmorFireResistance,configManager.MediumArmorFrostResistance,configManager.MediumArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightHelmet,"Scout_Helmet",ArmorWeightClass.Light,ArmorSlot.Head,ArmorClass.Scout,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightTorso,"Scout_Chestplate",ArmorWeightClass.Light,ArmorSlot.Torso,ArmorClass.Scout,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightArms,"Scout_Vambraces",ArmorWeightClass.Light,ArmorSlot.Arms,ArmorClass.Scout,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightLegs,"Scout_Leggings",ArmorWeightClass.Light,ArmorSlot.Legs,ArmorClass.Scout,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightPack,"Scout_Pack",ArmorWeightClass.Light,ArmorSlot.Pack,ArmorClass.Scout,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyHelmet,"Grenadier_Helmet",ArmorWeightClass.Heavy,ArmorSlot.Head,ArmorClass.Grenadier,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyTorso,"Grenadier_Chestplate",ArmorWeightClass.Heavy,ArmorSlot.Torso,ArmorClass.Grenadier,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyArms,"Grenadier_Vambraces",ArmorWeightClass.Heavy,ArmorSlot.Arms,ArmorClass.Grenadier,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyLegs,"Grenadier_Leggings",ArmorWeightClass.Heavy,ArmorSlot.Legs,ArmorClass.Grenadier,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyPack,"Grenadier_Pack",ArmorWeightClass.Heavy,ArmorSlot.Pack,ArmorClass.Grenadier,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        // Support reuses the Heavy item types that Grenadier also uses, so the item type alone
        // does not tell the two apart. GetArmorListByClassAndSlot tells them apart by the class
        // token.
        AddArmorString(ItemTypes.HeavyHelmet,"Support_Helmet",ArmorWeightClass.Heavy,ArmorSlot.Head,ArmorClass.Support,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyTorso,"Support_Chestplate",ArmorWeightClass.Heavy,ArmorSlot.Torso,ArmorClass.Support,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyArms,"Support_Vambraces",ArmorWeightClass.Heavy,ArmorSlot.Arms,ArmorClass.Support,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyLegs,"Support_Leggings",ArmorWeightClass.Heavy,ArmorSlot.Legs,ArmorClass.Support,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyPack,"Support_Pack",ArmorWeightClass.Heavy,ArmorSlot.Pack,ArmorClass.Support,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        // Engineer likewise shares the Light item types and Light stats with Scout; only the name
        // and class tokens differ.
        AddArmorString(ItemTypes.LightHelmet,"Engineer_Helmet",ArmorWeightClass.Light,ArmorSlot.Head,ArmorClass.Engineer,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightTorso,"Engineer_Chestplate",ArmorWeightClass.Light,ArmorSlot.Torso,ArmorClass.Engineer,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightArms,"Engineer_Vambraces",ArmorWeightClass.Light,ArmorSlot.Arms,ArmorClass.Engineer,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightLegs,"Engineer_Leggings",ArmorWeightClass.Light,ArmorSlot.Legs,ArmorClass.Engineer,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightPack,"Engineer_Pack",ArmorWeightClass.Light,ArmorSlot.Pack,ArmorClass.Engineer,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);

        // The _T2 rows repeat the first set with the same item types, weight classes and stats,
        // and differ only in the name token. As a result, a class-and-slot query over the starting
        // inventory returns two records.
        AddArmorString(ItemTypes.MediumHelmet,"Leader_Helmet_T2",ArmorWeightClass.Medium,ArmorSlot.Head,ArmorClass.Leader,configManager.MediumArmorIntegrity,configManager.MediumArmorSpeed,configManager.MediumArmorRepair,configManager.MediumArmorFireResistance,configManager.MediumArmorFrostResistance,configManager.MediumArmorAcidResistance,1);
        AddArmorString(ItemTypes.MediumTorso,"Leader_Chestplate_T2",ArmorWeightClass.Medium,ArmorSlot.Torso,ArmorClass.Leader,configManager.MediumArmorIntegrity,configManager.MediumArmorSpeed,configManager.MediumArmorRepair,configManager.MediumArmorFireResistance,configManager.MediumArmorFrostResistance,configManager.MediumArmorAcidResistance,1);
        AddArmorString(ItemTypes.MediumArms,"Leader_Vambraces_T2",ArmorWeightClass.Medium,ArmorSlot.Arms,ArmorClass.Leader,configManager.MediumArmorIntegrity,configManager.MediumArmorSpeed,configManager.MediumArmorRepair,configManager.MediumArmorFireResistance,configManager.MediumArmorFrostResistance,configManager.MediumArmorAcidResistance,1);
        AddArmorString(ItemTypes.MediumLegs,"Leader_Leggings_T2",ArmorWeightClass.Medium,ArmorSlot.Legs,ArmorClass.Leader,configManager.MediumArmorIntegrity,configManager.MediumArmorSpeed,configManager.MediumArmorRepair,configManager.MediumArmorFireResistance,configManager.MediumArmorFrostResistance,configManager.MediumArmorAcidResistance,1);
        AddArmorString(ItemTypes.MediumPack,"Leader_Pack_T2",ArmorWeightClass.Medium,ArmorSlot.Pack,ArmorClass.Leader,configManager.MediumArmorIntegrity,configManager.MediumArmorSpeed,configManager.MediumArmorRepair,configManager.MediumArmorFireResistance,configManager.MediumArmorFrostResistance,configManager.MediumArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightHelmet,"Scout_Helmet_T2",ArmorWeightClass.Light,ArmorSlot.Head,ArmorClass.Scout,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightTorso,"Scout_Chestplate_T2",ArmorWeightClass.Light,ArmorSlot.Torso,ArmorClass.Scout,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightArms,"Scout_Vambraces_T2",ArmorWeightClass.Light,ArmorSlot.Arms,ArmorClass.Scout,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightLegs,"Scout_Leggings_T2",ArmorWeightClass.Light,ArmorSlot.Legs,ArmorClass.Scout,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightPack,"Scout_Pack_T2",ArmorWeightClass.Light,ArmorSlot.Pack,ArmorClass.Scout,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyHelmet,"Grenadier_Helmet_T2",ArmorWeightClass.Heavy,ArmorSlot.Head,ArmorClass.Grenadier,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyTorso,"Grenadier_Chestplate_T2",ArmorWeightClass.Heavy,ArmorSlot.Torso,ArmorClass.Grenadier,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyArms,"Grenadier_Vambraces_T2",ArmorWeightClass.Heavy,ArmorSlot.Arms,ArmorClass.Grenadier,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyLegs,"Grenadier_Leggings_T2",ArmorWeightClass.Heavy,ArmorSlot.Legs,ArmorClass.Grenadier,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyPack,"Grenadier_Pack_T2",ArmorWeightClass.Heavy,ArmorSlot.Pack,ArmorClass.Grenadier,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyHelmet,"Support_Helmet_T2",ArmorWeightClass.Heavy,ArmorSlot.Head,ArmorClass.Support,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyTorso,"Support_Chestplate_T2",ArmorWeightClass.Heavy,ArmorSlot.Torso,ArmorClass.Support,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyArms,"Support_Vambraces_T2",ArmorWeightClass.Heavy,ArmorSlot.Arms,ArmorClass.Support,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyLegs,"Support_Leggings_T2",ArmorWeightClass.Heavy,ArmorSlot.Legs,ArmorClass.Support,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.HeavyPack,"Support_Pack_T2",ArmorWeightClass.Heavy,ArmorSlot.Pack,ArmorClass.Support,configManager.HeavyArmorIntegrity,configManager.HeavyArmorSpeed,configManager.HeavyArmorRepair,configManager.HeavyArmorFireResistance,configManager.HeavyArmorFrostResistance,configManager.HeavyArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightHelmet,"Engineer_Helmet_T2",ArmorWeightClass.Light,ArmorSlot.Head,ArmorClass.Engineer,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightTorso,"Engineer_Chestplate_T2",ArmorWeightClass.Light,ArmorSlot.Torso,ArmorClass.Engineer,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightArms,"Engineer_Vambraces_T2",ArmorWeightClass.Light,ArmorSlot.Arms,ArmorClass.Engineer,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightLegs,"Engineer_Leggings_T2",ArmorWeightClass.Light,ArmorSlot.Legs,ArmorClass.Engineer,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
        AddArmorString(ItemTypes.LightPack,"Engineer_Pack_T2",ArmorWeightClass.Light,ArmorSlot.Pack,ArmorClass.Engineer,configManager.LightArmorIntegrity,configManager.LightArmorSpeed,configManager.LightArmorRepair,configManager.LightArmorFireResistance,configManager.LightArmorFrostResistance,configManager.LightArmorAcidResistance,1);
    }
    
    /// <summary>
    /// Builds a weapon record of 11 tokens: 0 Weapon, 1 item type number, 2 name, 3 class number, 4
    /// damage, 5 crit damage, 6 crit range, 7 accuracy, 8 capacity, 9 weaponIndex, 10 count. The
    /// readers index these positions directly, so reordering or adding a token here needs matching
    /// changes in GetWeaponListByClass and AssignWeaponStatsByIndex.
    /// </summary>
    private void AddWeaponString ( ItemTypes itemType, string weaponName, WeaponClass ugc, int damage, int critDamage, int critRange, int accuracy, int capacity, int weaponIndex, int count ) {
        // Example: the first campaign weapon becomes "Weapon 1000 Smoothbore_Shotgun 0", then the
        // five Impact values, then "0 1". A name containing a space would add a token and shift
        // every later position.
        string newWeapon = "Weapon " + ((int)itemType).ToString() + " " + weaponName + " " + ((int)ugc).ToString() + " " + damage.ToString() + " " + critDamage.ToString() + " " + critRange.ToString() + " " + accuracy.ToString() + " " + capacity.ToString() + " " + weaponIndex.ToString() + " " + count.ToString();
        // Appends with no duplicate check, so the same name or weaponIndex can be stored more than
        // once.
        inventoryList.Add(newWeapon);
    }
    
    /// <summary>
    /// Copies damage, crit damage, crit range, accuracy and capacity from the record whose token 9
    /// equals weaponIndex into wl. Name, item type and count are not copied. If no record matches,
    /// wl keeps its previous values.
    /// </summary>
    public void AssignWeaponStatsByIndex ( WeaponLoadout wl, int weaponIndex ) {
        // Relies on the build rule that class equals index mod 5, so only that class's records are
        // scanned. For example, index 13 gives 3 (Support), and XT-Laz_Machine is stored as
        // Support with index 13. In C# a negative index gives a negative remainder, which matches
        // no records, so wl is left unchanged.
        int weaponClassIndex = weaponIndex % 5;
        // Each call rescans and splits the whole inventory, and the loop below splits the narrowed
        // records a second time.
        List<string> weaponList = GetWeaponListByClass(weaponClassIndex);
        string[] aSplit;
        // The loop does not stop at the first match. If two records carried the same index, the
        // later record's stats would overwrite the earlier ones.
        for(int i=0;i<weaponList.Count;i++){
            aSplit = weaponList[i].Split(' ');
            // Compares as strings. Both sides come from int.ToString, so the same number always
            // produces the same text.
            if(aSplit[9]==weaponIndex.ToString()){
                // int.Parse reads tokens that AddWeaponString wrote from ints. A record added to
                // inventoryList by other code with a non-numeric token at these positions would
                // throw FormatException.
                wl.damage = int.Parse(aSplit[4]);
                wl.critDamage = int.Parse(aSplit[5]);
                wl.critRange = int.Parse(aSplit[6]);
                wl.accuracy = int.Parse(aSplit[7]);
                wl.capacity = int.Parse(aSplit[8]);
            }
        }
    }
    
    /// <summary>
    /// Builds an armor record of 13 tokens: 0 Armor, 1 item type, 2 name, 3 weight class (from ac),
    /// 4 slot, 5 armor class, 6 integrity, 7 speed, 8 repair, 9 fire, 10 frost, 11 acid resistance,
    /// 12 count. GetArmorListByClassAndSlot reads tokens 4 and 5 by position, so this order has to
    /// stay in step with it.
    /// </summary>
    private void AddArmorString ( ItemTypes itemType, string armorName, ArmorWeightClass ac, ArmorSlot slot, ArmorClass armorClass, int integrity, int speed, int repair, int fireResistance, int frostResistance, int acidResistance, int count ) {
        // Example: Leader_Helmet becomes "Armor 2006 Leader_Helmet 1 0 0", then the six Medium
        // values, then 1. count is appended without ToString, and string concatenation converts it
        // the same way.
        string newArmor = "Armor " + ((int)itemType).ToString() + " " + armorName + " " + ((int)ac).ToString() + " " + ((int)slot).ToString() + " " + ((int)armorClass).ToString() + " " + integrity.ToString() + " " + speed.ToString() + " " + repair.ToString() + " " + fireResistance.ToString() + " " + frostResistance.ToString() + " " + acidResistance.ToString() + " " + count;
        inventoryList.Add(newArmor);
    }
    
    /// <summary>
    /// Returns a new list of the weapon records whose token 3 equals weaponClass, in inventory
    /// order; the strings themselves are the same ones held in inventoryList. A class outside 0-4
    /// matches nothing and gives an empty list.
    /// </summary>
    public List<string> GetWeaponListByClass ( int weaponClass ) {
        List<string> targetWeaponList = new List<string>();
        for(int i=0;i<inventoryList.Count;i++){
            string[] aSplit = inventoryList[i].Split(' ');
            // The Weapon check on token 0 matters because armor records also have a token 3, the
            // weight class. Without it, Light armor (0) would match class 0, Medium armor (1)
            // class 1, and so on.
            if(aSplit[0].Equals("Weapon")&&aSplit[3].Equals(weaponClass.ToString())){
                targetWeaponList.Add(inventoryList[i]);
            }
        }
        return targetWeaponList;
    }
    
    /// <summary>
    /// Returns the armor records for one class and slot. With the starting set that is two records,
    /// the base piece and its _T2 copy; for example, class 1 (Scout) with slot 0 (Head) gives
    /// Scout_Helmet, then Scout_Helmet_T2.
    /// </summary>
    public List<string> GetArmorListByClassAndSlot ( int armorClass, int armorSlot ) {
        List<string> targetArmorList = new List<string>();
        for(int i=0;i<inventoryList.Count;i++){
            string[] aSplit = inventoryList[i].Split(' ');
            // Slot is token 4 and class is token 5, the reverse of the parameter order, matching
            // the layout AddArmorString writes. The Armor check on token 0 keeps weapon records
            // out; their tokens 4 and 5 hold damage and crit damage and could match by chance.
            if(aSplit[0].Equals("Armor")&&aSplit[4].Equals(armorSlot.ToString())&&aSplit[5].Equals(armorClass.ToString())){
                targetArmorList.Add(inventoryList[i]);
            }
        }
        return targetArmorList;
    }
}
