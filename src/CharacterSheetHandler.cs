/*
 * Drives a talent-selection panel for the marine currently picked in a ship roster. Start caches
 * the Text components and finds a ShipDeckSelection, whose marineRoster and marineRosterIndex
 * every later method reads to locate the selected marine. OpenCharacterSheet sets the eight button
 * sprites for the marine's class. It then lights one highlighter per tier the marine's level
 * reaches and disables both buttons of any tier already taken before showing the panel. Hovering a
 * button writes that talent's rich-text description into the description label, and clicking calls
 * AssignTalentToMarine, which checks level and taken state, records the talent on the marine's
 * TalentManager and opens a message window. Closing that window also closes the sheet, so button
 * states are only recomputed on the next OpenCharacterSheet.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


/// <summary>
/// Expects each talent object to carry both a Button and an Image component, since
/// OpenCharacterSheet and SetClassTalentButtonImages fetch them with GetComponent on every call.
/// </summary>
public class CharacterSheetHandler : MonoBehaviour
{

    /// <summary>
    /// Root of the panel; shown as the last step of OpenCharacterSheet and hidden by
    /// CloseCharacterSheet and CloseMessageWindow.
    /// </summary>
    public GameObject characterSheet;
    /// <summary>
    /// Source of the Text that UpdateClassLabel writes; Start resolves it into classTalentText.
    /// </summary>
    public GameObject classTalentLabel;
    private Text classTalentText;
    /// <summary>
    /// Label for the hovered talent's description; Start caches its Text in talentText, which the
    /// MouseOver handlers fill and the MouseExit handlers clear.
    /// </summary>
    public GameObject selectedTalentDescription;
    private Text talentText;

    // class talents

    public GameObject talent11;
    /// <summary>
    /// Talent buttons are named by tier then option. The object for tier N, option M maps to
    /// talentList slot 2*(N-1)+(M-1) and to the click index one above that. For example, talent32
    /// is list slot 5 and click index 6.
    /// </summary>
    public GameObject talent12;
    public GameObject talent21;
    public GameObject talent22;
    public GameObject talent31;
    public GameObject talent32;
    public GameObject talent41;
    public GameObject talent42;

    /// <summary>
    /// One highlighter per tier. OpenCharacterSheet turns on those the marine's level reaches, then
    /// turns off any tier whose talent is already taken, so a lit highlighter marks a tier that is
    /// open and still unpicked.
    /// </summary>
    public GameObject talentRank1Highlighter;
    public GameObject talentRank2Highlighter;
    public GameObject talentRank3Highlighter;
    public GameObject talentRank4Highlighter;

    /// <summary>
    /// Disabled color for the chosen talent of a taken tier: opaque white, so the picked icon keeps
    /// full strength even though its button is non-interactable.
    /// </summary>
    private Color disabledTakenTalentColor = new Color(1, 1, 1, 1);
    /// <summary>
    /// Disabled color for the passed-over talent of a taken tier: white at alpha 0.2, which fades
    /// that icon.
    /// </summary>
    private Color disabledNotTakenTalentColor = new Color(1, 1, 1, 0.2f);

    /// <summary>
    /// Set in Start; its marineRoster and marineRosterIndex select the marine that every other
    /// method works on, so those methods depend on Start having assigned it.
    /// </summary>
    private ShipDeckSelection sds;
    /// <summary>
    /// Each class array is read at indices 0 to 7 in button order 11, 12, 21, 22, 31, 32, 41, 42,
    /// so it needs at least eight sprites in that order.
    /// </summary>
    public Sprite[] leaderClassTalentSprites;
    public Sprite[] scoutClassTalentSprites;
    public Sprite[] grenadierClassTalentSprites;
    public Sprite[] supportClassTalentSprites;
    public Sprite[] engineerClassTalentSprites;

    // message window

    public GameObject messageWindow;
    /// <summary>
    /// Text inside messageWindow; ShowMessageWindow sets it right after activating the window.
    /// </summary>
    public Text messageWindowText;

    void Start()
    {
        // The lookups run only when both labels are assigned in the inspector; otherwise
        // classTalentText, talentText and sds all stay null.
        if (classTalentLabel != null && selectedTalentDescription != null)
        {

            classTalentText = classTalentLabel.GetComponent<Text>();
            talentText = selectedTalentDescription.GetComponent<Text>();

            // GameObject.Find only returns active objects, so an object named _Ship_Menu_Buttons
            // with a ShipDeckSelection must be active when this Start runs.
            sds = GameObject.Find("_Ship_Menu_Buttons").GetComponent<ShipDeckSelection>();
        }
    }


    /// <summary>
    /// Only hides the panel; buttons, sprites and highlighters keep their state until
    /// OpenCharacterSheet sets them again.
    /// </summary>
    public void CloseCharacterSheet()
    {
        characterSheet.SetActive(false);
    }

    /// <summary>
    /// Rebuilds every visible part of the sheet from the selected marine on each call, because the
    /// same buttons are reused for whichever marine is selected.
    /// </summary>
    public void OpenCharacterSheet()
    {

        // Level and className come from the marine's UnitClass component, while descriptions and
        // the talent enum use the Unit component's marineClass, so both must name the same class.
        UnitClass marineClass = sds.marineRoster[sds.marineRosterIndex].GetComponent<UnitClass>();

        // change class talent button images...
        SetClassTalentButtonImages(marineClass.className);

        // Get Marine's slot level, and show highlight if appropriate...
        switch (marineClass.level)
        {
            // Each case lights the highlighters of ranks up to the level. For example, level 2
            // turns ranks 1 and 2 on and ranks 3 and 4 off. A negative level matches no case and
            // leaves the highlighters as the previous open left them.
            case 0:
                talentRank1Highlighter.SetActive(false);
                talentRank2Highlighter.SetActive(false);
                talentRank3Highlighter.SetActive(false);
                talentRank4Highlighter.SetActive(false);
                break;
            case 1:
                talentRank1Highlighter.SetActive(true);
                talentRank2Highlighter.SetActive(false);
                talentRank3Highlighter.SetActive(false);
                talentRank4Highlighter.SetActive(false);
                break;
            case 2:
                talentRank1Highlighter.SetActive(true);
                talentRank2Highlighter.SetActive(true);
                talentRank3Highlighter.SetActive(false);
                talentRank4Highlighter.SetActive(false);
                break;
            case 3:
                talentRank1Highlighter.SetActive(true);
                talentRank2Highlighter.SetActive(true);
                talentRank3Highlighter.SetActive(true);
                talentRank4Highlighter.SetActive(false);
                break;
        }

        // Sits outside the switch so that any level of 4 or more lights all four tiers; there are
        // only four.
        if (marineClass.level >= 4)
        {
            talentRank1Highlighter.SetActive(true);
            talentRank2Highlighter.SetActive(true);
            talentRank3Highlighter.SetActive(true);
            talentRank4Highlighter.SetActive(true);

        }



        // Make sure all Talent buttons are interactable as default...
        talent11.GetComponent<Button>().interactable = true;
        // Reset first because an earlier open, possibly for another marine, may have left buttons
        // disabled. Disabled colors from earlier opens stay in place, but they only show while a
        // button is non-interactable, and each disable below sets its color again.
        talent12.GetComponent<Button>().interactable = true;
        talent21.GetComponent<Button>().interactable = true;
        talent22.GetComponent<Button>().interactable = true;
        talent31.GetComponent<Button>().interactable = true;
        talent32.GetComponent<Button>().interactable = true;
        talent41.GetComponent<Button>().interactable = true;
        talent42.GetComponent<Button>().interactable = true;

        // Disable both talents of every tier this marine has already taken...
        TalentManager marineTalents = sds.marineRoster[sds.marineRosterIndex].GetComponent<TalentManager>();

        // talentList slots come in pairs per tier: 0 and 1 for tier 1, 2 and 3 for tier 2, and so
        // on. Taking either slot turns off that tier's highlighter and disables both buttons. The
        // taken one gets the opaque color and its sibling the faded one.
        if (marineTalents.talentList[0].talentTaken)
        {
            talentRank1Highlighter.SetActive(false);
            talent11.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent11.GetComponent<Button>(), disabledTakenTalentColor);
            talent12.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent12.GetComponent<Button>(), disabledNotTakenTalentColor);
        }

        // Mirror of the block above for the second option: talent12 keeps full color and talent11
        // fades.
        if (marineTalents.talentList[1].talentTaken)
        {
            talentRank1Highlighter.SetActive(false);
            talent12.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent12.GetComponent<Button>(), disabledTakenTalentColor);
            talent11.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent11.GetComponent<Button>(), disabledNotTakenTalentColor);
        }

        // Tier 2 uses slots 2 and 3. These checks run after the level highlighting, so a taken
        // tier loses its highlight even when the level reaches it.
        if (marineTalents.talentList[2].talentTaken)
        {
            talentRank2Highlighter.SetActive(false);
            talent21.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent21.GetComponent<Button>(), disabledTakenTalentColor);
            talent22.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent22.GetComponent<Button>(), disabledNotTakenTalentColor);
        }

        if (marineTalents.talentList[3].talentTaken)
        {
            talentRank2Highlighter.SetActive(false);
            talent22.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent22.GetComponent<Button>(), disabledTakenTalentColor);
            talent21.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent21.GetComponent<Button>(), disabledNotTakenTalentColor);
        }

        // Tier 3 uses slots 4 and 5, with the same pattern.
        if (marineTalents.talentList[4].talentTaken)
        {
            talentRank3Highlighter.SetActive(false);
            talent31.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent31.GetComponent<Button>(), disabledTakenTalentColor);
            talent32.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent32.GetComponent<Button>(), disabledNotTakenTalentColor);
        }

        if (marineTalents.talentList[5].talentTaken)
        {
            talentRank3Highlighter.SetActive(false);
            talent32.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent32.GetComponent<Button>(), disabledTakenTalentColor);
            talent31.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent31.GetComponent<Button>(), disabledNotTakenTalentColor);
        }

        // Tier 4 uses slots 6 and 7, so talentList must hold at least eight entries.
        if (marineTalents.talentList[6].talentTaken)
        {
            talentRank4Highlighter.SetActive(false);
            talent41.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent41.GetComponent<Button>(), disabledTakenTalentColor);
            talent42.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent42.GetComponent<Button>(), disabledNotTakenTalentColor);
        }

        if (marineTalents.talentList[7].talentTaken)
        {
            talentRank4Highlighter.SetActive(false);
            talent42.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent42.GetComponent<Button>(), disabledTakenTalentColor);
            talent41.GetComponent<Button>().interactable = false;
            SetButtonDisabledColor(talent41.GetComponent<Button>(), disabledNotTakenTalentColor);
        }

        // Shown last, so the panel appears with sprites, highlights and button states already set.
        characterSheet.SetActive(true);
    }

    /// <summary>
    /// ColorBlock is a struct, so Button.colors returns a copy; the edited copy must be assigned
    /// back for the new disabled color to take effect.
    /// </summary>
    void SetButtonDisabledColor(Button button, Color newDisabledColor)
    {
        ColorBlock buttonColorBlock = button.colors;
        buttonColorBlock.disabledColor = newDisabledColor;

        button.colors = buttonColorBlock;
    }

    /// <summary>
    /// Builds a rich-text heading: "Scout" gives "&lt;color=" plus the scout hex code plus
    /// "&gt;Scout Class Talents&lt;/color&gt;". A name outside the five cases gets no opening tag,
    /// so the text starts with the bare "&gt;".
    /// </summary>
    public void UpdateClassLabel(string className)
    {
        string classColorCode = ">" + className + " Class Talents</color>";
        // Starts as the tag-less tail so each case only has to prepend the opening color tag.
        string finalClassString = classColorCode;

        switch (className)
        {
            case "Leader":
                finalClassString = "<color=" + TextCodes.leaderClassColorHex + classColorCode;
                break;
            case "Scout":
                finalClassString = "<color=" + TextCodes.scoutClassColorHex + classColorCode;
                break;
            case "Grenadier":
                finalClassString = "<color=" + TextCodes.grenadierClassColorHex + classColorCode;
                break;
            case "Support":
                finalClassString = "<color=" + TextCodes.supportClassColorHex + classColorCode;
                break;
            case "Engineer":
                finalClassString = "<color=" + TextCodes.engineerClassColorHex + classColorCode;
                break;
        }

        // Needs classTalentText, which Start sets only when both labels are assigned.
        classTalentText.text = finalClassString;
    }

    /// <summary>
    /// Swaps the icons on all eight buttons to the class's sprite set. An unrecognized name matches
    /// no case, so the buttons keep the sprites from the last open.
    /// </summary>
    void SetClassTalentButtonImages(string className)
    {
        switch (className)
        {
            case "Leader":
                {
                    talent11.GetComponent<Image>().sprite = leaderClassTalentSprites[0];
                    talent12.GetComponent<Image>().sprite = leaderClassTalentSprites[1];
                    talent21.GetComponent<Image>().sprite = leaderClassTalentSprites[2];
                    talent22.GetComponent<Image>().sprite = leaderClassTalentSprites[3];
                    talent31.GetComponent<Image>().sprite = leaderClassTalentSprites[4];
                    talent32.GetComponent<Image>().sprite = leaderClassTalentSprites[5];
                    talent41.GetComponent<Image>().sprite = leaderClassTalentSprites[6];
                    talent42.GetComponent<Image>().sprite = leaderClassTalentSprites[7];
                }
                break;
            case "Scout":
                {
                    talent11.GetComponent<Image>().sprite = scoutClassTalentSprites[0];
                    talent12.GetComponent<Image>().sprite = scoutClassTalentSprites[1];
                    talent21.GetComponent<Image>().sprite = scoutClassTalentSprites[2];
                    talent22.GetComponent<Image>().sprite = scoutClassTalentSprites[3];
                    talent31.GetComponent<Image>().sprite = scoutClassTalentSprites[4];
                    talent32.GetComponent<Image>().sprite = scoutClassTalentSprites[5];
                    talent41.GetComponent<Image>().sprite = scoutClassTalentSprites[6];
                    talent42.GetComponent<Image>().sprite = scoutClassTalentSprites[7];
                }
                break;
            case "Grenadier":
                {
                    talent11.GetComponent<Image>().sprite = grenadierClassTalentSprites[0];
                    talent12.GetComponent<Image>().sprite = grenadierClassTalentSprites[1];
                    talent21.GetComponent<Image>().sprite = grenadierClassTalentSprites[2];
                    talent22.GetComponent<Image>().sprite = grenadierClassTalentSprites[3];
                    talent31.GetComponent<Image>().sprite = grenadierClassTalentSprites[4];
                    talent32.GetComponent<Image>().sprite = grenadierClassTalentSprites[5];
                    talent41.GetComponent<Image>().sprite = grenadierClassTalentSprites[6];
                    talent42.GetComponent<Image>().sprite = grenadierClassTalentSprites[7];
                }
                break;
            case "Support":
                {
                    talent11.GetComponent<Image>().sprite = supportClassTalentSprites[0];
                    talent12.GetComponent<Image>().sprite = supportClassTalentSprites[1];
                    talent21.GetComponent<Image>().sprite = supportClassTalentSprites[2];
                    talent22.GetComponent<Image>().sprite = supportClassTalentSprites[3];
                    talent31.GetComponent<Image>().sprite = supportClassTalentSprites[4];
                    talent32.GetComponent<Image>().sprite = supportClassTalentSprites[5];
                    talent41.GetComponent<Image>().sprite = supportClassTalentSprites[6];
                    talent42.GetComponent<Image>().sprite = supportClassTalentSprites[7];
                }
                break;
            case "Engineer":
                {
                    talent11.GetComponent<Image>().sprite = engineerClassTalentSprites[0];
                    talent12.GetComponent<Image>().sprite = engineerClassTalentSprites[1];
                    talent21.GetComponent<Image>().sprite = engineerClassTalentSprites[2];
                    talent22.GetComponent<Image>().sprite = engineerClassTalentSprites[3];
                    talent31.GetComponent<Image>().sprite = engineerClassTalentSprites[4];
                    talent32.GetComponent<Image>().sprite = engineerClassTalentSprites[5];
                    talent41.GetComponent<Image>().sprite = engineerClassTalentSprites[6];
                    talent42.GetComponent<Image>().sprite = engineerClassTalentSprites[7];
                }
                break;
        }
    }

    /// <summary>
    /// talentIndex runs from 1 to 8 in button order: 1 and 2 are tier 1, 3 and 4 tier 2, up to 7
    /// and 8 for tier 4.
    /// </summary>
    void AssignTalentToMarine(int talentIndex)
    {
        // get marine class...
        Unit.MarineClass marineClass = (Unit.MarineClass)sds.marineRoster[sds.marineRosterIndex].GetComponent<Unit>().marineClass;

        // get talent list and check to make sure not taken...
        TalentManager talentManager = sds.marineRoster[sds.marineRosterIndex].GetComponent<TalentManager>();

        // check for marine slot level...
        UnitClass marineClassManager = sds.marineRoster[sds.marineRosterIndex].GetComponent<UnitClass>();

        // Each level unlocks two indices, one tier. Level 1 allows indices 1 and 2, and level 2
        // allows up to 4. For example, level 1 with index 3 gives 2 < 3 and returns unchanged,
        // matching the tiers OpenCharacterSheet highlights.
        if (marineClassManager.level * 2 < talentIndex)
        {
            return;
        }

        // A slot already marked taken is left alone, so a repeated click changes nothing and shows
        // no message.
        if (talentManager.talentList[talentIndex - 1].talentTaken)
        {
            return;
        }

        // calling talentList is offset by one

        talentManager.talentList[talentIndex - 1].SetTalent(talentManager.gameObject, (TalentManager.MarineTalents)(talentIndex + 8 * (int)marineClass), true);

        // The SetTalent call above picks its MarineTalents value as talentIndex + 8 * class value,
        // giving each class a block of eight; with a class value of 2 and index 3 the cast gives
        // 19. The buttons are not refreshed here; OpenCharacterSheet recomputes them on the next
        // open.
        string talentName = GetTalentNameFromDescription(talentIndex, marineClass);

        // Closing this window through CloseMessageWindow also closes the sheet.
        ShowMessageWindow(talentName + " taken!");
    }

    /// <summary>
    /// Reuses the hover description and keeps only the text before the first '\n'. The descriptions
    /// begin with an opening color tag, so the returned name carries it, as in
    /// "&lt;color=...&gt;Scoped". Where Environment.NewLine is "\r\n", the name also ends in a
    /// carriage return.
    /// </summary>
    string GetTalentNameFromDescription(int talentIndex, Unit.MarineClass marineClass)
    {
        string talentDescription = string.Empty;

        // An index outside 1 to 8 leaves the description empty; Split then returns one empty
        // string, so the name is empty.
        switch (talentIndex)
        {
            case 1:
                talentDescription = GetTier11TalentDescription(marineClass);
                break;
            case 2:
                talentDescription = GetTier12TalentDescription(marineClass);
                break;
            case 3:
                talentDescription = GetTier21TalentDescription(marineClass);
                break;
            case 4:
                talentDescription = GetTier22TalentDescription(marineClass);
                break;
            case 5:
                talentDescription = GetTier31TalentDescription(marineClass);
                break;
            case 6:
                talentDescription = GetTier32TalentDescription(marineClass);
                break;
            case 7:
                talentDescription = GetTier41TalentDescription(marineClass);
                break;
            case 8:
                talentDescription = GetTier42TalentDescription(marineClass);
                break;
        }

        string[] splitDescription = talentDescription.Split('\n');
        string talentName = splitDescription[0];

        return talentName;

    }

    /// <summary>
    /// Activates the window before setting its text; it stays up until CloseMessageWindow runs.
    /// </summary>
    void ShowMessageWindow(string message)
    {
        messageWindow.SetActive(true);
        messageWindowText.text = message;
    }

    /// <summary>
    /// Hides the message and then the sheet, so after a talent is taken the sheet has to be
    /// reopened to show the new button states.
    /// </summary>
    public void CloseMessageWindow()
    {
        messageWindow.SetActive(false);
        CloseCharacterSheet();
    }

    /// <summary>
    /// Same conversion the hover handlers and AssignTalentToMarine do inline: the Unit component's
    /// marineClass cast to Unit.MarineClass.
    /// </summary>
    public Unit.MarineClass GetCurrentMarineClass()
    {
        return (Unit.MarineClass)sds.marineRoster[sds.marineRosterIndex].GetComponent<Unit>().marineClass;
    }

    /// <summary>
    /// Each tier description is rich text in one layout: the talent name in the class color, a line
    /// break, the tier tag, the closing color tag, a blank line, then the effect. Numbers are
    /// appended with ToString, so negatives read as "-1". A class outside the five cases returns
    /// the empty starting string.
    /// </summary>
    public string GetTier11TalentDescription(Unit.MarineClass marineClass)
    {
        string newText = string.Empty;

        switch (marineClass)
        {
            case Unit.MarineClass.Leader:
                newText = "<color=" + TextCodes.leaderClassColorHex + ">Flak Cannon" + System.Environment.NewLine + " Tier 1]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Ranged attacks penetrate target armor by " + (-1).ToString() + ".";
                break;
            case Unit.MarineClass.Scout:
                newText = "<color=" + TextCodes.scoutClassColorHex + ">Scoped" + System.Environment.NewLine + " [Tier 1]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Ranged attacks gain an extra " + 10.ToString() + "% chance to hit.";
                break;
            case Unit.MarineClass.Grenadier:
                newText = "<color=" + TextCodes.grenadierClassColorHex + ">Pincer" + System.Environment.NewLine + " [Tier 1]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Ranged attacks reduce targets' Action by " + (-1).ToString() + ".";
                break;
            case Unit.MarineClass.Support:
                newText = "<color=" + TextCodes.supportClassColorHex + ">Point Blank" + System.Environment.NewLine + " [Tier 1]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Ranged attacks shred target armor by " + (-4).ToString() + ".";
                break;
            case Unit.MarineClass.Engineer:
                newText = "<color=" + TextCodes.engineerClassColorHex + ">Servo Booster" + System.Environment.NewLine + " [Tier 1]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Grants " + 1.ToString() + " Action per attack.";
                break;
        }

        return newText;
    }

    /// <summary>
    /// Tier 1, second option; same layout as GetTier11TalentDescription, shown for talent12 and
    /// named for click index 2.
    /// </summary>
    public string GetTier12TalentDescription(Unit.MarineClass marineClass)
    {
        string newText = string.Empty;

        switch (marineClass)
        {
            case Unit.MarineClass.Leader:
                newText = "<color=" + TextCodes.leaderClassColorHex + ">Armored Faceplate" + System.Environment.NewLine + " [Tier 1]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Reduces headshot damage taken by " + 2.ToString() + ".";
                break;
            case Unit.MarineClass.Scout:
                newText = "<color=" + TextCodes.scoutClassColorHex + ">Second Skin" + System.Environment.NewLine + " [Tier 1]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Increases natural armor by " + 2.ToString() + ".";
                break;
            case Unit.MarineClass.Grenadier:
                newText = "<color=" + TextCodes.grenadierClassColorHex + ">Ablative Armor" + System.Environment.NewLine + " [Tier 1]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Reduces all non-physical damage by " + 2.ToString() + ".";
                break;
            case Unit.MarineClass.Support:
                newText = "<color=" + TextCodes.supportClassColorHex + ">Hulk" + System.Environment.NewLine + " [Tier 1]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Melee attacks deal " + 2.ToString() + " bonus damage.";
                break;
            case Unit.MarineClass.Engineer:
                newText = "<color=" + TextCodes.engineerClassColorHex + ">Stun Shots" + System.Environment.NewLine + " [Tier 1]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Ranged damage is increased by " + 2.ToString() + " against mechanical targets.";
                break;
        }

        return newText;
    }


    /// <summary>
    /// Tier 2, first option; several effects here are plain text with no inserted number.
    /// </summary>
    public string GetTier21TalentDescription(Unit.MarineClass marineClass)
    {
        string newText = string.Empty;

        switch (marineClass)
        {
            case Unit.MarineClass.Leader:
                newText = "<color=" + TextCodes.leaderClassColorHex + ">Field Medic" + System.Environment.NewLine + " [Tier 2]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Medkits restores an extra " + 3.ToString() + " Health.";
                break;
            case Unit.MarineClass.Scout:
                newText = "<color=" + TextCodes.scoutClassColorHex + ">Jinx" + System.Environment.NewLine + " [Tier 2]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Cursed Dice grant +50% chance to hit instead of -100%.";
                break;
            case Unit.MarineClass.Grenadier:
                newText = "<color=" + TextCodes.grenadierClassColorHex + ">Frag It" + System.Environment.NewLine + " [Tier 2]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Frag Grenades deal an additional " + 2.ToString() + " damage.";
                break;
            case Unit.MarineClass.Support:
                newText = "<color=" + TextCodes.supportClassColorHex + ">Pass the Ammunition" + System.Environment.NewLine + " [Tier 2]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Ammo Crates are doubled.";
                break;
            case Unit.MarineClass.Engineer:
                newText = "<color=" + TextCodes.engineerClassColorHex + ">Sands of Time" + System.Environment.NewLine + " [Tier 2]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Enemies only get +1 Action the following turn after using Hourglass.";
                break;
        }

        return newText;
    }


    /// <summary>
    /// Tier 2, second option; the Leader and Support effects insert negative values, which print
    /// with their minus sign.
    /// </summary>
    public string GetTier22TalentDescription(Unit.MarineClass marineClass)
    {
        string newText = string.Empty;

        switch (marineClass)
        {
            case Unit.MarineClass.Leader:
                newText = "<color=" + TextCodes.leaderClassColorHex + ">Smelter Rounds" + System.Environment.NewLine + " [Tier 2]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Ranged damage destroys " + (-2).ToString() + " Armor.";
                break;
            case Unit.MarineClass.Scout:
                newText = "<color=" + TextCodes.scoutClassColorHex + ">Stealthy" + System.Environment.NewLine + " [Tier 2]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Increases evasion by " + 15.ToString() + "% and lowers perceived threat to nearby enemies.";
                break;
            case Unit.MarineClass.Grenadier:
                newText = "<color=" + TextCodes.grenadierClassColorHex + ">Wing It" + System.Environment.NewLine + " [Tier 2]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Grants a " + 50.ToString() + "% chance to gain an additional Attack per turn.";
                break;
            case Unit.MarineClass.Support:
                newText = "<color=" + TextCodes.supportClassColorHex + ">Shark Rounds" + System.Environment.NewLine + " [Tier 2]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Ranged attacks reduce target's Max Health by " + (-1).ToString() + ".";
                break;
            case Unit.MarineClass.Engineer:
                newText = "<color=" + TextCodes.engineerClassColorHex + ">Controlled Bursts" + System.Environment.NewLine + " [Tier 2]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Basic ranged attacks no longer get a damage penalty for low squad ammo.";
                break;
        }

        return newText;
    }



    /// <summary>
    /// Tier 3, first option; shown when hovering talent31 and used for the name when index 5 is
    /// taken.
    /// </summary>
    public string GetTier31TalentDescription(Unit.MarineClass marineClass)
    {
        string newText = string.Empty;

        switch (marineClass)
        {
            case Unit.MarineClass.Leader:
                newText = "<color=" + TextCodes.leaderClassColorHex + ">Laser Leader" + System.Environment.NewLine + " [Tier 3]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Laser weapons gain a +" + 2.ToString() + " damage bonus.";
                break;
            case Unit.MarineClass.Scout:
                newText = "<color=" + TextCodes.scoutClassColorHex + ">Penetrator" + System.Environment.NewLine + " [Tier 3]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Ranged headshots gain a +" + 5.ToString() + " Critical Damage bonus.";
                break;
            case Unit.MarineClass.Grenadier:
                newText = "<color=" + TextCodes.grenadierClassColorHex + ">Boomer" + System.Environment.NewLine + " [Tier 3]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Ranged attacks gain a +" + 1.ToString() + " tile radius bonus.";
                break;
            case Unit.MarineClass.Support:
                newText = "<color=" + TextCodes.supportClassColorHex + ">Suppressing Fire" + System.Environment.NewLine + " [Tier 3]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Ranged attacks temporarily reduce the target's accuracy by " + 10.ToString() + "%.";
                break;
            case Unit.MarineClass.Engineer:
                newText = "<color=" + TextCodes.engineerClassColorHex + ">Visor Tech" + System.Environment.NewLine + " [Tier 3]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Grants a sight range bonus of " + 3.ToString() + " tiles.";
                break;
        }

        return newText;
    }

    /// <summary>
    /// Tier 3, second option; the Grenadier text inserts two numbers, the armor gained and its cap.
    /// </summary>
    public string GetTier32TalentDescription(Unit.MarineClass marineClass)
    {
        string newText = string.Empty;

        switch (marineClass)
        {
            case Unit.MarineClass.Leader:
                newText = "<color=" + TextCodes.leaderClassColorHex + ">Deflector Shield" + System.Environment.NewLine + " [Tier 3]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Prototype deflector shield mitigates up to " + 1.ToString() + " damage.";
                break;
            case Unit.MarineClass.Scout:
                newText = "<color=" + TextCodes.scoutClassColorHex + ">Mobility" + System.Environment.NewLine + " [Tier 3]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Reduces all regular melee damage to 0.";
                break;
            case Unit.MarineClass.Grenadier:
                newText = "<color=" + TextCodes.grenadierClassColorHex + ">Hardened Shell" + System.Environment.NewLine + " [Tier 3]</color>" + System.Environment.NewLine + System.Environment.NewLine + "At the end of player gain " + 2.ToString() + " Armor up to a max of " + 4.ToString() + ".";
                break;
            case Unit.MarineClass.Support:
                newText = "<color=" + TextCodes.supportClassColorHex + ">Mass Fire" + System.Environment.NewLine + " [Tier 3]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Ranged attacks have an extra " + 50.ToString() + "% accuracy when aiming at Center Mass.";
                break;
            case Unit.MarineClass.Engineer:
                newText = "<color=" + TextCodes.engineerClassColorHex + ">Wired Reflexes" + System.Environment.NewLine + " [Tier 3]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Grants a " + 15.ToString() + "% chance to completely avoid a regular ranged attack.";
                break;
        }

        return newText;
    }



    /// <summary>
    /// Tier 4, first option; matched to click index 7 and talentList slot 6.
    /// </summary>
    public string GetTier41TalentDescription(Unit.MarineClass marineClass)
    {
        string newText = string.Empty;

        switch (marineClass)
        {
            case Unit.MarineClass.Leader:
                newText = "<color=" + TextCodes.leaderClassColorHex + ">Shotgun Surgeon" + System.Environment.NewLine + " [Tier 4]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Center Mass shots randomly penalize target stats.";
                break;
            case Unit.MarineClass.Scout:
                newText = "<color=" + TextCodes.scoutClassColorHex + ">Brain Drain" + System.Environment.NewLine + " [Tier 4]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Headshots have a " + 15.ToString() + "% chance of dealing massive damage.";
                break;
            case Unit.MarineClass.Grenadier:
                newText = "<color=" + TextCodes.grenadierClassColorHex + ">Chainsplosion" + System.Environment.NewLine + " [Tier 4]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Enemies hit by splash damage initiate their own explosions.";
                break;
            case Unit.MarineClass.Support:
                newText = "<color=" + TextCodes.supportClassColorHex + ">Kiler Instinct" + System.Environment.NewLine + " [Tier 4]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Opening a door grants +" + 2.ToString() + " Attacks.";
                break;
            case Unit.MarineClass.Engineer:
                newText = "<color=" + TextCodes.engineerClassColorHex + ">Emergency Stim" + System.Environment.NewLine + " [Tier 4]</color>" + System.Environment.NewLine + System.Environment.NewLine + "If dealt lethal damage with a Medstim skill slotted, Engineer will revive with " + 4.ToString() + " Health.";
                break;
        }

        return newText;
    }

    /// <summary>
    /// Tier 4, second option; matched to click index 8 and talentList slot 7.
    /// </summary>
    public string GetTier42TalentDescription(Unit.MarineClass marineClass)
    {
        string newText = string.Empty;

        switch (marineClass)
        {
            case Unit.MarineClass.Leader:
                newText = "<color=" + TextCodes.leaderClassColorHex + ">Improvise and Adapt" + System.Environment.NewLine + " [Tier 4]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Ending the turn cycles all skill slots.";
                break;
            case Unit.MarineClass.Scout:
                newText = "<color=" + TextCodes.scoutClassColorHex + ">Vigilance" + System.Environment.NewLine + " [Tier 4]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Increases Guard damage mitigation to " + 3.ToString() + ".";
                break;
            case Unit.MarineClass.Grenadier:
                newText = "<color=" + TextCodes.grenadierClassColorHex + ">Smart Bombs" + System.Environment.NewLine + " [Tier 4]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Normal ranged attacks no longer deal area-of-effect damage to friendly units.";
                break;
            case Unit.MarineClass.Support:
                newText = "<color=" + TextCodes.supportClassColorHex + ">Sentry" + System.Environment.NewLine + " [Tier 4]</color>" + System.Environment.NewLine + System.Environment.NewLine + "Fires at any attacking enemy within range and line of sight.";
                break;
            case Unit.MarineClass.Engineer:
                newText = "<color=" + TextCodes.engineerClassColorHex + ">Target Painting" + System.Environment.NewLine + " [Tier 4]</color>" + System.Environment.NewLine + System.Environment.NewLine + "All marines will fire on this marine's target.";
                break;
        }

        return newText;
    }

    /// <summary>
    /// Each button has three callbacks: click assigns the talent by index, mouse over shows its
    /// description, mouse exit clears it. The click index is 2*(tier-1)+option, so talent11 passes
    /// 1.
    /// </summary>
    public void TalentButton11MouseClick()
    {
        AssignTalentToMarine(1);
    }

    public void TalentButton11MouseOver()
    {
        // The class is read fresh on every hover, so the text follows whichever marine sds
        // currently points at.
        Unit.MarineClass marineClass = (Unit.MarineClass)sds.marineRoster[sds.marineRosterIndex].GetComponent<Unit>().marineClass;

        talentText.text = GetTier11TalentDescription(marineClass);
    }

    public void TalentButton11MouseExit()
    {
        // Clearing on exit leaves the description label empty whenever no button is hovered.
        talentText.text = string.Empty;
    }

    /// <summary>
    /// Tier 1, option 2: index 2, talentList slot 1, allowed from level 1.
    /// </summary>
    public void TalentButton12MouseClick()
    {
        AssignTalentToMarine(2);
    }

    public void TalentButton12MouseOver()
    {
        Unit.MarineClass marineClass = (Unit.MarineClass)sds.marineRoster[sds.marineRosterIndex].GetComponent<Unit>().marineClass;

        talentText.text = GetTier12TalentDescription(marineClass);
    }

    public void TalentButton12MouseExit()
    {
        talentText.text = string.Empty;
    }

    /// <summary>
    /// Tier 2, option 1: index 3, so the click only takes effect at level 2 or more.
    /// </summary>
    public void TalentButton21MouseClick()
    {
        AssignTalentToMarine(3);
    }

    public void TalentButton21MouseOver()
    {
        Unit.MarineClass marineClass = (Unit.MarineClass)sds.marineRoster[sds.marineRosterIndex].GetComponent<Unit>().marineClass;

        talentText.text = GetTier21TalentDescription(marineClass);
    }

    public void TalentButton21MouseExit()
    {
        talentText.text = string.Empty;
    }

    /// <summary>
    /// Tier 2, option 2: index 4, the highest index level 2 allows.
    /// </summary>
    public void TalentButton22MouseClick()
    {
        AssignTalentToMarine(4);
    }

    public void TalentButton22MouseOver()
    {
        Unit.MarineClass marineClass = (Unit.MarineClass)sds.marineRoster[sds.marineRosterIndex].GetComponent<Unit>().marineClass;

        talentText.text = GetTier22TalentDescription(marineClass);
    }

    public void TalentButton22MouseExit()
    {
        talentText.text = string.Empty;
    }

    /// <summary>
    /// Tier 3, option 1: index 5, needing level 3.
    /// </summary>
    public void TalentButton31MouseClick()
    {
        AssignTalentToMarine(5);
    }

    public void TalentButton31MouseOver()
    {
        Unit.MarineClass marineClass = (Unit.MarineClass)sds.marineRoster[sds.marineRosterIndex].GetComponent<Unit>().marineClass;

        talentText.text = GetTier31TalentDescription(marineClass);
    }

    public void TalentButton31MouseExit()
    {
        talentText.text = string.Empty;
    }

    /// <summary>
    /// Tier 3, option 2: index 6.
    /// </summary>
    public void TalentButton32MouseClick()
    {
        AssignTalentToMarine(6);
    }

    public void TalentButton32MouseOver()
    {
        Unit.MarineClass marineClass = (Unit.MarineClass)sds.marineRoster[sds.marineRosterIndex].GetComponent<Unit>().marineClass;

        talentText.text = GetTier32TalentDescription(marineClass);
    }

    public void TalentButton32MouseExit()
    {
        talentText.text = string.Empty;
    }

    /// <summary>
    /// Tier 4, option 1: index 7, needing level 4.
    /// </summary>
    public void TalentButton41MouseClick()
    {
        AssignTalentToMarine(7);
    }

    public void TalentButton41MouseOver()
    {
        Unit.MarineClass marineClass = (Unit.MarineClass)sds.marineRoster[sds.marineRosterIndex].GetComponent<Unit>().marineClass;

        talentText.text = GetTier41TalentDescription(marineClass);
    }

    public void TalentButton41MouseExit()
    {
        talentText.text = string.Empty;
    }

    /// <summary>
    /// Tier 4, option 2: index 8, which maps to the last talentList slot, 7.
    /// </summary>
    public void TalentButton42MouseClick()
    {
        AssignTalentToMarine(8);
    }

    public void TalentButton42MouseOver()
    {
        // Like the other hover handlers, this replaces whatever description was showing, so no
        // stale text remains if an exit event was missed.
        Unit.MarineClass marineClass = (Unit.MarineClass)sds.marineRoster[sds.marineRosterIndex].GetComponent<Unit>().marineClass;

        talentText.text = GetTier42TalentDescription(marineClass);
    }

    public void TalentButton42MouseExit()
    {
        talentText.text = string.Empty;
    }

}
