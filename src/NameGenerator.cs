/*
 * Produces random given names, surnames and callsigns from newline-separated text assets under
 * Resources/Names. Each parsed list is kept in a static array, so a file is read again only when
 * its array is empty or, for gendered given names, when the gender folder changes. Lines are split
 * on '\n' and stripped of trailing '\r' and '\n' by GetSanitizedStrings. Given names come from one
 * of three equally likely sources: the gendered list, a hyphenated pair of Korean syllables, or a
 * gendered Indian list. Gender 0 selects female lists and 1 male; other gender values can end in
 * an empty string.
 */
using System;
using UnityEngine;

public static class NameGenerator
{
    /// <summary>
    /// Holds one gender's list at a time; givenNamesFolder records which one, so a request for the
    /// other gender reloads and replaces it.
    /// </summary>
    private static string[] givenNamesList = new string[0];
    private static string givenNamesFolder = String.Empty;
    private static string[] givenKorean1SList = new string[0];
    private static string[] givenKorean2SList = new string[0];
    private static string[] givenIndianFList = new string[0];
    private static string[] givenIndianMList = new string[0];
    private static string[] surnamesList = new string[0];
    private static string[] callsignsList = new string[0];

    /// <summary>
    /// Trims in place and returns the same array, so the caller's array changes too; Split on '\n'
    /// leaves a '\r' at the end of each line from a file with CRLF endings, and TrimEnd removes it.
    /// </summary>
    public static string[] GetSanitizedStrings(string[] stringList) {

        for (int i = 0; i < stringList.Length; i++) {
            stringList[i] = stringList[i].TrimEnd(new char[] { '\r', '\n' });
        }

        return stringList;

    }

    /// <summary>
    /// All five list checks run on every call, so the first call loads every given-name file that
    /// the random draw might need.
    /// </summary>
    public static string GetRandomGivenName(int gender) {

        TextAsset textFileTemp = null;
        string folderLocation =  String.Empty;

        // determine specific name lists based on gender
        switch (gender){
            case 0:
                folderLocation = "GivenNamesF";
                break;
            case 1:
                folderLocation = "GivenNamesM";
                break;
        }

        // if gendered list not loaded load it
        if (givenNamesList.Length <= 0 || (folderLocation.Length > 0 && givenNamesFolder != folderLocation)) {

            // Reloads when nothing is cached yet or a different gender folder is requested; with
            // an empty folderLocation (gender neither 0 nor 1), an already loaded list of either
            // gender is reused.
            textFileTemp = Resources.Load("Names/" + folderLocation) as TextAsset;
            givenNamesList = GetSanitizedStrings(textFileTemp.text.Split('\n'));
            givenNamesFolder = folderLocation;

        }

        // if Korean first list not loaded load it
        if (givenKorean1SList.Length <= 0) {

            // The Korean and Indian paths do not depend on gender, so these lists load once and
            // then stay fixed.
            textFileTemp = Resources.Load("Names/KoreanGivenFirstSyllable") as TextAsset;
            givenKorean1SList = GetSanitizedStrings(textFileTemp.text.Split('\n'));

        }

        // if Korean second list not loaded load it
        if (givenKorean2SList.Length <= 0) {

            textFileTemp = Resources.Load("Names/KoreanGivenSecondSyllable") as TextAsset;
            givenKorean2SList = GetSanitizedStrings(textFileTemp.text.Split('\n'));

        }

        // if Indian Female list not loaded load it
        if (givenIndianFList.Length <= 0) {

            textFileTemp = Resources.Load("Names/IndianGivenNamesF") as TextAsset;
            givenIndianFList = GetSanitizedStrings(textFileTemp.text.Split('\n'));

        }

        // if Indian Male list not loaded load it
        if (givenIndianMList.Length <= 0) {

            textFileTemp = Resources.Load("Names/IndianGivenNamesM") as TextAsset;
            givenIndianMList = GetSanitizedStrings(textFileTemp.text.Split('\n'));

        }


        // Range with int bounds excludes the upper bound, so this yields 0, 1 or 2, each with a
        // one-in-three chance.
        int anyNameList = UnityEngine.Random.Range(0, 3);
        switch (anyNameList) {

            case 0:
                // textFileTemp is the last asset loaded during this call, or null if every list
                // was already cached; its bool conversion is true only for a live Unity object, so
                // the length test covers the cached case.
                if (textFileTemp || givenNamesList.Length > 0) {
                    return givenNamesList[UnityEngine.Random.Range(0, givenNamesList.Length)];
                }
                break;
            case 1:
                // The first syllable is stripped of any carriage return or line feed, then joined
                // to the second with a hyphen, so syllables A and B give A-B.
                string korean = givenKorean1SList[UnityEngine.Random.Range(0, givenKorean1SList.Length)];
                korean = TotesSolmedexApprovedStringTrim(korean);
                korean += "-";
                korean += givenKorean2SList[UnityEngine.Random.Range(0, givenKorean2SList.Length)];
                return korean;
            case 2:

                // Indian names will be assigned by gender
                switch (gender) {
                    
                    case 0: // Female
                        return givenIndianFList[UnityEngine.Random.Range(0, givenIndianFList.Length)];

                    case 1: // Male
                        return givenIndianMList[UnityEngine.Random.Range(0, givenIndianMList.Length)];

                }
                // Reached only for a gender other than 0 or 1, which also matches no case in the
                // switch below and so returns String.Empty.
                break;

        }

        // Range(0, 11) yields 0 to 10, matching the eleven hard-coded names for each gender.
        switch (gender) {

            case 0: // Female
                switch (UnityEngine.Random.Range(0, 11)) {

                    case 0:
                        return "Abigail";
                    case 1:
                        return "Alexa";
                    case 2:
                        return "Amy";
                    case 3:
                        return "Beatrice";
                    case 4:
                        return "Betty";
                    case 5:
                        return "Jane";
                    case 6:
                        return "Jenny";
                    case 7:
                        return "Kathy";
                    case 8:
                        return "Laura";
                    case 9:
                        return "Matilda";
                    case 10:
                        return "Molly";

                }
                break;

            case 1: // Male
                switch (UnityEngine.Random.Range(0, 11)) {

                    case 0:
                        return "Alan";
                    case 1:
                        return "Andy";
                    case 2:
                        return "Andrew";
                    case 3:
                        return "Ed";
                    case 4:
                        return "Daniel";
                    case 5:
                        return "George";
                    case 6:
                        return "James";
                    case 7:
                        return "John";
                    case 8:
                        return "Kevin";
                    case 9:
                        return "Lance";
                    case 10:
                        return "Matt";

                }
                break;

        }

        // Reached when gender is neither 0 nor 1.
        return String.Empty;

    }

