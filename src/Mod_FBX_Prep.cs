/*
 * Converts an imported character model, whose armour meshes sit as direct children of this object,
 * into five ModularArmourSet groups. BuildModularArmourSets, run from the inspector context menu,
 * creates and parents the set objects and sizes their piece arrays. FindAllMeshPieces then looks
 * up each mesh child by name into meshes. AddMeshPiecesToSets moves each mesh under its set
 * through InitializePiece, which tags it with an ArmourPiece naming the bone it follows.
 * InitializePiece also writes each piece into its set's array at the shared arrayStepper cursor,
 * so the calls per set must equal that set's array length.
 */
using UnityEngine;
using UnityEngine.UI;
public class Mod_FBX_Prep : MonoBehaviour
{
    /// <summary>
    /// Set objects created by BuildModularArmourSets; AddMeshPiecesToSets reads their transforms,
    /// so they must be assigned first.
    /// </summary>
    GameObject armSet;
    GameObject legSet;
    GameObject headSet;
    GameObject torsoSet;
    GameObject packSet;

    ArmourPiece[] armourPiecesArms;
    ArmourPiece[] armourPiecesLegs;
    ArmourPiece[] armourPiecesHead;
    ArmourPiece[] armourPiecesTorso;
    ArmourPiece[] armourPiecesPack;

    /// <summary>
    /// Prefix for the set object names; the default gives ModSet_ARMS, ModSet_LEGS, ModSet_HEAD,
    /// ModSet_TORSO and ModSet_PACK.
    /// </summary>
    public string setName = "ModSet";

    /// <summary>
    /// Next free slot in the current set's armourPieces array; AddMeshPiecesToSets resets it to 0
    /// before each set, and InitializePiece advances it by one per piece.
    /// </summary>
    int arrayStepper;

    /// <summary>
    /// Filled by FindAllMeshPieces and then read by AddMeshPiecesToSets; serializable so the found
    /// transforms show in the inspector.
    /// </summary>
    public MeshPieces meshes;
    [System.Serializable]
    public class MeshPieces
    {
        public Transform meshHelmet;
        public Transform meshPelvis;
        public Transform meshBackpack;
        public Transform meshStomach;
        public Transform meshChest;
        public Transform meshThighL;
        public Transform meshKneeL;
        public Transform meshCalfL;
        public Transform meshFootL;
        public Transform meshToeL;
        public Transform meshThighR;
        public Transform meshKneeR;
        public Transform meshCalfR;
        public Transform meshFootR;
        public Transform meshToeR;
        public Transform meshShoulderPadL;
        public Transform meshUpperArmL;
        public Transform meshElbowL;
        public Transform meshForearmL;
        public Transform meshHandL;
        public Transform meshFinger1UpperL;
        public Transform meshFinger1LowerL;
        public Transform meshFinger2UpperL;
        public Transform meshFinger2LowerL;
        public Transform meshFinger3UpperL;
        public Transform meshFinger3LowerL;
        public Transform meshFinger4UpperL;
        public Transform meshFinger4LowerL;
        public Transform meshThumbUpperL;
        public Transform meshThumbLowerL;
        public Transform meshShoulderPadR;
        public Transform meshUpperArmR;
        public Transform meshElbowR;
        public Transform meshForearmR;
        public Transform meshHandR;
        public Transform meshFinger1UpperR;
        public Transform meshFinger1LowerR;
        public Transform meshFinger2UpperR;
        public Transform meshFinger2LowerR;
        public Transform meshFinger3UpperR;
        public Transform meshFinger3LowerR;
        public Transform meshFinger4UpperR;
        public Transform meshFinger4LowerR;
        public Transform meshThumbUpperR;
        public Transform meshThumbLowerR;
    }

