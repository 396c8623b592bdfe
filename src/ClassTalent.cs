using UnityEngine;

/// <summary>
/// One of the eight talent slots that TalentManager builds for a marine (list index 0 to 7, tier
/// 1 Active, tier 1 Passive, ... tier 4 Passive). talentTaken is what the save, the character sheet
/// and TalentManager.GetTalentModifiers read; the bonuses themselves come from GetTalentModifiers.
/// </summary>
[System.Serializable]
public class ClassTalent
{
    public TalentManager talentManager;
    public TalentManager.MarineTalents talent;
    public bool talentTaken;

    /// <summary>
    /// Names the talent this slot holds and whether it is taken. The manager is taken from unit
    /// when none was set.
    /// </summary>
    public void SetTalent(GameObject unit, TalentManager.MarineTalents newTalent, bool taken)
    {
        if (talentManager == null && unit != null)
        {
            talentManager = unit.GetComponent<TalentManager>();
        }

        talent = newTalent;
        talentTaken = taken;
    }

    /// <summary>
    /// Used from an ability slot just before the marine fires at target (null when nothing is
    /// targeted yet). A talent not taken does nothing. A tier 1 active talent sets its attack and
    /// action costs and its effect values on the manager's per-unit modifiers, which are cleared
    /// first; every other talent works through GetTalentModifiers alone.
    /// </summary>
    public void UseTalent(GameObject target)
    {
        if (!talentTaken || talentManager == null)
        {
            return;
        }

        talentManager.ResetTalentModifiers();

        switch (talent)
        {
            case TalentManager.MarineTalents.LeaderTier1Active:
                talentManager.attackCost = TalentManager.flakCannonAttackCost;
                talentManager.actionCost = TalentManager.flakCannonActionCost;
                talentManager.accuracyPenalty = TalentManager.flakCannonAccuracyPenalty;
                talentManager.damagePenalty = TalentManager.flakCannonDamagePenalty;
                talentManager.armorPenetration = TalentManager.flakCannonArmorPenetration;
                break;

            case TalentManager.MarineTalents.ScoutTier1Active:
                talentManager.attackCost = TalentManager.scopedAttackCost;
                talentManager.actionCost = TalentManager.scopedActionCost;
                talentManager.accuracyBonus = TalentManager.scopedAccuracyBonus;
                talentManager.damageBonus = TalentManager.scopedDamageBonus;
                break;

            case TalentManager.MarineTalents.GrenadierTier1Active:
                talentManager.attackCost = TalentManager.pincerAttackCost;
                talentManager.actionCost = TalentManager.pincerActionCost;
                talentManager.attackReduction = TalentManager.pincerAttackReduction;
                talentManager.actionReduction = TalentManager.pincerActionReduction;
                break;

            case TalentManager.MarineTalents.SupportTier1Active:
                talentManager.attackCost = TalentManager.pointBlankAttackCost;
                talentManager.actionCost = TalentManager.pointBlankActionCost;
                talentManager.armorReduction = TalentManager.pointBlankArmorShred;
                break;

            case TalentManager.MarineTalents.EngineerTier1Active:
                talentManager.attackCost = TalentManager.servoBoosterAttackCost;
                talentManager.actionCost = TalentManager.servoBoosterActionCost;
                break;
        }
    }
}
