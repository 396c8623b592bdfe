/// <summary>
/// The defensive talent modifiers that EnemyController reads when an enemy hits a marine, as
/// positions in the array from TalentManager.GetTalentModifiers. Each is the TalentModifierIndex
/// entry of the talent it stands for.
/// </summary>
public enum TalentModifierType {
	/// <summary>Mobility: cancels the hit.</summary>
	aimedShot = (int)TalentManager.TalentModifierIndex.MobilityDamageReduction,
	/// <summary>Armored Faceplate: less damage on the one hit in five that is a head shot.</summary>
	detA = (int)TalentManager.TalentModifierIndex.ReducedHeadshotDamage,
	/// <summary>Deflector Shield: less damage on every hit.</summary>
	detB = (int)TalentManager.TalentModifierIndex.DeflectorShieldDamageReduction,
	/// <summary>Ablative Armor: less damage from non-physical (laser, plasma, alien) weapons.</summary>
	detC = (int)TalentManager.TalentModifierIndex.NonPhysicalDamageArmor,
	/// <summary>Second Skin: natural armor taken off every hit.</summary>
	woundResist = (int)TalentManager.TalentModifierIndex.NaturalArmorBonus,
	/// <summary>Wired Reflexes: chance to dodge a ranged attack.</summary>
	wiredReflexes = (int)TalentManager.TalentModifierIndex.WiredReflexesDodgeChance,
	/// <summary>Vigilance: more damage mitigation while guarding.</summary>
	improvedMitigation = (int)TalentManager.TalentModifierIndex.VigilianceGuardDefenseBonus,
}
