/*
 * Spends ship ammunition to launch a strafing strike on a chosen target. Start spawns a copy of
 * the ship prefab and takes its strafing component. A strike needs both a remaining strafe charge
 * in GAME_MAIN and enough pooled ammo for the fixed cost; if either is missing, a marine dialogue
 * names which one. A successful strike starts the strafing run, schedules the launch sound,
 * explosion sound and explosion effect, and refreshes the strafe counter display.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipTargeting : MonoBehaviour {
	public GameObject shipStrafeTextObject;
	private ShipStrafingRun ssr;
	private GameObject target;

	public GameObject missileExplosion;
	public AudioClip explosionSFX1;
	public AudioClip explosionSFX2;
	public AudioClip missileLaunchSFX1;
	public AudioClip missileLaunchSFX2;
	public AudioClip missileLaunchSFX3;

	private GameController gc;
	private GAME_MAIN gameMain;
	public GameObject strafeCounter1, strafeCounter2, strafeCounter3;
	public GameObject delhi;
	private int strafeAmmoRequirement = 20;

	void Start () {
		// The prefab reference is replaced by the spawned instance, so later audio and strafing
		// calls go to the live ship.
		delhi = Instantiate(delhi, delhi.transform.position, Quaternion.identity);
		ssr = delhi.GetComponent<ShipStrafingRun> ();
		Invoke ("UpdateShipStrafeCounter", 1f);

		gc = GameObject.Find ("GAME_MAIN").GetComponent<GameController> ();
	}

	public void TriggerShipTargeting(GameObject newTarget){
		ExecuteShipTargetedStrike (newTarget);
	}

	private void ExecuteShipTargetedStrike(GameObject newTarget){
		if (newTarget != null) {
			if (gc == null)
				gc = GameObject.Find ("GAME_MAIN").GetComponent<GameController> ();
			if (gameMain == null)
				gameMain = GameObject.Find ("GAME_MAIN").GetComponent<GAME_MAIN> ();
			
			AmmoBarTween abt = gc.ammoFill.GetComponent<AmmoBarTween> ();

			// These are two separate checks: shipAmmo counts strafe charges, while HaveAmmoToFire
			// tests the shared ammo pool against the cost of 20.
			if (gameMain.shipAmmo > 0) {
				if(gc.HaveAmmoToFire(strafeAmmoRequirement)){
					gameMain.shipAmmo--;
					// The bar total drops by the same cost that was just checked, and then the
					// shrink tween plays.
					abt.totalAmmoCount -= strafeAmmoRequirement;
					gc.TweenShrinkAmmoFill ();

					// The target is stored so that the delayed explosion effect spawns at its
					// position.
					target = newTarget;
					ssr.StrafeTarget (target);

					Invoke ("PlayMissileLauncherShot", 0.1f);
					Invoke ("PlayMissileExplosionSFX", 1f);
					// Both explosion cues fire after one second, the same delay the strafing run
					// uses before dealing its area damage.
					Invoke ("PlayExplosionAnimation", 1f);

					UpdateShipStrafeCounter ();
					gc.TriggerShipStrafe ();
				} else {
					gc.dm.MarineNotEnoughShipAmmo (gc.selectedUnit.transform);
				}
			} else {
				gc.dm.MarineNotEnoughShipStrafes (gc.selectedUnit.transform);
			}
		}
	}

	private void PlayMissileLauncherShot(){
		// The integer overload of Random.Range excludes its upper bound, so 0 to 3 picks one of
		// the three launch clips.
		switch(Random.Range(0, 3)){
		case 0:
			delhi.GetComponent<AudioSource>().PlayOneShot(missileLaunchSFX1, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
			break;
		case 1:
			delhi.GetComponent<AudioSource>().PlayOneShot(missileLaunchSFX2, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
			break;
		case 2:
			delhi.GetComponent<AudioSource>().PlayOneShot(missileLaunchSFX3, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
			break;
		}
	}

	private void PlayMissileExplosionSFX(){
		// The upper bound is excluded, so this picks one of the two explosion clips.
		switch(Random.Range(0, 2)){
		case 0:
			delhi.GetComponent<AudioSource>().PlayOneShot(explosionSFX1, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
			break;
		case 1:
			delhi.GetComponent<AudioSource>().PlayOneShot(explosionSFX2, GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>().GetSFXVolume());
			break;
		}
	}

	private void PlayExplosionAnimation(){
		Instantiate (missileExplosion, target.transform.position, Quaternion.identity);
	}

	public void UpdateShipStrafeCounter(){
		GAME_MAIN gameMain = GameObject.Find("GAME_MAIN").GetComponent<GAME_MAIN>();

		// Only the values 0 to 3 change the pips, and they fill from the third counter first, so
		// one charge shows only counter 3. Any other value leaves the pips unchanged, but the text
		// still updates.
		switch (gameMain.shipAmmo) {
		case 0:
			strafeCounter1.SetActive (false);
			strafeCounter2.SetActive (false);
			strafeCounter3.SetActive (false);
			break;
		case 1:
			strafeCounter1.SetActive (false);
			strafeCounter2.SetActive (false);
			strafeCounter3.SetActive (true);
			break;
		case 2:
			strafeCounter1.SetActive (false);
			strafeCounter2.SetActive (true);
			strafeCounter3.SetActive (true);
			break;
		case 3:
			strafeCounter1.SetActive (true);
			strafeCounter2.SetActive (true);
			strafeCounter3.SetActive (true);
			break;
		}
		shipStrafeTextObject.GetComponent<Text> ().text = "Strafe Fuel " + gameMain.shipAmmo + " / 3";
	}
}
