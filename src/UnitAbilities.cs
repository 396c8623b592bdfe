/*
 * Runs the consumable abilities held in the selected unit's three ability slots, and supplies the
 * display name, description text and cost text for each ability value. A slot trigger reads the
 * slot's ability and parses its cost text into Action and Attack amounts, then deducts them from
 * the selected unit. Only when both pools cover the cost does it run the matching effect handler,
 * empty the slot and refresh the tile nodes and action bar tooltips. Every handler acts on
 * gc.selectedUnit and reports through gc.dm dialogue, so a unit must be selected and Start must
 * have run before any trigger. The same cost text that GetAbilityCost returns publicly is parsed
 * to charge the unit, so its wording is part of the charging logic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitAbilities : MonoBehaviour
{
	/// <summary>
	/// Both controllers are taken from the one GAME_MAIN scene object in Start and stay null until
	/// then.
	/// </summary>
	private GameController gc;
	private GAME_MAIN gm;

	/// <summary>
	/// These four are scratch values for the latest DeductUnitAbilityCost call; each call
	/// overwrites all four before reading them, so they mean nothing between triggers.
	/// </summary>
	private bool hasEnoughAction;
	private bool hasEnoughAttack;
	private int actionCost;
	private int attackCost;

	/// <summary>
	/// Stays null until the first Marine Beacon use, which looks it up and keeps it for later uses.
	/// </summary>
	private SaveManager sm;

	/// <summary>
	/// Looks up the GAME_MAIN object twice, once for each component; any slot trigger before this
	/// runs would dereference null controllers.
	/// </summary>
	private void Start()
	{
		gc = GameObject.Find("GAME_MAIN").GetComponent<GameController>();
		gm = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();
	}
	/// <summary>
	/// The public names count slots from one, while the worker takes a zero-based index, so Slot1
	/// reads index 0 and Slot3 reads index 2.
	/// </summary>
	public void TriggerUnitAbilitySlot1()
	{
		TriggerUnitAbilitySlot(0);
	}
	public void TriggerUnitAbilitySlot2()
	{
		TriggerUnitAbilitySlot(1);
	}
	public void TriggerUnitAbilitySlot3()
	{
		TriggerUnitAbilitySlot(2);
	}
	/// <summary>
	/// The order is pay, run the effect, clear the slot, then refresh. A failed payment shows a
	/// refusal popup and leaves the slot filled.
	/// </summary>
	private void TriggerUnitAbilitySlot(int slot)
	{
		UnitClass unit = gc.selectedUnit.GetComponent<UnitClass>();

		// The cost is charged before the effect runs. On failure the method returns before the
		// effect, the slot clear and the refreshes.
		bool deducted = DeductUnitAbilityCost(unit.GetUnitAbilitySlotType(slot));

		if (!deducted)
		{
			gc.dm.MarineCantUseSkillDialogue(gc.selectedUnit.transform, "Can't use ability!");
			return;
		}

		// The slot is read again for the effect and cleared only afterwards, so each slotted
		// ability is used once.
		TriggerUnitAbility(unit.GetUnitAbilitySlotType(slot));
		unit.ClearUnitAbilitySlot(slot);

		// Refreshing comes last because both the cost and the effect can change Action, which the
		// tile nodes and tooltips reflect.
		gc.RefreshNearbyTileNodes();
		gm.RefreshActionBarTooltips();
	}
	/// <summary>
	/// One SkillsUsed point is added for any value passed. Values with no case below, such as Null,
	/// BasicAttack and SpaceStrike, get only that point.
	/// </summary>
	private void TriggerUnitAbility(UnitClass.UnitAbilities ua)
	{
		gm.ModScore(GAME_MAIN.PlayerScoreRatings.SkillsUsed, 1);

		switch (ua)
		{
			case UnitClass.UnitAbilities.AdrenalShot:
				UAAdrenalShot();
				break;
			case UnitClass.UnitAbilities.Medkit:
				UAMedkit();
				break;
			case UnitClass.UnitAbilities.SecurityReset:
				UASecurityReset();
				break;
			case UnitClass.UnitAbilities.AmmoCrate:
				UAAmmoCrate();
				break;
			case UnitClass.UnitAbilities.FragBomb:
				UAFragBomb();
				break;
			case UnitClass.UnitAbilities.FlashBomb:
				UAFlashBomb();
				break;
			case UnitClass.UnitAbilities.SmokeGrenade:
				UASmokeGrenade();
				break;
			case UnitClass.UnitAbilities.AcidBomb:
				UAAcidBomb();
				break;
			case UnitClass.UnitAbilities.ArmorPlating:
				UAArmorPlating();
				break;
			case UnitClass.UnitAbilities.TorberryReserve:
				UATorberryReserve();
				break;
			case UnitClass.UnitAbilities.RoboLube:
				UARoboLube();
				break;
			case UnitClass.UnitAbilities.TacticsManual:
				UATacticsManual();
				break;
			case UnitClass.UnitAbilities.LeadershipWhitepaper:
				UALeadershipWhitepaper();
				break;
			case UnitClass.UnitAbilities.Medstim:
				UAMedstim();
				break;
			case UnitClass.UnitAbilities.AtomPort:
				UAAtomport();
				break;
			case UnitClass.UnitAbilities.AlienPDA:
				UAAlienPDA();
				break;
			case UnitClass.UnitAbilities.MatrixJack:
				UAMatrixJack();
				break;
			case UnitClass.UnitAbilities.AlienSerum:
				UAAlienSerum();
				break;
			case UnitClass.UnitAbilities.NaniteSlurry:
				UANaniteSlurry();
				break;
			case UnitClass.UnitAbilities.Hourglass:
				UAHourglass();
				break;
			case UnitClass.UnitAbilities.Multipass:
				UAMultipass();
				break;
			case UnitClass.UnitAbilities.Flamethrower:
				UAFlamethrower();
				break;
			case UnitClass.UnitAbilities.RocketLauncher:
				UARocketLauncher();
				break;
			case UnitClass.UnitAbilities.GravityBomb:
				UAGravityBomb();
				break;
			case UnitClass.UnitAbilities.Lasershot:
				UALasershot();
				break;
			case UnitClass.UnitAbilities.MarineBeacon:
				UAMarineBeacon();
				break;
			case UnitClass.UnitAbilities.MercenaryBeacon:
				UAMercenaryBeacon();
				break;
			case UnitClass.UnitAbilities.RobotBeacon:
				UARobotBeacon();
				break;
			case UnitClass.UnitAbilities.AlienBeacon:
				UAAlienBeacon();
				break;
			case UnitClass.UnitAbilities.LuckyDice:
				UALuckyDice();
				break;
			case UnitClass.UnitAbilities.CursedDice:
				UACursedDice();
				break;
			case UnitClass.UnitAbilities.NanasGlasses:
				UANanasGlasses();
				break;
			case UnitClass.UnitAbilities.RhamanRay:
				UARhamanRay();
				break;
			case UnitClass.UnitAbilities.BabhasBasket:
				UABabhasBasket();
				break;
			case UnitClass.UnitAbilities.BooseBomb:
				UABooseBomb();
				break;
			case UnitClass.UnitAbilities.JozheesHandbook:
				UAJozheesHandbook();
				break;
			case UnitClass.UnitAbilities.AmmaalsPetal:
				UAAmmaalsPetal();
				break;
			case UnitClass.UnitAbilities.ShohoniesNectar:
				UAShohoniesNectar();
				break;
			case UnitClass.UnitAbilities.KUPRIPetriDish:
				UAKUPRIPetriDish();
				break;
			case UnitClass.UnitAbilities.YusBeaker:
				UAYusBeaker();
				break;
			case UnitClass.UnitAbilities.KimsTheorem:
				UAKimsTheorem();
				break;
			case UnitClass.UnitAbilities.MaPeisBlackHole:
				UAMaPeisBlackHole();
				break;
			case UnitClass.UnitAbilities.SpaceAvocado:
				UASpaceAvocado();
				break;
		}
	}
	/// <summary>
	/// Examples: AdrenalShot becomes "Adrenal Shot", AtomPort becomes "Atom Port", and AlienPDA
	/// becomes "Alien PDA" because acronym mode keeps a run of capitals together.
	/// </summary>
	public string GetAbilityName(UnitClass.UnitAbilities unitAbility)
	{
		string ua = unitAbility.ToString();
		ua = AddSpacesToMultiWord(ua, true);

		return ua;
	}
	string AddSpacesToMultiWord(string text, bool containsAcronyms)
	{
		// At most one space is added per character, so twice the input length is always enough
		// capacity.
		var newText = new System.Text.StringBuilder(text.Length * 2);
		// The first character is copied unchecked, so the input must not be empty; an enum's
		// ToString never returns an empty string.
		newText.Append(text[0]);
		for (int i = 1; i < text.Length; i++)
		{
			// The check against the previous character being a space keeps text that already has
			// spaces from getting doubled spaces. A capital in the last position is never split
			// off after another capital, because the look-ahead needs a next character.
			if (char.IsUpper(text[i])) 
				if ((text[i - 1] != ' ' && !char.IsUpper(text[i - 1])) || 
					(containsAcronyms && char.IsUpper(text[i - 1]) &&
					i < text.Length - 1 && !char.IsUpper(text[i + 1])))
					newText.Append(' ');

			newText.Append(text[i]);
		}
		
		return newText.ToString();
	}
	/// <summary>
	/// Any value without a case here falls through and returns an empty string.
	/// </summary>
	public string GetAbilityDescription(UnitClass.UnitAbilities unitAbility)
	{
		string description = string.Empty;

		switch (unitAbility)
		{
			case UnitClass.UnitAbilities.Null:
				description = "Empty ability slot.";
				break;
			case UnitClass.UnitAbilities.BasicAttack:
				description = "Targeted attack with this marine's primary weapon.";
				break;
			case UnitClass.UnitAbilities.AdrenalShot:
				description = "Restores up to 3 Action.";
				break;
			case UnitClass.UnitAbilities.Medkit:
				description = "Grants +3 Health.";
				break;
			case UnitClass.UnitAbilities.SecurityReset:
				description = "Closes all doors in a 4 tile radius.";
				break;
			case UnitClass.UnitAbilities.AmmoCrate:
				description = "Restores up to 20 Ammo.";
				break;
			case UnitClass.UnitAbilities.FragBomb:
				description = "Drops a smart bomb that deals up to 3 damage to enemy units in a 2 tile radius.";
				break;
			case UnitClass.UnitAbilities.FlashBomb:
				description = "Drops a smart bomb that strips up to 4 Action from enemy units in a 2 tile radius.";
				break;
			case UnitClass.UnitAbilities.SmokeGrenade:
				description = "Drops a grenade that obscures units on all nearby tiles.";
				break;
			case UnitClass.UnitAbilities.AcidBomb:
				description = "Drops a smart bomb that strips up to 2 Armor from enemy units in a 2 tile radius";
				break;
			case UnitClass.UnitAbilities.ArmorPlating:
				description = "Grants +2 Armor.";
				break;
			case UnitClass.UnitAbilities.TorberryReserve:
				description = "Decreases marine accuracy.";
				break;
			case UnitClass.UnitAbilities.RoboLube:
				description = "Increases sight range.";
				break;
			case UnitClass.UnitAbilities.TacticsManual:
				description = "Grants +1 Attack.";
				break;
			case UnitClass.UnitAbilities.LeadershipWhitepaper:
				description = "Grants +1 Empathy.";
				break;
			case UnitClass.UnitAbilities.Medstim:
				description = "Grants +5 Health and 20% chance to grant +1 Max Action.";
				break;
			case UnitClass.UnitAbilities.AtomPort:
				description = "Teleports marine to a random location.";
				break;
			case UnitClass.UnitAbilities.AlienPDA:
				description = "Confers a permanent +1 damage bonus against Alien units.";
				break;
			case UnitClass.UnitAbilities.MatrixJack:
				description = "Confers a permanent +1 damage bonus against Robot units.";
				break;
			case UnitClass.UnitAbilities.AlienSerum:
				description = "Inject for unknown results.";
				break;
			case UnitClass.UnitAbilities.NaniteSlurry:
				description = "Inject for unknown results.";
				break;
			case UnitClass.UnitAbilities.Hourglass:
				description = "Restores entire squad's Action but grants all enemies 2 Action.";
				break;
			case UnitClass.UnitAbilities.Multipass:
				description = "Activates Robot and Alien systems.";
				break;
			case UnitClass.UnitAbilities.SpaceStrike:
				description = "Calls down a space strike at the targeted location.";
				break;
			case UnitClass.UnitAbilities.Flamethrower:
				description = "Area denial fire, single use weapon.";
				break;
			case UnitClass.UnitAbilities.RocketLauncher:
				description = "Long range explosive, single use weapon.";
				break;
			case UnitClass.UnitAbilities.GravityBomb:
				description = "Gravity distortion, single use weapon.";
				break;
			case UnitClass.UnitAbilities.Lasershot:
				description = "Penetrating laser cannon, single use weapon.";
				break;
			case UnitClass.UnitAbilities.MarineBeacon:
				// The roster limit is read from GAME_MAIN.maxMarinesPerRoster on each call, so
				// this text follows that constant.
				description = "Warps in a friendly marine unit (requires fewer than " + GAME_MAIN.maxMarinesPerRoster.ToString() + " marines).";
				break;
			case UnitClass.UnitAbilities.MercenaryBeacon:
				description = "Warps in a friendly mercenary unit.";
				break;
			case UnitClass.UnitAbilities.RobotBeacon:
				description = "Warps in a hostile robot unit.";
				break;
			case UnitClass.UnitAbilities.AlienBeacon:
				description = "Warps in a hostile alien unit.";
				break;
			case UnitClass.UnitAbilities.LuckyDice:
				description = "Makes the next attack this turn have a +100% chance to hit.";
				break;
			case UnitClass.UnitAbilities.CursedDice:
				description = "Makes the next attack this turn have a -100% chance to hit.";
				break;
			case UnitClass.UnitAbilities.NanasGlasses:
				description = "Makes the next attack this turn have a +100% chance to crit.";
				break;
			case UnitClass.UnitAbilities.RhamanRay:
				description = "Explosive energy beam cannon, single use weapon.";
				break;
			case UnitClass.UnitAbilities.BabhasBasket:
				description = "Portable nuclear reactor, expensive!";
				break;
			case UnitClass.UnitAbilities.BooseBomb:
				description = "Restores up to one extra space strike.";
				break;
			case UnitClass.UnitAbilities.JozheesHandbook:
				description = "Fully restores squad health.";
				break;
			case UnitClass.UnitAbilities.AmmaalsPetal:
				description = "Has a mysterious effect.";
				break;
			case UnitClass.UnitAbilities.ShohoniesNectar:
				description = "Alien plant sap grants +1 Max Action.";
				break;
			case UnitClass.UnitAbilities.KUPRIPetriDish:
				description = "Cures any disease.";
				break;
			case UnitClass.UnitAbilities.YusBeaker:
				description = "Cures any poison.";
				break;
			case UnitClass.UnitAbilities.KimsTheorem:
				description = "Reveals enemy locations.";
				break;
			case UnitClass.UnitAbilities.MaPeisBlackHole:
				description = "Miniature black hole that devours any unit, single use weapon. Temporarily distorts time and space.";
				break;
			case UnitClass.UnitAbilities.SpaceAvocado:
				description = "Sells at market price.";
				break;
		}
		return description;
	}
	/// <summary>
	/// DeductUnitAbilityCost parses this text, so each entry must be exactly "No cost", or a single
	/// digit, a space and then "Action" or "Attack". A cost of ten or more would not be read
	/// correctly by the parsers below.
	/// </summary>
	public string GetAbilityCost(UnitClass.UnitAbilities unitAbility)
	{
		string cost = string.Empty;
		switch (unitAbility)
		{
			// Null and SpaceStrike are the two entries that cost nothing; both parsers return 0
			// for "No cost".
			case UnitClass.UnitAbilities.Null:
				cost = "No cost";
				break;
			case UnitClass.UnitAbilities.BasicAttack:
				cost = "1 Attack";
				break;
			case UnitClass.UnitAbilities.AdrenalShot:
				cost = "1 Action";
				break;
			case UnitClass.UnitAbilities.Medkit:
				cost = "3 Action";
				break;
			case UnitClass.UnitAbilities.SecurityReset:
				cost = "4 Action";
				break;
			case UnitClass.UnitAbilities.AmmoCrate:
				cost = "2 Action";
				break;
			case UnitClass.UnitAbilities.FragBomb:
				cost = "2 Action";
				break;
			case UnitClass.UnitAbilities.FlashBomb:
				cost = "2 Action";
				break;
			case UnitClass.UnitAbilities.SmokeGrenade:
				cost = "2 Action";
				break;
			case UnitClass.UnitAbilities.AcidBomb:
				cost = "3 Action";
				break;
			case UnitClass.UnitAbilities.ArmorPlating:
				cost = "1 Action";
				break;
			case UnitClass.UnitAbilities.TorberryReserve:
				cost = "1 Action";
				break;
			case UnitClass.UnitAbilities.RoboLube:
				cost = "1 Action";
				break;
			case UnitClass.UnitAbilities.TacticsManual:
				cost = "4 Action";
				break;
			case UnitClass.UnitAbilities.LeadershipWhitepaper:
				cost = "1 Action";
				break;
			case UnitClass.UnitAbilities.Medstim:
				cost = "4 Action";
				break;
			case UnitClass.UnitAbilities.AtomPort:
				cost = "4 Action";
				break;
			case UnitClass.UnitAbilities.AlienPDA:
				cost = "2 Action";
				break;
			case UnitClass.UnitAbilities.MatrixJack:
				cost = "2 Action";
				break;
			case UnitClass.UnitAbilities.AlienSerum:
				cost = "1 Action";
				break;
			case UnitClass.UnitAbilities.NaniteSlurry:
				cost = "1 Action";
				break;
			case UnitClass.UnitAbilities.Hourglass:
				cost = "1 Action";
				break;
			case UnitClass.UnitAbilities.Multipass:
				cost = "1 Action";
				break;
			case UnitClass.UnitAbilities.SpaceStrike:
				cost = "No cost";
				break;
			case UnitClass.UnitAbilities.Flamethrower:
				cost = "1 Attack";
				break;
			case UnitClass.UnitAbilities.RocketLauncher:
				cost = "1 Attack";
				break;
			case UnitClass.UnitAbilities.GravityBomb:
				cost = "1 Attack";
				break;
			case UnitClass.UnitAbilities.Lasershot:
				cost = "1 Attack";
				break;
			case UnitClass.UnitAbilities.MarineBeacon:
				cost = "2 Attack";
				break;
			case UnitClass.UnitAbilities.MercenaryBeacon:
				cost = "2 Attack";
				break;
			case UnitClass.UnitAbilities.RobotBeacon:
				cost = "2 Attack";
				break;
			case UnitClass.UnitAbilities.AlienBeacon:
				cost = "2 Attack";
				break;
			case UnitClass.UnitAbilities.LuckyDice:
				cost = "2 Action";
				break;
			case UnitClass.UnitAbilities.CursedDice:
				cost = "2 Action";
				break;
			case UnitClass.UnitAbilities.NanasGlasses:
				cost = "2 Action";
				break;
			case UnitClass.UnitAbilities.RhamanRay:
				cost = "1 Attack";
				break;
			case UnitClass.UnitAbilities.BabhasBasket:
				cost = "2 Action";
				break;
			case UnitClass.UnitAbilities.BooseBomb:
				cost = "4 Action";
				break;
			case UnitClass.UnitAbilities.JozheesHandbook:
				cost = "2 Action";
				break;
			case UnitClass.UnitAbilities.AmmaalsPetal:
				cost = "1 Action";
				break;
			case UnitClass.UnitAbilities.ShohoniesNectar:
				cost = "2 Action";
				break;
			case UnitClass.UnitAbilities.KUPRIPetriDish:
				cost = "2 Action";
				break;
			case UnitClass.UnitAbilities.YusBeaker:
				cost = "2 Action";
				break;
			case UnitClass.UnitAbilities.KimsTheorem:
				cost = "2 Action";
				break;
			case UnitClass.UnitAbilities.MaPeisBlackHole:
				cost = "2 Attack";
				break;
			case UnitClass.UnitAbilities.SpaceAvocado:
				cost = "1 Action";
				break;
		}
		return cost;
	}
	/// <summary>
	/// Converts the ability's cost text into two numbers and checks each against the selected
	/// unit's current pool. Action is checked against currMoves and Attack against currAttacks, and
	/// each pool is reduced through ModAction or ModAttack when its check passes.
	/// </summary>
	bool DeductUnitAbilityCost(UnitClass.UnitAbilities unitAbility)
	{
		hasEnoughAction = false;
		hasEnoughAttack = false;
		// Examples: "2 Attack" gives actionCost 0 and attackCost 2. "3 Action" gives 3 and 0. "No
		// cost" gives 0 and 0, so both checks pass with nothing deducted.
		actionCost = GetUnitAbilityActionCost(GetAbilityCost(unitAbility));
		attackCost = GetUnitAbilityAttackCost(GetAbilityCost(unitAbility));

		//CHECK FOR ACTION POINTS
		if (gc.selectedUnit.currMoves >= actionCost)
		{
			hasEnoughAction = true;
			//DEDUCT COST
			gc.selectedUnit.ModAction(-1 * actionCost);
		}
		//CHECK FOR ATTACK POINTS
		if (gc.selectedUnit.currAttacks >= attackCost)
		{
			hasEnoughAttack = true;
			//DEDUCT COST
			gc.selectedUnit.ModAttack(-1 * attackCost);
		}

		// This is true only when both pools covered their cost; TriggerUnitAbilitySlot uses it to
		// decide whether the effect runs.
		return hasEnoughAction && hasEnoughAttack;
	}
	/// <summary>
	/// Returns zero for free abilities and for costs naming Attack; otherwise it returns the
	/// leading digit. For "4 Action" it reads "Action" at character positions 2 to 7 and returns 4.
	/// </summary>
	int GetUnitAbilityActionCost(string abilityCost)
	{
		// The "No cost" comparison must come first. That string has only 7 characters and
		// Substring(2, 6) needs 8, so the short-circuit is what avoids an exception.
		if(abilityCost == "No cost" || abilityCost.Substring(2, 6) == "Attack")
		{
			return 0;
		}

		int cost; 
		// Only the first character is parsed. If it is not a digit, TryParse fails and leaves cost
		// at 0.
		string actionCost = abilityCost.Substring(0, 1);
		int.TryParse(actionCost, out cost);

		return cost;
	}
	/// <summary>
	/// Mirrors the Action parser: zero for "No cost" or any cost naming Action, otherwise the
	/// leading digit, so "2 Attack" yields 2.
	/// </summary>
	int GetUnitAbilityAttackCost(string abilityCost)
	{
		if (abilityCost == "No cost" || abilityCost.Substring(2, 6) == "Action")
		{
			return 0;
		}

		int cost;
		string attackCost = abilityCost.Substring(0, 1);
		int.TryParse(attackCost, out cost);

		return cost;
	}
	/// <summary>
	/// Adds the gap between maximum and current Action, capped at 3. Example: a maximum of 6 and
	/// current 1 leaves a gap of 5, which is capped to add 3. A maximum of 6 and current 5 adds 1.
	/// </summary>
	void UAAdrenalShot()
	{
		int adr = 3;

		//Grab unit's max moves...
		int unitMaxMove = gc.selectedUnit.gameObject.GetComponent<UnitClass>().maximumAction;

		//...to calculate their difference from current moves.
		int unitMoveDiff = unitMaxMove - gc.selectedUnit.currMoves;
		// Nothing is added when the unit is already at or above its maximum, but the dialogue
		// below is shown either way.
		if (unitMoveDiff > 0)
		{
			//If the current difference is greater than the fixed amount...
			if (unitMoveDiff > adr)
				//...cap the action add at that fixed amount.
				unitMoveDiff = adr;

			//Otherwise, add the difference.
			gc.selectedUnit.ModAction(unitMoveDiff);
			//Refresh node colors.
			gc.RefreshNearbyTileNodes();
		}
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Adrenal Shot</color>: Restored up to +3 Action!", true, true);
	}
	void UAMedkit()
	{
		// The talent array is indexed by a TalentModifierIndex value cast to int, the same pattern
		// every talent-aware handler here uses.
		int[] talentMods = TalentManager.GetTalentModifiers(gc.selectedUnit);
		int medicalKnowledgeMod = talentMods[(int)TalentManager.TalentModifierIndex.FieldMedicHealthRestoreBonus];

		// The talent bonus is added to the base 3, so a bonus of 2 heals 5, while the dialogue
		// text always says +3.
		int healAmount = 3 + medicalKnowledgeMod;

		gc.selectedUnit.ModHealth(healAmount);
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Medkit</color>: Granted +3 Health!", true, true);
	}
	/// <summary>
	/// Closes open doors in a square reaching 4 tiles in each direction from the unit, clamped to
	/// the map, skipping the unit's own tile and any tile that holds units.
	/// </summary>
	void UASecurityReset()
	{
		int radius = 4;
		// The unit's world x and z, rounded, serve as the tile column and row used to build the
		// door and node object names.
		int tileX = Mathf.RoundToInt(gc.selectedUnit.gameObject.transform.position.x);
		int tileY = Mathf.RoundToInt(gc.selectedUnit.gameObject.transform.position.z);
		// Bounds are clamped to tile indices 0 to 63. Example: a unit on tile (2, 10) scans x from
		// 0 to 6 and y from 6 to 14.
		int startX = tileX - radius;
		if (startX < 0)
			startX = 0;
		int endX = tileX + radius;
		if (endX > 63)
			endX = 63;

		int startY = tileY - radius;
		if (startY < 0)
			startY = 0;
		int endY = tileY + radius;
		if (endY > 63)
			endY = 63;

		GameObject door, node;
		DoorHandler dh;

		for (int x = startX; x <= endX; x++)
		{
			for(int y = startY; y <= endY; y++)
			{
				// The unit's own tile is skipped.
				if (x == tileX && y == tileY)
					continue;

				// Doors and nodes are found by name for every tile. That is up to 80 tiles and two
				// scene-wide Find calls each per use, and a door counts only if it is named
				// door_x_y with matching coordinates.
				door = GameObject.Find("door_" + x + "_" + y);
				node = GameObject.Find("node_" + x + "_" + y);
				// A door is closed only when its tile's node holds no units and the door is
				// currently open.
				if(door != null && node.GetComponent<TileNode>().units.Count == 0)
				{
					dh = door.GetComponent<DoorHandler>();

					if(dh != null && !dh.doorClosed)
					{
						dh.CloseDoor();
					}
				}
			}
		}
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Security Reset</color>: Nearby doors closed!", true, true);
	}
	void UAAmmoCrate()
	{
		int[] talentMods = TalentManager.GetTalentModifiers(gc.selectedUnit);
		int passTheAmmoRefillMod = talentMods[(int)TalentManager.TalentModifierIndex.PassTheAmmunitionBonus];

		// Any positive bonus doubles the refill, which the dialogue reports as +40; the bonus size
		// beyond being positive makes no difference.
		if (passTheAmmoRefillMod > 0)
		{
			gc.RefillAmmoCrate();
			gc.RefillAmmoCrate();
			gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Ammo Crate, Pass the Ammunition</color>: Restored up to +40 Ammo!", true, true);
		}
		else
		{
			gc.RefillAmmoCrate();
			gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Ammo Crate</color>: Restored up to +20 Ammo!", true, true);
		}
	}
	/// <summary>
	/// Deals area damage to enemies within 2.5 of the thrower, with the Frag It talent adding to
	/// the base 3 per enemy.
	/// </summary>
	void UAFragBomb()
	{
		int[] talentMods = TalentManager.GetTalentModifiers(gc.selectedUnit);
		int blastBonusMod = talentMods[(int)TalentManager.TalentModifierIndex.FragItDamageBonus];

		// The explosion handler is looked up by name on each use to start the throw. The damage
		// below is applied directly in this call.
		ExplosionTrigger et = GameObject.Find("_ExplosionHandler").GetComponent<ExplosionTrigger>();
		et.ThrowFragBombAtTarget(gc.selectedUnit.gameObject);

		int damage = 3;
		int cappedDamage;
		float radius = 2.5f;
		List<Unit> nearbyEnemies = gc.GetEnemyUnitsInRange(gc.selectedUnit.gameObject.transform.position, radius);
		Unit enemy = null;
		for (int i = 0; i < nearbyEnemies.Count; i++)
		{
			enemy = nearbyEnemies[i];
			// The BlastBonus talent is added to the damage, which GetCappedAoeDamage then caps
			// against the enemy's current health and returns as a negative health change.
			cappedDamage = gc.GetCappedAoeDamage(damage + blastBonusMod, enemy.health);
			enemy.ModHealth(cappedDamage);
			enemy.TriggerMarineDamageDialogue(-1 * cappedDamage, 0);
		}
		// Only the last enemy in the list plays the hit animation. With no enemies, enemy stays
		// null and this is skipped.
		if(enemy != null)
		{
			enemy.gameObject.GetComponent<EnemyController>().TriggerHitAnimation();
		}
		// The dialogue names the talent whenever its bonus is nonzero.
		if(blastBonusMod != 0)
			gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Frag Grenade, Frag It</color>: Blasted units nearby!", true, true);
		else
			gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Frag Grenade</color>: Blasted units nearby!", true, true);
	}
	void UAFlashBomb()
	{
		ExplosionTrigger et = GameObject.Find("_ExplosionHandler").GetComponent<ExplosionTrigger>();
		et.ThrowFlashBombAtTarget(gc.selectedUnit.gameObject);

		// Each enemy within 2.5 loses up to 4 Action, never going below zero.
		int apDmg = 4;
		float radius = 2.5f;
		List<Unit> nearbyEnemies = gc.GetEnemyUnitsInRange(gc.selectedUnit.gameObject.transform.position, radius);
		foreach(Unit enemy in nearbyEnemies)
		{
			// Example: an enemy at 3 Action loses 3 and ends at 0; one at 6 loses 4 and keeps 2.
			if (enemy.currMoves < apDmg)
				enemy.ModAction(-1 * enemy.currMoves);
			else
				enemy.ModAction(-1 * apDmg);
			enemy.gameObject.GetComponent<EnemyController>().TriggerHitAnimation();
		}

		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Flash Bang</color>: Disoriented units nearby!", true, true);
	}
	void UASmokeGrenade()
	{
		// Only the throw is started here; no unit values change in this method.
		ExplosionTrigger et = GameObject.Find("_ExplosionHandler").GetComponent<ExplosionTrigger>();
		et.ThrowSmokeGrenadeAtTarget(gc.selectedUnit.gameObject);

		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Smoke Grenade</color>: Smoke the ground, obscuring units nearby!", true, true);
	}
	void UAAcidBomb()
	{
		ExplosionTrigger et = GameObject.Find("_ExplosionHandler").GetComponent<ExplosionTrigger>();
		et.ThrowAcidBombAtTarget(gc.selectedUnit.gameObject);

		// Each enemy within 2.5 loses up to 2 armorRating, written directly on its UnitClass and
		// floored at zero.
		int armorDmg = 2;
		float radius = 2.5f;
		List<Unit> nearbyEnemies = gc.GetEnemyUnitsInRange(gc.selectedUnit.gameObject.transform.position, radius);
		foreach (Unit enemy in nearbyEnemies)
		{
			UnitClass uc = enemy.gameObject.GetComponent<UnitClass>();
			// Example: armor 1 becomes 0, and armor 5 becomes 3.
			if (uc.armorRating < armorDmg)
				uc.armorRating = 0;
			else
				uc.armorRating -= armorDmg;
			enemy.gameObject.GetComponent<EnemyController>().TriggerHitAnimation();
			// The popup always shows the full 2, even when less armor was removed.
			enemy.TriggerMarineAcidBombDialogue(enemy.gameObject.transform, "-" + armorDmg.ToString() + " Armor!");
		}

		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Acid Bomb</color>: Acid splashed everywhere, eating through Armor!", true, true);
	}
	void UAArmorPlating()
	{
		// The armor is added through ModArmor on the UnitClass rather than by a direct field
		// write.
		gc.selectedUnit.gameObject.GetComponent<UnitClass>().ModArmor(2);
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Armor Plating</color>: Gained +2 Armor!", true, true);
	}
	/// <summary>
	/// Only shows dialogue; no stats change here, so paying the cost and emptying the slot are its
	/// only effects.
	/// </summary>
	void UATorberryReserve()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Torberry Reserve</color>: You feel dizzy!", true, true);
	}
	void UARoboLube()
	{
		// GetComponentsInChildren includes the unit's own object. Only the first revealer found
		// gets range.y raised by one, and at least one must exist or the index throws.
		FOWRevealer[] revs = gc.selectedUnit.gameObject.GetComponentsInChildren<FOWRevealer>();
		revs[0].range.y++;

		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Robo-Lube</color>: You can suddenly see much more clearly, gain +1 Sight Range temporarily!", true, true);
	}
	void UATacticsManual()
	{
		// Both maximum and current Attack rise by one, so the extra attack can be used this turn.
		gc.selectedUnit.gameObject.GetComponent<UnitClass>().ModMaxAttack(1);
		gc.selectedUnit.ModAttack(1);
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Tactics Manual</color>: You suddenly feel a lot more aggressive, gain +1 Max Attack!", true, true);
	}
	void UALeadershipWhitepaper()
	{
		// Writes the empathy field directly, with no upper limit in this method.
		gc.selectedUnit.gameObject.GetComponent<UnitClass>().empathy++;

		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Leadership Whitepaper</color>: Your Empathy has increased by one point!", true, true);
	}
	void UAMedstim()
	{
		// The 5 Health is granted on every use, before the bonus roll.
		gc.selectedUnit.ModHealth(5);
		// Random.Range(0, 100) yields 0 to 99, so the bonus branch runs 20% of the time.
		if (Random.Range(0, 100) < 20)
		{
			// Maximum Action rises by one and current Action is then set to the new maximum, so
			// the bonus also fully refills Action.
			gc.selectedUnit.gameObject.GetComponent<UnitClass>().maximumAction++;
			gc.selectedUnit.SetAction(gc.selectedUnit.gameObject.GetComponent<UnitClass>().maximumAction);
			gc.RefreshNearbyTileNodes();

			gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Medstim BONUS</color>: +5 Health and +1 Bonus Action!", true, true);
		}
		else
		{
			gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Medstim</color>: 5 Health restored!", true, true);
		}
	}
	void UAAtomport()
	{
		// Moves the unit through SendUnitToRandomTile, then refreshes nodes around its new
		// position.
		gc.selectedUnit.SendUnitToRandomTile();
		gc.RefreshNearbyTileNodes();

		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Atomport</color>: You teleport to a random nearby location!", true, true);
	}
	void UAAlienPDA()
	{
		// A permanent per-unit counter; each use adds one more.
		gc.selectedUnit.gameObject.GetComponent<UnitClass>().alienDamageDealt++;
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Alien PDA</color>: You gain a permanent +1 damage bonus against Aliens!", true, true);
	}
	void UAMatrixJack()
	{
		gc.selectedUnit.gameObject.GetComponent<UnitClass>().robotDamageDealt++;
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Matrix Jack</color>: You gain a permanent +1 damage bonus against Robots!", true, true);
	}
	void UAAlienSerum()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Alien Serum</color>: You feel very strange!", true, true);
	}
	void UANaniteSlurry()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Nanite Slurry</color>: You feel very odd!", true, true);
	}
	/// <summary>
	/// Refills every unit in units[0] to its maximum Action. Every unit in units[1] gains 2 plus
	/// the HourGlassActionDeduction talent modifier, with no cap.
	/// </summary>
	void UAHourglass()
	{
		int[] talentMods = TalentManager.GetTalentModifiers(gc.selectedUnit);
		int shiftingSandMod = talentMods[(int)TalentManager.TalentModifierIndex.HourGlassActionDeduction];

		for (int j = 0; j < gc.units[0].Count; j++)
		{
			// units[0] gets currMoves written directly from maximumAction, with no call to
			// SetAction.
			gc.units[0][j].currMoves = gc.units[0][j].gameObject.GetComponent<UnitClass>().maximumAction;
		}
		for (int e = 0; e < gc.units[1].Count; e++)
		{
			// Example: with a modifier of 0, an enemy at 1 Action ends at 3. The modifier is added
			// as it stands, so a negative value reduces the gain.
			gc.units[1][e].currMoves += 2 + shiftingSandMod;
		}

		// The selected unit is also set through SetAction after the direct write above.
		gc.selectedUnit.SetAction(gc.selectedUnit.gameObject.GetComponent<UnitClass>().maximumAction);
		gc.RefreshNearbyTileNodes();

		// The dialogue variant depends only on whether the modifier is nonzero, not on its size.
		if (shiftingSandMod != 0)
			gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Hourglass, Sands of Time</color>: Squad Action restored, but enemies get +1 Action next turn!", true, true);
		else
			gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Hourglass</color>: Squad Action restored, but enemies get +2 Action next turn!", true, true);
	}
	/// <summary>
	/// Only shows dialogue; door closing is done by UASecurityReset, not here.
	/// </summary>
	void UAMultipass()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Multipass</color>: Shuts all nearby doors!", true, true);
	}

	/// <summary>
	/// This handler and the next three weapon handlers only show dialogue; within this class their
	/// state changes are the Attack cost and the slot clear.
	/// </summary>
	void UAFlamethrower()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Flamethrower</color>: BUUURRRRRRRNNNNNNNN!!!", true, true);
	}
	void UARocketLauncher()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Rocket Launcher</color>: KA-BOOOOOOOMMMMMM!!!", true, true);
	}
	void UAGravityBomb()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Gravity Bomb</color>: GRAVITY - HOW DOES IT WORK?!?", true, true);
	}
	void UALasershot()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Lasershot</color>: BWWWWWAAAAARRRRRRRRNNNNNGGGGGG!!!", true, true);
	}
	void UAMarineBeacon()
	{
		// Lazy lookup by object name, kept in sm for later beacon uses.
		if (sm == null)
			sm = GameObject.Find("_SaveManager").GetComponent<SaveManager>();

		sm.SpawnMarine();

		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Marine Beacon</color>: Friendly marine unit arrives!", true, true);
	}
	/// <summary>
	/// The three beacons from here on only show dialogue and spawn nothing.
	/// </summary>
	void UAMercenaryBeacon()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Mercenary Beacon</color>: !", true, true);
	}
	void UARobotBeacon()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Robot Beacon</color>: !", true, true);
	}
	void UAAlienBeacon()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Alien Beacon</color>: !", true, true);
	}
	void UALuckyDice()
	{
		// Adds to any hit-chance bonus already pending, so repeated uses stack.
		gc.selectedUnit.gameObject.GetComponent<UnitClass>().nextHitChance += 100;
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Lucky Dice</color>: Makes the next attack this turn have a +100% chance to hit!", true, true);
	}
	void UACursedDice()
	{
		int[] talentMods = TalentManager.GetTalentModifiers(gc.selectedUnit);
		int assistMissModifier = talentMods[(int)TalentManager.TalentModifierIndex.Jinx];

		// A nonzero Jinx modifier replaces the 100 point penalty: the modifier is added to
		// nextHitChance instead. With no Jinx, the hit chance drops by 100.
		if(assistMissModifier != 0)
		{
			gc.selectedUnit.gameObject.GetComponent<UnitClass>().nextHitChance += assistMissModifier;
			gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Cursed Dice, Jinx</color>: Makes the next attack this turn have a +" + assistMissModifier.ToString() + "% chance to hit!", true, true);
		}
		else
		{
			gc.selectedUnit.gameObject.GetComponent<UnitClass>().nextHitChance -= 100;
			gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Cursed Dice</color>: Makes the next attack this turn have a -100% chance to hit!", true, true);
		}
	}
	void UANanasGlasses()
	{
		// Adds to any crit bonus already pending, so repeated uses stack.
		gc.selectedUnit.gameObject.GetComponent<UnitClass>().nextCritChance += 100;
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Nanas Glasses</color>: Makes the next attack this turn have a +100% chance to crit!", true, true);
	}
	void UARhamanRay()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Rhaman Ray</color>: Energy beam that penetrates walls and explodes on the other side!", true, true);
	}
	/// <summary>
	/// Only shows dialogue; no credits are granted here.
	/// </summary>
	void UABabhasBasket()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Babha's Basket</color>: Portable nuclear reactor, can be sold for credits.", true, true);
	}
	void UABooseBomb()
	{
		// Ship ammo rises by one only while it is below 3, so this item never raises it past 3.
		// The strafe counter display is refreshed either way.
		if(gm.shipAmmo < 3)
		{
			gm.shipAmmo++;
		}

		gc.shipTargeting.UpdateShipStrafeCounter();
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Boose Bomb</color>: Gives one extra space strike charge!", true, true);
	}
	/// <summary>
	/// Only shows dialogue; no unit's health is changed here.
	/// </summary>
	void UAJozheesHandbook()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Jozhee's Handbook</color>: Fully restores squad's health to max levels!", true, true);
	}
	void UAAmmaalsPetal()
	{
		// Random.Range with int arguments excludes the maximum, so whichRoll is 0 to 6 and each of
		// the seven outcomes has a 1 in 7 chance.
		int whichRoll = Random.Range(0, 7);

		switch(whichRoll)
		{
			case 0:
				gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Ammaal's Petal</color>: Does nothing!", true, true);
				break;
			case 1:
				// Rolls 1 to 3 Health.
				int health = Random.Range(1, 4);
				gc.selectedUnit.ModHealth(health);
				gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Ammaal's Petal</color>: Grants +" + health.ToString() + " Health!", true, true);
				break;
			case 2:
				// Rolls 1 to 3 Armor.
				int armor = Random.Range(1, 4);
				gc.selectedUnit.gameObject.GetComponent<UnitClass>().ModArmor(armor);
				gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Ammaal's Petal</color>: Gained +" + armor.ToString() + " Armor!", true, true);
				break;
			case 3:
				gc.selectedUnit.SendUnitToRandomTile();
				gc.RefreshNearbyTileNodes();
				gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Ammaal's Petal</color>: You teleport to a random nearby area!", true, true);
				break;
			case 4:
				gc.RefillAmmoCrate();
				gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Ammaal's Petal</color>: Restored up to +20 Ammo!", true, true);
				break;
			case 5:
				// Rolls a cap of 1 to 5 and then caps the Action gap as Adrenal Shot does.
				// Example: a roll of 2 with a gap of 4 adds 2.
				int adr = Random.Range(1, 6);

				//Grab unit's max moves...
				int unitMaxMove = gc.selectedUnit.gameObject.GetComponent<UnitClass>().maximumAction;

				//...to calculate their difference from current moves.
				int unitMoveDiff = unitMaxMove - gc.selectedUnit.currMoves;
				if (unitMoveDiff > 0)
				{
					//If the current difference is greater than the fixed amount...
					if (unitMoveDiff > adr)
						//...cap the action add at that fixed amount.
						unitMoveDiff = adr;

					//Otherwise, add the difference.
					gc.selectedUnit.ModAction(unitMoveDiff);
					//Refresh node colors.
					gc.RefreshNearbyTileNodes();
				}
				// Reports unitMoveDiff, which is the amount actually added when the unit was below
				// its maximum.
				gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Ammaal's Petal</color>: Restored up to +" + unitMoveDiff.ToString() + " Action!", true, true);
				break;
			case 6:
				// Rolls 4000 to 18999 credits, since the upper bound is excluded.
				int credits = Random.Range(4000, 19000);
				gm.credits += credits;
				gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Ammaal's Petal</color>: Sold for " + credits.ToString() + " R-credits!", true, true);
				break;
		}
	}
	/// <summary>
	/// Same as the Medstim bonus branch without the Health: maximum Action rises by one and Action
	/// is refilled to it.
	/// </summary>
	void UAShohoniesNectar()
	{
		gc.selectedUnit.gameObject.GetComponent<UnitClass>().maximumAction++;
		gc.selectedUnit.SetAction(gc.selectedUnit.gameObject.GetComponent<UnitClass>().maximumAction);
		gc.RefreshNearbyTileNodes();
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Shohonie's Nectar</color>: Alien plant sap that permanently grants +1 Max Action!", true, true);
	}
	/// <summary>
	/// This handler, the next one and UAKimsTheorem only show dialogue.
	/// </summary>
	void UAKUPRIPetriDish()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>KUPRI Petri Dish</color>: Cures any disease.", true, true);

	}
	void UAYusBeaker()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Yu's Beaker</color>: Cures any poison.", true, true);

	}
	void UAKimsTheorem()
	{
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Kim's Theorem</color>: Mathematical theorem that reveals enemy locations!", true, true);
	}
	/// <summary>
	/// Every enemy that GetEnemyUnitsInRange finds within 2.5 of the selected unit loses its full
	/// current health and is put into its death state. The screen distortion then starts.
	/// </summary>
	void UAMaPeisBlackHole()
	{
		float radius = 2.5f;
		List<Unit> nearbyUnits = gc.GetEnemyUnitsInRange(gc.selectedUnit.gameObject.transform.position, radius);
		for(int i = 0; i < nearbyUnits.Count; i++)
		{
			// The health change is the negative of current health, so each target ends at 0 before
			// SetUnitDeath is called.
			nearbyUnits[i].ModHealth(-1 * nearbyUnits[i].health);
			nearbyUnits[i].GetComponent<EnemyController>().SetUnitDeath();
		}

		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Ma Pei's Black Hole</color>: Miniature black hole devours all nearby units!", true, true);
		StartScreenDistortion();
	}
	void UASpaceAvocado()
	{
		// Rolls 3000 to 8999 credits, since the upper bound is excluded.
		int credits = Random.Range(3000, 9000);
		gm.credits += credits;
		gc.dm.UpdateDialogue(gc.selectedUnit.gameObject.transform, "<color=cyan>Space Avocado</color>: Sold for " + credits.ToString() + " R-credits!", true, true);
		StartScreenDistortion();
	}
	/// <summary>
	/// Adds the distortion component to the main camera, calls SetHighMarines on it, and schedules
	/// its removal 8 seconds later.
	/// </summary>
	void StartScreenDistortion()
	{
		Camera.main.gameObject.AddComponent<OldTimeySquigglyLineMonitorDoohickeys>();
		OldTimeySquigglyLineMonitorDoohickeys ss = Camera.main.gameObject.GetComponent<OldTimeySquigglyLineMonitorDoohickeys>();
		ss.SetHighMarines();
		// Invoke finds StopScreenDistortion by its name string, so renaming that method would
		// leave the effect on the camera with no error.
		Invoke("StopScreenDistortion", 8);
	}
	void StopScreenDistortion()
	{
		// Removes the distortion component from whichever camera is main when the delay ends.
		Destroy(Camera.main.gameObject.GetComponent<OldTimeySquigglyLineMonitorDoohickeys>());
	}
}
