using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sends a pooled plasma mesh along a rigidbody velocity toward the target, growing its tail as it
/// travels, then returns it to the pool.
/// </summary>
public class FxMod_PlasmaProjectile : MonoBehaviour {
	
	private FXManager fxManager;



	

	void Start () {
		// Assigned in Start from a sibling FXManager component, so FireWeapon must not be called
		// before this object's Start has run.
		fxManager = GetComponent<FXManager>();
	}
	

	/// <summary>
	/// Fires the weapon by calling the Coroutine FirePlasma.
	/// </summary>
	/// <param name="weaponFX">Weapon F.</param>
	public void FireWeapon(WeaponFX weaponFX){
		
		PlasmaProjectileFXpreset plasmaFXPreset = weaponFX.weaponFxPreset as PlasmaProjectileFXpreset;
		if (plasmaFXPreset != null) {
			
			// === MULTIBURST PLASMA PROJECTILE WEAPONS USING REPETITION ===
			// If the effect uses repetition you have to use a different routine that doesn't use the pre-
			// existing code. Otherwise you get a huge pause in the middle since repetition is located within the coroutine.
			if(plasmaFXPreset.repetition>1){
				// The pooled plasma found here is not used by Multishots, which finds a fresh one
				// for each shot.
				StartCoroutine(Multishots(weaponFX,plasmaFXPreset,fxManager.FindAvailablePlasma()));
			// === NORMAL PLASMA PROJECTILE WEAPONS ===
			// Just launch one or multiple bursts if an effect uses simultaneous index, since no delay is used.
			}else{
				for(int i=0;i<plasmaFXPreset.simultaneousShots;i++){
					StartCoroutine(FirePlasma(weaponFX,plasmaFXPreset,fxManager.FindAvailablePlasma(), i));
				}
			}
		}
	}

	/// <summary>
	/// Multishot effects using repetition just means we have a coroutine that waits and then launches the effect multiple times.
	/// </summary>
	/// <returns>The multishots.</returns>
	/// <param name="weaponFX">Weapon F.</param>
	/// <param name="plasmaFXPreset">Plasma F.</param>
	/// <param name="plasmaProjectile">Plasma.</param>
	IEnumerator Multishots(WeaponFX weaponFX,PlasmaProjectileFXpreset plasmaFXPreset,FXManager.PlasmaProjectilePool plasmaProjectile){
		
		// The wait sits in a separate coroutine, so every shot's flight runs in parallel with the
		// delays.
		for(int i=0;i<plasmaFXPreset.repetition;i++){
			
			for(int j=0;j<plasmaFXPreset.simultaneousShots;j++){
				StartCoroutine(FirePlasma(weaponFX,plasmaFXPreset,fxManager.FindAvailablePlasma(), j));
			}
			yield return new WaitForSeconds(plasmaFXPreset.delayBetweenShots);
		}
		
	}
	
	/// <summary>
	/// Initializes the material used for the plasma effect.
	/// </summary>
	/// <param name="plasmaProjectile">Plasma.</param>
	/// <param name="plasmaFXPreset">Plasma F.</param>
	void InitializePlasma(FXManager.PlasmaProjectilePool plasmaProjectile, PlasmaProjectileFXpreset plasmaFXPreset){
		
		plasmaProjectile.fxPresetCurrentlyUsing = plasmaFXPreset;
		
		plasmaProjectile.weaponFxMaterial.SetColor ("_InnerColour", plasmaFXPreset.innerColour);
		plasmaProjectile.weaponFxMaterial.SetColor ("_OuterColour", plasmaFXPreset.outerColour);
		plasmaProjectile.weaponFxMaterial.SetFloat ("_InnerBrightness", plasmaFXPreset.innerBrightness);
		plasmaProjectile.weaponFxMaterial.SetFloat ("_OuterBrightness", plasmaFXPreset.outerBrightness);
		// The tail always starts at zero and grows in FirePlasma as the bolt travels.
		plasmaProjectile.weaponFxMaterial.SetFloat ("_TailLength", 0f);
		plasmaProjectile.weaponFxMaterial.SetFloat ("_TailPinch", plasmaFXPreset.tailPinch);
		plasmaProjectile.weaponFxMaterial.SetFloat ("_TailTaper", plasmaFXPreset.tailTaper);
		plasmaProjectile.weaponFxMaterial.SetFloat ("_OpacityTrailClip", plasmaFXPreset.opacityTrailClip);
		plasmaProjectile.weaponFxMaterial.SetFloat ("_OpacityTrailFade", plasmaFXPreset.opacityTrailFade);
		plasmaProjectile.weaponFxMaterial.SetFloat ("_NoiseScale", plasmaFXPreset.noiseScale);
		
		plasmaProjectile.weaponFxTransform.localScale=Vector3.one*plasmaFXPreset.size;
		
		// The bounds were created to fit an effect 2 units long and 1 unit at its biggest point.
		plasmaProjectile.plasmaMesh.bounds=new Bounds(Vector3.zero,new Vector3(1.0f,1.0f,plasmaFXPreset.tailLength*2f));
		
		plasmaProjectile.weaponFxTransform.gameObject.SetActive(true);
		
	}
	
