/*
 * Shows the selected unit's stats in a side panel and controls a portrait speech popup. Start
 * caches the popup Text and the GameController from the inspector-assigned objects. UpdateUnitText
 * then reads the controller's selectedUnit and its UnitClass and writes one labelled line per
 * resource, so it must not run before Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedUnitSidePanel : MonoBehaviour
{
    public GameObject gameMain, _SelectedUnitPortraitPanel, _SelectedUnitPortraitText;
    public GameObject _SelectedUnitPortrait;
    public GameObject healthText, actionText, attackText, armorText, commanderIcon;
    private GameController gc;
    private Text portraitText;
    private Color portraitPanelColor, portraitTextColor;
    /// <summary>
    /// Holds the UnitClass from the last UpdateUnitText call that had a selection; it is not
    /// cleared when the selection becomes empty.
    /// </summary>
    private UnitClass uc;

    // Use this for initialization
    private void Start()
    {
        portraitText = _SelectedUnitPortraitText.GetComponent<Text>();
        gc = gameMain.GetComponent<GameController>();
    }

    public void UpdateCommanderIcon()
    {
    }

    // Place dialogue in the speech popup over the selected unit portrait
    public void SetPortraitDialogue(Unit unit, string dialogue)
    {
        dialogue = unit.name + ":" + System.Environment.NewLine + "\"What was that noise?\"";
        portraitText.text = dialogue;
    }

    // Make portrait and text visible
    private void ShowPortraitText()
    {
        _SelectedUnitPortraitPanel.SetActive(true);
        _SelectedUnitPortraitText.SetActive(true);
    }

    // Hide portrait and text
    private void HidePortraitText()
    {
        _SelectedUnitPortraitPanel.SetActive(false);
        _SelectedUnitPortraitText.SetActive(false);
    }

    private void FadeInPortraitText()
    {
        ShowPortraitText();
    }

    private void FadeOutPortraitText()
    {
    }

    public void UpdateUnitText()
    {
        // Unity's bool conversion is false for a null or destroyed unit, so nothing is updated and
        // the previous text stays on screen.
        if (gc.selectedUnit)
        {
            var selectedUnitObject = gc.selectedUnit.gameObject;
            uc = selectedUnitObject.GetComponent<UnitClass>();

            UpdateResourceText(healthText, gc.selectedUnit.health, uc.maximumHealth, "Health ");
            // Armor passes -1 as its maximum, so only the current value is printed, e.g. "Armor
            // 3".
            UpdateResourceText(armorText, uc.armorRating, -1, "Armor ");
            UpdateResourceText(actionText, gc.selectedUnit.currMoves, uc.maximumAction, "Action ");
            UpdateResourceText(attackText, gc.selectedUnit.currAttacks, uc.maximumAttacks, "Attack ");

            gc.selectedUnit.UpdateUnitInfoOverlay();
        }
    }

    private void UpdateResourceText(
        GameObject resourceObject,
        int currentResource,
        int maximumResource,
        string prependString)
    {
        var resourceText = prependString;
        resourceText += currentResource.ToString();

        // A maximum of -1 marks a resource with no cap; otherwise current and maximum are joined
        // by a slash, e.g. health 7 of 10 gives "Health 7/10".
        if (maximumResource != -1)
        {
            resourceText += "/" + maximumResource.ToString();
        }

        resourceObject.GetComponent<Text>().text = resourceText;
    }
}
