/*
 * Shows the GAME_MAIN object's credits in this object's Text, retrying the lookup by name every
 * frame until the object is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsLabel : MonoBehaviour {
	GameObject gameMainObject;
	GAME_MAIN gameMain;
	Text text;

	// Use this for initialization
	void Start () {
		InitializeGameMain();
		text = gameObject.GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		if(!gameMain)
		{
			InitializeGameMain();
		}
		if(gameMain)
		{
			UpdateCreditsLabel();
		}
	}

	void InitializeGameMain()
	{
		gameMainObject = GameObject.Find("GAME_MAIN");
		if(gameMainObject)
		{
			gameMain = gameMainObject.GetComponent<GAME_MAIN>();
		}
	}

	void UpdateCreditsLabel()
	{
		// Uses group separators and at most one decimal digit with the current culture; for
		// example, 12345.67 shows as 12,345.7 under an English culture.
		string creditString = string.Format("{0:#,###0.#}", gameMain.credits);
		text.text = "₹" + creditString + " R-credits";
	}
}
