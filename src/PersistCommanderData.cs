using UnityEngine;

/// <summary>
/// Carries the commander made in the main menu into the new campaign. ButtonLoadScene instantiates
/// it as "_PersistCommanderData", CommanderCreator.CommitCommanderData fills it, and
/// SaveManager.GenerateNewCampaign reads it and destroys it. PersistObject keeps it across the scene
/// load.
/// </summary>
public class PersistCommanderData : PersistObject {

	public int gameMode;
	public string className;
	public string givenName;
	public string callsign;
	public string surname;

	public int aggression;
	public int initiative;
	public int empathy;
	public int confidence;
	public int will;
}