    /// <summary>
    /// Same load-once-then-draw pattern as the given names, with one surname list shared by all
    /// genders.
    /// </summary>
    public static string GetRandomSurName() {

        TextAsset textFileTemp = null;

        // if Surnames list not loaded load it
        if (surnamesList.Length <= 0) {

            textFileTemp = Resources.Load("Names/Surnames") as TextAsset;
            surnamesList = GetSanitizedStrings(textFileTemp.text.Split('\n'));

        }

        // textFileTemp is null when the list was already cached, so the length test carries that
        // case.
        if (textFileTemp || surnamesList.Length > 0) {
            return surnamesList[UnityEngine.Random.Range(0, surnamesList.Length)];
        }

        // Range(0, 11) yields 0 to 10, one value for each of the eleven hard-coded surnames.
        switch (UnityEngine.Random.Range(0, 11)) {

            case 0:
                return "Stone";
            case 1:
                return "White";
            case 2:
                return "Gupta";
            case 3:
                return "Doshi";
            case 4:
                return "Jagtap";
            case 5:
                return "Maddipoti";
            case 6:
                return "Gyeong";
            case 7:
                return "Gim";
            case 8:
                return "Ro";
            case 9:
                return "Koh";
            case 10:
                return "Myeong";

        }

        return String.Empty;

    }

