/*
 * Holds one armour piece's rolled stats and its callsign-based modifiers. On Start it rolls a
 * default Light head piece when the config manager exists, then links sibling armour components
 * outside the ship interior scene. Last, it loads the modifier fields from the callsign.
 * CreateRandomArmor reads base values from ConfigManager, adds random bonuses per armour type and
 * slot, and can be called again later to reroll. UpdateModStatsByCallsign maps a callsign string
 * to four modifier values and returns them as a struct.
 */
using UnityEngine;

public class ArmorLoadout : MonoBehaviour {

	/// <summary>
	/// The type field stores these values as plain ints, so the declaration order fixes each type's
	/// number: Light is 0 and AlienAssault is 8.
	/// </summary>
	[System.Serializable]
	public enum ArmorType
	{
		Light, Medium, Heavy, Mech, Stealth, Hover, Space, Alien, AlienAssault
	};
	/// <summary>
	/// The slot field stores these as ints, from Head = 0 to Pack = 4. CreateRandomArmor switches
	/// on those numbers.
	/// </summary>
	[System.Serializable]
	public enum ArmorSlot
	{
		Head, Torso, Arms, Legs, Pack
	};
	/// <summary>
	/// Lists four module kinds as its own serializable enum.
	/// </summary>
	[System.Serializable]
	public enum ArmorModules
	{
		Plating, Servos, Nanobots, Ablative
	};

	public GameObject _ConfigManager;
	/// <summary>
	/// Must be set before CreateRandomArmor runs, because every type case reads its base values
	/// from here.
	/// </summary>
	public ConfigManager ConfigManagerScript;
	
	/// <summary>
	/// Key for UpdateModStatsByCallsign. It must exactly match one of its case strings, including
	/// case and the " T2" suffix, or the modifiers keep their previous values.
	/// </summary>
	public string callsign;
	/// <summary>
	/// ArmorType value as an int. A number with no matching case leaves all six rolled stats at 0.
	/// </summary>
	public int type;
	public int level;
	/// <summary>
	/// ArmorSlot value as an int. A number with no matching case adds no slot bonus.
	/// </summary>
	public int slot;

	/// <summary>
	/// These six stats are recomputed from scratch on every CreateRandomArmor call.
	/// </summary>
	public int integrity;
	public int speed;
	public int repair;
	public int fireResistance;
	public int frostResistance;
	public int acidResistance;

	public ArmourManager armorManager;
	public ModularArmourSet modularArmorSet;

	/// <summary>
	/// Only the first four of these are set by UpdateModStatsByCallsign. The rest are not assigned
	/// in this class.
	/// </summary>
	public int modHealth;
	public int modArmor;
	public int modAction;
	public int modAttacks;
	public int modSight;
	public int modDamage;
	public int modAccuracy;
	public int modCrit;
	public int modAmmoUse;

	/// <summary>
	/// Each is the exclusive upper bound of an integer roll from 0. For example, a head piece gains
	/// 0 to 2 repair and a torso piece gains 0 to 4 integrity.
	/// </summary>
	private int headSlotPowerLevel = 3;
	private int torsoSlotPowerLevel = 5;
	private int armsSlotPowerLevel = 1;
	private int legsSlotPowerLevel = 2;
	private int packSlotPowerLevel = 4;

