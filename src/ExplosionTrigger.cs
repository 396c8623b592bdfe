/*
 * Plays grenade effects and applies area damage in combat. Each Throw method spawns its effect
 * prefab at the target's position and plays its clip through the target's AudioSource, at the
 * volume GAME_MAIN reports. The target therefore needs an AudioSource, and an object named
 * GAME_MAIN must exist. DealAoeDamage scans the two unit lists held by the GameController on
 * GAME_MAIN.
 */
using UnityEngine;


public class ExplosionTrigger : MonoBehaviour {
	public enum AoeType {Null, Physical, Fire, Ice, Smoke, Acid};
	public GameObject currentDetonator;

	public GameObject fragGrenadeExplosionAnimation;
	public AudioClip fragGrenadeExplosionSFX;
	public GameObject flashbangExplosionAnimation;
	public AudioClip flashbangExplosionSFX;
	public GameObject smokeGrenadeExplosionAnimation;
	public AudioClip smokeGrenadeExplosionSFX;
	public GameObject acidBombExplosionAnimation;
	public AudioClip acidBombExplosionSFX;

	float explosionLife = 10.0f;
	
	// for SpawnBlueExplosion() as a test
	public void SpawnBlueExplosion(Vector3 explosionPosition) {
		// The test explosion is shrunk to 1% of its size and destroyed after explosionLife, which
		// is 10 seconds.
		GameObject explosion = GameObject.Instantiate (currentDetonator, explosionPosition, Quaternion.identity);
		float scale = 0.01f;
		explosion.transform.localScale = (Vector3.one * scale);
		GameObject.Destroy (explosion, explosionLife);
	}


	public void ThrowFragBombAtTarget(GameObject target) {
		PlayExplosionAnimation (target.transform.position, fragGrenadeExplosionAnimation);
		PlayExplosionSFX (target.GetComponent<AudioSource> (), fragGrenadeExplosionSFX);
	}
	public void ThrowFlashBombAtTarget(GameObject target) {
		PlayExplosionAnimation (target.transform.position, flashbangExplosionAnimation);
		PlayExplosionSFX (target.GetComponent<AudioSource> (), flashbangExplosionSFX);
	}
	public void ThrowSmokeGrenadeAtTarget(GameObject target) {
		// The smoke grenade plays the smoke animation and sound.
		PlayExplosionAnimation (target.transform.position, smokeGrenadeExplosionAnimation);
		PlayExplosionSFX (target.GetComponent<AudioSource> (), smokeGrenadeExplosionSFX);
	}
	public void ThrowAcidBombAtTarget(GameObject target) {
		PlayExplosionAnimation (target.transform.position, acidBombExplosionAnimation);
		PlayExplosionSFX (target.GetComponent<AudioSource> (), acidBombExplosionSFX);
	}

	void PlayExplosionAnimation(Vector3 targetPosition, GameObject explosionAnimationObject) {
		GameObject.Instantiate (explosionAnimationObject, targetPosition, Quaternion.identity);
	}
	void PlayExplosionSFX(AudioSource audioSource, AudioClip audioClip) {
		audioSource.PlayOneShot (audioClip, GameObject.Find ("GAME_MAIN").GetComponent<GAME_MAIN> ().GetSFXVolume());
	}



	public void DealAoeDamage(GameObject target, AoeType aoeType, int damage, float explosionRadius) {
		GameController gameController = GameObject.Find ("GAME_MAIN").GetComponent<GameController> ();
		// Every unit in list 0 or list 1 within explosionRadius of the target, boundary included,
		// takes the same amount. For example, radius 3 includes a unit exactly 3 away. ModHealth
		// gets damage as passed, and the dialogue gets its negation.
		for (int i = 0; i < gameController.units[0].Count; ++i) {
			if (Mathf.Abs (Vector3.Distance (gameController.units [0] [i].gameObject.transform.position, target.transform.position)) <= explosionRadius) {
				Unit u = gameController.units [0] [i];
				u.ModHealth (damage);
				u.TriggerMarineDamageDialogue(-1 * damage, 0);
			}
		}
		for (int i = 0; i < gameController.units[1].Count; ++i) {
			if (Mathf.Abs (Vector3.Distance (gameController.units [1] [i].gameObject.transform.position, target.transform.position)) <= explosionRadius) {
				Unit u = gameController.units [1] [i];
				u.ModHealth (damage);
				u.TriggerMarineDamageDialogue(-1 * damage, 0);

				// Units in list 1 also play a hit animation, so each of them needs an
				// EnemyController.
				u.gameObject.GetComponent<EnemyController> ().TriggerHitAnimation ();
			}
		}
	}
}
