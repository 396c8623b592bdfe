/*
 * Holds one weapon's identity and combat figures as a Unity component. On Start it looks for the
 * scene object named _ConfigManager. Only when that object exists does it cache the ConfigManager
 * and pass its own index, type, ammo and level through SetWeaponStats. GetWeaponTypeString turns
 * the type into display text.
 */
using UnityEngine;

public class WeaponLoadout : MonoBehaviour 
{
	public GameObject _ConfigManager;
	public ConfigManager ConfigManagerScript;

	public string callsign;	// artemis, athena, apollo
	public int index;
	public WeaponType type;
	public AmmoType ammoType;
	public int level;

	public int damage;
	public int critDamage;
	public int critRange;
	public int accuracy;
	public int currentAmmo;
	public int capacity;
	public int ammoToFire;

	[System.Serializable]
	public enum WeaponType
	{
		Impact,
		Precision,
		Explosive,
		Rapid
	}

	[System.Serializable]
	public enum WeaponModules
	{
		Sights,
		Gauge,
		Barrel,
		Magazine
	}

	[System.Serializable]
	public enum AmmoType
	{
		Ballistic,
		Laser,
		Plasma,
		Alien
	}

	// Grenade launch object encorporated into weapon for explosive weapon slots
	public GameObject ballisticGrenadeLauncher;

	// Grenade Launch FX
	public AudioClip ballisticGrenadeSoundFX1;
	public AudioClip ballisticGrenadeSoundFX2;
	public AudioClip ballisticGrenadeSoundFX3;
	public AudioClip ballisticGrenadeSoundFX4;
	public AudioClip ballisticGrenadeSoundFX5;

	// Use this for initialization
	void Start () 
	{
		// Find returns null when no active object has this name, so the stats are then left
		// exactly as set on the component.
		_ConfigManager = GameObject.Find("_ConfigManager");
		
		if (_ConfigManager != null)
		{
			ConfigManagerScript = _ConfigManager.GetComponent<ConfigManager>();
			SetWeaponStats(index, type, ammoType, level);
		}
	}
	
	// Set stats based on input parameters
	public void SetWeaponStats(int weaponIndex, WeaponType weaponType, AmmoType weaponAmmoType, int weaponLevel)
	{
		// Only these four fields are written here; damage, crit, accuracy and ammo counts are not
		// recalculated from them.
		index = weaponIndex;
		type = weaponType;
		level = weaponLevel;
		ammoType = weaponAmmoType;
	}

	// Return the weapon type as a string
	public string GetWeaponTypeString()
	{
		switch (type)
		{
		case WeaponType.Precision:
			return "Precision";
		case WeaponType.Explosive:
			return "Explosive";
		case WeaponType.Impact:
			return "Impact";
		case WeaponType.Rapid:
			return "Rapid";
		}
		// Reached only when type holds a value outside the four named members, such as an integer
		// 7 cast to WeaponType.
		return "Null";
	}
}