	// Use this for initialization
	void Start () {
		this._ConfigManager = GameObject.Find("_ConfigManager");
		// Without a config manager no armour is rolled, because CreateRandomArmor would otherwise
		// read a missing ConfigManagerScript.
		if (this._ConfigManager != null) {
			this.ConfigManagerScript = this._ConfigManager.GetComponent<ConfigManager>();
			// Light type, Head slot, level 1. Every per-type roll is Random.Range(0, 1), which is
			// 0, so the result is the config's Light base values plus 0 to 2 extra repair.
			this.CreateRandomArmor(0, 0, 1);
		}
		// The armour manager and modular set are only looked up outside the ship interior scene.
		// There, both references keep whatever the inspector assigned.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "shipInteriorView") {
			// The armour manager is taken from the parent object, so a parentless piece leaves
			// armorManager unchanged.
			if (this.gameObject.transform.parent != null) {
				this.armorManager = this.gameObject.transform.parent.gameObject.GetComponent<ArmourManager>();
			}
			this.modularArmorSet = this.gameObject.GetComponent<ModularArmourSet>();
		}
		// Runs in every scene, whether or not the config manager was found.
		this.UpdateModStatsByCallsign();
	}

	/// <summary>
	/// Sets type, slot and level, then zeroes all six stats so nothing from an earlier roll carries
	/// over.
	/// </summary>
	public void CreateRandomArmor(int armorType, int armorSlot, int armorLevel) {
		this.type = armorType;
		this.slot = armorSlot;
		this.level = armorLevel;
		this.integrity = 0;
		this.speed = 0;
		this.repair = 0;
		this.fireResistance = 0;
		this.frostResistance = 0;
		this.acidResistance = 0;
		// Each stat starts from the config base for its armour type plus Random.Range(0,
		// armorLevel). Both bounds are ints, so the upper bound is excluded. At level 3 each stat
		// gains 0, 1 or 2, rolled separately for each stat.
		switch (this.type) {
		case (int)ArmorLoadout.ArmorType.Light:
			this.integrity = this.ConfigManagerScript.LightArmorIntegrity + (int)Random.Range(0, armorLevel);
			this.speed = this.ConfigManagerScript.LightArmorSpeed + (int)Random.Range(0, armorLevel);
			this.repair = this.ConfigManagerScript.LightArmorRepair + (int)Random.Range(0, armorLevel);
			this.fireResistance = this.ConfigManagerScript.LightArmorFireResistance + (int)Random.Range(0, armorLevel);
			this.frostResistance = this.ConfigManagerScript.LightArmorFrostResistance + (int)Random.Range(0, armorLevel);
			this.acidResistance = this.ConfigManagerScript.LightArmorAcidResistance + (int)Random.Range(0, armorLevel);
			break;
		case (int)ArmorLoadout.ArmorType.Medium:
			this.integrity = this.ConfigManagerScript.MediumArmorIntegrity + (int)Random.Range(0, armorLevel);
			this.speed = this.ConfigManagerScript.MediumArmorSpeed + (int)Random.Range(0, armorLevel);
			this.repair = this.ConfigManagerScript.MediumArmorRepair + (int)Random.Range(0, armorLevel);
			this.fireResistance = this.ConfigManagerScript.MediumArmorFireResistance + (int)Random.Range(0, armorLevel);
			this.frostResistance = this.ConfigManagerScript.MediumArmorFrostResistance + (int)Random.Range(0, armorLevel);
			this.acidResistance = this.ConfigManagerScript.MediumArmorAcidResistance + (int)Random.Range(0, armorLevel);
			break;
		case (int)ArmorLoadout.ArmorType.Heavy:
			this.integrity = this.ConfigManagerScript.HeavyArmorIntegrity + (int)Random.Range(0, armorLevel);
			this.speed = this.ConfigManagerScript.HeavyArmorSpeed + (int)Random.Range(0, armorLevel);
			this.repair = this.ConfigManagerScript.HeavyArmorRepair + (int)Random.Range(0, armorLevel);
			this.fireResistance = this.ConfigManagerScript.HeavyArmorFireResistance + (int)Random.Range(0, armorLevel);
			this.frostResistance = this.ConfigManagerScript.HeavyArmorFrostResistance + (int)Random.Range(0, armorLevel);
			this.acidResistance = this.ConfigManagerScript.HeavyArmorAcidResistance + (int)Random.Range(0, armorLevel);
			break;
		case (int)ArmorLoadout.ArmorType.Mech:
			this.integrity = this.ConfigManagerScript.MechArmorIntegrity + (int)Random.Range(0, armorLevel);
			this.speed = this.ConfigManagerScript.MechArmorSpeed + (int)Random.Range(0, armorLevel);
			this.repair = this.ConfigManagerScript.MechArmorRepair + (int)Random.Range(0, armorLevel);
			this.fireResistance = this.ConfigManagerScript.MechArmorFireResistance + (int)Random.Range(0, armorLevel);
			this.frostResistance = this.ConfigManagerScript.MechArmorFrostResistance + (int)Random.Range(0, armorLevel);
			this.acidResistance = this.ConfigManagerScript.MechArmorAcidResistance + (int)Random.Range(0, armorLevel);
			break;
		case (int)ArmorLoadout.ArmorType.Stealth:
			this.integrity = this.ConfigManagerScript.StealthArmorIntegrity + (int)Random.Range(0, armorLevel);
			this.speed = this.ConfigManagerScript.StealthArmorSpeed + (int)Random.Range(0, armorLevel);
			this.repair = this.ConfigManagerScript.StealthArmorRepair + (int)Random.Range(0, armorLevel);
			this.fireResistance = this.ConfigManagerScript.StealthArmorFireResistance + (int)Random.Range(0, armorLevel);
			this.frostResistance = this.ConfigManagerScript.StealthArmorFrostResistance + (int)Random.Range(0, armorLevel);
			this.acidResistance = this.ConfigManagerScript.StealthArmorAcidResistance + (int)Random.Range(0, armorLevel);
			break;
		case (int)ArmorLoadout.ArmorType.Hover:
			this.integrity = this.ConfigManagerScript.HoverArmorIntegrity + (int)Random.Range(0, armorLevel);
			this.speed = this.ConfigManagerScript.HoverArmorSpeed + (int)Random.Range(0, armorLevel);
			this.repair = this.ConfigManagerScript.HoverArmorRepair + (int)Random.Range(0, armorLevel);
			this.fireResistance = this.ConfigManagerScript.HoverArmorFireResistance + (int)Random.Range(0, armorLevel);
			this.frostResistance = this.ConfigManagerScript.HoverArmorFrostResistance + (int)Random.Range(0, armorLevel);
			this.acidResistance = this.ConfigManagerScript.HoverArmorAcidResistance + (int)Random.Range(0, armorLevel);
			break;
		case (int)ArmorLoadout.ArmorType.Space:
			this.integrity = this.ConfigManagerScript.SpaceArmorIntegrity + (int)Random.Range(0, armorLevel);
			this.speed = this.ConfigManagerScript.SpaceArmorSpeed + (int)Random.Range(0, armorLevel);
			this.repair = this.ConfigManagerScript.SpaceArmorRepair + (int)Random.Range(0, armorLevel);
			this.fireResistance = this.ConfigManagerScript.SpaceArmorFireResistance + (int)Random.Range(0, armorLevel);
			this.frostResistance = this.ConfigManagerScript.SpaceArmorFrostResistance + (int)Random.Range(0, armorLevel);
			this.acidResistance = this.ConfigManagerScript.SpaceArmorAcidResistance + (int)Random.Range(0, armorLevel);
			break;
		case (int)ArmorLoadout.ArmorType.Alien:
			this.integrity = this.ConfigManagerScript.AlienArmorIntegrity + (int)Random.Range(0, armorLevel);
			this.speed = this.ConfigManagerScript.AlienArmorSpeed + (int)Random.Range(0, armorLevel);
			this.repair = this.ConfigManagerScript.AlienArmorRepair + (int)Random.Range(0, armorLevel);
			this.fireResistance = this.ConfigManagerScript.AlienArmorFireResistance + (int)Random.Range(0, armorLevel);
			this.frostResistance = this.ConfigManagerScript.AlienArmorFrostResistance + (int)Random.Range(0, armorLevel);
			this.acidResistance = this.ConfigManagerScript.AlienArmorAcidResistance + (int)Random.Range(0, armorLevel);
			break;
		case (int)ArmorLoadout.ArmorType.AlienAssault:
			this.integrity = this.ConfigManagerScript.AlienAssaultArmorIntegrity + (int)Random.Range(0, armorLevel);
			this.speed = this.ConfigManagerScript.AlienAssaultArmorSpeed + (int)Random.Range(0, armorLevel);
			this.repair = this.ConfigManagerScript.AlienAssaultArmorRepair + (int)Random.Range(0, armorLevel);
			this.fireResistance = this.ConfigManagerScript.AlienAssaultArmorFireResistance + (int)Random.Range(0, armorLevel);
			this.frostResistance = this.ConfigManagerScript.AlienAssaultArmorFrostResistance + (int)Random.Range(0, armorLevel);
			this.acidResistance = this.ConfigManagerScript.AlienAssaultArmorAcidResistance + (int)Random.Range(0, armorLevel);
			break;
		}

		// After the type roll, the slot adds one extra bounded roll to the stat or stats tied to
		// it.
		switch (this.slot) {
		case (int)ArmorLoadout.ArmorSlot.Head:
			// Adds 0, 1 or 2 repair.
			this.repair += (int)Random.Range(0, headSlotPowerLevel);
			break;
		case (int)ArmorLoadout.ArmorSlot.Torso:
			// Adds 0 to 4 integrity.
			this.integrity += (int)Random.Range(0, torsoSlotPowerLevel);
			break;
		case (int)ArmorLoadout.ArmorSlot.Arms:
			this.fireResistance += (int)Random.Range(0, armsSlotPowerLevel);
			this.frostResistance += (int)Random.Range(0, armsSlotPowerLevel);
			break;
		case (int)ArmorLoadout.ArmorSlot.Legs:
			// Adds 0 or 1 speed.
			this.speed += (int)Random.Range(0, legsSlotPowerLevel);
			break;
		case (int)ArmorLoadout.ArmorSlot.Pack:
			// Adds 0 to 3 acid resistance.
			this.acidResistance += (int)Random.Range(0, packSlotPowerLevel);
			break;
		}
	}

	/// <summary>
	/// Snapshot of the four modifiers returned by UpdateModStatsByCallsign. It is a value type, so
	/// callers get a copy that later field changes do not affect.
	/// </summary>
	public struct ArmorSlotMods
	{
		public int modHealth, modArmor, modAction, modAttacks;
	}

	/// <summary>
	/// Looks up the callsign, writes modHealth, modArmor, modAction and modAttacks, and returns
	/// those four values. A null or unlisted callsign matches no case, so the current field values
	/// are returned unchanged.
	/// </summary>
	public ArmorLoadout.ArmorSlotMods UpdateModStatsByCallsign() {
		switch (this.callsign) {
		// Every base Leader, Scout, Grenadier, Support and Engineer piece sets all four modifiers
		// to 0.
		case "Leader Helmet":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Leader Chestplate":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Leader Vambraces":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Leader Leggings":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Leader Pack":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Scout Helmet":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Scout Chestplate":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Scout Vambraces":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Scout Leggings":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Scout Pack":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Grenadier Helmet":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Grenadier Chestplate":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Grenadier Vambraces":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Grenadier Leggings":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Grenadier Pack":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Support Helmet":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Support Chestplate":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Support Vambraces":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Support Leggings":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Support Pack":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Engineer Helmet":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Engineer Chestplate":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Engineer Vambraces":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Engineer Leggings":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		case "Engineer Pack":
			this.modHealth = 0;
			this.modArmor = 0;
			this.modAction = 0;
			this.modAttacks = 0;
			break;
		// In the listed T2 pieces, Grenadier and Support gear share one table. Helmet and
		// vambraces give 2/2/1, chestplate 3/3/1, leggings 3/2/1 and pack 2/3/1 (health, armour,
		// action). modAttacks stays 0.
		case "Grenadier Helmet T2":
			this.modHealth = 2;
			this.modArmor = 2;
			this.modAction = 1;
			this.modAttacks = 0;
			break;
		case "Grenadier Chestplate T2":
			this.modHealth = 3;
			this.modArmor = 3;
			this.modAction = 1;
			this.modAttacks = 0;
			break;
		case "Grenadier Vambraces T2":
			this.modHealth = 2;
			this.modArmor = 2;
			this.modAction = 1;
			this.modAttacks = 0;
			break;
		case "Grenadier Leggings T2":
			this.modHealth = 3;
			this.modArmor = 2;
			this.modAction = 1;
			this.modAttacks = 0;
			break;
		case "Grenadier Pack T2":
			this.modHealth = 2;
			this.modArmor = 3;
			this.modAction = 1;
			this.modAttacks = 0;
			break;
		case "Support Helmet T2":
			this.modHealth = 2;
			this.modArmor = 2;
			this.modAction = 1;
			this.modAttacks = 0;
			break;
		case "Support Chestplate T2":
			this.modHealth = 3;
			this.modArmor = 3;
			this.modAction = 1;
			this.modAttacks = 0;
			break;
		case "Support Vambraces T2":
			this.modHealth = 2;
			this.modArmor = 2;
			this.modAction = 1;
			this.modAttacks = 0;
			break;
		case "Support Leggings T2":
			this.modHealth = 3;
			this.modArmor = 2;
			this.modAction = 1;
			this.modAttacks = 0;
			break;
		case "Support Pack T2":
			this.modHealth = 2;
			this.modArmor = 3;
			this.modAction = 1;
			this.modAttacks = 0;
			break;
		// Every Engineer T2 piece gives 1 health, 1 armour and 1 action, whatever the slot.
		case "Engineer Helmet T2":
			this.modHealth = 1;
			this.modArmor = 1;
			this.modAction = 1;
			this.modAttacks = 0;
			break;
		case "Engineer Chestplate T2":
			this.modHealth = 1;
			this.modArmor = 1;
			this.modAction = 1;
			this.modAttacks = 0;
			break;
		case "Engineer Vambraces T2":
			this.modHealth = 1;
			this.modArmor = 1;
			this.modAction = 1;
			this.modAttacks = 0;
			break;
		case "Engineer Leggings T2":
			this.modHealth = 1;
			this.modArmor = 1;
			this.modAction = 1;
			this.modAttacks = 0;
			break;
		case "Engineer Pack T2":
			this.modHealth = 1;
			this.modArmor = 1;
			this.modAction = 1;
			this.modAttacks = 0;
			break;
		}

		// Built from the fields after the switch, so an unmatched callsign returns the previous
		// values.
		return new ArmorSlotMods {
			modHealth = this.modHealth,
			modArmor = this.modArmor,
			modAction = this.modAction,
			modAttacks = this.modAttacks
		};
	}
}
