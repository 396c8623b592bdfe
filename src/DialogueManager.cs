/*
 * Shows unit speech as balloons on a UI canvas, creating at most one new balloon per half second
 * of real time. The Marine wrappers build a line, often chosen by a uniform random roll, and pass
 * it to UpdateDialogue. UpdateDialogue either spawns a balloon from the prefab and logs the line
 * with a coloured speaker name, or appends the call to a first-in-first-out queue. Update drains
 * that queue one entry each time the gate reopens, and MarineCustomDialogue can move the newest
 * entry to the head. Every wrapper here passes false for isCommendation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using static Unit;

/// <summary>
/// Update only drains the queue while this component is enabled on an active object. dialoguePrefab
/// and canvas are never assigned in this class, so they must be set on the component before any
/// line is shown.
/// </summary>
public class DialogueManager : MonoBehaviour {
    /// <summary>
    /// Holds one deferred UpdateDialogue call. Entries are stored by value in dialogueQueue and
    /// replayed with the same arguments when they reach the head.
    /// </summary>
    private struct QueuedDialogue
    {
        /// <summary>
        /// May be null or later destroyed; such an entry is dropped rather than shown when Update
        /// reaches it.
        /// </summary>
        public Transform target;
        public string dialogue;
        public bool setFirstSibling;
        public bool isCommendation;
    }

	//Prefabs
	public GameObject dialoguePrefab;
	/// <summary>
	/// Every bubble is re-parented under this object's transform, so bubble positions are read in
	/// its local space.
	/// </summary>
	public GameObject canvas;

	/// <summary>
	/// Set only in Start. Showing a line needs it for logging, so UpdateDialogue must not display
	/// anything before Start has run.
	/// </summary>
	GameController gc;

	float lastDialogueUpdate; //sets a limit for how frequently a new speech balloon can be added

    /// <summary>
    /// Scratch values shared by all the wrappers. Each wrapper overwrites them before use, except
    /// where a switch matches no case and the previous text is kept.
    /// </summary>
    private string dialogueString;
    /// <summary>
    /// Holds the last random roll so the switch that follows can select a line from it.
    /// </summary>
    private int dialogueRoll;

    const float genericRoll = 50f; //50 percent chance of a generic ready line

    /// <summary>
    /// Minimum real-time gap, in seconds, between two balloons. UpdateDialogue and Update both
    /// compare against it.
    /// </summary>
    private float queueProcessDelay = 0.5f;
    /// <summary>
    /// First-in-first-out list of calls that arrived while the gate was closed. Update removes
    /// index 0, and MarineCustomDialogue can rotate the tail to the front.
    /// </summary>
    private List<QueuedDialogue> dialogueQueue = new List<QueuedDialogue>();
    /// <summary>
    /// Kept between calls, so a lookup on an object without UnitClass returns the name from the
    /// previous successful lookup, or an empty string before any.
    /// </summary>
    private string targetName = string.Empty;

    // Use this for initialization
    void Start () {
		// Requires a scene object named exactly GAME_MAIN carrying a GameController when Start
		// runs.
		gc = GameObject.Find ("GAME_MAIN").GetComponent<GameController> ();
	}
	
	// Update is called once per frame
	void Update () {
        // realtimeSinceStartup ignores Time.timeScale, so the queue keeps draining while the game
        // is paused or slowed. lastDialogueUpdate starts at 0, so nothing is drawn in the first
        // half second of real time.
        if (Time.realtimeSinceStartup > lastDialogueUpdate + queueProcessDelay
            && dialogueQueue.Count > 0)
        {
            // Unity's overloaded null check also treats a destroyed Transform as null. When the
            // gate is open, UpdateDialogue takes its display branch immediately and does not
            // re-queue the entry.
            if (dialogueQueue[0].target != null)
                UpdateDialogue(dialogueQueue[0].target, dialogueQueue[0].dialogue, dialogueQueue[0].setFirstSibling, dialogueQueue[0].isCommendation);
            // The head is removed whether or not it was shown, so each entry is tried exactly
            // once.
            dialogueQueue.RemoveAt(0);
            // Reset even when the entry was dropped, so a null target still uses up one
            // half-second slot. For example, a queue of [null, A] shows A about one second after
            // the gate first opens, not half a second.
            lastDialogueUpdate = Time.realtimeSinceStartup;
        }
	}

	/// <summary>
	/// Creates the balloon object only. Filling in text and tracking the target are left to
	/// DialogueBoxFollow in UpdateDialogue.
	/// </summary>
	public GameObject CreateDialogueBubble(Transform target)
	{
		GameObject bubble;
		bubble = Instantiate (dialoguePrefab, target.position, Quaternion.identity); //create at target instead
		// With worldPositionStays false, the target's world coordinates given to Instantiate
		// become the bubble's local position under the canvas.
		bubble.transform.SetParent (canvas.transform, false);
		return bubble;
	}

    public void UpdateDialogue(Transform target, string dialogue, bool setFirstSibling, bool isCommendation)
    {
        // The same half-second gate as Update: a line arriving too soon after the last bubble, or
        // with a null target, goes to the queue instead of being shown. A queued null target is
        // dropped when it reaches the head of the queue.
        if (Time.realtimeSinceStartup > lastDialogueUpdate + queueProcessDelay
             && target != null)
        {
            // The timestamp is taken before building the bubble, so any call made during this
            // frame sees a closed gate and is queued. Nothing here checks the queue, so a call
            // that arrives once the gate is open is shown ahead of lines still waiting.
            lastDialogueUpdate = Time.realtimeSinceStartup;
            //get GameObject
            GameObject bubble = this.CreateDialogueBubble(target);

            //get it's speechBalloon
            DialogueBoxFollow DBF;
            // The prefab is expected to carry a DialogueBoxFollow component; the text, target and
            // both flags are forwarded to it unchanged.
            DBF = bubble.GetComponent<DialogueBoxFollow>();

            //call text update for balloon
            DBF.UpdateText(dialogue, target, setFirstSibling, isCommendation);
            // The log entry is the coloured speaker name, a colon and a space, then the raw line,
            // for example a green callsign followed by ": Moving!".
            gc.tel.LogEvent(GetTargetName(target.gameObject) + ": " + dialogue);
        }
        else
        {
            // Reached both when the gate is closed and when the target is null. In the null case
            // the entry is only removed later by Update.
            this.QueueUpdateDialogue(target, dialogue, setFirstSibling, isCommendation);
        }
    }

    /// <summary>
    /// Appends at the tail with no duplicate check, so repeated calls with the same text are each
    /// shown in turn.
    /// </summary>
    public void QueueUpdateDialogue(Transform target, string dialogue, bool setFirstSibling, bool isCommendation)
    {
        QueuedDialogue qd = new QueuedDialogue();
        qd.target = target;
        qd.dialogue = dialogue;
        qd.setFirstSibling = setFirstSibling;
        qd.isCommendation = isCommendation;
        dialogueQueue.Add(qd);
    }

    /// <summary>
    /// Builds a Unity rich-text name: the callsign in green for a unit whose isHuman flag is set,
    /// otherwise the class name from GetClassName in red.
    /// </summary>
    private string GetTargetName(GameObject target)
    {
        // Unity's bool conversion is false for both null and destroyed objects, which skips the
        // lookup and returns the cached name.
        if (target)
        {
            UnitClass uc = target.GetComponent<UnitClass>();
            if (uc)
            {
                // Written first for every unit and then overwritten when the unit is not human, so
                // only one colour tag ever ends up in the result.
                targetName = "<color=green>" + uc.callsign + "</color>";
                if(!uc.isHuman)
                {
                    targetName = uc.GetClassName();
                    targetName = "<color=red>" + targetName + "</color>"; //alien UI text should always be red (easy for players to identify as such)
                }
            }
        }
        return targetName;
    }

    public void MarineAttackDialogue(Transform target)
    {
        // Random.Range with int arguments excludes its upper bound, so the roll is 0 to 14. Each
        // of the fifteen lines has a 1 in 15 chance.
        dialogueRoll = Random.Range(0, 15);

        switch (dialogueRoll)
        {
            case 0:
                dialogueString = "Attacking target!";
                break;

            case 1:
                dialogueString = "Attacking!";
                break;

            case 2:
                dialogueString = "Target acquired!";
                break;

            case 3:
                dialogueString = "Firing!";
                break;

            case 4:
                dialogueString = "Taking the shot!";
                break;

            case 5:
                dialogueString = "Engaging!";
                break;

            case 6:
                dialogueString = "Target spotted!";
                break;

            case 7:
                dialogueString = "Assaulting!";
                break;

            case 8:
                dialogueString = "Safety off!";
                break;

            case 9:
                dialogueString = "%#$@ing %#$@!";
                break;

            case 10:
                dialogueString = "Fire fire fire!";
                break;

            case 11:
                dialogueString = "Engaging target!";
                break;

            case 12:
                dialogueString = "Acknowledged.";
                break;

            case 13:
                dialogueString = "Roger.";
                break;

            case 14:
                dialogueString = "Piece of $%#@!";
                break;
            case 15:
                dialogueString = string.Empty;
                break;

        }//end switch

        // setFirstSibling is true here as in most wrappers. Only the damage-on-target, status and
        // relationship messages pass false.
        UpdateDialogue(target, dialogueString, true, false);

    }//end MarineAttackDialogue()

    public void MarineWingItDialogue(Transform target)
    {
        dialogueString = "Wing It: Gained an extra Attack this turn!";

        UpdateDialogue(target, dialogueString, true, false);

    }//end MarineWingItDialogue()

    public void MarineCantAttackDialogue(Transform target)
    {
        // The roll is 0 to 14, giving each of the fifteen refusal lines a 1 in 15 chance.
        dialogueRoll = Random.Range(0, 15);

        switch (dialogueRoll)
        {
            case 0:
                dialogueString = "No attacks remaining!";
                break;

            case 1:
                dialogueString = "Can't attack!";
                break;

            case 2:
                dialogueString = "Can't engage!";
                break;

            case 3:
                dialogueString = "Unable to comply.";
                break;

            case 4:
                dialogueString = "Can't target!";
                break;

            case 5:
                dialogueString = "Neg.";
                break;

            case 6:
                dialogueString = "NEG!";
                break;

            case 7:
                dialogueString = "Cannot attack.";
                break;

            case 8:
                dialogueString = "Cannot engage.";
                break;

            case 9:
                dialogueString = "Cannot target.";
                break;

            case 10:
                dialogueString = "Negative.";
                break;

            case 11:
                dialogueString = "Negative!";
                break;

            case 12:
                dialogueString = "Cannot comply.";
                break;

            case 13:
                dialogueString = "Negative, Commander.";
                break;

            case 14:
                dialogueString = "Negative, Commander!";
                break;

            case 15:
                dialogueString = string.Empty;
                break;

        }//end switch

        UpdateDialogue(target, dialogueString, true, false);

    }//end MarineCantAttackDialogue()

    public void MarineMovingDialogue(Transform target)
    {
        // The roll is 0 to 14, so each movement acknowledgement has a 1 in 15 chance.
        dialogueRoll = Random.Range(0, 15);

        switch (dialogueRoll)
        {
            case 0:
                dialogueString = "Moving!";
                break;

            case 1:
                dialogueString = "Repositioning!";
                break;

            case 2:
                dialogueString = "Rear in gear!";
                break;

            case 3:
                dialogueString = "Yeah, yeah.";
                break;

            case 4:
                dialogueString = "Moving it.";
                break;

            case 5:
                dialogueString = "Affirm, moving!";
                break;

            case 6:
                dialogueString = "Roger.";
                break;

            case 7:
                dialogueString = "Yes.";
                break;

            case 8:
                dialogueString = "Copy, moving.";
                break;

            case 9:
                dialogueString = "On the double.";
                break;

            case 10:
                dialogueString = "Moving.";
                break;

            case 11:
                dialogueString = "Moving it!";
                break;

            case 12:
                dialogueString = "Changing position!";
                break;

            case 13:
                dialogueString = "On the bounce.";
                break;

            case 14:
                dialogueString = "Acknowledged.";
                break;

            case 15:
                dialogueString = string.Empty;
                break;

        }//end switch

        UpdateDialogue(target, dialogueString, true, false);

    }//end MarineMovingDialogue()

    public void MarineGuardingDialogue(Transform target)
    {
        dialogueString = "Guarding: Mitigate up to 1 damage from each attack!";

        UpdateDialogue(target, dialogueString, true, false);

    }//end MarineGuardingDialogue()

    public void MarineCantGuardDialogue(Transform target)
    {
        dialogueString = "Need 4 Action to Guard!";

        UpdateDialogue(target, dialogueString, true, false);

    }//end MarineCantGuardDialogue()

    /// <summary>
    /// Displays caller-supplied text unchanged, so the wording of a skill failure is chosen by the
    /// caller.
    /// </summary>
    public void MarineCantUseSkillDialogue(Transform target, string abilityFailMessage)
    {
        dialogueString = abilityFailMessage;

        UpdateDialogue(target, dialogueString, true, false);

    }//end MarineCantUseSkillDialogue()

    public void MarineCantMeleeDialogue(Transform target)
    {
        dialogueString = "Need 1 Attack to Melee!";

        UpdateDialogue(target, dialogueString, true, false);

    }//end MarineCantMeleeDialogue()

    public void MarineNotEnoughAmmoDialogue(Transform target)
    {
        dialogueString = "Weapon dry!";

        UpdateDialogue(target, dialogueString, true, false);

    }//end MarineNotEnoughAmmoDialogue()

    public void MarineLowAmmoDialogue(Transform target)
    {
        // The roll is 0 to 9, one of ten low-ammo lines with equal chance.
        dialogueRoll = Random.Range(0, 10);

        switch (dialogueRoll)
        {
            case 0:
                dialogueString = "Running dry!";
                break;

            case 1:
                dialogueString = "Low ammo!";
                break;

            case 2:
                dialogueString = "Running on fumes!";
                break;

            case 3:
                dialogueString = "Need resupply!";
                break;

            case 4:
                dialogueString = "Need an ammo dump!";
                break;

            case 5:
                dialogueString = "Mags low!";
                break;

            case 6:
                dialogueString = "Rationing rounds!";
                break;

            case 7:
                dialogueString = "Short controlled bursts!";
                break;

            case 8:
                dialogueString = "Ammo low!";
                break;

            case 9:
                dialogueString = "Requesting ammo dump!";
                break;

            case 10:
                dialogueString = string.Empty;
                break;

        }//end switch

        UpdateDialogue(target, dialogueString, true, false);

    }//end MarineLowAmmoDialogue()

    public void MarineNotEnoughShipStrafes(Transform target)
    {
        // The roll is 0 to 10, so each of the eleven lines has a 1 in 11 chance.
        dialogueRoll = Random.Range(0, 11);

        switch (dialogueRoll)
        {
            case 0:
                dialogueString = "No strafes remaining!";
                break;

            case 1:
                dialogueString = "No ship strafes!";
                break;

            case 2:
                dialogueString = "No strafes!";
                break;

            case 3:
                dialogueString = "Neg on strafing.";
                break;

            case 4:
                dialogueString = "No strafes available!";
                break;

            case 5:
                dialogueString = "No more space support!";
                break;

            case 6:
                dialogueString = "Neg on space support.";
                break;

            case 7:
                dialogueString = "No more ship runs!";
                break;

            case 8:
                dialogueString = "Can't strafe any more!";
                break;

            case 9:
                dialogueString = "No joy.";
                break;

            case 10:
                dialogueString = "Bingo strafes.";
                break;

            case 11:
                dialogueString = string.Empty;
                break;

        }//end switch

        UpdateDialogue(target, dialogueString, true, false);

    }//end MarineNotEnoughShipStrafes()

    public void MarineNotEnoughShipAmmo(Transform target)
    {
        // Rolls are 0..9; case 10 is unreachable, and a roll of 0 shares the line of case 1.
        dialogueRoll = Random.Range(0, 10);

        switch (dialogueRoll)
        {
            // This text covers two of the ten possible rolls, so it appears about 2 times in 10,
            // while each other line appears 1 time in 10.
            case 0:
            case 1:
                dialogueString = "Not enough ammo.";
                break;

            case 2:
                dialogueString = "No bombs.";
                break;

            case 3:
                dialogueString = "Out of ammo!";
                break;

            case 4:
                dialogueString = "No munitions!";
                break;

            case 5:
                dialogueString = "Neg on space strike.";
                break;

            case 6:
                dialogueString = "No more BOOM!";
                break;

            case 7:
                dialogueString = "No boom joy.";
                break;

            case 8:
                dialogueString = "Need munitions resupply.";
                break;

            case 9:
                dialogueString = "Ship dry firing.";
                break;

           case 10:
                dialogueString = string.Empty;
                break;

        }//end switch

        UpdateDialogue(target, dialogueString, true, false);

    }//end MarineNotEnoughShipAmmo()

    /// <summary>
    /// Builds the text from the number alone, for example 3 becomes "3 damage!"; damageType does
    /// not affect the output.
    /// </summary>
    public void MarineDamageTarget(Transform target, int damageDealt, int damageType)
    {
        dialogueString = damageDealt.ToString() + " damage!";

        UpdateDialogue(target, dialogueString, false, false);

    }//end MarineDamageTarget()

    /// <summary>
    /// Shows the status text as given, without a first-sibling request, like the damage number
    /// above.
    /// </summary>
    public void MarineAttackStatus(Transform target, string status, int damageType)
    {
        dialogueString = status;

        UpdateDialogue(target, dialogueString, false, false);

    }//end MarineAttackStatus()

    public void MarineAcidBombStatus(Transform target, string status)
    {
        dialogueString = status;

        UpdateDialogue(target, dialogueString, false, false);

    }//end MarineAcidBombStatus()

    public void MarineTargetKillDialogue(Transform target)
    {
        // The roll is 0 to 20, so each of the twenty-one kill lines has a 1 in 21 chance.
        dialogueRoll = Random.Range(0, 21);

        switch (dialogueRoll)
        {
            case 0:
                dialogueString = "Target down!";
                break;

            case 1:
                dialogueString = "Kill confirmed.";
                break;

            case 2:
                dialogueString = "Affirm, target down.";
                break;

            case 3:
                dialogueString = "Target eliminated.";
                break;

            case 4:
                dialogueString = "Tango down.";
                break;

            case 5:
                dialogueString = "Enemy eliminated.";
                break;

            case 6:
                dialogueString = "Threat down.";
                break;

            case 7:
                dialogueString = "Threat eliminated.";
                break;

            case 8:
                dialogueString = "Another one bites the space dust.";
                break;

            case 9:
                dialogueString = "That musta hurt.";
                break;

            case 10:
                dialogueString = "That looked painful.";
                break;

            case 11:
                dialogueString = "HAH!";
                break;

            case 12:
                dialogueString = "Eat it.";
                break;

            case 13:
                dialogueString = "And stay down.";
                break;

            case 14:
                dialogueString = "Stay down.";
                break;

            case 15:
                dialogueString = "Lead breakfast 24/7.";
                break;

            case 16:
                dialogueString = "Ouch.";
                break;

            case 17:
                dialogueString = "Done and done.";
                break;

            case 18:
                dialogueString = "Job done.";
                break;

            case 19:
                dialogueString = "They're a goner.";
                break;

            case 20:
                dialogueString = "Pushing space shrooms.";
                break;

            case 21:
                dialogueString = string.Empty;
                break;
        }//end switch

        UpdateDialogue(target, dialogueString, true, false);
    }//end MarineTargetKillDialogue()

    /// <summary>
    /// Takes a GameObject and reads .transform before UpdateDialogue runs, so a null or destroyed
    /// target throws here instead of being queued and dropped. The same holds for the other
    /// GameObject-based wrappers below.
    /// </summary>
    public void MarinePickupDialogue(GameObject target, string message)
    {
        UpdateDialogue(target.transform, message, true, false);
    }//end MarinePickupDialogue()

    /// <summary>
    /// Passes false for setFirstSibling, unlike the pickup message just above.
    /// </summary>
    public void SendRelationshipEventMessage(GameObject target, string message)
    {
        UpdateDialogue(target.transform, message, false, false);
    }

    public void MarinePersonalityDialogue(GameObject target, string trait)
    {
        // Keys are compared as exact lowercase strings. Any other trait matches no case and leaves
        // dialogueString holding the text from the previous wrapper call.
        switch(trait)
        {
            case "aggression":
                dialogueString = "Aggression: +1 Attack this turn!";
                break;

            case "initiative":
                dialogueString = "Initiative: +1 Action this turn!";
                break;

            case "empathy":
                dialogueString = "Empathy: +1 Health gained!";
                break;

            case "confidence":
                dialogueString = "Confidence: 2x experience this turn!";
                break;

            case "will":
                dialogueString = "Will: 100% damage mitigation this turn!";
                break;

        }//end switch

        UpdateDialogue(target.transform, dialogueString, true, false);

    }//end MarinePersonalityDialogue()

    public void MarineWillSaveDialogue(GameObject target)
    {
        UpdateDialogue(target.transform, "Will Save!", true, false);

    }//end MarineWillSaveDialogue()

    public void MarineDamagedDialogue(GameObject target, int damageDealt, int damageType)
    {
        // Same text format as MarineDamageTarget, but with setFirstSibling true and a GameObject
        // target.
        UpdateDialogue(target.transform, damageDealt.ToString() + " damage!", true, false);

    }//end MarineDamagedDialogue()

    public void MarinePaintShipTargetDialogue(GameObject target)
    {
        UpdateDialogue(target.transform, "Painting target for space strike!", true, false);

    }//end MarinePaintShipTargetDialogue()

    public void MarinePaintShipTargetFailNoTileDialogue(GameObject target)
    {
        UpdateDialogue(target.transform, "Not a valid target for space strike!", true, false);

    }//end MarinePaintShipTargetFailNoTileDialogue()

    public void MarinePaintShipTargetFailNoResourcesDialogue(GameObject target)
    {
        UpdateDialogue(target.transform, "Need 1 Attack, 4 Action, 1 fuel, and 20 ammo for space strike!", true, false);

    }//end MarinePaintShipTargetFailNoResourcesDialogue()

    public void MarinePaintShipTargetFailNotCommanderDialogue(GameObject target)
    {
        UpdateDialogue(target.transform, "Only the Commander can order space strikes!", true, false);

    }//end MarinePaintShipTargetFailNotCommanderDialogue()


    ////Units

    public void MarineSelectionSoundOffDialogue(GameObject target, MarineClass marineClass, bool isCommander)
    {
        // The commander prefix ends in a space so the ready line can be appended directly.
        string classDialogue = isCommander ? "Commander here. " : string.Empty;
        // Random.Range(0, 100) with int arguments returns 0 to 99, and the result is then stored
        // as a float.
        float roll = Random.Range(0, 100);
        // Rolls 0 to 50 pass, which is 51 of the 100 possible values. The remaining 49 pick a
        // class-specific line.
        if (roll <= genericRoll)
        {
            classDialogue += GetRandomGenericReadyLine();
        }
        else //other rolls indicate a marine class ready line
        {
            // A marineClass outside these five cases appends nothing, leaving only the commander
            // prefix or an empty string.
            switch (marineClass)
            {
                case (MarineClass.Leader):
                    classDialogue += GetRandomLeaderReadyLine();
                    break;

                case (MarineClass.Scout):
                    classDialogue += GetRandomScoutReadyLine();
                    break;

                case (MarineClass.Grenadier):
                    classDialogue += GetRandomGrenadierReadyLine();
                    break;

                case (MarineClass.Support):
                    classDialogue += GetRandomSupportReadyLine();
                    break;

                case (MarineClass.Engineer):
                    classDialogue += GetRandomEngineerReadyLine();
                    break;
            }//end switch

        }//end if

        UpdateDialogue(target.transform, classDialogue, true, false);

    }//end MarineSelectionSoundOffDialogue()

    /// <summary>
    /// The roll is 0 to 14 and every value has a case, so each of the fifteen lines has a 1 in 15
    /// chance. The initial value is never the one returned.
    /// </summary>
    private string GetRandomGenericReadyLine()
    {
        string classDialogue = "Ready!";

        int roll = Random.Range(0, 15);

        switch (roll)
        {
            case 0:
                classDialogue = "Ready!";
                break;

            case 1:
                classDialogue = "Need something done?";
                break;

            case 2:
                classDialogue = "Let's do it.";
                break;

            case 3:
                classDialogue = "Let's do this.";
                break;

            case 4:
                classDialogue = "*Cough.*";
                break;
            case 5:
                classDialogue = "Scanning.";
                break;

            case 6:
                classDialogue = "Just give me some ammo.";
                break;

            case 7:
                classDialogue = "*Chews bubblegum.*";
                break;

            case 8:
                classDialogue = "'scuse me. Chili.";
                break;

            case 9:
                classDialogue = "Yeah yeah.";
                break;

            case 10:
                classDialogue = "Come on.";
                break;

            case 11:
                classDialogue = "NEED MORE DOORS.";
                break;

            case 12:
                classDialogue = "Did you see an otter just now?*";
                break;

            case 13:
                classDialogue = "Did you see a hippo just now?*";
                break;

            case 14:
                classDialogue = "Did you see a swan just now?*";
                break;
        }
        return classDialogue;
    }

    private string GetRandomLeaderReadyLine()
    {
        string classDialogue = "Leader ready!";

        // The roll is 0 to 8 but only 0 to 2 have cases, so rolls 3 to 8 keep the default. "Leader
        // ready!" therefore has a 7 in 9 chance, and each of the other two lines has a 1 in 9
        // chance. The Scout, Grenadier, Support and Engineer helpers below follow the same 7, 1, 1
        // split.
        int roll = Random.Range(0, 9);

        switch (roll)
        {
            case 0:
                classDialogue = "Leader ready!";
                break;

            case 1:
                classDialogue = "Need a Leader?";
                break;

            case 2:
                classDialogue = "*Fidgets with shotgun.*";
                break;
        }//end switch
        return classDialogue;
    }

    private string GetRandomScoutReadyLine()
    {
        string classDialogue = "Scout ready!";

        int roll = Random.Range(0, 9);

        switch (roll)
        {
            case 0:
                classDialogue = "Scout ready!";
                break;

            case 1:
                classDialogue = "Need a Scout?";
                break;

            case 2:
                classDialogue = "*Fidgets with rifle.*";
                break;
        }//end switch
        return classDialogue;
    }

    private string GetRandomGrenadierReadyLine()
    {
        string classDialogue = "Grenadier ready!";

        int roll = Random.Range(0, 9);

        switch (roll)
        {
            case 0:
                classDialogue = "Grenadier ready!";
                break;

            case 1:
                classDialogue = "Need a Grenadier?";
                break;

            case 2:
                classDialogue = "*Fidgets with grenade launcher.*";
                break;
        }//end switch
        return classDialogue;
    }

    private string GetRandomSupportReadyLine()
    {
        string classDialogue = "Support ready!";

        int roll = Random.Range(0, 9);

        switch (roll)
        {
            case 0:
                classDialogue = "Support ready!";
                break;

            case 1:
                classDialogue = "Need some Support?";
                break;

            case 2:
                classDialogue = "*Fidgets with machine gun.*";
                break;
        }//end switch
        return classDialogue;
    }

    private string GetRandomEngineerReadyLine()
    {
        string classDialogue = "Engineer ready!";

        int roll = Random.Range(0, 9);

        switch (roll)
        {
            case 0:
                classDialogue = "Engineer ready!";
                break;

            case 1:
                classDialogue = "Need an Engineer?";
                break;

            case 2:
                classDialogue = "*Fidgets with sucmachine gun.*";
                break;
        }
        return classDialogue;
    }

    /// <summary>
    /// Always goes through the normal gate first. The optional reordering then works on whatever
    /// the queue holds after that call.
    /// </summary>
    public void MarineCustomDialogue(GameObject target, string dialogue, bool immediate)
    {
        UpdateDialogue(target.transform, dialogue, true, false);

        // With one entry or none there is nothing to move, because a single entry is already the
        // head.
        if(immediate && dialogueQueue.Count > 1) // move one dialogue up to next place
        {
            int queueSize = dialogueQueue.Count - 1;
            if (queueSize < 0) queueSize = 0;

            // Takes the last entry, which is this line when the gate was closed and it was just
            // appended.
            QueuedDialogue qd = dialogueQueue[queueSize];
            // Shifts every earlier entry back one slot, ending at index 1. For example, [A, B, C]
            // becomes [A, B, B], then [A, A, B], and after the assignment below [C, A, B].
            for (int i = dialogueQueue.Count - 1; i > 0; i--)
            {
                dialogueQueue[i] = dialogueQueue[i - 1];
            }
            // The saved tail becomes the head, so Update shows it at the next open gate, before
            // the entries that were queued earlier.
            dialogueQueue[0] = qd;
        }
    }

}//end DialogueManager class