    public static string GetRandomCallsign() {

        TextAsset textFileTemp = null;

        // if Callsigns list not loaded load it
        if (callsignsList.Length <= 0) {

            textFileTemp = Resources.Load("Names/Callsigns") as TextAsset;
            callsignsList = GetSanitizedStrings(textFileTemp.text.Split('\n'));

        }

        if (textFileTemp || callsignsList.Length > 0) {
            return callsignsList[UnityEngine.Random.Range(0, callsignsList.Length)];
        }

        // Range(0, 81) yields 0 to 80, one value for each hard-coded callsign case.
        switch (UnityEngine.Random.Range(0, 81)) {

            case 0:
                return "Tombstone";
            case 1:
                return "Ratchet";
            case 2:
                return "Gunner";
            case 3:
                return "Blitz";
            case 4:
                return "Lupus";
            case 5:
                return "Centaur";
            case 6:
                return "Cyclops";
            case 7:
                return "Deadshot";
            case 8:
                return "Maverick";
            case 9:
                return "Goose";
            case 10:
                return "Credits";
            case 11:
                return "Boomer";
            case 12:
                return "Rocker";
            case 13:
                return "Roller";
            case 14:
                return "Sequence";
            case 15:
                return "Thief";
            case 16:
                return "Warropr";
            case 17:
                return "Archer";
            case 18:
                return "Wizard";
            case 19:
                return "Lancer";
            case 20:
                return "Bomber";
            case 21:
                return "Robber";
            case 22:
                return "Knight";
            case 23:
                return "Mallet";
            case 24:
                return "Hammer";
            case 25:
                return "Box";
            case 26:
                return "Bobber";
            case 27:
                return "Rigel";
            case 28:
                return "Jade";
            case 29:
                return "Cream";
            case 30:
                return "Bait";
            case 31:
                return "Hugs";
            case 32:
                return "Smiles";
            case 33:
                return "Powder";
            case 34:
                return "Duckface";
            case 35:
                return "Pupper";
            case 36:
                return "Mittens";
            case 37:
                return "Kitty";
            case 38:
                return "Sunshine";
            case 39:
                return "Hustle";
            case 40:
                return "Flicker";
            case 41:
                return "Kool";
            case 42:
                return "Pixel";
            case 43:
                return "Ortho";
            case 44:
                return "Blade";
            case 45:
                return "Sleeper";
            case 46:
                return "Ogre";
            case 47:
                return "Orc";
            case 48:
                return "Strike";
            case 49:
                return "Alpha";
            case 50:
                return "Beta";
            case 51:
                return "Gamma";
            case 52:
                return "Delta";
            case 53:
                return "Epsilon";
            case 54:
                return "Zeta";
            case 55:
                return "Eta";
            case 56:
                return "Theta";
            case 57:
                return "Iota";
            case 58:
                return "Kappa";
            case 59:
                return "Lambda";
            case 60:
                return "Mu";
            case 61:
                return "Nu";
            case 62:
                return "Xi";
            case 63:
                return "Omicron";
            case 64:
                return "Pi";
            case 65:
                return "Rho";
            case 66:
                return "Sigma";
            case 67:
                return "Tau";
            case 68:
                return "Upsilon";
            case 69:
                return "Phi";
            case 70:
                return "Chi";
            case 71:
                return "Psi";
            case 72:
                return "Omega";
            case 73:
                return "Decker";
            case 74:
                return "Liner";
            case 75:
                return "Matter";
            case 76:
                return "Frog";
            case 77:
                return "Tiger";
            case 78:
                return "Lion";
            case 79:
                return "Beetle";
            case 80:
                return "Shaper";

        }

        return String.Empty;

    }

    /// <summary>
    /// Removes line-feed (10) and carriage-return (13) characters by rebuilding the string around
    /// each one found, comparing the ASCII-encoded byte at i. The string is re-encoded on every
    /// pass because it shrinks after each removal. After a removal i is set to 0, and the loop
    /// increment then resumes the scan at index 1.
    /// </summary>
    private static string TotesSolmedexApprovedStringTrim(string theStringParamObv) {
            
        string theStringObv = theStringParamObv;

        for (int i = 0; i < theStringObv.Length; i++) {

            Byte[] stringBytes = System.Text.Encoding.ASCII.GetBytes(theStringObv);
            if (stringBytes[i] == 10 || stringBytes[i] == 13) {
                // A character in the middle is dropped by joining the parts before and after it; a
                // final character is simply cut off.
                if (i < theStringObv.Length - 1) {
                    theStringObv = theStringObv.Substring(0, i) + theStringObv.Substring(i + 1, theStringObv.Length - i - 1);
                }
                else {
                    theStringObv = theStringObv.Substring(0, theStringObv.Length - 1);
                }
                i = 0;

            }

        }

        return theStringObv;

    }

}
