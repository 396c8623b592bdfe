/*
 * Loads portrait sprites from Resources/Portraits and ability icons from Textures/Icons/Skills
 * into parallel arrays of sprites and their names. It then serves lookups by name, random picks by
 * a gender prefix, and wrap-around next and previous browsing. Start loads both sets and shows the
 * first portrait on targetUI. Every name lookup relies on spriteNames[i] naming spriteList[i],
 * which GetResourcePortraitList keeps true by rebuilding both arrays together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResourceLoader : MonoBehaviour {

    public GameObject targetUI;
    private Sprite[] spriteList;
    private string[] spriteNames;
    private Sprite[] abilitiesSpriteList;
    private string[] abilitiesSpriteNames;
    /// <summary>
    /// Filled by appending and never cleared here.
    /// </summary>
    private List<string> femalePortraitList = new List<string>();
    private List<string> malePortraitList = new List<string>();

    // Use this for initialization
    void Start () {

        GetResourcePortraitList();
        AssignSpriteToImage(targetUI, 0);
        GetUAAbilitiesList();

	}

    public string GetRandomFemalePortrait() {

        // Each call reloads the portraits and appends every name starting with f again, so after n
        // calls each name appears n times and all stay equally likely; with no such name, Count is
        // 0 and indexing throws.
        GetFemalePortraitList();
        int femalePortrait = UnityEngine.Random.Range(0, femalePortraitList.Count);
        return femalePortraitList[femalePortrait];

    }

    public string GetRandomMalePortrait() {

        GetMalePortraitList();
        int malePortrait = UnityEngine.Random.Range(0, malePortraitList.Count);
        return malePortraitList[malePortrait];

    }

    public string GetNextPortrait(string portraitName) {

        // An unknown name gets index Length, so next wraps to 0: with 5 names, 5 becomes 6, which
        // is reset to 0.
        int nextIndex = GetIndexOfPortraitName(portraitName);
        nextIndex++;
        if (nextIndex >= spriteNames.Length) {
            nextIndex = 0;
        }

        return spriteNames[nextIndex];

    }

	public string GetPrevPortrait(string portraitName) {

        // An unknown name gets Length, so stepping back lands on the last name: with 5 names, 5
        // becomes 4.
        int nextIndex = GetIndexOfPortraitName(portraitName);
        nextIndex--;
        if (nextIndex < 0) {
            nextIndex = spriteNames.Length - 1;
        }

        return spriteNames[nextIndex];

    }

    protected int GetIndexOfPortraitName(string portraitName) {

        for (int i = 0; i < spriteNames.Length; i++) {

            if (spriteNames[i] == portraitName) {
                return i;
            }

        }

        // Length serves as a not-found marker, one past the last valid index.
        return spriteNames.Length;

    }

    protected void GetFemalePortraitList() {

        GetResourcePortraitList();

        for (int i = 0; i < spriteNames.Length; i++) {

            // The gender prefix is the first character only and is case-sensitive, so only names
            // starting with lowercase f count.
            if (spriteNames[i].Substring(0, 1) == "f") {
                femalePortraitList.Add(spriteNames[i]);
            }

        }

    }

    protected void GetMalePortraitList() {

        GetResourcePortraitList();

        for (int i = 0; i < spriteNames.Length; i++) {

            if (spriteNames[i].Substring(0, 1) == "m") {
               malePortraitList.Add(spriteNames[i]);
            }

        }

    }

    protected void GetResourcePortraitList() {

        // Replaces both arrays on every call, so later name lookups see the latest load.
        spriteList = Resources.LoadAll<Sprite>("Portraits");
        spriteNames = new string[spriteList.Length];

        for (int i = 0; i < spriteNames.Length; i++) {

            spriteNames[i] = spriteList[i].name;

        }

    }

    protected void GetUAAbilitiesList() {

        abilitiesSpriteList = Resources.LoadAll<Sprite>("Textures/Icons/Skills");
        abilitiesSpriteNames = new string[abilitiesSpriteList.Length];

        for (int i = 0; i < abilitiesSpriteNames.Length; i++) {

            abilitiesSpriteNames[i] = abilitiesSpriteList[i].name;

        }

    }

    protected bool AssignSpriteToImage(GameObject uiImage, int spriteIndex) {

        Image imageComp = uiImage.GetComponent<Image>();

        // Succeeds only when the UI object has an Image and the index is below the sprite count,
        // so index 0 needs at least one portrait; the return value tells whether a sprite was set.
        if (imageComp && spriteList != null && spriteList.Length > spriteIndex) {

            imageComp.sprite = spriteList[spriteIndex];
            return true;

        }

        return false;

    }

    public void AssignPortraitByName(string portrait) {

        Image imageComp = targetUI.GetComponent<Image>();

        if (imageComp && spriteList != null) {

            for (int i = 0; i < spriteList.Length; i++) {

                // The first matching name wins; if none matches, the current sprite stays
                // unchanged.
                if (spriteNames[i] == portrait) {
                    imageComp.sprite = spriteList[i];
                    return;
                }

            }

        }

    }

    public Sprite GetPortraitSpriteByName(string portrait) {

        if (spriteList != null) {

            for (int i = 0; i < spriteList.Length; i++) {

                if (spriteNames[i] == portrait) {
                    return spriteList[i];
                }

            }

        }

        // Null when portraits are not loaded or no name matches.
        return null;

    }

    public void AssignPortraitToTargetByName(GameObject target, string portrait) {

        Image imageComp = target.GetComponent<Image>();

        if (imageComp && spriteList != null) {

            for (int i = 0; i < spriteList.Length; i++) {

                if (spriteNames[i] == portrait) {
                    imageComp.sprite = spriteList[i];
                    return;
                }

            }

        }

    }

    public void UpdateCurrentUnitPortrait(UnitClass curentUnitClass) {
        AssignPortraitByName(curentUnitClass.portrait);
    }

    public void UpdateTargetUnitPortrait(GameObject target, UnitClass curentUnitClass) {
        AssignPortraitToTargetByName(target, curentUnitClass.portrait);
    }

    public Sprite[] GetAbilitiesSpritesList() {

        // Returns the stored array itself, so a caller's changes are seen by later callers.
        return abilitiesSpriteList;

    }

    public string[] GetAbilitiesSpritesNames() {

        return abilitiesSpriteNames;

    }

}
