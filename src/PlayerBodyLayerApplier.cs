/*
 * One second after start, moves every descendant of this object onto layer 31 and leaves this
 * object's own layer unchanged. Objects named playerWeapon, Bone_UpperArm_L or Bone_Forearm_R are
 * skipped, and so are all their descendants, because the recursion stops at an excluded name.
 */
using UnityEngine;

public class PlayerBodyLayerApplier : MonoBehaviour {

    void Start()
    {
        Invoke("TagPlayerBodyElements", 1);
    }

    void TagPlayerBodyElements()
    {
        TagAllChildElements(gameObject.transform);
    }

    void TagAllChildElements(Transform parent)
    {
        foreach (Transform child in parent)
        {
            if(IsExcludedObjectName(child.gameObject.name) == false)
            {
                child.gameObject.layer = 31;
                TagAllChildElements(child);
            }            
        }
    }

    bool IsExcludedObjectName(string objectName)
    {
        bool exclusion = false;

        if(objectName == "playerWeapon" || objectName == "Bone_UpperArm_L" || objectName == "Bone_Forearm_R")
        {
            exclusion = true;
        }

        return exclusion;
    }
	
}
