/*
 * Runs a commander-creation screen made of name fields, class and game-mode cycling, and a pool of
 * personality points spent on five stats. The stat values live only as text in the five Text
 * components. ResetClassPersonalityPoints writes the current class's base values there and refills
 * the pool to 9, and each Increase* handler moves one point from the pool into a stat while any
 * points remain. CommitCommanderData parses those texts back into integers and copies them,
 * together with the names, class and game mode, into a PersistCommanderData component.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommanderCreator : MonoBehaviour {

	public GameObject classDescriptionTextObject;
	Text classDescriptionText;

	public GameObject personalityTextObject;
	Text personalityText;

	public Text givenNameText;
	public Text callsignText;
	public Text surnameText;
	public InputField givenNameInputField;
	public InputField callsignInputField;
	public InputField surNameInputField;
	public Text gameModeDescription;

	public GAME_MAIN game_main;

	public string className = "Leader";
	static int initialPersonalityPoints = 9;
	public int gameMode = 1;
	/// <summary>
	/// Starts from the shared initial value of 9 and is refilled to it whenever the class is reset.
	/// </summary>
	int personalityPoints = initialPersonalityPoints;

	public Text personalityPointsText;
	public Text aggressionPointsText;
	public Text initiativePointsText;
	public Text empathyPointsText;
	public Text confidencePointsText;
	public Text willPointsText;

	// Use this for initialization
	void Start () {
		UpdatePersonalityPoints();
		classDescriptionText = classDescriptionTextObject.GetComponent<Text>();
		personalityText = personalityTextObject.GetComponent<Text>();

		// className starts as "Leader", so the first stats shown are the Leader's base values.
		ResetClassPersonalityPoints();
	}

	public void LoadRandomNames()
	{
		// The integer overload excludes the upper bound, so the gender index is 0 or 1.
		int rndGenderIndex = Random.Range(0, 2);
		givenNameInputField.text = NameGenerator.GetRandomGivenName(rndGenderIndex);
		callsignInputField.text = NameGenerator.GetRandomCallsign();
		surNameInputField.text = NameGenerator.GetRandomSurName();
	}

	public void CycleGameMode()
	{
		// Starting from 1, repeated calls give 2, 3, 4 and then 1 again.
		if(gameMode > 3)
		{
			gameMode = 0;
		}
		gameMode++;
		switch((GAME_MAIN.GameMode)gameMode)
		{
		case GAME_MAIN.GameMode.Easy:
			gameModeDescription.text = "BLITZ" + System.Environment.NewLine + "Annihilate your enemies.";
			break;
		case GAME_MAIN.GameMode.Normal:
			gameModeDescription.text = "WARY" + System.Environment.NewLine + "Don't slap the vending machines.";
			break;
		case GAME_MAIN.GameMode.Hard:
			gameModeDescription.text = "TACTICAL" + System.Environment.NewLine + "Take care of your marines.";
			break;
		case GAME_MAIN.GameMode.Brutal:
			gameModeDescription.text = "BRUTAL" + System.Environment.NewLine + "\"Don't do it, marines.\"";
			break;
		}
		game_main.gameMode = (GAME_MAIN.GameMode)gameMode;
	}

	public void CommitCommanderData(GameObject persistCommanderDataObject)
	{
		PersistCommanderData commanderData = persistCommanderDataObject.GetComponent<PersistCommanderData>();
		commanderData.gameMode = gameMode;
		commanderData.className = className;
		// The names are read from the Text labels, not from the InputFields.
		commanderData.givenName = givenNameText.text;
		commanderData.callsign = callsignText.text;
		commanderData.surname = surnameText.text;

		// int.Parse throws if the text is not an integer; these texts are only written by this
		// class, always from integer values.
		commanderData.aggression = int.Parse(aggressionPointsText.text);
		commanderData.initiative = int.Parse(initiativePointsText.text);
		commanderData.empathy = int.Parse(empathyPointsText.text);
		commanderData.confidence = int.Parse(confidencePointsText.text);
		commanderData.will = int.Parse(willPointsText.text);
	}

	void UpdatePersonalityPoints()
	{
		personalityPointsText.text = "Personality Points: " + personalityPoints.ToString();
	}

	void PlaySuccessSFX()
	{
	}

	void PlayFailureSFX()
	{
	}

	public void CycleClass()
	{
		//cycle between classes
		switch(className)
		{
		case "Leader":
			className = "Scout";
			classDescriptionText.text = "Scout marines use high accuracy long rifles and gain bonus Action Points when they miss.";
			classDescriptionText.color = new Color(1f,0f,1f,1f); 
		break;
		case "Scout":
			className = "Grenadier";
			classDescriptionText.text = "Grenadier marines deal splash damage with their launchers, but splash cannot kill outright.";
			classDescriptionText.color = new Color(0f,0.5f,1f,1f);
		break;
		case "Grenadier":
			className = "Support";
			classDescriptionText.text = "Support marines wield machine guns that suppress Action Points.";
			classDescriptionText.color = new Color(1f,0f,0f,1f);
		break;
		case "Support":
			className = "Engineer";
			classDescriptionText.text = "Engineer marines use submachine guns that strip extra Armor.";
			classDescriptionText.color = new Color(1f,1f,0f,1f);
		break;
		case "Engineer":
			className = "Leader";
			classDescriptionText.text = "Leader marines wield shotguns that can knock back enemies.";
			classDescriptionText.color = new Color(0f,1f,0f,1f);
		break;
		}

		// Changing class discards any points already spent and refills the pool.
		ResetClassPersonalityPoints();
	}

	void ResetClassPersonalityPoints()
	{
		//reset all marine personality stats
		personalityPoints = initialPersonalityPoints;
		UpdatePersonalityPoints();

		int aggression, initiative, empathy, confidence, will;
		aggression = initiative = empathy = confidence = will = 0;
		// Each class's base stats add up to 10, for example Grenadier 4+4+0+0+2, before the 9 free
		// points are spent.
		switch(className)
		{
		case "Leader":
			aggression = 0;
			initiative = 3;
			empathy = 3;
			confidence = 4;
			will = 0;
		break;
		case "Scout":
			aggression = 0;
			initiative = 5;
			empathy = 0;
			confidence = 5;
			will = 0;
		break;
		case "Grenadier":
			aggression = 4;
			initiative = 4;
			empathy = 0;
			confidence = 0;
			will = 2;
		break;
		case "Support":
			aggression = 6;
			initiative = 2;
			empathy = 0;
			confidence = 2;
			will = 0;
		break;
		case "Engineer":
			aggression = 0;
			initiative = 5;
			empathy = 0;
			confidence = 5;
			will = 0;
		break;
		}
		aggressionPointsText.text = aggression.ToString();
		initiativePointsText.text = initiative.ToString();
		empathyPointsText.text = empathy.ToString();
		confidencePointsText.text = confidence.ToString();
		willPointsText.text = will.ToString();
	}

	void UpdatePersonalityPointText(Text newPersonalityPointsText)
	{
		// With a pool of 9 and aggression "0", one call shows "1" and leaves 8 points. Once the
		// pool reaches 0, further calls change nothing.
		if(personalityPoints > 0)
		{
			int newPersonalityPointsValue = int.Parse(newPersonalityPointsText.text);
			newPersonalityPointsValue++;
			newPersonalityPointsText.text = newPersonalityPointsValue.ToString();
			personalityPoints--;
			UpdatePersonalityPoints();

			PlaySuccessSFX();
		}
		else
		{
			PlayFailureSFX();
		}
	}

	public void IncreaseAggression()
	{
		UpdatePersonalityPointText(aggressionPointsText);
	}

	public void IncreaseInitiative()
	{
		UpdatePersonalityPointText(initiativePointsText);
	}
	
	public void IncreaseEmpathy()
	{
		UpdatePersonalityPointText(empathyPointsText);
	}

	public void IncreaseConfidence()
	{
		UpdatePersonalityPointText(confidencePointsText);
	}

	public void IncreaseWill()
	{
		UpdatePersonalityPointText(willPointsText);
	}

	void SetPersonalityTooltip(string tooltip)
	{
		personalityText.text = tooltip;
	}

	public void ClearPersonalityTooltip()
	{
		SetPersonalityTooltip(string.Empty);
	}

	public void ShowAggressionTooltip()
	{
		SetPersonalityTooltip("Aggression can grant bonus attacks.");
	}

	public void ShowInitiativeTooltip()
	{
		SetPersonalityTooltip("Initiative can grant bonus action.");
	}

	public void ShowEmpathyTooltip()
	{
		SetPersonalityTooltip("Empathy can trigger health gains.");
	}

	public void ShowConfidenceTooltip()
	{
		SetPersonalityTooltip("Confidence can boost experience gain.");
	}

	public void ShowWillTooltip()
	{
		SetPersonalityTooltip("Will can allow marines to shrug off damage.");
	}
}
