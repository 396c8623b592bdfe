using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tactical action bar's tooltip, opened by GAME_MAIN's pointer hooks on the attack, guard and
/// melee buttons and the three ability slots, and closed by ClearSkillTooltip. Every text is about
/// the selected marine; an ability's name, cost and description come from that marine's
/// UnitAbilities. The name plate in the bottom-right corner shows the selected marine's rank and
/// name.
/// </summary>
public class TooltipManager : MonoBehaviour
{
    public GameObject tooltipPanel;
    public Text tooltipText;
    public Text selectedUnitNameText;

    enum ActionTooltip
    {
        None,
        Attack,
        Guard,
        Melee,
        Ability
    }

    ActionTooltip shownTooltip = ActionTooltip.None;
    int shownAbilitySlot = -1;
    GameController gc;

    public void ShowAttackTooltip()
    {
        ShowTooltip(ActionTooltip.Attack, -1);
    }

    public void ShowGuardTooltip()
    {
        ShowTooltip(ActionTooltip.Guard, -1);
    }

    public void ShowMeleeTooltip()
    {
        ShowTooltip(ActionTooltip.Melee, -1);
    }

    /// <summary>
    /// Slots are 0-based, as UnitClass.GetUnitAbilitySlotType takes them.
    /// </summary>
    public void ShowAbilityTooltip(int abilitySlot)
    {
        ShowTooltip(ActionTooltip.Ability, abilitySlot);
    }

    /// <summary>
    /// Closes whichever action bar tooltip is open.
    /// </summary>
    public void HideAbilityTooltip()
    {
        shownTooltip = ActionTooltip.None;
        shownAbilitySlot = -1;

        if (tooltipPanel != null)
        {
            tooltipPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Called when the selection changes or an ability is used up: rewrites the name plate and the
    /// open tooltip for the marine now selected.
    /// </summary>
    public void RefreshActionBarTooltips()
    {
        Unit selectedUnit = GetSelectedUnit();

        if (selectedUnitNameText != null)
        {
            selectedUnitNameText.text = selectedUnit != null ? selectedUnit.GetComponent<UnitClass>().GetFullRankAndName() : string.Empty;
        }

        RefreshCurrentAbilityTooltip();
    }

    /// <summary>
    /// Rewrites the open tooltip, if any; with no marine selected it closes.
    /// </summary>
    public void RefreshCurrentAbilityTooltip()
    {
        if (shownTooltip == ActionTooltip.None)
        {
            return;
        }

        string text = GetTooltipText(shownTooltip, shownAbilitySlot);

        if (text.Length == 0)
        {
            if (tooltipPanel != null)
            {
                tooltipPanel.SetActive(false);
            }
            return;
        }

        if (tooltipText != null)
        {
            tooltipText.text = text;
        }

        if (tooltipPanel != null)
        {
            tooltipPanel.SetActive(true);
        }
    }

    void ShowTooltip(ActionTooltip tooltip, int abilitySlot)
    {
        shownTooltip = tooltip;
        shownAbilitySlot = abilitySlot;
        RefreshCurrentAbilityTooltip();
    }

    Unit GetSelectedUnit()
    {
        if (gc == null)
        {
            GameObject gameMain = GameObject.Find("GAME_MAIN");

            if (gameMain != null)
            {
                gc = gameMain.GetComponent<GameController>();
            }
        }

        return gc != null ? gc.selectedUnit : null;
    }

    /// <summary>
    /// Title, cost and effect on three lines, e.g. "Medkit", "3 Action" and the description. Empty
    /// when no marine is selected.
    /// </summary>
    string GetTooltipText(ActionTooltip tooltip, int abilitySlot)
    {
        Unit selectedUnit = GetSelectedUnit();

        if (selectedUnit == null)
        {
            return string.Empty;
        }

        UnitAbilities unitAbilities = selectedUnit.GetComponent<UnitAbilities>();
        UnitClass unitClass = selectedUnit.GetComponent<UnitClass>();
        string newLine = System.Environment.NewLine;

        switch (tooltip)
        {
            case ActionTooltip.Attack:
                return "Attack" + newLine
                    + unitAbilities.GetAbilityCost(UnitClass.UnitAbilities.BasicAttack) + newLine
                    + gc.GetMarineClassAttackEffectDescription(unitClass.className);

            case ActionTooltip.Guard:
                return "Guard" + newLine
                    + "4 Action and all Attack" + newLine
                    + "Takes " + EnemyController.guardDamageMitigation + " less damage from each hit until your next turn.";

            case ActionTooltip.Melee:
                return "Melee" + newLine
                    + "1 Attack" + newLine
                    + "A blast around the marine hurts nearby units without killing them and knocks down walls.";

            case ActionTooltip.Ability:
                UnitClass.UnitAbilities ability = unitClass.GetUnitAbilitySlotType(abilitySlot);
                return unitAbilities.GetAbilityName(ability) + newLine
                    + unitAbilities.GetAbilityCost(ability) + newLine
                    + unitAbilities.GetAbilityDescription(ability);
        }

        return string.Empty;
    }
}
