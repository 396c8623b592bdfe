/*
 * Runs one ship's side of a combat scene each frame. It offers or starts boarding once the target
 * can be boarded, and drops its own shields once it can be boarded itself. For the player ship,
 * the attack key launches a missile and the end-turn key withdraws. A launch is rate-limited by
 * lastTimeFired and fireDelay and plays its launch effect and sound at once; after
 * missileExplosionDelay seconds, Invoke spawns the explosion, plays its sound and removes one
 * shield pip from the target. Start must cache the referenced components before Update runs, since
 * every later step reads them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShipCombatControl : MonoBehaviour {
	public bool isPlayerShip;
	/// <summary>
	/// Seconds between a launch and its explosion, sound and damage; the three Invoke calls in
	/// LaunchMissile share this delay.
	/// </summary>
	private float missileExplosionDelay = 1.9f;
	private float fireDelay = 2.0f;
	public GameObject developerConsoleObject;
	private DeveloperConsole developerConsole;
	public GameObject weaponsObject;
	private WeaponFX wfx;
	public GameObject ballisticGrenadeLauncher;
	public GameObject target;
	private float lastTimeFired;
	public GameObject shieldSphere;
	public MeshRenderer shieldMeshRenderer;
	public bool shieldsUp;
	public AudioClip explosionFarSFX1;
	public AudioClip explosionFarSFX2;
	public AudioClip explosionNearSFX1;
	public AudioClip explosionNearSFX2;
	public AudioClip missileLaunchSFX1;
	public AudioClip missileLaunchSFX2;
	public AudioClip missileLaunchSFX3;
	private ShipResources shipResources;
	private ShipResources targetShipResources;
	public GameObject sceneTransitionOutObject;
	private SceneTransitionOut sceneTransition;
	private int missileDamage = 1;
    public GameObject boardShipButton;
    public GameObject boardingCapsule;
    /// <summary>
    /// Allows one capsule launch per combat; BoardShip decrements this and refuses to launch at
    /// zero.
    /// </summary>
    private int capsuleLaunchesRemaining = 1;
    public CapsuleTargetingSystem cts;
    public bool isBoardingTargetShip;
    private float aiFireDelay = 2.0f;
    private float loadSceneDelay = 1.5f;

	/// <summary>
	/// Every referenced object must be assigned in the Inspector, or these GetComponent calls fail.
	/// Setting lastTimeFired to now makes the first launch wait a full fireDelay.
	/// </summary>
	void Start() {
		cts = boardingCapsule.GetComponent<CapsuleTargetingSystem>();
		developerConsole = developerConsoleObject.GetComponent<DeveloperConsole>();
		wfx = weaponsObject.GetComponent<WeaponFX>();
		shieldMeshRenderer = shieldSphere.GetComponent<MeshRenderer>();
		shipResources = gameObject.GetComponent<ShipResources>();
		targetShipResources = target.GetComponent<ShipResources>();
		lastTimeFired = Time.time;
		sceneTransition = sceneTransitionOutObject.GetComponent<SceneTransitionOut>();
		isBoardingTargetShip = false;
	}

	void Update() {
	  // Once an AI ship starts boarding, all per-frame combat logic stops; nothing in this class
	  // clears the flag after Start.
	  if(isBoardingTargetShip) {
	    return;
	  }
	  
	  if(targetShipResources.IsBoardable()) {
	    if(isPlayerShip) {
	      boardShipButton.SetActive(true);
	    } else if(!isBoardingTargetShip) {
	      AIBoardShip();
	    }
	  }
	  
	  if(shipResources.IsBoardable()) {
	    SetShieldsOff();
	    ExecuteShieldExplosion();
	  }
	  
	  if(shipResources.isPlayerShip) {
		// Attack is ignored while any boarding capsule exists. Because of the else, end-turn is
		// checked only on frames without an attack key release.
		if(developerConsole.GetKeyUp(KeybindingManager.attackKeybind)) {
		  if(!BoardingCapsuleExists()) {
		    LaunchMissile();
		  }
	    } else if(developerConsole.GetKeyUp(KeybindingManager.endTurnKeybind)) {
	      Withdraw();
	    }
	  }
	  
	  // Check to see if the target is destroyed, then turn off the Board ship button.
	  if(targetShipResources.isDestroyed) {
		boardShipButton.SetActive(false);
	  }

	  // While a plasma projectile exists, this restarts the fire cooldown each time it expires,
	  // which holds back missile launches.
	  if(Time.time >= lastTimeFired + fireDelay && ProjectileExists()) {
		lastTimeFired = Time.time;
	  }
 	}
	
	/// <summary>
	/// Matches by clone name, so any instantiated BoardingCapsule in the scene counts, not only
	/// this ship's.
	/// </summary>
	bool BoardingCapsuleExists() {
	  GameObject boardingCapsule = GameObject.Find("BoardingCapsule(Clone)");
	  if(boardingCapsule != null) {
	    return true;
	  } else {
	    return false;
	  }
	}
	
	bool ProjectileExists() {
	  GameObject projectile = GameObject.Find("PlasmaProjectile(Clone)");
	  if(projectile != null) {
	    return true;
	  } else {
	    return false;
	  }
	}

	void PlayExplosionAnimation() {
	  Instantiate(ballisticGrenadeLauncher, target.transform.position, Quaternion.identity);
	}
	
	void PlayMissileExplosionFarSFX() {
      GAME_MAIN gameMain = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();

	  // The integer Random.Range excludes its upper bound, so this picks 0 or 1, one per clip.
	  switch(Random.Range(0, 2)) {
	    case 0: GetComponent<AudioSource>().PlayOneShot(explosionFarSFX1, gameMain.GetSFXVolume()); break;
	    case 1: GetComponent<AudioSource>().PlayOneShot(explosionFarSFX2, gameMain.GetSFXVolume()); break;
	  }
}

	void PlayMissileLauncherShot() {
      GAME_MAIN gameMain = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();

	  // Picks 0, 1 or 2, one per launch clip.
	  switch(Random.Range(0, 3)) {
	    case 0: GetComponent<AudioSource>().PlayOneShot(missileLaunchSFX1, gameMain.GetSFXVolume()); break;
	    case 1: GetComponent<AudioSource>().PlayOneShot(missileLaunchSFX2, gameMain.GetSFXVolume()); break;
	    case 2: GetComponent<AudioSource>().PlayOneShot(missileLaunchSFX3, gameMain.GetSFXVolume()); break;
	  }
	}

	public void ToggleShields() {
	  // Shields cannot be toggled once this ship is boardable; Update keeps them forced off from
	  // then on.
	  if(!shipResources.IsBoardable()) {
	    shieldsUp = !shieldsUp;
	    shieldMeshRenderer.enabled = shieldsUp;
	  }
	}
	
	public void SetShieldsOff() {
	  shieldsUp = false;
	  shieldMeshRenderer.enabled = shieldsUp;
	}

	public void ShieldsUp() {
	  ToggleShields();
	}

	public void LaunchMissile() {
	  // A launch needs the cooldown to have elapsed, a target, and both ships intact; otherwise
	  // the key press does nothing.
	  if(Time.time >= lastTimeFired + fireDelay && target && !shipResources.isDestroyed && !targetShipResources.isDestroyed) {
		lastTimeFired = Time.time;
		wfx.TriggerWeaponFX();
		PlayMissileLauncherShot();
		// Invoke calls these methods by name, so renaming any of them requires updating these
		// strings.
		Invoke("PlayExplosionAnimation", missileExplosionDelay);
		Invoke("PlayMissileExplosionFarSFX", missileExplosionDelay);
		Invoke("DealMissileDamageToTarget", missileExplosionDelay);
	  }
	}

	/// <summary>
	/// Starts the fade out, removes the combat-type carrier object, and loads the universe scene
	/// loadSceneDelay seconds later, giving the fade time to play.
	/// </summary>
	public void Withdraw() {
		sceneTransition.EndScene();
		Destroy(GameObject.Find("_ShipCombatType"));
		Invoke("LoadUniverseScene", loadSceneDelay);
	}
	
	public void BoardShip() {
	  // Boarding needs a live target, a remaining capsule and no plasma projectile in flight; on
	  // success, the board button becomes non-interactable.
	  if(!targetShipResources.isDestroyed && capsuleLaunchesRemaining > 0 && !ProjectileExists()) {
		capsuleLaunchesRemaining--;
		boardShipButton.GetComponent<Button>().interactable = false;
	    cts.FireCapsulesAtTarget(target);
	  }
	}
	
	public void AIBoardShip() {
	  isBoardingTargetShip = true;
	}
	
	private void LoadUniverseScene() {
		SceneManager.LoadScene("universeView");
	}

	public void DealMissileDamageToTarget() {
	  // A missileDamage of 1 becomes -1, so each hit removes one shield pip.
	  targetShipResources.ModifyShieldPips(missileDamage * -1);
	}
	
	void ExecuteShieldExplosion() {
	  
	}
}
