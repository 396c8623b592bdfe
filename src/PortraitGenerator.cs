/*
 * Gets a random portrait name from the _ResourceLoader object's ResourceLoader for gender 0
 * (female) or 1 (male), and returns the literal string "null" when the object or component is
 * missing or the gender is any other value.
 */
using UnityEngine;

public static class PortraitGenerator
{
    public static string GetRandomPortrait(int gender) {

        GameObject rlObj = GameObject.Find("_ResourceLoader");
        if (rlObj == null) {
            return "null";
        }

        ResourceLoader rlComp = rlObj.GetComponent<ResourceLoader>();
        if(rlComp == null) {
            return "null";
        }

        if (gender == 0) {
            return rlComp.GetRandomFemalePortrait();
        }
        else if (gender == 1) {
            return rlComp.GetRandomMalePortrait();
        }

        return "null";

    }

}