	/// <summary>
	/// Coroutine to draw and update the effects over time.
	/// "simultaneousIndex" is used to specify which shot of a set of simulataneous shots this is.
	/// </summary>
	/// <returns>The plasma.</returns>
	/// <param name="weaponFX">Weapon F.</param>
	/// <param name="plasmaFXPreset">Plasma F.</param>
	/// <param name="plasmaProjectile">Plasma.</param>
	/// <param name="simultaneousIndex">Simultaneous index.</param>
	IEnumerator FirePlasma(WeaponFX weaponFX,PlasmaProjectileFXpreset plasmaFXPreset,FXManager.PlasmaProjectilePool plasmaProjectile,int simultaneousIndex){
		
		// == Give this process an Effect ID ==
		// This is used by Coroutines to ensure that they are not interfering with other effects.
		int effectId=Random.Range(0,999999);
		
		InitializePlasma(plasmaProjectile,plasmaFXPreset);
		
		weaponFX.FlashMuzzle();
		weaponFX.StartGeneratingSmoke();
		
		plasmaProjectile.effectId=effectId;
		
		float distanceToTarget = Vector3.Distance(weaponFX.GetStartPosition(),weaponFX.GetEndPosition());
		
		// If the bullets get spread out with a spread, they are placed elsewhere for each successive shot
		Vector3 spreadOffset=Vector3.zero;
		if(plasmaFXPreset.spreadAngle>0.0f){
			spreadOffset = Random.insideUnitSphere.normalized * Mathf.Sin(0.017453292f * plasmaFXPreset.spreadAngle)*distanceToTarget;
		}
		
		plasmaProjectile.weaponFxTransform.position=weaponFX.GetStartPosition();
		// The extra -90 degree yaw lines the mesh's local right axis up with the travel direction,
		// which the velocity below relies on.
		plasmaProjectile.weaponFxTransform.rotation=Quaternion.LookRotation (weaponFX.GetEndPosition()-(weaponFX.GetStartPosition()+spreadOffset))*Quaternion.Euler(0,-90,0);
		// The spread is subtracted from the start, so the aim direction shifts by the opposite of
		// the spread offset.
		plasmaProjectile.plasmaRigidbody.velocity=plasmaProjectile.weaponFxTransform.right*plasmaFXPreset.speed;
		
		// Stake a claim on the current plasma. Do it after we set it in motion so the object is not repeatedly...
		// reset to the same place by the constant polling of the firing function.
		plasmaProjectile.isAvailable=false;
		
		#region Grab an appropriate light and assign it to the effect.
		
		FXManager.LightPool availableLight=null;
		
		if(plasmaFXPreset.createLight==true && simultaneousIndex==0){
			
			// Index 0 alone gets a light; this assumes the pool returns a light, since the result
			// is used without a null check.
			availableLight=fxManager.FindAvailableLight();
			
			availableLight.lightFlicker.enabled=false;
			// Parented to the bolt so the light follows it with no per-frame update.
			availableLight.lightTransform.SetParent(plasmaProjectile.weaponFxTransform);
			availableLight.lightTransform.localPosition=Vector3.zero;
			availableLight.lightLight.color = plasmaFXPreset.innerColour;
			availableLight.lightLight.enabled=true;
			availableLight.lightLight.intensity = plasmaFXPreset.innerBrightness/50f;
			availableLight.lightLight.range=2f;
			availableLight.isAvailable=false;
			// Parent is dynamically parent/unparented based on this ID
			availableLight.effectId=effectId;
		}
		#endregion
		
		// Example: 50 units at speed 25 gives a 2 second flight; a speed of 0 makes this infinite
		// or undefined.
		float totalLifeTime=distanceToTarget/plasmaFXPreset.speed;
		float lifeClock=0;
		while(lifeClock<=totalLifeTime){
			yield return null;
			lifeClock+=Time.deltaTime;
			if(plasmaFXPreset.tailLength!=0){
				// SEND DATA TO MATERIAL gradually add tail as it moves away
				float newTailLength=Mathf.Lerp(0,plasmaFXPreset.tailLength,Mathf.Clamp01(((lifeClock*plasmaFXPreset.speed)/((plasmaFXPreset.tailLength*plasmaFXPreset.size)*1.5f))));
				plasmaProjectile.weaponFxMaterial.SetFloat ("_TailLength", newTailLength);
			}
		}
		
		// DISPOSE OF PLASMA
		plasmaProjectile.plasmaRigidbody.velocity=Vector3.zero;
		// Released before the light is detached, so another shot could claim this plasma in the
		// same frame.
		plasmaProjectile.isAvailable=true;
		plasmaProjectile.weaponFxTransform.gameObject.SetActive(false);
		
		// DISPOSE OF LIGHTS
		if(availableLight!=null){
			// Unparented before the bolt is deactivated again, so the light is not left under a
			// reused bolt.
			availableLight.lightTransform.SetParent(null);
			availableLight.lightLight.enabled=false;
			availableLight.isAvailable=true;
		}
		
		// TERMINATE MUZZLE FLASH
		// Particle system fades out based on looping, we just stop generating it at the beginning of burst.
		weaponFX.StopGeneratingSmoke();
		
		weaponFX.ClearEndPosition(true);
	}
	
	/// <summary>
	/// Returns the length of time the effect will take.
	/// can be used for sounds etc.
	/// </summary>
	/// <returns>The total effect time.</returns>
	/// <param name="laserFXPreset">Laser F.</param>
	public float GetTotalEffectTime(LaserFXpreset laserFXPreset){
		// Uses laser preset fields, not plasma ones, and ignores flight time.
		return (laserFXPreset.initialLife+laserFXPreset.delayBetweenShots)*laserFXPreset.repetition;
	}
	
}
