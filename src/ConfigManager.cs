using UnityEngine;

/// <summary>
/// Base stats for every armour weight class and weapon type, read by ArmorLoadout, WeaponLoadout
/// and InventoryManager from the "_ConfigManager" object. ArmorLoadout adds a random 0 to
/// armorLevel-1 to each armour stat; InventoryManager writes the weapon stats into its rows. The
/// game version for the credits comes from FileManager.
/// </summary>
public class ConfigManager : FileManager {

	// Armour: Integrity, Speed, Repair, then Fire, Frost and Acid resistance
	public int LightArmorIntegrity = 1;
	public int LightArmorSpeed = 3;
	public int LightArmorRepair = 1;
	public int LightArmorFireResistance = 0;
	public int LightArmorFrostResistance = 0;
	public int LightArmorAcidResistance = 0;

	public int MediumArmorIntegrity = 2;
	public int MediumArmorSpeed = 2;
	public int MediumArmorRepair = 1;
	public int MediumArmorFireResistance = 1;
	public int MediumArmorFrostResistance = 1;
	public int MediumArmorAcidResistance = 1;

	public int HeavyArmorIntegrity = 3;
	public int HeavyArmorSpeed = 1;
	public int HeavyArmorRepair = 1;
	public int HeavyArmorFireResistance = 2;
	public int HeavyArmorFrostResistance = 2;
	public int HeavyArmorAcidResistance = 2;

	public int MechArmorIntegrity = 4;
	public int MechArmorSpeed = 1;
	public int MechArmorRepair = 0;
	public int MechArmorFireResistance = 2;
	public int MechArmorFrostResistance = 2;
	public int MechArmorAcidResistance = 1;

	public int StealthArmorIntegrity = 1;
	public int StealthArmorSpeed = 4;
	public int StealthArmorRepair = 1;
	public int StealthArmorFireResistance = 0;
	public int StealthArmorFrostResistance = 1;
	public int StealthArmorAcidResistance = 0;

	public int HoverArmorIntegrity = 2;
	public int HoverArmorSpeed = 3;
	public int HoverArmorRepair = 1;
	public int HoverArmorFireResistance = 1;
	public int HoverArmorFrostResistance = 0;
	public int HoverArmorAcidResistance = 1;

	public int SpaceArmorIntegrity = 2;
	public int SpaceArmorSpeed = 2;
	public int SpaceArmorRepair = 2;
	public int SpaceArmorFireResistance = 2;
	public int SpaceArmorFrostResistance = 3;
	public int SpaceArmorAcidResistance = 1;

	public int AlienArmorIntegrity = 3;
	public int AlienArmorSpeed = 2;
	public int AlienArmorRepair = 2;
	public int AlienArmorFireResistance = 1;
	public int AlienArmorFrostResistance = 1;
	public int AlienArmorAcidResistance = 3;

	public int AlienAssaultArmorIntegrity = 4;
	public int AlienAssaultArmorSpeed = 2;
	public int AlienAssaultArmorRepair = 2;
	public int AlienAssaultArmorFireResistance = 2;
	public int AlienAssaultArmorFrostResistance = 2;
	public int AlienAssaultArmorAcidResistance = 3;

	// Weapons: Damage, CritDamage, CritRange (percent), Accuracy (percent), Capacity (ammo per shot)
	public int ImpactWeaponDamage = 5;
	public int ImpactWeaponCritDamage = 2;
	public int ImpactWeaponCritRange = 10;
	public int ImpactWeaponAccuracy = 75;
	public int ImpactWeaponCapacity = 2;

	public int PrecisionWeaponDamage = 4;
	public int PrecisionWeaponCritDamage = 3;
	public int PrecisionWeaponCritRange = 20;
	public int PrecisionWeaponAccuracy = 60;
	public int PrecisionWeaponCapacity = 3;

	public int ExplosiveWeaponDamage = 4;
	public int ExplosiveWeaponCritDamage = 2;
	public int ExplosiveWeaponCritRange = 5;
	public int ExplosiveWeaponAccuracy = 70;
	public int ExplosiveWeaponCapacity = 4;

	public int RapidWeaponDamage = 3;
	public int RapidWeaponCritDamage = 2;
	public int RapidWeaponCritRange = 15;
	public int RapidWeaponAccuracy = 70;
	public int RapidWeaponCapacity = 3;
}
