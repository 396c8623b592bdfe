/*
 * Steers a capsule toward a target with physics force and, once it is within landing distance,
 * reports the landing to the capsule that spawned it. FireCapsulesAtTarget, called on one master
 * instance, schedules totalCapsulesToFire clones of its own GameObject at random delays. Each
 * clone gets the same target, an upward nudge and a reference back to the master. A clone raises
 * the master's landed count and destroys itself when it lands, while the master keeps flying. Once
 * the count reaches totalMarineCapsules, the master starts the boarding sequence a single time: it
 * flags the target ship, ends the scene, and loads the ship interior after loadSceneDelay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CapsuleTargetingSystem : MonoBehaviour {

	private GameObject target;

	private Rigidbody rigidBody = null;

	private CapsuleTargetingSystem masterCapsule = null;
	private int capsulesLanded = 0;

	private bool shipBoardedSequenceStarted = false;

	public GameObject sceneTransitionOutObject;
	SceneTransitionOut sceneTransition;

	private float speed = 14.0f;
	private float evasiveForce = 1.6f;
	private float capsuleLandingDistance = 5.0f;

	private float minimumSpeedThrustEngage = 2f;
	private float speedThrustMultiplier = 3f;

	private int totalCapsulesToFire = 12;
	private int totalMarineCapsules = 12;

	private float loadSceneDelay = 1.5f;

	// Use this for initialization
	void Start () {
		rigidBody = GetComponent<Rigidbody>();
		sceneTransition = sceneTransitionOutObject.GetComponent<SceneTransitionOut>();
	}

	// Update is called once per frame
	void Update () {
		// Master and clones share this Update, and none of them moves until SetTarget has given it
		// a target.
		if(target)
		{
			// Only the master has no masterCapsule, so only the master checks for the boarding
			// condition.
			if(!masterCapsule)
			{
				if(capsulesLanded >= totalMarineCapsules)
				{
					if(shipBoardedSequenceStarted == false)
					{
						ShipBoardSequence();
						// The flag set inside ShipBoardSequence stops it from running again, and
						// from the next frame on the master resumes steering.
						return;
					}
				}
			}

			Vector3 direction = target.transform.position - transform.position;

			rigidBody.AddForce(direction.normalized * speed);
			transform.forward = direction.normalized;
			transform.LookAt(target.transform.position);

			// A slow capsule gets extra thrust on top of the normal push: with speed 14 and
			// multiplier 3, a capsule at or below 2 units/s gets forces of 14 and 42 in the same
			// frame.
			if(rigidBody.velocity.magnitude <= minimumSpeedThrustEngage)
			{
				rigidBody.AddForce(direction.normalized * speed * speedThrustMultiplier);
			}

			if(Mathf.Abs(Vector3.Distance(transform.position, target.transform.position)) <= capsuleLandingDistance)
			{
				LandCapsule();
			}
		}
    }

	void LandCapsule()
	{
		TriggerCapsuleLanded();

		if(masterCapsule)
		{
			// Only clones are destroyed on landing, so the master stays alive to count landings
			// and run the boarding sequence.
			Destroy(gameObject, 0);
		}
	}

	public void SetTarget(GameObject newTarget)
	{
		target = newTarget;
	}

	public void FireCapsulesAtTarget(GameObject newTarget)
	{
		SetTarget(newTarget);

		for(int i = 0; i < totalCapsulesToFire; i++)
		{
			// All spawns are scheduled at once, each with its own random delay between 0 and 2
			// seconds.
			Invoke("SpawnProjectile", Random.Range(0f, 2f));
		}
	}

    void SpawnProjectile()
	{
		GameObject capsule = Instantiate(gameObject, gameObject.transform.position, Quaternion.identity);
		capsule.GetComponent<CapsuleTargetingSystem>().SetTarget(target);
		// Every spawn nudges both the master and the new clone along their own up vectors.
		EvasiveCapsuleFire();
		capsule.GetComponent<CapsuleTargetingSystem>().EvasiveCapsuleFire();

		capsule.GetComponent<CapsuleTargetingSystem>().SetMasterCapsule(this.gameObject);
	}

	void EvasiveCapsuleFire()
	{
		gameObject.GetComponent<Rigidbody>().AddForce(transform.up * evasiveForce);
	}

	void SetMasterCapsule(GameObject go)
	{
		masterCapsule = go.GetComponent<CapsuleTargetingSystem>();
	}

	public void TriggerCapsuleLanded()
	{
		if(masterCapsule)
		{
			masterCapsule.IncrementCapsuleLanded();
		}
	}

	public void IncrementCapsuleLanded()
	{
		capsulesLanded++;
	}

	void ShipBoardSequence()
	{
		shipBoardedSequenceStarted = true;
		// The target must carry a ShipCombatControl component.
		target.GetComponent<ShipCombatControl>().isBoardingTargetShip = true;
		sceneTransition.EndScene();
		Invoke("LoadTacticalScene", loadSceneDelay);
	}

	void LoadTacticalScene()
	{
		InstantiateNewMission();
	}

	public void InstantiateNewMission()
	{
		// Needs a scene object named "_SaveManager" that carries a SaveManager.
		SaveManager saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();
		if(saveManager.SaveFileExists())
		{
			saveManager.LoadCurrentGalaxyLocationMapType();
			saveManager.FlagSaveFileAsInTactical();
			GameObject persistFromInteriorFlagObject = GameObject.CreatePrimitive(PrimitiveType.Cube);

			persistFromInteriorFlagObject.transform.position = new Vector3(0f, 9999.9f, 0f); //just assign out into zero space
			persistFromInteriorFlagObject.name = "_PersistFromInteriorFlag";
			persistFromInteriorFlagObject.AddComponent<PersistObject>();

		}
		
		// The interior scene is loaded whether or not a save file exists.
		SceneManager.LoadScene("squareTileShipInterior");
	}

}
