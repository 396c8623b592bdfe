	/*
	 * Builds each marine's list of eight class talents and turns the talents taken into a
	 * fixed-size array of numeric modifiers. Awake resets the per-unit modifier fields, reads the
	 * class from the Unit on the same GameObject and creates one ClassTalent per MarineTalents
	 * entry in that class's block of eight. The talents come in four tiers of two, active before
	 * passive, and the GetIndexOfTalentSlot methods report which member of each pair is taken. The
	 * static GetTalentModifiers combines those indexes with the UnitClass name to fill an array
	 * laid out by TalentModifierIndex. TextCodes, a separate static helper, supplies class colours
	 * and rich-text colour markup.
	 */
	using System.Collections.Generic;
	using UnityEngine;
	using System;

	/**
	 * Used by Unit to manage what talents they have available.
	 */
	public class TalentManager : MonoBehaviour {

		/// <summary>
		/// Set in Awake by casting the Unit's marineClass; its integer value picks which block of
		/// eight MarineTalents the list is built from.
		/// </summary>
		public Unit.MarineClass classType;
		[SerializeField]
		public List<ClassTalent> talentList;

		/// <summary>
		/// Per-unit modifier totals, zeroed by ResetTalentModifiers; GetTalentModifiers does not
		/// read them and builds its own array instead.
		/// </summary>
		public int attackCost;
		public int actionCost;
		public int damageBonus;
		public int accuracyBonus;
		public int healthBonus;
		public int armorBonus;
		public int evasionBonus;
		public int damagePenalty;
		public int accuracyPenalty;
		public int attackReduction;
		public int actionReduction;
		public int armorReduction;
		public int armorPenetration;
		public int accuracySuppression;

		/// <summary>
		/// Laid out as Null at 0 followed by five blocks of eight, one per class in the order
		/// Leader, Scout, Grenadier, Support, Engineer; within a block each tier is an Active then
		/// a Passive entry. CreateTalentListByClass relies on this order, so inserting or
		/// reordering members shifts every class's talents.
		/// </summary>
		[Serializable]
		public enum MarineTalents {
			Null,
			LeaderTier1Active,
			LeaderTier1Passive,
			LeaderTier2Active,
			LeaderTier2Passive,
			LeaderTier3Active,
			LeaderTier3Passive,
			LeaderTier4Active,
			LeaderTier4Passive,
			ScoutTier1Active,
			ScoutTier1Passive,
			ScoutTier2Active,
			ScoutTier2Passive,
			ScoutTier3Active,
			ScoutTier3Passive,
			ScoutTier4Active,
			ScoutTier4Passive,
			GrenadierTier1Active,
			GrenadierTier1Passive,
			GrenadierTier2Active,
			GrenadierTier2Passive,
			GrenadierTier3Active,
			GrenadierTier3Passive,
			GrenadierTier4Active,
			GrenadierTier4Passive,
			SupportTier1Active,
			SupportTier1Passive,
			SupportTier2Active,
			SupportTier2Passive,
			SupportTier3Active,
			SupportTier3Passive,
			SupportTier4Active,
			SupportTier4Passive,
			EngineerTier1Active,
			EngineerTier1Passive,
			EngineerTier2Active,
			EngineerTier2Passive,
			EngineerTier3Active,
			EngineerTier3Passive,
			EngineerTier4Active,
			EngineerTier4Passive

		}

		/// <summary>
		/// Explicit positions 0 to 44 in the array returned by GetTalentModifiers; the 45 members
		/// also set that array's length, so adding a member grows the array.
		/// </summary>
		[Serializable]
		public enum TalentModifierIndex {

			DamageBonus = 0,
			CritDamageBonus = 1,
			CritRangeBonus = 2,
			AccuracyBonus = 3,
			ArmorPenetrationBonus = 4,
			ArmorStripBonus = 5,
			ActionStripBonus = 6,
			ActionGain = 7,
			HealthGain = 8,
			ArmorGain = 9,
			ReducedHeadshotDamage = 10,
			NaturalArmorBonus = 11,
			NonPhysicalDamageArmor = 12,
			MeleeDamageBonus = 13,
			MechanicalRangedDamageBonus = 14,
			FieldMedicHealthRestoreBonus = 15,
			StealthyEvasionBonus = 16,
			FragItDamageBonus = 17,
			PassTheAmmunitionBonus = 18,
			HourGlassActionDeduction = 19,
			Jinx = 20,
			WingItExtraAttacks = 21,
			SharkRoundsHealthDestruction = 22,
			ControlledBursts = 23,
			LaserLeaderDamage = 24,
			PenetratorCriticalDamageBonus = 25,
			BoomerAreaRadiusBonus = 26,
			SuppressingFireAccuracyBonus = 27,
			VisorTechSightBonus = 28,
			DeflectorShieldDamageReduction = 29,
			MobilityDamageReduction = 30,
			HardenedShellArmorGain = 31,
			HardenedShellArmorMax = 32,
			MassFireAccuracyBonus = 33,
			WiredReflexesDodgeChance = 34,
			ShotgunSurgeonChance = 35,
			BrainDrainChance = 36,
			ChainsplosionChance = 37,
			KillerInstinctAttackBonus = 38,
			EmergencyStimHealthRevive = 39,
			ImproviseAndAdapt = 40,
			VigilianceGuardDefenseBonus = 41,
			SmartBombsChance = 42,
			SentryChance = 43,
			TargetPainting = 44
		}

		/// <summary>
		/// Per-talent tuning numbers. GetTalentModifiers writes its own literal values (for example
		/// 10 for Scout accuracy) and reads only passTheAmmunitionBonus from here, so changing the
		/// others does not alter that method's output.
		/// </summary>
		public const int flakCannonAttackCost = 1;
		public const int flakCannonActionCost = 2;
		public const int flakCannonAccuracyPenalty = -25;
		public const int flakCannonDamagePenalty = -2;
		public const int flakCannonArmorPenetration = -1;
		/// <summary>
		/// Static, so this and the other On flags are each one value shared by every TalentManager
		/// rather than a per-unit setting.
		/// </summary>
		public static bool flakCannonOn = false;
		public const int scopedAttackCost = 1;
		public const int scopedActionCost = 3;
		public const int scopedAccuracyBonus = 10;
		public const int scopedDamageBonus = 2;
		public const int pincerAttackCost = 1;
		public const int pincerActionCost = 2;
		public const int pincerAttackReduction = 1;
		public const int pincerActionReduction = -1;
		public const int pointBlankAttackCost = 1;
		public const int pointBlankActionCost = 3;
		public const int pointBlankArmorShred = -4;
		public const int servoBoosterAttackCost = 1;
		public const int servoBoosterActionCost = 0;
		public const int servoBoosterActionGain = 1;
		public const int armoredFaceplateHeadshotDamageReduction = 2;
		public const int secondSkinArmorBonus = 2;
		public const int ablativeArmorNonPhysicalDamageReduction = 2;
		public const int hulkMeleeDamageBonus = 2;
		public const int stunShotsMechanicalRangedDamageBonus = 2;
		public const int heatSensorAttackCost = 1;                                      //Heat Sensor
		public const int heatSensorActionCost = 2;
		public const int heatSensorTileRadius = 4;
		public const int calledShotAttackCost = 1;
		public const int calledShotActionCost = 3;
		public const int calledShotActionReduction = 3;
		public const int fireTremorAttackCost = 1;
		public const int fireTremorActionCost = 3;
		public const int fireTremorFireDamage = 5;
		public const int fireTremorTileRadius = 2;
		public const int hailMaryAttackCost = 1;
		public const int hailMaryActionCost = 3;
		public const int hailMaryDamageBonus = 5;
		public const int hailMaryAccuracyPenalty = -15;
		public const int activeDefensesAttackCost = 1;
		public const int activeDefensesActionCost = 0;
		public const int activeDefensesEvasionBonus = 25;
		public const int smelterRoundsArmorPenetration = -2;
		public const int fieldMedicHealthRestoreBonus = 3;
		public const int fragItDamageBonus = 2;
		public const int stealthyEvasionBonus = 15;
		public const int wingItExtraAttacks = 50;
		public const int sharkRoundsArmorDestruction = 1;
		public const int sharkRoundsHealthDestruction = -1;
		public const int activeTargetingAccuracyBonus = 15;
		/// <summary>
		/// Also used as an array index in GetTalentModifiers, where its value 20 is the Jinx slot;
		/// changing it moves where jinx is stored.
		/// </summary>
		public const int passTheAmmunitionBonus = 20;
		public const int jinx = 50;
		public const int hourGlassActionDeduction = -1;
		public const int controlledBursts = 1;
		public static bool mozamDrillOn;
		public const int mozamDrillAttackCost = 2;                                      //Mozam Drill
		public const int mozamDrillActionCost = 2;
		public const int mozamDrillDamageBonus = 5;
		public static bool scopedOn;
		public static bool calledShotOn;
		public static bool dismantleOn;
		public const int dismantleAttackCost = 1;                                       //Dismantle
		public const int dismantleActionCost = 3;
		public const int dismantleArmorStrip = 25;
		public static bool coveringFireOn;
		public static bool pincerOn;                                                    //Pincer
		public static bool pointBlankOn;                                                //Point Blank
		public static bool hailMaryOn;                                                  //Hail Mary
		public const int iceBreakerAttackCost = 1;                                      //Ice Breaker
		public const int iceBreakerActionCost = 2;
		public const int iceBreakerIceDamage = 4;
		public const int iceBreakerTileRadius = 3;
		public static bool suppressingFireOn;                                           //Suppressing fire
		public const int suppressingFireAttackCost = 2;
		public const int suppressingFireActionCost = 4;
		public const int suppressingFireAccuracyBonus = 10;
    public const int visorTechAttackCost = 0;                                       //Visor Tech
    public const int visorTechActionCost = 1;
    public const int visorTechSightBonus = 3;
		public const int laserLeaderDamage = 2;                                         // Penetrator & Laser Leader
		public const int penetratorCriticalDamageBonus = 5;

    public const int boomerAreaRadiusBonus = 1;                                     //Boomer Support
    public const int deflectorShieldDamageReduction = 1;                            //Deflector Shield
    public const int ammoDisciplineAmmoReduction = 1;                               //Ammo Discipline
		public const int mobilityDamageReduction    = 9;                                //Mobility
    public const int hardenedShellArmorGain = 2;                                    //Hardened Shell
    public const int hardenedShellArmorMax = 4;
    public const int massFireAccuracyBonus = 50;                                    //Mass Fire
    public const int massFireTileRadius = 2;
    public const int wiredReflexesDodgeChance = 15;                                 //Wired Reflexes
    public const int carePackageHealthEffectiveness = 25;                           //Care Package
    public const int battleOrdersAttackCost = 4;                                    //Battle Orders
    public const int battleOrdersActionCost = 6;
    public const int battleOrdersExtraAttack = 1;
    public const int battleOrdersExtraAction = 2;
    public const int coveringFireAttackCost = 2;                                     //Covering Fire
    public const int coveringFireActionCost = 3;
    public const int coveringFireAttackStrip = 2;
    public const int coveringFireActionStrip = 2;
    public const int electroMagPulseAttackCost = 2;                                 //Electro-Magnetic Pulse
    public const int electroMagPulseActionCost = 4;
    public const int electroMagPulseAttackStrip = 1;
    public const int electroMagPulseActionStrip = 4;
    public const int electroMagPulseTileRadius = 4;
    public const int turretAttackCost = 4;                                           //Turret
    public const int turretActionCost = 6;
    public const int turretLifeTurns = 2;
    public const int emergencyStimAttackCost = 3;                                    //Emergency Stim
    public const int emergencyStimActionCost = 6;
    public const int emergencyStimHealthRestore = 8;
    public const int shotgunSurgeonChance = 100;                                     //Shotgun Surgeon
    public const int brainDrainChance = 15;                                          //Brain Drain
    public const int chainsplosionChance = 100;                                      //Chainsplosion
    public const int killerInstinctAttackBonus = 2;                                  //Killer Instinct
    public const int emergencyStimHealthRevive = 4;                                  //Emergency Stim
    public const int vigilanceEvasionBonus = 10;
    public const int biohazardOrganicDamageBonus = 3;
    public const int fireInTheHoleAoeDamageBonus = 3;
    public const int sentryAccuracyBonus = 30;
    public const int hackerResourceBonusChance = 15;
    public const int improviseAndAdapt = 1;
    public const int vigilianceGuardDefenseBonus = 3;
    public const int smartBombsChance = 1;
    public const int sentryChance = 1;
    public const int targetPainting = 1;

    /// <summary>
    /// Zeroes all fourteen per-unit modifier fields; Awake calls it before anything else.
    /// </summary>
    public void ResetTalentModifiers() {
        attackCost = 0;
        actionCost = 0;
        damageBonus = 0;
        accuracyBonus = 0;
        healthBonus = 0;
        armorBonus = 0;
        evasionBonus = 0;
        damagePenalty = 0;
        accuracyPenalty = 0;
        attackReduction = 0;
        actionReduction = 0;
        armorReduction = 0;
        armorPenetration = 0;
        accuracySuppression = 0;
    }

		/// <summary>
		/// Order matters: classType has to be read before the list is built, because
		/// CreateTalentListByClass derives its offset from it. Without a Unit component
		/// GetComponent returns null and reading marineClass throws.
		/// </summary>
		void Awake(){
			ResetTalentModifiers ();
      classType = (Unit.MarineClass)this.gameObject.GetComponent<Unit>().marineClass;
      talentList = CreateTalentListByClass(classType);
		}

    /// <summary>
    /// Returns the list instance itself, so changes a caller makes to it are seen by the slot
    /// lookups and by GetTalentModifiers.
    /// </summary>
    public List<ClassTalent> GetTalentList() {
        return talentList;
    }

    private List<ClassTalent> CreateTalentListByClass(Unit.MarineClass newClassType) {
        List<ClassTalent> newList = new List<ClassTalent>();
        ClassTalent talent;
        // Each class owns eight consecutive MarineTalents values after Null. Example: class value
        // 2 gives offset 16, and i from 1 to 8 yields values 17 to 24, GrenadierTier1Active
        // through GrenadierTier4Passive.
        int offset = ((int)newClassType) * 8;
        // Starting at 1 skips MarineTalents.Null, so list index 0 holds the tier 1 active talent
        // and index 7 the tier 4 passive one.
        for (int i = 1; i <= 8; i++)
        {
            talent = new ClassTalent();
            // The back-reference is assigned before SetTalent is called.
            talent.talentManager = this;
            talent.SetTalent(gameObject, (MarineTalents)(i + offset), false);
            newList.Add(talent);
        }
        return newList;
    }

    /// <summary>
    /// List indexes 0 and 1 are the tier 1 pair. Returns the taken one, checking the active talent
    /// at 0 first, so if both are flagged it reports 0; returns -1 when neither is taken. Needs at
    /// least eight entries, which Awake provides.
    /// </summary>
    public int GetIndexOfTalentSlot1() {
      if (talentList[0].talentTaken) {
        return 0;
      }
      else if (talentList[1].talentTaken) {
        return 1;
      }
      else {
        return -1;
      }
    }

    /// <summary>
    /// Same rule for the tier 2 pair at indexes 2 and 3.
    /// </summary>
    public int GetIndexOfTalentSlot2() {
      if (talentList[2].talentTaken) {
        return 2;
      }
      else if (talentList[3].talentTaken) {
        return 3;
      }
      else {
        return -1;
      }
    }

    /// <summary>
    /// Same rule for the tier 3 pair at indexes 4 and 5.
    /// </summary>
    public int GetIndexOfTalentSlot3() {
      if (talentList[4].talentTaken) {
        return 4;
      }
      else if (talentList[5].talentTaken) {
        return 5;
      }
      else {
        return -1;
      }
    }

    /// <summary>
    /// Same rule for the tier 4 pair at indexes 6 and 7.
    /// </summary>
    public int GetIndexOfTalentSlot4() {
      if (talentList[6].talentTaken) {
        return 6;
      }
      else if (talentList[7].talentTaken) {
        return 7;
      }
      else {
        return -1;
      }
    }

		/// <summary>
		/// Returns one int per TalentModifierIndex member for the unit's taken talents, or null for
		/// a null unit. The unit must carry TalentManager and UnitClass components. Example: a
		/// Scout with list entries 1 and 3 taken gets indexes {1, 3, -1, -1}, so element 11
		/// (NaturalArmorBonus) becomes 2, element 16 (StealthyEvasionBonus) becomes 15 and every
		/// other element is 0.
		/// </summary>
		public static int[] GetTalentModifiers (Unit selectedUnit) {
      if (selectedUnit == null) {
        return null;
      }
			TalentManager tm = selectedUnit.GetComponent<TalentManager>();
			// One entry per tier, holding the taken list index of that pair or -1; -1 matches no
			// case below, so that tier adds nothing.
			int[] talentIndexes = new int[4];
			talentIndexes[0] = tm.GetIndexOfTalentSlot1();
			talentIndexes[1] = tm.GetIndexOfTalentSlot2();
			talentIndexes[2] = tm.GetIndexOfTalentSlot3();
			talentIndexes[3] = tm.GetIndexOfTalentSlot4();

			// Class is chosen by exact, case-sensitive string match; a name outside the five cases
			// leaves every modifier at 0.
			string unitClass = selectedUnit.gameObject.GetComponent<UnitClass>().className;

			// Each local collects one modifier and is copied into its TalentModifierIndex slot at
			// the end; any that no case touches stay 0.
			int damageBonus = 0;
			int critDamageBonus = 0;
			int critRangeBonus = 0;
			int accuracyBonus = 0;
			int armorPenetrationBonus = 0;
			int armorStripBonus = 0;
			int actionStripBonus = 0;
			int actionGain = 0;
			int healthGain = 0;
			int armorGain = 0;
			int reducedHeadshotDamage = 0;
			int naturalArmorBonus = 0;
			int nonPhysicalDamageArmor = 0;
			int meleeDamageBonus = 0;
			int mechanicalRangedDamageBonus = 0;
			int fieldMedicHealthRestoreBonus = 0;
			int stealthyEvasionBonus = 0;
			int fragItDamageBonus = 0;
			int passTheAmmunitionBonus = 0;
			int hourGlassActionDeduction = 0;
			int jinx = 0;
			int wingItExtraAttacks = 0;
			int sharkRoundsHealthDestruction = 0;
			int laserLeaderDamage = 0;
			int penetratorCriticalDamageBonus = 0;
			int boomerAreaRadiusBonus = 0;
			int suppressingFireAccuracyBonus = 0;
			int visorTechSightBonus = 0;
			int shotgunSurgeonChance = 0;
			int brainDrainChance = 0;
			int chainsplosionChance = 0;
			int killerInstinctAttackBonus = 0;
			int emergencyStimHealthRevive = 0;
			int improviseAndAdapt = 0;
			int vigilianceGuardDefenseBonus = 0;
			int smartBombsChance = 0;
			int sentryChance = 0;
			int targetPainting = 0;

      // Tier 1: list index 0 (active) or 1 (passive) grants one class-specific value. Negative
      // numbers are stored as given, e.g. a Leader with index 0 ends with -1 at
      // ArmorPenetrationBonus.
      switch (talentIndexes[0]) {
        case 0:
          switch (unitClass) {
            case "Leader":
              armorPenetrationBonus += -1;
              break;
            case "Scout":
              accuracyBonus += 10;
              break;
            case "Grenadier":
              actionStripBonus += -1;
              break;
            case "Support":
              armorStripBonus += -4;
              break;
            case "Engineer":
              actionGain++;
              break;
          }
          break;
        case 1:
          switch (unitClass) {
            case "Leader":
              reducedHeadshotDamage += 2;
              break;
            case "Scout":
              naturalArmorBonus += 2;
              break;
            case "Grenadier":
              nonPhysicalDamageArmor += 2;
              break;
            case "Support":
              meleeDamageBonus += 2;
              break;
            case "Engineer":
              mechanicalRangedDamageBonus += 2;
              break;
          }
          break;
      }

			// Tier 2 reads the pair at list indexes 2 and 3.
			switch (talentIndexes[1]) {
				case 2:
					switch (unitClass) {
						case "Leader":
              fieldMedicHealthRestoreBonus += 3;
							break;
						case "Scout":
              jinx += 50;
              break;
						case "Grenadier":
              fragItDamageBonus += 2;
              break;
						case "Support":
              // Qualified with the class name because the local passTheAmmunitionBonus hides the
              // constant; this adds 20.
              passTheAmmunitionBonus += TalentManager.passTheAmmunitionBonus;
              break;
						case "Engineer":
              hourGlassActionDeduction += -1;
							break;
					}
					break;
				case 3:
					switch (unitClass) {
						case "Leader":
              armorStripBonus += -2;
							break;
						case "Scout":
              stealthyEvasionBonus += 15;
							break;
						case "Grenadier":
              wingItExtraAttacks += 50;
							break;
						case "Support":
              sharkRoundsHealthDestruction += -1;
              break;
					}
					break;
			}

			// Only list index 4 is matched for tier 3; index 5 or -1 leaves these modifiers at 0.
			switch (talentIndexes[2]) {
				case 4:
					switch (unitClass) {
						case "Leader":
              laserLeaderDamage += 2;
              break;
						case "Scout":
              penetratorCriticalDamageBonus += 5;
							break;
						case "Grenadier":
              boomerAreaRadiusBonus++;
							break;
						case "Support":
              suppressingFireAccuracyBonus += 10;
              break;
						case "Engineer":
              visorTechSightBonus += 3;
              break;
					}
					break;
			}

			// Tier 4: index 6 or 7, each with a case for all five classes; values such as 100 are
			// stored unchanged.
			switch (talentIndexes[3]) {
				case 6:
					switch (unitClass)
					{
						case "Leader":
              shotgunSurgeonChance += 100;
							break;
						case "Scout":
              brainDrainChance += 15;
							break;
						case "Grenadier":
              chainsplosionChance += 100;
              break;
						case "Support":
              killerInstinctAttackBonus += 2;
              break;
						case "Engineer":
              emergencyStimHealthRevive += 4;
              break;
					}
					break;
				case 7:
					switch (unitClass) {
						case "Leader":
              // Incremented rather than assigned, but each switch runs once per call, so these
              // counters end at 0 or 1.
              improviseAndAdapt++;
							break;
						case "Scout":
              vigilianceGuardDefenseBonus += 3;
							break;
						case "Grenadier":
              smartBombsChance++;
							break;
						case "Support":
              sentryChance++;
							break;
						case "Engineer":
              targetPainting++;
							break;
					}
					break;
			}

			// Length comes from the enum's 45 members, so the fixed indexes below stay in range
			// while TalentModifierIndex keeps its 0 to 44 layout.
			int[] modifierValues = new int[Enum.GetValues(typeof(TalentModifierIndex)).Length];

			modifierValues[0] = damageBonus;
			modifierValues[1] = critDamageBonus;
			modifierValues[2] = critRangeBonus;
			modifierValues[3] = accuracyBonus;
			modifierValues[4] = armorPenetrationBonus;
			modifierValues[5] = armorStripBonus;
			modifierValues[6] = actionStripBonus;
			modifierValues[7] = actionGain;
			modifierValues[8] = healthGain;
			modifierValues[9] = armorGain;
			modifierValues[10] = reducedHeadshotDamage;
			modifierValues[11] = naturalArmorBonus;
			modifierValues[12] = nonPhysicalDamageArmor;
			modifierValues[13] = meleeDamageBonus;
			modifierValues[14] = mechanicalRangedDamageBonus;
			modifierValues[15] = fieldMedicHealthRestoreBonus;
			modifierValues[16] = stealthyEvasionBonus;
			modifierValues[17] = fragItDamageBonus;
			modifierValues[18] = passTheAmmunitionBonus;
			modifierValues[19] = hourGlassActionDeduction;
      // The constant passTheAmmunitionBonus is 20, so this writes jinx to index 20, the Jinx slot.
      modifierValues[TalentManager.passTheAmmunitionBonus] = jinx;
			modifierValues[21] = wingItExtraAttacks;
			modifierValues[22] = sharkRoundsHealthDestruction;
      // Indexes with no assignment here, such as 23 and 29 to 34, keep the array's default of 0.
      modifierValues[24] = laserLeaderDamage;
      modifierValues[25] = penetratorCriticalDamageBonus;
      modifierValues[26] = boomerAreaRadiusBonus;
      modifierValues[27] = suppressingFireAccuracyBonus;
      modifierValues[28] = visorTechSightBonus;
      modifierValues[35] = shotgunSurgeonChance;
      modifierValues[36] = brainDrainChance;
      modifierValues[37] = chainsplosionChance;
      modifierValues[38] = killerInstinctAttackBonus;
      modifierValues[39] = emergencyStimHealthRevive;
      modifierValues[40] = improviseAndAdapt;
      modifierValues[41] = vigilianceGuardDefenseBonus;
      modifierValues[42] = smartBombsChance;
      modifierValues[43] = sentryChance;
      modifierValues[44] = targetPainting;

			return modifierValues;
		}
	}

	/// <summary>
	/// Static colour helpers: hex strings for rich-text colour markup and Unity Color values built
	/// from 0 to 255 channel numbers.
	/// </summary>
	public static class TextCodes		{
		public static Color GetRGBAColor(float r, float g, float b, float a)
		{
			// Unity Color channels run from 0 to 1, so each 0 to 255 input is divided by 255; the
			// parameters are float, so this is not integer division. Example: 184 gives about
			// 0.72.
			return new Color(r / 255, g / 255, b / 255, a / 255);
		}

		public static string leaderClassColorHex = "#009607";
		public static string scoutClassColorHex = "#9739a2";
		public static string grenadierClassColorHex = "#1166c5";
		public static string supportClassColorHex = "#c51111";
		public static string engineerClassColorHex = "#c59911";

		/// <summary>
		/// Computed once, when the static fields of TextCodes are initialised.
		/// </summary>
		public static Color originalTerminalSpotlightColor = GetRGBAColor(184, 184, 184, 255);
		public static Color leaderClassColorRGBA = GetRGBAColor(13, 104, 35, 255);
		public static Color scoutClassColorRGBA = GetRGBAColor(80, 65, 111, 255);
		public static Color grenadierClassColorRGBA = GetRGBAColor(54, 70, 103, 255);
		public static Color supportClassColorRGBA = GetRGBAColor(79, 25, 25, 255);
		public static Color engineerClassColorRGBA = GetRGBAColor(114, 100, 19, 255);

		/// <summary>
		/// Wraps the five known class names in a Unity rich-text colour element using the hex
		/// values above, e.g. Scout is wrapped with colour #9739a2; any other name, including a
		/// different capitalisation, is returned unchanged.
		/// </summary>
		public static string GetClassWithColorCodes (string className) {
			string returnString = className;
			switch (className) {
				case "Leader":
					returnString = "<color=" + leaderClassColorHex + ">" + returnString + "</color>";
					break;
				case "Scout":
					returnString = "<color=" + scoutClassColorHex + ">" + returnString + "</color>";
					break;
				case "Grenadier":
					returnString = "<color=" + grenadierClassColorHex + ">" + returnString + "</color>";
					break;
				case "Support":
					returnString = "<color=" + supportClassColorHex + ">" + returnString + "</color>";
					break;
				case "Engineer":
					returnString = "<color=" + engineerClassColorHex + ">" + returnString + "</color>";
					break;
			}
			return returnString;
		}
	}