    /// <summary>
    /// A second run adds five more set objects. Because the first run moved the meshes under the
    /// old sets, the direct-child lookups then come back null.
    /// </summary>
    [ContextMenu("Build Modular Sets")]
    public void BuildModularArmourSets()
    {
        armSet = new GameObject(setName + "_ARMS", typeof(ModularArmourSet));
        legSet = new GameObject(setName + "_LEGS", typeof(ModularArmourSet));
        headSet = new GameObject(setName + "_HEAD", typeof(ModularArmourSet));
        torsoSet = new GameObject(setName + "_TORSO", typeof(ModularArmourSet));
        packSet = new GameObject(setName + "_PACK", typeof(ModularArmourSet));


        // The sets become children of this object, so the armour stays grouped under the model it
        // was built from.
        armSet.transform.SetParent(transform);
        legSet.transform.SetParent(transform);
        headSet.transform.SetParent(transform);
        torsoSet.transform.SetParent(transform);
        packSet.transform.SetParent(transform);

        armSet.GetComponent<ModularArmourSet>().armourType = ModularArmourSet.ArmourTypes.arms;
        legSet.GetComponent<ModularArmourSet>().armourType = ModularArmourSet.ArmourTypes.legs;
        headSet.GetComponent<ModularArmourSet>().armourType = ModularArmourSet.ArmourTypes.head;
        torsoSet.GetComponent<ModularArmourSet>().armourType = ModularArmourSet.ArmourTypes.torso;
        packSet.GetComponent<ModularArmourSet>().armourType = ModularArmourSet.ArmourTypes.pack;

        // Array lengths must match the InitializePiece calls per set. Arms get 28: 14 pieces per
        // side (upper arm, elbow, forearm, hand, eight finger segments, two thumb segments). Legs
        // get 10, five per side. Torso holds both shoulder pads plus pelvis, stomach and chest.
        armSet.GetComponent<ModularArmourSet>().armourPieces = new ArmourPiece[28];
        legSet.GetComponent<ModularArmourSet>().armourPieces = new ArmourPiece[10];
        headSet.GetComponent<ModularArmourSet>().armourPieces = new ArmourPiece[1];
        torsoSet.GetComponent<ModularArmourSet>().armourPieces = new ArmourPiece[5];
        packSet.GetComponent<ModularArmourSet>().armourPieces = new ArmourPiece[1];


        // Lookup must come before assignment because AddMeshPiecesToSets reads the meshes fields
        // this fills.
        FindAllMeshPieces();

        AddMeshPiecesToSets();
    }

    /// <summary>
    /// Transform.Find with a plain name searches only direct children, so each mesh must sit
    /// directly under this object. A missing name leaves its field null, and InitializePiece later
    /// throws a NullReferenceException on it.
    /// </summary>
    void FindAllMeshPieces()
    {
        meshes.meshHelmet = transform.Find("Mesh_Helmet");
        meshes.meshPelvis = transform.Find("Mesh_Pelvis");
        meshes.meshBackpack = transform.Find("Mesh_Backpack");
        meshes.meshStomach = transform.Find("Mesh_Stomach");
        meshes.meshChest = transform.Find("Mesh_Chest");
        meshes.meshThighL = transform.Find("Mesh_Thigh_L");
        meshes.meshKneeL = transform.Find("Mesh_Knee_L");
        meshes.meshCalfL = transform.Find("Mesh_Calf_L");
        meshes.meshFootL = transform.Find("Mesh_Foot_L");
        meshes.meshToeL = transform.Find("Mesh_Toe_L");
        meshes.meshThighR = transform.Find("Mesh_Thigh_R");
        meshes.meshKneeR = transform.Find("Mesh_Knee_R");
        meshes.meshCalfR = transform.Find("Mesh_Calf_R");
        meshes.meshFootR = transform.Find("Mesh_Foot_R");
        meshes.meshToeR = transform.Find("Mesh_Toe_R");
        meshes.meshShoulderPadL = transform.Find("Mesh_Shoulderpad_L");
        meshes.meshUpperArmL = transform.Find("Mesh_Upperarm_L");
        meshes.meshElbowL = transform.Find("Mesh_Elbow_L");
        // The forearm fields are filled from children named Lowerarm, not Forearm.
        meshes.meshForearmL = transform.Find("Mesh_Lowerarm_L");
        meshes.meshHandL = transform.Find("Mesh_Hand_L");
        meshes.meshFinger1UpperL = transform.Find("Mesh_Finger1_upper_L");
        meshes.meshFinger1LowerL = transform.Find("Mesh_Finger1_lower_L");
        meshes.meshFinger2UpperL = transform.Find("Mesh_Finger2_upper_L");
        meshes.meshFinger2LowerL = transform.Find("Mesh_Finger2_lower_L");
        meshes.meshFinger3UpperL = transform.Find("Mesh_Finger3_upper_L");
        meshes.meshFinger3LowerL = transform.Find("Mesh_Finger3_lower_L");
        meshes.meshFinger4UpperL = transform.Find("Mesh_Finger4_upper_L");
        meshes.meshFinger4LowerL = transform.Find("Mesh_Finger4_lower_L");
        meshes.meshThumbUpperL = transform.Find("Mesh_Thumb_upper_L");
        meshes.meshThumbLowerL = transform.Find("Mesh_Thumb_lower_L");
        meshes.meshShoulderPadR = transform.Find("Mesh_Shoulderpad_R");
        meshes.meshUpperArmR = transform.Find("Mesh_Upperarm_R");
        meshes.meshElbowR = transform.Find("Mesh_Elbow_R");
        meshes.meshForearmR = transform.Find("Mesh_Lowerarm_R");
        meshes.meshHandR = transform.Find("Mesh_Hand_R");
        meshes.meshFinger1UpperR = transform.Find("Mesh_Finger1_upper_R");
        meshes.meshFinger1LowerR = transform.Find("Mesh_Finger1_lower_R");
        meshes.meshFinger2UpperR = transform.Find("Mesh_Finger2_upper_R");
        meshes.meshFinger2LowerR = transform.Find("Mesh_Finger2_lower_R");
        meshes.meshFinger3UpperR = transform.Find("Mesh_Finger3_upper_R");
        meshes.meshFinger3LowerR = transform.Find("Mesh_Finger3_lower_R");
        meshes.meshFinger4UpperR = transform.Find("Mesh_Finger4_upper_R");
        meshes.meshFinger4LowerR = transform.Find("Mesh_Finger4_lower_R");
        meshes.meshThumbUpperR = transform.Find("Mesh_Thumb_upper_R");
        meshes.meshThumbLowerR = transform.Find("Mesh_Thumb_lower_R");

    }

