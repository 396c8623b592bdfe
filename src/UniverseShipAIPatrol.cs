using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Patrol ship that chases its target each frame. On contact it records its ship type and loads the
/// combat scene.
/// </summary>
public class UniverseShipAIPatrol : MonoBehaviour 
{
	public Transform target;
	private bool isCombatTriggered;
	public GAME_MAIN gameMain;
    public GAME_MAIN.ShipType shipType;
	private Quaternion targetRotation;
	private float step;
	private float loadSceneDelay = 1.5f; // seconds

	// Ship motion parameters
	private float turnSpeed = 4.0f;
	private float moveSpeed = 4.0f;

	void Update () 
	{
		// Rotate to face target
		targetRotation = Quaternion.LookRotation(target.position - transform.position);
		// Turning covers turnSpeed × deltaTime of the remaining angle, about 6.7% per frame at 60
		// fps. MoveTowards moves at most 4 units per second and never overshoots the target.
		transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, turnSpeed * Time.deltaTime);

		// Move towards target
		step = moveSpeed * Time.deltaTime;
		transform.position = Vector3.MoveTowards(transform.position, target.position, step);
	}
		
	// Ship makes contact with player ship initiating a combat sequence
	public void TriggerCombat()
	{
		// Repeated contacts during the 1.5 s delay create only one parameter object and one scene
		// load.
		if (!isCombatTriggered)
		{
			isCombatTriggered = true;
			FlagShipCombatType();
			Invoke("LoadShipCombatScene", loadSceneDelay);
		}
	}

	// Load the ship combat scene
	private void LoadShipCombatScene()
	{
		SceneManager.LoadScene("shipCombat");
	}

	// Flag the combat type
	private void FlagShipCombatType()
	{
		// Create game object to pass ship combat param
		GameObject shipCombatTypeObject = new GameObject();
		shipCombatTypeObject.name = "_ShipCombatType";
		shipCombatTypeObject.AddComponent<ShipCombatTypeParam>();

		// Set ship type
		shipCombatTypeObject.GetComponent<ShipCombatTypeParam>().shipType = shipType;

		// Pass object to combat scene
		DontDestroyOnLoad(shipCombatTypeObject);
	}
}
