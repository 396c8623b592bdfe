/*
 * Spawns a weapon prefab for this character and keeps it on the right-hand weapon bone. Start
 * picks the prefab whose index equals the Unit's marineClass, and LoadWeapon instantiates it and
 * syncs this object's WeaponLoadout with the InventoryManager. EquipWeapon then parents the weapon
 * to the holder bone and destroys any other child there. The load-and-equip methods swap weapons
 * either at once or after weaponLoadAndEquipDelay.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour {

    [System.Serializable]
    private enum MarineClass { Leader, Scout, Grenadier, Support, Engineer };
    [System.Serializable]
    private enum MarineWeaponType { Impact = 0, Precision, Explosive, Rapid };

    public GameObject[] prefabWeapons;

    Transform weaponHolderR;
    Transform selectedWeapon;
    WeaponLoadout wl;

    int currentWeaponIndex;
    GameObject weaponSwapHolder;
    InventoryManager inventoryManager;

    public GameObject weaponHolder;

    int delayedWeaponIndex;
    float weaponLoadAndEquipDelay = 0.1f;

    void Start ()
    {
        inventoryManager = GameObject.Find("_InventoryManager").GetComponent<InventoryManager>();
        weaponSwapHolder = new GameObject();
        weaponSwapHolder.name = "WeaponSwapHolder_" + gameObject.name;
        SelectWeaponByClass(GetUnitClass());
    }

    public void SelectWeaponByClass(int marineClass)
    {
        if (selectedWeapon == null)
        {
            // The class number doubles as the prefab index, and a weapon is loaded only when none
            // is selected yet.
            currentWeaponIndex = marineClass;
            selectedWeapon = LoadWeapon(currentWeaponIndex);
        }

        if (weaponHolderR == null)
        {
            string characterName = GetComponent<ArmourManager>().characterName;
            // The holder bone is reached through a fixed bone path under the child named after
            // ArmourManager.characterName. If any step is missing, it stays null and EquipWeapon
            // does nothing.
            weaponHolderR = transform.Find(characterName 
                + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R"
                + "/Bone_Forearm_R/Bone_Hand_R/bone_WeaponHolder_R");
        }

        EquipWeapon();
    }

    /// <summary>
    /// Falls back to class 0 when no Unit component is present.
    /// </summary>
    int GetUnitClass()
    {
        Unit u = gameObject.GetComponent<Unit>();
        if (u)
        {
            return u.marineClass;
        }
        return 0;
    }

    Transform LoadWeapon(int weaponIndex)
    {
        GameObject newWeapon = Instantiate(prefabWeapons[weaponIndex], Vector3.zero, Quaternion.identity);
        wl = gameObject.GetComponent<WeaponLoadout>();

        if (wl)
        {
            // Copies the callsign from the spawned prefab's own WeaponLoadout, then lets the
            // InventoryManager fill in this loadout's stats for the same index.
            wl.callsign = newWeapon.GetComponent<WeaponLoadout>().callsign;
            inventoryManager.AssignWeaponStatsByIndex(wl, weaponIndex);
        }

        currentWeaponIndex = weaponIndex;

        return newWeapon.GetComponent<Transform>();
    }

    void EquipWeapon()
    {
        if (weaponHolderR != null)
        {
            if (weaponHolderR != null)
            {
                // Clears anything other than the selected weapon from the holder; Destroy is deferred
                // to frame end, so the old weapon is gone only after the new one has been parented.
                foreach (Transform t in weaponHolderR)
                {
                    if (t != selectedWeapon)
                    {
                        Destroy(t.gameObject);
                    }
                }
            }

            wl = gameObject.GetComponent<WeaponLoadout>();

            if (wl)
            {
                wl.index = currentWeaponIndex;
            }

            selectedWeapon.parent = weaponHolderR;
            selectedWeapon.localPosition = Vector3.zero;
            selectedWeapon.localRotation = Quaternion.identity;
        }
    }

    public void LoadAndEquipWeapon(int weaponIndex)
    {
        // The old weapon is hidden here, then destroyed by EquipWeapon because it is still a child
        // of the holder.
        selectedWeapon.gameObject.GetComponent<MeshRenderer>().enabled = false;
        selectedWeapon = LoadWeapon(weaponIndex);
        EquipWeapon();
    }

    public void DelayedLoadAndEquipWeapon(int weaponIndex)
    {
        delayedWeaponIndex = weaponIndex;
        // A second call within the delay overwrites delayedWeaponIndex, so both scheduled runs
        // load the latest index.
        Invoke("ContinueDelayedLoadAndEquipWeapon", weaponLoadAndEquipDelay);
    }

    void ContinueDelayedLoadAndEquipWeapon()
    {
        selectedWeapon.gameObject.GetComponent<MeshRenderer>().enabled = false;
        Transform t = selectedWeapon;
        // Moving the old weapon to the swap holder keeps it out of EquipWeapon's clearing loop, so
        // it stays alive but hidden.
        t.parent = weaponSwapHolder.transform;
        selectedWeapon = LoadWeapon(delayedWeaponIndex);
        EquipWeapon();
    }


}
