/*
 * Attaches modular armour sets to a character's skeleton and tints them. Awake builds a map from
 * bone name to Transform, either from the serialized Bones fields or by searching fixed hierarchy
 * paths under the child named characterName. Start takes the prefab list from the object named
 * GAME_MAIN when this object is not it, then instantiates the five slot prefabs as children. Each
 * spawned ModularArmourSet goes through SwapArmourSet, which detaches and hides the previous set's
 * pieces, moves the new pieces onto the bones they name, destroys the old set and reapplies every
 * tint. LoadCustomArmorSet does the same work from five stored indices into the prefab list,
 * retrying every 0.1 s until that list has entries. Bones must be mapped before any swap runs,
 * because AddNewArmour looks each bone up by key.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Meant to sit on the character's root object: FindAllBones searches paths below this transform,
/// and LoadPrefabSlot parents the spawned armour clones to it.
/// </summary>
public class ArmourManager : MonoBehaviour {

    /// <summary>
    /// Position-based catalogue of armour prefabs. GetArmorPrefabByName and the custom-set indices
    /// both address it by position, so reordering entries changes which prefab a given name or
    /// index returns. In Start, any instance not named GAME_MAIN overwrites this list with
    /// GAME_MAIN's list.
    /// </summary>
    public GameObject[]          armorPrefabList;

    /// <summary>
    /// EDITOR ONLY VARIABLES TO SWAP ARMOUR CONFIGURATIONS
    /// </summary>
    /// 
    //these are the master propertirs used in the inspector
    //the other var's underneath are set to the controller (this gameobject) before run
    //therefore we don't hve to drag & drop methods to mess with the functionality elsewhere
    public ModularArmourSet selectedModularArmour;
    /// <summary>
    /// Holds the set displaced by the swap in progress. SwapArmourSet calls DestroyMe on it once
    /// the new set is attached.
    /// </summary>
    private ModularArmourSet oldModularArmour;
    //old colour sets to check against options above so we can see if we should update vertex colours
    // specific to each modularArmorSet and the component tasks that need to run each time armour changes
    public Vector3 scaleFactor = new Vector3(1, 1, 1);

    //| current Modular Assets
    public ModularArmourSet     currentHEAD;
    /// <summary>
    /// Each current slot holds the set attached there, or null before its first swap.
    /// AreArmourModelsSpawned needs all five to be non-null, while SetMasterVertexColourTint skips
    /// any that are null.
    /// </summary>
    public ModularArmourSet     currentTORSO;
    public ModularArmourSet     currentARMS;
    public ModularArmourSet     currentLEGS;
    public ModularArmourSet     currentPACK;

    //| Control color tinting of set pieces
    public Color                tintColourHead;
    /// <summary>
    /// Per-slot tint passed to the matching current set by SetMasterVertexColourTint. A change
    /// shows only when that method runs: after a swap, or every frame while realTimeColourUpdate is
    /// on.
    /// </summary>
    public Color                tintColourArms;
    public Color                tintColourTorso;
    public Color                tintColourLegs;
    public Color                tintColourPack;
    /// <summary>
    /// When true, Update reapplies all five tints every frame, even if no colour has changed.
    /// </summary>
    public bool                 realTimeColourUpdate = false;
    //| old variables are to check for bugs like creating tint and multiple models being added if not properly fixed
    public Color tintColourHeadOld;
    /// <summary>
    /// Each Old colour is copied from its tint right after that tint is pushed to the set, so it
    /// records the last colour applied to that slot.
    /// </summary>
    public Color tintColourArmsOld;
    public Color tintColourTorsoOld;
    public Color tintColourLegsOld;
    public Color tintColourPackOld;

    /// <summary>
    /// Handed to each newly attached set through SetGlowColour inside AddNewArmour.
    /// </summary>
    public Material             glowMaterial;

    //| Skeletal structure
    //| Make sure OnValidate Runs (recall current scene) after changing the prefab
    //| to reset the anchor pointsS
    [System.Serializable]public class Bones
    {
        /// <summary>
        /// Serialized so the references can be set in the inspector. If boneRoot is assigned, Awake
        /// uses these fields as they are and skips the path search entirely.
        /// </summary>
        public Transform boneRoot,bonePelvis,boneSpineLower,boneSpineUpper,boneBackpack,boneNeck,boneHead;
        public Transform boneStomach;//soon to be OBSOLETE
        public Transform boneThighL,boneKneeL,boneCalfL,boneFootL,boneToeL;
        public Transform boneThighR,boneKneeR,boneCalfR,boneFootR,boneToeR;
        /// <summary>
        /// Each field name is also a key written out in PopulateBoneDictionary, and that key must
        /// equal the ToString of a piece's childOf value.
        /// </summary>
        public Transform boneClavicleL,boneShoulderL,boneUpperArmL,boneElbowL,boneForearmL,boneHandL;
        public Transform boneFinger1UpperL,boneFinger1LowerL;
        public Transform boneFinger2UpperL,boneFinger2LowerL;
        public Transform boneFinger3UpperL,boneFinger3LowerL;
        public Transform boneFinger4UpperL,boneFinger4LowerL;
        public Transform boneThumbUpperL,boneThumbLowerL;
        public Transform boneClavicleR,boneShoulderR,boneUpperArmR,boneElbowR,boneForearmR,boneHandR;
        public Transform boneFinger1UpperR,boneFinger1LowerR;
        public Transform boneFinger2UpperR,boneFinger2LowerR;
        public Transform boneFinger3UpperR,boneFinger3LowerR;
        public Transform boneFinger4UpperR,boneFinger4LowerR;
        public Transform boneThumbUpperR,boneThumbLowerR;
    }
    /// <summary>
    /// Name of the child that holds the rig. FindAllBones prefixes every search path with it, so an
    /// empty name or a missing child leaves the bones and the dictionary unchanged.
    /// </summary>
    public string characterName;

    //these are the master prefab slots for the editor(inspector) to work with
    public GameObject prefabHEAD;
    /// <summary>
    /// Slot prefabs that LoadPrefabSlots spawns at Start. LoadCustomArmorSet overwrites them from
    /// armorPrefabList, so a later LoadPrefabSlots call spawns those prefabs instead. A null slot
    /// spawns nothing.
    /// </summary>
    public GameObject prefabTORSO;
    public GameObject prefabARMS;
    public GameObject prefabLEGS;
    public GameObject prefabPACK;

    //BONE TRANSFORMS
    public Bones                bones;

    /// <summary>
    /// Maps a bone field name to its Transform. AddNewArmour indexes it with childOf.ToString(), so
    /// a name with no key throws KeyNotFoundException. A key whose Transform is null moves the
    /// piece to the scene root instead.
    /// </summary>
    public Dictionary<string, Transform> boneTransforms;
    /// <summary>
    /// Set at the end of every run of UpdateCheckArmourModelsSpawned, beginning with the run made
    /// from Start.
    /// </summary>
    public bool initializationFinished = false;

    /// <summary>
    /// Positions in armorPrefabList, stored by QueueLoadCustomArmorSet and read by
    /// LoadCustomArmorSet, including its delayed retries. An index past the end of the list throws
    /// IndexOutOfRangeException.
    /// </summary>
    private int headArmorIndex;
    private int torsoArmorIndex;
    private int armsArmorIndex;
    private int legsArmorIndex;
    private int packArmorIndex;

    private static Dictionary<string, int> ai;


    /// <summary>
    /// Bones have to be resolved here, before Start, because every swap in Start places pieces
    /// through boneTransforms. An assigned boneRoot means the inspector references are used;
    /// otherwise the rig is searched by path.
    /// </summary>
    void Awake()
    {
        if (bones.boneRoot != null) {
            PopulateBoneDictionary();
        }
        else {
            FindAllBones();
        }
    }

    /// <summary>
    /// Runs after Awake, so the bone map already exists when the slots are filled.
    /// </summary>
    private void Start() {
        // Borrows GAME_MAIN's list. If no object has that name, GameObject.Find returns null and
        // the GetComponent call throws.
        if (gameObject.name != "GAME_MAIN") {
            armorPrefabList = GameObject.Find("GAME_MAIN").GetComponent<ArmourManager>().armorPrefabList;
        }

        // Spawns the five slot prefabs and attaches each one; every swap also retints all slots.
        LoadPrefabSlots();

        // Reapplies every slot's tint once all five swaps have finished.
        SetMasterVertexColourTint();

        // Starts a check that reschedules itself every 0.1 s until all five slots hold a set.
        UpdateCheckArmourModelsSpawned();
    }

    /// <summary>
    /// Maps a display name to a fixed position in armorPrefabList. The five classes (Leader, Scout,
    /// Grenadier, Support, Engineer) each take five consecutive entries in the order Helmet,
    /// Chestplate, Vambraces, Leggings, Pack, and the T2 names repeat that layout starting at 25.
    /// For example, Grenadier is class 2 and Leggings is piece 3, giving 2*5+3 = 13, and Grenadier
    /// Leggings T2 gives 25+13 = 38. Any other name returns null.
    /// </summary>
    public GameObject GetArmorPrefabByName(string armorName)
    {
        GameObject retArmorPrefab = null;

        // Matching is exact and case-sensitive, as in any C# string switch. Resolving every name
        // needs at least 50 entries in the list.
        switch (armorName)
        {
            case "Leader Helmet":
                retArmorPrefab = armorPrefabList[0];
                break;
            case "Leader Chestplate":
                retArmorPrefab = armorPrefabList[1];
                break;
            case "Leader Vambraces":
                retArmorPrefab = armorPrefabList[2];
                break;
            case "Leader Leggings":
                retArmorPrefab = armorPrefabList[3];
                break;
            case "Leader Pack":
                retArmorPrefab = armorPrefabList[4];
                break;
            case "Scout Helmet":
                retArmorPrefab = armorPrefabList[5];
                break;
            case "Scout Chestplate":
                retArmorPrefab = armorPrefabList[6];
                break;
            case "Scout Vambraces":
                retArmorPrefab = armorPrefabList[7];
                break;
            case "Scout Leggings":
                retArmorPrefab = armorPrefabList[8];
                break;
            case "Scout Pack":
                retArmorPrefab = armorPrefabList[9];
                break;
            case "Grenadier Helmet":
                retArmorPrefab = armorPrefabList[10];
                break;
            case "Grenadier Chestplate":
                retArmorPrefab = armorPrefabList[11];
                break;
            case "Grenadier Vambraces":
                retArmorPrefab = armorPrefabList[12];
                break;
            case "Grenadier Leggings":
                retArmorPrefab = armorPrefabList[13];
                break;
            case "Grenadier Pack":
                retArmorPrefab = armorPrefabList[14];
                break;
            case "Support Helmet":
                retArmorPrefab = armorPrefabList[15];
                break;
            case "Support Chestplate":
                retArmorPrefab = armorPrefabList[16];
                break;
            case "Support Vambraces":
                retArmorPrefab = armorPrefabList[17];
                break;
            case "Support Leggings":
                retArmorPrefab = armorPrefabList[18];
                break;
            case "Support Pack":
                retArmorPrefab = armorPrefabList[19];
                break;
            case "Engineer Helmet":
                retArmorPrefab = armorPrefabList[20];
                break;
            case "Engineer Chestplate":
                retArmorPrefab = armorPrefabList[21];
                break;
            case "Engineer Vambraces":
                retArmorPrefab = armorPrefabList[22];
                break;
            case "Engineer Leggings":
                retArmorPrefab = armorPrefabList[23];
                break;
            case "Engineer Pack":
                retArmorPrefab = armorPrefabList[24];
                break;

            // T2 names keep the same class and piece order, shifted up by 25.
            case "Leader Helmet T2":
                retArmorPrefab = armorPrefabList[25];
                break;
            case "Leader Chestplate T2":
                retArmorPrefab = armorPrefabList[26];
                break;
            case "Leader Vambraces T2":
                retArmorPrefab = armorPrefabList[27];
                break;
            case "Leader Leggings T2":
                retArmorPrefab = armorPrefabList[28];
                break;
            case "Leader Pack T2":
                retArmorPrefab = armorPrefabList[29];
                break;
            case "Scout Helmet T2":
                retArmorPrefab = armorPrefabList[30];
                break;
            case "Scout Chestplate T2":
                retArmorPrefab = armorPrefabList[31];
                break;
            case "Scout Vambraces T2":
                retArmorPrefab = armorPrefabList[32];
                break;
            case "Scout Leggings T2":
                retArmorPrefab = armorPrefabList[33];
                break;
            case "Scout Pack T2":
                retArmorPrefab = armorPrefabList[34];
                break;
            case "Grenadier Helmet T2":
                retArmorPrefab = armorPrefabList[35];
                break;
            case "Grenadier Chestplate T2":
                retArmorPrefab = armorPrefabList[36];
                break;
            case "Grenadier Vambraces T2":
                retArmorPrefab = armorPrefabList[37];
                break;
            case "Grenadier Leggings T2":
                retArmorPrefab = armorPrefabList[38];
                break;
            case "Grenadier Pack T2":
                retArmorPrefab = armorPrefabList[39];
                break;
            case "Support Helmet T2":
                retArmorPrefab = armorPrefabList[40];
                break;
            case "Support Chestplate T2":
                retArmorPrefab = armorPrefabList[41];
                break;
            case "Support Vambraces T2":
                retArmorPrefab = armorPrefabList[42];
                break;
            case "Support Leggings T2":
                retArmorPrefab = armorPrefabList[43];
                break;
            case "Support Pack T2":
                retArmorPrefab = armorPrefabList[44];
                break;
            case "Engineer Helmet T2":
                retArmorPrefab = armorPrefabList[45];
                break;
            case "Engineer Chestplate T2":
                retArmorPrefab = armorPrefabList[46];
                break;
            case "Engineer Vambraces T2":
                retArmorPrefab = armorPrefabList[47];
                break;
            case "Engineer Leggings T2":
                retArmorPrefab = armorPrefabList[48];
                break;
            case "Engineer Pack T2":
                retArmorPrefab = armorPrefabList[49];
                break;
        }
        // Still null when no case matched.
        return retArmorPrefab;
    }

    /// <summary>
    /// swaps each prefab from the chosen "prefabSLOT" variable - which is made from the "LoadPrefabSlots"
    /// </summary>
    /// 
    [ContextMenu("Load Prefab Slots")]
    public void LoadPrefabSlots()
    {
        // SWAPS THE SPAWNED ASSETS USING THE PREFABS LOADED IN EACH CATEGORY
        selectedModularArmour = LoadPrefabSlot(prefabHEAD);
        // Each slot needs its own select-then-swap pair because SwapArmourSet reads
        // selectedModularArmour. The spawned set's own armourType, not the prefab field it came
        // from, decides which slot it replaces. A null prefab yields null, and that swap does
        // nothing.
        SwapArmourSet();

        selectedModularArmour = LoadPrefabSlot(prefabTORSO);
        SwapArmourSet();

        selectedModularArmour = LoadPrefabSlot(prefabARMS);
        SwapArmourSet();

        selectedModularArmour = LoadPrefabSlot(prefabLEGS);
        SwapArmourSet();

        selectedModularArmour = LoadPrefabSlot(prefabPACK);
        // Afterwards selectedModularArmour still points at the set spawned from prefabPACK.
        SwapArmourSet();
    }

    /// <summary>
    /// Stores the indices and then loads at once. The retries that LoadCustomArmorSet schedules
    /// through Invoke cannot take arguments, so they read these stored copies.
    /// </summary>
    public void QueueLoadCustomArmorSet(int headArmorIndex, int torsoArmorIndex, int armsArmorIndex, int legsArmorIndex, int packArmorIndex)
    {
        this.headArmorIndex = headArmorIndex;
        this.torsoArmorIndex = torsoArmorIndex;
        this.armsArmorIndex = armsArmorIndex;
        this.legsArmorIndex = legsArmorIndex;
        this.packArmorIndex = packArmorIndex;

        LoadCustomArmorSet();
    }

    /// <summary>
    /// loads custom armor based on the queued indices. Specifically used when loading custom characters
    /// </summary>
    public void LoadCustomArmorSet()
    {
        // The list is fetched again on every attempt; on GAME_MAIN itself this reassigns its own
        // list.
        armorPrefabList = GameObject.Find("GAME_MAIN").GetComponent<ArmourManager>().armorPrefabList;

        // A null or empty list means GAME_MAIN has no prefabs yet, so the load is retried rather
        // than failing.
        if (armorPrefabList != null && armorPrefabList.Length > 0)
        {

            // Writing each chosen prefab back into its prefab field keeps those slots in step with
            // what is actually spawned.
            prefabHEAD = armorPrefabList[headArmorIndex];
            selectedModularArmour = LoadPrefabSlot(prefabHEAD);
            SwapArmourSet();

            prefabTORSO = armorPrefabList[torsoArmorIndex];
            selectedModularArmour = LoadPrefabSlot(prefabTORSO);
            SwapArmourSet();

            prefabARMS = armorPrefabList[armsArmorIndex];
            selectedModularArmour = LoadPrefabSlot(prefabARMS);
            SwapArmourSet();

            prefabLEGS = armorPrefabList[legsArmorIndex];
            selectedModularArmour = LoadPrefabSlot(prefabLEGS);
            SwapArmourSet();

            prefabPACK = armorPrefabList[packArmorIndex];
            selectedModularArmour = LoadPrefabSlot(prefabPACK);
            SwapArmourSet();
        }
        else
        {
            if (gameObject.name != "GAME_MAIN")
            {
                armorPrefabList = GameObject.Find("GAME_MAIN").GetComponent<ArmourManager>().armorPrefabList;
            }

            // Calls this method again by name after 0.1 s. There is no retry limit, so it repeats
            // until the list has entries.
            Invoke("LoadCustomArmorSet", 0.1f);
        }
    }

    /// <summary>
    /// call this function to spawn the modular components in-game and/or editor
    /// </summary>
    /// <param name="prefab"></param>
    /// <returns></returns>
    public ModularArmourSet LoadPrefabSlot(GameObject prefab)
    {
        // Instantiates at the world origin and then parents to this transform; setting parent
        // keeps the world position, so the clone stays at the origin. AddNewArmour later moves the
        // pieces onto bones. Returns null for a null prefab, and also for a prefab with no
        // ModularArmourSet component, although the clone is still created in that case.
        if (prefab != null)
        {
            GameObject clone = Instantiate(prefab, Vector3.zero, Quaternion.identity);

            clone.transform.parent = transform;

            return clone.GetComponent<ModularArmourSet>();
        }
        return null;
    }

    #region MATERIAL TINT
    /// <summary>
    /// reapplies the tint every frame when real time colour updating is enabled
    /// </summary>
    private void Update()
    {
        // Each frame this costs as much as a full retint of all five slots.
        if (realTimeColourUpdate)
            SetMasterVertexColourTint();
    }

    [ContextMenu("Set Master Tint Colour")]
    public void SetMasterVertexColourTint()
    {
        // Skips null slots, so it is safe to call before every slot is filled.
        if (currentHEAD != null)
        {
            SetIndividualVertexColourTint(currentHEAD, tintColourHead);
            tintColourHeadOld = tintColourHead;
        }

        if (currentTORSO != null)
        {
            SetIndividualVertexColourTint(currentTORSO, tintColourTorso);
            tintColourTorsoOld = tintColourTorso;
        }

        if (currentARMS != null)
        {
            SetIndividualVertexColourTint(currentARMS, tintColourArms);
            tintColourArmsOld = tintColourArms;
        }

        if (currentLEGS != null)
        {
            SetIndividualVertexColourTint(currentLEGS, tintColourLegs);
            tintColourLegsOld = tintColourLegs;
        }

        if (currentPACK != null)
        {
            SetIndividualVertexColourTint(currentPACK, tintColourPack);
            tintColourPackOld = tintColourPack;
        }
    }

    /// <summary>
    /// calls individual vertex colour method to update colours on NON controlled objects. I.E. AFTER THE MOD ARMOUR HAS BEEN ADDED
    /// </summary>
    /// <param name="modSet"></param>
    /// <param name="colour"></param>
    public void SetIndividualVertexColourTint(ModularArmourSet modSet, Color colour)
    {
        // The colour is stored on the set first because SetVertexColourTint is called with no
        // arguments.
        modSet.tintColour = colour;
        modSet.SetVertexColourTint();
    }

    public void SetGlowColour(ModularArmourSet modSet)
    {
        // AddNewArmour calls this inside its piece loop, so a set with N pieces receives the
        // material N times.
        modSet.SetGlowMaterial(glowMaterial);
    }
    #endregion

    #region ASSET SWAPPING TRIGGER
    private void UpdateCheckArmourModelsSpawned()
    {
        // Checks again every 0.1 s while any slot is empty. A character whose slot prefab is null
        // keeps this check running.
        if (!AreArmourModelsSpawned())
        {
            Invoke("UpdateCheckArmourModelsSpawned", 0.1f);
        }
        initializationFinished = true;
    }

    private bool AreArmourModelsSpawned()
    {
        bool retBool = false;
        // True only when all five slots hold a set.
        if (currentHEAD != null && currentARMS != null && currentLEGS != null && currentTORSO != null && currentPACK != null)
        {
            retBool = true;
        }
        return retBool;
    }

    /// <summary>
    /// EDITOR TEST FUNCTION: BUT SAME CODE USED INGAME
    /// </summary>
    [ContextMenu("Load selected armour set")]
    public void SwapArmourSet()
    {
        // Reads selectedModularArmour so the method can run from the context menu without an
        // argument. A null selection does nothing.
        if (selectedModularArmour != null)
        {
            // The set's own armourType chooses the slot, so a torso set spawned from prefabHEAD
            // still replaces currentTORSO.
            switch (selectedModularArmour.armourType)
            {
                case ModularArmourSet.ArmourTypes.head:

                    oldModularArmour = currentHEAD;
                    // RemoveOldArmour returns its argument. That leaves oldModularArmour holding
                    // the displaced set, with its pieces already back under it and hidden, or null
                    // if the slot was empty.
                    oldModularArmour = RemoveOldArmour(currentHEAD);
                    // The new set is attached only after the old pieces are detached, so the two
                    // sets never share the same bones.
                    currentHEAD = AddNewArmour(selectedModularArmour);
                    break;

                case ModularArmourSet.ArmourTypes.arms:
                    
                    oldModularArmour = currentARMS;
                    oldModularArmour = RemoveOldArmour(currentARMS);
                    currentARMS = AddNewArmour(selectedModularArmour);
                    break;

                case ModularArmourSet.ArmourTypes.legs:
                    
                    oldModularArmour = currentLEGS;
                    oldModularArmour = RemoveOldArmour(currentLEGS);
                    currentLEGS = AddNewArmour(selectedModularArmour);
                    break;

                case ModularArmourSet.ArmourTypes.torso:
                    
                    oldModularArmour = currentTORSO;
                    oldModularArmour = RemoveOldArmour(currentTORSO);
                    currentTORSO = AddNewArmour(selectedModularArmour);
                    break;

                case ModularArmourSet.ArmourTypes.pack:
                    
                    oldModularArmour = currentPACK;
                    oldModularArmour = RemoveOldArmour(currentPACK);
                    currentPACK = AddNewArmour(selectedModularArmour);
                    break;
            }

            //REMOVE OLD COMPONENTS - DERIVES FROM THE MODULAR COMPONENT : MODCOMP SO CAN DELETE IN ONE STEP
            if (oldModularArmour != null)
            {
                // Destroyed only after its pieces have been moved back under it, so they are
                // removed with it instead of staying on the skeleton.
                oldModularArmour.DestroyMe();
            }

            // Retints all five slots, not only the one just swapped.
            SetMasterVertexColourTint();
        }
    }

    /// <summary>
    /// Game based call to mod the model based on the prefab "selectedModularArmour" provided
    /// </summary>
    /// <param name="newSet"></param>
    public void SwapArmourSet(ModularArmourSet newSet)
    {
        // Does the same work as the parameterless overload for a set passed in. There is no null
        // check, so a null newSet throws when armourType is read.
        switch (newSet.armourType)
        {
            case ModularArmourSet.ArmourTypes.head:

                oldModularArmour = RemoveOldArmour(currentHEAD);
                currentHEAD = AddNewArmour(newSet);
                break;

            case ModularArmourSet.ArmourTypes.arms:
                oldModularArmour = RemoveOldArmour(currentARMS);
                currentARMS = AddNewArmour(newSet);
                break;

            case ModularArmourSet.ArmourTypes.legs:
                
                oldModularArmour = RemoveOldArmour(currentLEGS);
                currentLEGS = AddNewArmour(newSet);
                break;

            case ModularArmourSet.ArmourTypes.torso:
                oldModularArmour = RemoveOldArmour(currentTORSO);
                currentTORSO = AddNewArmour(newSet);
                break;

            case ModularArmourSet.ArmourTypes.pack:
                oldModularArmour = RemoveOldArmour(currentPACK);
                currentPACK = AddNewArmour(newSet);
                break;
        }

        //REMOVE OLD COMPONENTS - DERIVES FROM THE MODULAR COMPONENT : MODCOMP SO CAN DELETE IN ONE STEP
        if (oldModularArmour != null)
        {
            // As in the other overload, the old set is destroyed only after its pieces are back
            // under it.
            oldModularArmour.DestroyMe();
        }

        // Retints every slot, not just the one replaced.
        SetMasterVertexColourTint();
    }

    /// <summary>
    /// both EDITOR & GAME called functions to spawn relevant bridges for each armor fragment
    /// </summary>
    /// <param name="newSet"></param>
    /// <returns></returns>
    ModularArmourSet AddNewArmour(ModularArmourSet newSet)
    {
        // Each piece is parented to the bone its childOf names, then snapped onto it with zero
        // local offset, identity rotation and scaleFactor scale, and made visible. A set with no
        // pieces comes back unchanged.
        for (int i = 0; i < newSet.armourPieces.Length; i++)
        {
            string thisChildIs = newSet.armourPieces[i].childOf.ToString();
            // The lookup uses childOf's text form, so a childOf that prints as boneHead lands on
            // bones.boneHead.
            newSet.armourPieces[i].pieceTransform.parent = boneTransforms[thisChildIs];
            newSet.armourPieces[i].pieceTransform.localPosition = Vector3.zero;
            newSet.armourPieces[i].pieceTransform.localRotation = Quaternion.identity;
            newSet.armourPieces[i].pieceTransform.localScale = Vector3.Scale(Vector3.one, scaleFactor);
            newSet.armourPieces[i].Show();
            SetGlowColour(newSet);
        }
        return newSet;
    }

    /// <summary>
    /// both EDITOR & GAME called functions to remove the pieces from the character for destruction
    /// </summary>
    /// <param name="oldSet"></param>
    /// <returns></returns>
    ModularArmourSet RemoveOldArmour(ModularArmourSet oldSet)
    {
        // Reverses AddNewArmour. Pieces go back under the set's thisTransform, take its world
        // position and unit scale, and are hidden, ready to be destroyed along with it. A null
        // argument is returned as null.
        if (oldSet != null)
        {
            for (int i = 0; i < oldSet.armourPieces.Length; i++)
            {
                // When thisTransform is null, this moves the piece to the scene root and leaves
                // its position where it is.
                oldSet.armourPieces[i].pieceTransform.parent = oldSet.thisTransform;
                if (oldSet.thisTransform != null)
                {
                    oldSet.armourPieces[i].pieceTransform.position = oldSet.thisTransform.position;
                }
                oldSet.armourPieces[i].pieceTransform.localScale = Vector3.one;
                oldSet.armourPieces[i].Hide();
            }
        }
        return oldSet;
    }
    #endregion

    #region BONE SYSTEM
    /// <summary>
    ///this function is used to create a dictionary for EVERYTHING so the bridges can be made
    ///from the prefabs, so they end up on the run-time model, hopefully!
    ///</summary>
    [ContextMenu("EDITOR: Find all Bones")]
    void FindAllBones()
    {
        // A missing child or an empty name returns early, leaving bones and boneTransforms as they
        // were.
        Transform chrModel = transform.Find(characterName);
        if (chrModel == null || characterName.Equals(string.Empty))
        {
            return;
        }

        //ENVIRONMENT "NO ARMOR" BONE RIG : NO ARMOUR
        bones.boneRoot = transform.Find(characterName + "/Bone_ROOT");
        bones.bonePelvis = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis");
        bones.boneSpineLower = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower");
        bones.boneSpineUpper = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper");
        bones.boneBackpack = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Backpack");
        bones.boneNeck = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck");
        bones.boneHead = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Head");

        //backpack attachment bone IK
        bones.boneStomach = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_stomach");

        //leg IK
        bones.boneThighL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Thigh_L");
        // Knee and calf are siblings under the thigh, and foot and toe continue the chain from the
        // calf; the thighs themselves hang off Bone_Spine_lower.
        bones.boneKneeL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Thigh_L/Bone_Knee_L");
        bones.boneCalfL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Thigh_L/Bone_Calf_L");
        bones.boneFootL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Thigh_L/Bone_Calf_L/Bone_Foot_L");
        bones.boneToeL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Thigh_L/Bone_Calf_L/Bone_Foot_L/Bone_Toe_L");

        bones.boneThighR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Thigh_R");
        bones.boneKneeR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Thigh_R/Bone_Knee_R");
        bones.boneCalfR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Thigh_R/Bone_Calf_R");
        bones.boneFootR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Thigh_R/Bone_Calf_R/Bone_Foot_R");
        bones.boneToeR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Thigh_R/Bone_Calf_R/Bone_Foot_R/Bone_Toe_R");

        //left arm IK
        bones.boneClavicleL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L");
        // The clavicles hang off Bone_Neck. Shoulder and upper arm are siblings under the
        // clavicle, and elbow and forearm are siblings under the upper arm.
        bones.boneShoulderL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L/Bone_Shoulder_L");
        bones.boneUpperArmL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L/Bone_UpperArm_L");
        bones.boneElbowL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L/Bone_UpperArm_L/Bone_Elbow_L");
        bones.boneForearmL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L/Bone_UpperArm_L/Bone_Forearm_L");
        bones.boneHandL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L/Bone_UpperArm_L/Bone_Forearm_L/Bone_Hand_L");

        //left punch
        bones.boneFinger1UpperL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L/Bone_UpperArm_L/Bone_Forearm_L/Bone_Hand_L/Bone_Finger1_upper_L");
        // Each finger's lower bone is a child of its upper bone, which is a child of the hand.
        bones.boneFinger1LowerL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L/Bone_UpperArm_L/Bone_Forearm_L/Bone_Hand_L/Bone_Finger1_upper_L/Bone_Finger1_lower_L");
        bones.boneFinger2UpperL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L/Bone_UpperArm_L/Bone_Forearm_L/Bone_Hand_L/Bone_Finger2_upper_L");
        bones.boneFinger2LowerL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L/Bone_UpperArm_L/Bone_Forearm_L/Bone_Hand_L/Bone_Finger2_upper_L/Bone_Finger2_lower_L");
        bones.boneFinger3UpperL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L/Bone_UpperArm_L/Bone_Forearm_L/Bone_Hand_L/Bone_Finger3_upper_L");
        bones.boneFinger3LowerL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L/Bone_UpperArm_L/Bone_Forearm_L/Bone_Hand_L/Bone_Finger3_upper_L/Bone_Finger3_lower_L");
        bones.boneFinger4UpperL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L/Bone_UpperArm_L/Bone_Forearm_L/Bone_Hand_L/Bone_Finger4_upper_L");
        bones.boneFinger4LowerL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L/Bone_UpperArm_L/Bone_Forearm_L/Bone_Hand_L/Bone_Finger4_upper_L/Bone_Finger4_lower_L");
        bones.boneThumbUpperL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L/Bone_UpperArm_L/Bone_Forearm_L/Bone_Hand_L/Bone_Thumb_upper_L");
        bones.boneThumbLowerL = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_L/Bone_UpperArm_L/Bone_Forearm_L/Bone_Hand_L/Bone_Thumb_upper_L/Bone_Thumb_lower_L");

        //right arm IK
        bones.boneClavicleR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R");
        bones.boneShoulderR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_Shoulder_R");
        bones.boneUpperArmR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R");
        bones.boneElbowR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R/Bone_Elbow_R");
        bones.boneForearmR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R/Bone_Forearm_R");
        bones.boneHandR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R/Bone_Forearm_R/Bone_Hand_R");

        //right punch
        bones.boneFinger1UpperR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R/Bone_Forearm_R/Bone_Hand_R/Bone_Finger1_upper_R");
        bones.boneFinger1LowerR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R/Bone_Forearm_R/Bone_Hand_R/Bone_Finger1_upper_R/Bone_Finger1_lower_R");
        bones.boneFinger2UpperR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R/Bone_Forearm_R/Bone_Hand_R/Bone_Finger2_upper_R");
        bones.boneFinger2LowerR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R/Bone_Forearm_R/Bone_Hand_R/Bone_Finger2_upper_R/Bone_Finger2_lower_R");
        bones.boneFinger3UpperR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R/Bone_Forearm_R/Bone_Hand_R/Bone_Finger3_upper_R");
        bones.boneFinger3LowerR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R/Bone_Forearm_R/Bone_Hand_R/Bone_Finger3_upper_R/Bone_Finger3_lower_R");
        bones.boneFinger4UpperR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R/Bone_Forearm_R/Bone_Hand_R/Bone_Finger4_upper_R");
        bones.boneFinger4LowerR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R/Bone_Forearm_R/Bone_Hand_R/Bone_Finger4_upper_R/Bone_Finger4_lower_R");
        bones.boneThumbUpperR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R/Bone_Forearm_R/Bone_Hand_R/Bone_Thumb_upper_R");
        bones.boneThumbLowerR = transform.Find(characterName + "/Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R/Bone_Forearm_R/Bone_Hand_R/Bone_Thumb_upper_R/Bone_Thumb_lower_R");

        // Rebuilt after the search so the map holds the Transforms just found.
        PopulateBoneDictionary();
    }

    private void PopulateBoneDictionary()
    {
        // Builds a new map on each call from the current bones fields, and null Transforms are
        // stored as values too. The keys are written out by hand, so adding a bone needs both a
        // Bones field and an entry here.
        boneTransforms = new Dictionary<string, Transform>(){
            { "boneRoot",bones.boneRoot },
            { "bonePelvis",bones.bonePelvis },
            { "boneSpineLower",bones.boneSpineLower },
            { "boneSpineUpper",bones.boneSpineUpper },
            { "boneBackpack",bones.boneBackpack },
            { "boneNeck",bones.boneNeck },
            { "boneHead",bones.boneHead },
            //backpack attachment bone IK
            { "boneStomach",bones.boneStomach },
            //leg IK
            { "boneThighL",bones.boneThighL },
            { "boneKneeL",bones.boneKneeL },
            { "boneCalfL",bones.boneCalfL },
            { "boneFootL",bones.boneFootL },
            { "boneToeL",bones.boneToeL },
            { "boneThighR",bones.boneThighR },
            { "boneKneeR",bones.boneKneeR },
            { "boneCalfR",bones.boneCalfR },
            { "boneFootR",bones.boneFootR },
            { "boneToeR",bones.boneToeR },
            //left arm IK
            { "boneClavicleL",bones.boneClavicleL },
            { "boneShoulderL",bones.boneShoulderL },
            { "boneUpperArmL",bones.boneUpperArmL },
            { "boneElbowL",bones.boneElbowL },
            { "boneForearmL",bones.boneForearmL },
            { "boneHandL",bones.boneHandL },
            //left punch
            { "boneFinger1UpperL",bones.boneFinger1UpperL },
            { "boneFinger1LowerL",bones.boneFinger1LowerL },
            { "boneFinger2UpperL",bones.boneFinger2UpperL },
            { "boneFinger2LowerL",bones.boneFinger2LowerL },
            { "boneFinger3UpperL",bones.boneFinger3UpperL },
            { "boneFinger3LowerL",bones.boneFinger3LowerL },
            { "boneFinger4UpperL",bones.boneFinger4UpperL },
            { "boneFinger4LowerL",bones.boneFinger4LowerL },
            { "boneThumbUpperL",bones.boneThumbUpperL },
            { "boneThumbLowerL",bones.boneThumbLowerL },
            //right arm IK
            { "boneClavicleR",bones.boneClavicleR },
            { "boneShoulderR",bones.boneShoulderR },
            { "boneUpperArmR",bones.boneUpperArmR },
            { "boneElbowR",bones.boneElbowR },
            { "boneForearmR",bones.boneForearmR },
            { "boneHandR",bones.boneHandR },
            //right punch
            { "boneFinger1UpperR",bones.boneFinger1UpperR },
            { "boneFinger1LowerR",bones.boneFinger1LowerR },
            { "boneFinger2UpperR",bones.boneFinger2UpperR },
            { "boneFinger2LowerR",bones.boneFinger2LowerR },
            { "boneFinger3UpperR",bones.boneFinger3UpperR },
            { "boneFinger3LowerR",bones.boneFinger3LowerR },
            { "boneFinger4UpperR",bones.boneFinger4UpperR },
            { "boneFinger4LowerR",bones.boneFinger4LowerR },
            { "boneThumbUpperR",bones.boneThumbUpperR },
            { "boneThumbLowerR",bones.boneThumbLowerR }
        };
    }

    #endregion
}