    /// <summary>
    /// Each block points set at one group, resets arrayStepper, and adds that group's meshes in
    /// order, so their array indices follow the call order below.
    /// </summary>
    void AddMeshPiecesToSets()
    {
        Transform set;



        set = headSet.transform;
        arrayStepper = 0;
        InitializePiece(meshes.meshHelmet, set, ArmourPiece.ChildOf.boneHead);

        set = torsoSet.transform;
        arrayStepper = 0;
        // Shoulder pads go into the torso set, not the arm set: index 0 is the right pad, 1 the
        // left pad, 2 pelvis, 3 stomach and 4 chest.
        InitializePiece(meshes.meshShoulderPadR, set, ArmourPiece.ChildOf.boneShoulderR);
        InitializePiece(meshes.meshShoulderPadL, set, ArmourPiece.ChildOf.boneShoulderL);
        InitializePiece(meshes.meshPelvis, set, ArmourPiece.ChildOf.bonePelvis);
        InitializePiece(meshes.meshStomach, set, ArmourPiece.ChildOf.boneSpineLower);
        InitializePiece(meshes.meshChest, set, ArmourPiece.ChildOf.boneSpineUpper);

        set = packSet.transform;
        arrayStepper = 0;
        InitializePiece(meshes.meshBackpack, set, ArmourPiece.ChildOf.boneBackpack);

        set = legSet.transform;
        arrayStepper = 0;
        // Legs: the left side fills indices 0 to 4 from thigh down to toe, and the right side
        // fills 5 to 9.
        InitializePiece(meshes.meshThighL, set, ArmourPiece.ChildOf.boneThighL);
        InitializePiece(meshes.meshKneeL, set, ArmourPiece.ChildOf.boneKneeL);
        InitializePiece(meshes.meshCalfL, set, ArmourPiece.ChildOf.boneCalfL);
        InitializePiece(meshes.meshFootL, set, ArmourPiece.ChildOf.boneFootL);
        InitializePiece(meshes.meshToeL, set, ArmourPiece.ChildOf.boneToeL);
        InitializePiece(meshes.meshThighR, set, ArmourPiece.ChildOf.boneThighR);
        InitializePiece(meshes.meshKneeR, set, ArmourPiece.ChildOf.boneKneeR);
        InitializePiece(meshes.meshCalfR, set, ArmourPiece.ChildOf.boneCalfR);
        InitializePiece(meshes.meshFootR, set, ArmourPiece.ChildOf.boneFootR);
        InitializePiece(meshes.meshToeR, set, ArmourPiece.ChildOf.boneToeR);

        set = armSet.transform;
        arrayStepper = 0;
        // Arms: the left side fills indices 0 to 13 in this order: upper arm, elbow, forearm,
        // hand, then the upper and lower segment of each finger and the thumb.
        InitializePiece(meshes.meshUpperArmL, set, ArmourPiece.ChildOf.boneUpperArmL);
        InitializePiece(meshes.meshElbowL, set, ArmourPiece.ChildOf.boneElbowL);
        InitializePiece(meshes.meshForearmL, set, ArmourPiece.ChildOf.boneForearmL);
        InitializePiece(meshes.meshHandL, set, ArmourPiece.ChildOf.boneHandL);
        InitializePiece(meshes.meshFinger1UpperL, set, ArmourPiece.ChildOf.boneFinger1UpperL);
        InitializePiece(meshes.meshFinger1LowerL, set, ArmourPiece.ChildOf.boneFinger1LowerL);
        InitializePiece(meshes.meshFinger2UpperL, set, ArmourPiece.ChildOf.boneFinger2UpperL);
        InitializePiece(meshes.meshFinger2LowerL, set, ArmourPiece.ChildOf.boneFinger2LowerL);
        InitializePiece(meshes.meshFinger3UpperL, set, ArmourPiece.ChildOf.boneFinger3UpperL);
        InitializePiece(meshes.meshFinger3LowerL, set, ArmourPiece.ChildOf.boneFinger3LowerL);
        InitializePiece(meshes.meshFinger4UpperL, set, ArmourPiece.ChildOf.boneFinger4UpperL);
        InitializePiece(meshes.meshFinger4LowerL, set, ArmourPiece.ChildOf.boneFinger4LowerL);
        InitializePiece(meshes.meshThumbUpperL, set, ArmourPiece.ChildOf.boneThumbUpperL);
        InitializePiece(meshes.meshThumbLowerL, set, ArmourPiece.ChildOf.boneThumbLowerL);


        // The right side continues at index 14 in the same order, ending at 27, the last slot of
        // the 28-element array.
        InitializePiece(meshes.meshUpperArmR, set, ArmourPiece.ChildOf.boneUpperArmR);
        InitializePiece(meshes.meshElbowR, set, ArmourPiece.ChildOf.boneElbowR);
        InitializePiece(meshes.meshForearmR, set, ArmourPiece.ChildOf.boneForearmR);
        InitializePiece(meshes.meshHandR, set, ArmourPiece.ChildOf.boneHandR);
        InitializePiece(meshes.meshFinger1UpperR, set, ArmourPiece.ChildOf.boneFinger1UpperR);
        InitializePiece(meshes.meshFinger1LowerR, set, ArmourPiece.ChildOf.boneFinger1LowerR);
        InitializePiece(meshes.meshFinger2UpperR, set, ArmourPiece.ChildOf.boneFinger2UpperR);
        InitializePiece(meshes.meshFinger2LowerR, set, ArmourPiece.ChildOf.boneFinger2LowerR);
        InitializePiece(meshes.meshFinger3UpperR, set, ArmourPiece.ChildOf.boneFinger3UpperR);
        InitializePiece(meshes.meshFinger3LowerR, set, ArmourPiece.ChildOf.boneFinger3LowerR);
        InitializePiece(meshes.meshFinger4UpperR, set, ArmourPiece.ChildOf.boneFinger4UpperR);
        InitializePiece(meshes.meshFinger4LowerR, set, ArmourPiece.ChildOf.boneFinger4LowerR);
        InitializePiece(meshes.meshThumbUpperR, set, ArmourPiece.ChildOf.boneThumbUpperR);
        InitializePiece(meshes.meshThumbLowerR, set, ArmourPiece.ChildOf.boneThumbLowerR);
    }

    /// <summary>
    /// Turns one mesh into an armour piece of the given set and records it at the current
    /// arrayStepper slot. A 29th arm call, for example, would throw IndexOutOfRangeException.
    /// </summary>
    void InitializePiece(Transform pieceTransform, Transform setTransform, ArmourPiece.ChildOf childOf)
    {
        pieceTransform.SetParent(setTransform.transform);
        ArmourPiece piece = pieceTransform.gameObject.AddComponent<ArmourPiece>();
        piece.childOf = childOf;
        // pieceRenderer is null if the object has no MeshRenderer component, for example one that
        // renders through a SkinnedMeshRenderer.
        piece.pieceRenderer = pieceTransform.GetComponent<MeshRenderer>();
        // The set's ModularArmourSet component holds the array sized in BuildModularArmourSets.
        // Incrementing after the write keeps the cursor on the next free slot.
        setTransform.GetComponent<ModularArmourSet>().armourPieces[arrayStepper] = pieceTransform.GetComponent<ArmourPiece>();
        arrayStepper++;
    }
}
