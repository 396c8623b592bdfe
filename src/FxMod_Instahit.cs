using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Use the laser beam prefab shader and some additional effects to display an "instahitscan" laser weapon.
/// Uses a lot more FXManager functionality than other FxMods.
/// </summary>
public class FxMod_Instahit : MonoBehaviour {

	
	/// <summary>
	/// Assigned in Start from a sibling FXManager component, so FireWeapon must not be called
	/// before this object's Start has run.
	/// </summary>
	private FXManager fxManager;
	
	// changing these will slow things down, but look better. Grain of salt and all that.
	public float laserLineSegmentsSpacing = 4f;
	/// <summary>
	/// Caps the line renderer point count; with spacing 4 the cap is reached at a beam length of
	/// 200 units.
	/// </summary>
	public int maxLaserLineSegments = 50;
	/// <summary>
	/// Lights are placed every 0.5 units, so a 10 unit beam asks the FXManager for 20 lights.
	/// </summary>
	public float lightSpacing = 0.5f;


	/// <summary>
	/// Runs once before the first frame; every effect coroutine below depends on fxManager being
	/// set here.
	/// </summary>
	void Start () {
		fxManager = GetComponent<FXManager>();
	}
	
	// ========================================================================================================
	#region Particle System main parameter setters
	private ParticleSystem GetNewParticleSystemMainStartSpeed(ParticleSystem ps,float startSpeed){
		// MainModule is a struct that forwards writes to the particle system, so changing the
		// local copy changes ps itself; the same ps is returned, not a new one.
		ParticleSystem tempPs = ps;
		ParticleSystem.MainModule main = tempPs.main;
		main.startSpeed=startSpeed;
		return tempPs;
	}

	private ParticleSystem GetNewParticleSystemMainStartSize(ParticleSystem ps,float startSize){
		ParticleSystem tempPs = ps;
		ParticleSystem.MainModule main = tempPs.main;
		main.startSize=startSize;
		return tempPs;
	}

	private ParticleSystem GetNewParticleSystemMainStartLifetime(ParticleSystem ps,float startLifetime){
		ParticleSystem tempPs = ps;
		ParticleSystem.MainModule main = tempPs.main;
		main.startLifetime=startLifetime;
		return tempPs;
	}

	private ParticleSystem GetNewParticleSystemMainStartColor(ParticleSystem ps,Color startColor){
		ParticleSystem tempPs = ps;
		ParticleSystem.MainModule main = tempPs.main;
		main.startColor=startColor;
		return tempPs;
	}

	private ParticleSystem GetNewParticleSystemMainStartRotation(ParticleSystem ps,float x,float y,float z){
		ParticleSystem tempPs = ps;
		ParticleSystem.MainModule main = tempPs.main;
		main.startRotationX=x;
		main.startRotationY=y;
		main.startRotationZ=z;
		return tempPs;
	}
	#endregion
	// ========================================================================================================

	/// <summary>
	/// Fires the weapon by calling the Coroutine FireInstahit.
	/// </summary>
	/// <param name="weaponFX">Weapon F.</param>
	public void FireWeapon(WeaponFX weaponFX){
		
		// Only laser presets are handled here; any other preset type makes FireWeapon do nothing.
		LaserFXpreset laserFXPreset = weaponFX.weaponFxPreset as LaserFXpreset;
		if (laserFXPreset != null) {
			
			// Each simultaneous shot gets its own pooled laser and coroutine; only index 0 uses
			// lights and repeated muzzle flashes.
			for(int i=0;i<laserFXPreset.simultaneousShots;i++){
				// == Call the coroutine that manages the effect == 
				// Another coroutine is NOT launched for repetitions.
				StartCoroutine (FireInstahit (weaponFX, laserFXPreset, fxManager.FindAvailableLaser(), i));
			}
		}
	}

	/// <summary>
	/// Initializes the laser material properties.
	/// </summary>
	/// <param name="laser">Laser.</param>
	/// <param name="laserFXPreset">Laser F.</param>
	void InitializeLaser(FXManager.LaserPool laser, LaserFXpreset laserFXPreset){
		
		// Recorded on the pooled laser so the pool knows which preset currently drives this
		// material.
		laser.fxPresetCurrentlyUsing = laserFXPreset;
		
		laser.weaponFxMaterial.SetColor ("_initialcolour", laserFXPreset.initialColour);
		laser.weaponFxMaterial.SetColor ("_trailcolour", laserFXPreset.trailColour);
		laser.weaponFxMaterial.SetFloat ("_Brightness", laserFXPreset.brightness);
		
		laser.weaponFxMaterial.SetFloat ("_initialdistortionstrength", laserFXPreset.initialDistortion);
		laser.weaponFxMaterial.SetFloat ("_traildistortionstrength", laserFXPreset.trailDistortion);
		
		laser.weaponFxMaterial.SetFloat ("_dropoffpower", laserFXPreset.dropOffPower);
		
		laser.weaponFxMaterial.SetFloat ("_StartEndOpacityBias", laserFXPreset.startEndOpacityBias);
		laser.weaponFxMaterial.SetFloat ("_StartEndNoiseBias", laserFXPreset.startEndNoiseBias);
		laser.weaponFxMaterial.SetFloat ("_noiseScale", laserFXPreset.noiseScale);
	}



	/// <summary>
	/// Coroutine to draw and update the effects over time.
	/// "simultaneousIndex" is used to specify which repetition of a set of simulataneous shots this is.
	/// </summary>
	/// <returns>The instahit.</returns>
	/// <param name="weaponFX">Weapon F.</param>
	/// <param name="laserFXPreset">Laser F.</param>
	/// <param name="laser">Laser.</param>
	/// <param name="simultaneousIndex">Simultaneous index.</param>
	/// <summary>
	/// Draws the beam from start to end. If we DON'T want distortion, 2 points will do, this is
	/// faster; otherwise a bunch of fancy points along the way, one per place in points, the last
	/// on the end position.
	/// </summary>
	void DrawLaserLine(FXManager.LaserPool laser,float distortion,Vector3 start,Vector3 end,Vector3[] points){
		if(distortion<0.01f){
			laser.laserLineRenderer.positionCount=2;
			laser.laserLineRenderer.SetPosition(0,start);
			laser.laserLineRenderer.SetPosition(1,end);
		}else{
			laser.laserLineRenderer.positionCount=points.Length;
			for (int k = 0; k < points.Length; k++) {
				points[k]=Vector3.Lerp(start,end,(float)k/(float)(points.Length-1));
			}
			laser.laserLineRenderer.SetPositions(points);
		}
	}

	IEnumerator FireInstahit(WeaponFX weaponFX,LaserFXpreset laserFXPreset,FXManager.LaserPool laser,int simultaneousIndex){
		
		// == Give this process an Effect ID ==
		// This is used by Coroutines to ensure that they are not interfering with other effects.
		int effectId=Random.Range(0,999999);
		
		// This timer syncs the shader to Unity game time by continually adding deltaTime
		float shaderTime=0;

		// Must run before the randomised opacity bias below, which overwrites the plain value set
		// here.
		InitializeLaser(laser,laserFXPreset);
		
		// Example: randomisationAmount 0.2 gives a factor in 0.8 to 1.2, so the opacity bias
		// shifts by up to plus or minus 0.2 before clamping to 0..1.
		float randomFudger = Random.Range (1-laserFXPreset.randomisationAmount, 1 + laserFXPreset.randomisationAmount);
		laser.weaponFxMaterial.SetFloat ("_StartEndOpacityBias", Mathf.Clamp01 (laserFXPreset.startEndOpacityBias + (-1 + randomFudger)));
		
		weaponFX.FlashMuzzle();
		weaponFX.StartGeneratingSmoke();
		
		laser.effectId=effectId;
		
		// Measured once at launch; segment and light counts stay fixed even if the weapon later
		// moves.
		float laserLength = Vector3.Distance (weaponFX.GetStartPosition (), weaponFX.GetEndPosition ());
		Vector3 spreadOffset=Vector3.zero;
		// If the bullets are spaced out with a spread, each successive bullet is placed elsewhere
		if(laserFXPreset.spreadAngle>0.0f){
			// 0.017453292 converts degrees to radians; a 5 degree spread on a 100 unit beam
			// offsets the end by about 8.7 units in a random direction.
			spreadOffset = Random.insideUnitSphere.normalized * Mathf.Sin(0.017453292f * laserFXPreset.spreadAngle)*laserLength;
		}
		
		// SEND DATA TO MATERIAL
		laser.weaponFxMaterial.SetFloat ("_LaserLength", laserLength);
		// Resets dissipation left over from the previous use of this pooled material.
		laser.weaponFxMaterial.SetFloat ("_Dissipate", 0);
		laser.weaponFxMaterial.SetFloat ("_noiseOffset", Random.Range(0.0f,500.0f));
		
		// Stake a claim on the current laser.
		laser.isAvailable=false;
		
		#region Calculate and grab appropriate lights
		// === DETERMINE HOW MANY LIGHTS WE NEED ===
		// Don't use lights at all if not required. This section is ignored if simultaneousIndex>0, because...
		// ...the point of simultaneous index is to put multiple lasers out while only using the lights for one.
		int lightsRequired=0;
		// Example: a 10 unit beam with spacing 0.5 asks for 20 lights; a beam shorter than the
		// spacing gets none.
		if(laserFXPreset.createLightsAlongLength==true && simultaneousIndex==0){
			lightsRequired = (int)(laserLength/lightSpacing);
		}
		// May return fewer lights than requested, so the count is trimmed below and the loops use
		// lightsRequired.
		List<FXManager.LightPool> availableLights = fxManager.FindAvailableLights(lightsRequired);
		// if we still don't have enough lights, use as many as you can.
		if(lightsRequired>availableLights.Count){
			lightsRequired=availableLights.Count;
		}
		// PLACE AND ENABLE LIGHTS
		for (int i = 0; i < lightsRequired; i++) {
			availableLights[i].lightFlicker.enabled=false;
			// Fraction i/count runs from 0 up to just below 1, so no light sits exactly at the end
			// point.
			availableLights[i].lightTransform.position=Vector3.Lerp(weaponFX.GetStartPosition(),weaponFX.GetEndPosition(),(float)i/(float)lightsRequired);
			availableLights[i].lightLight.color = laserFXPreset.initialColour;
			availableLights[i].lightLight.enabled=true;
			// Light intensity is always brightness divided by 50, so brightness 100 gives
			// intensity 2.
			availableLights[i].lightLight.intensity = laserFXPreset.brightness/50f;
			// Marked taken so other effects do not grab these lights while this coroutine owns
			// them.
			availableLights[i].isAvailable=false;
			// Position is dynamically update based on this effectID
			availableLights[i].effectId=effectId;
		}
		#endregion
		
		// == SET UP LINE RENDERER == 
		laser.laserLineRenderer.startWidth = laserFXPreset.initialWidth;
		laser.laserLineRenderer.endWidth = laserFXPreset.endWidth;
		// Example: a 30 unit beam with spacing 4 gives 7 segments; a beam under 8 units gets the
		// minimum of 2 points.
		int laserSegmentsRequired = (int)(laserLength/laserLineSegmentsSpacing);
		if(laserSegmentsRequired>maxLaserLineSegments){
			// cap it at a sensible number to save performance since you can't tell the difference anyway.
			laserSegmentsRequired=maxLaserLineSegments;
		}
		if(laserSegmentsRequired<2){
			laserSegmentsRequired=2;
		}

		// Allocated once and reused for every redraw of this shot.
		Vector3[] points = new Vector3[laserSegmentsRequired];
		DrawLaserLine(laser,laserFXPreset.initialDistortion,weaponFX.GetStartPosition(),weaponFX.GetEndPosition()+spreadOffset,points);
		
		// === INITIAL REPETITION === ("repetition" is how many times the laser expands and contracts)
		randomFudger = Random.Range (1-laserFXPreset.randomisationAmount, 1 + laserFXPreset.randomisationAmount);
		// Each repetition runs an initial pulse then a trail; randomFudger is drawn once before
		// the loop and shared by all repetitions.
		for(int i=0;i<laserFXPreset.repetition;i++){
			// SEND DATA TO MATERIAL
			laser.weaponFxMaterial.SetFloat ("_StartEndOpacityBias", Mathf.Clamp01 (laserFXPreset.startEndOpacityBias + (-1 + randomFudger)));
			
			float initialLifeClock = 0;
			float lifeAmount=laserFXPreset.initialLife*randomFudger;

			laser.weaponFxMaterial.SetFloat ("_noiseOffset", Random.Range(0.0f,500.0f));
			
			// If simultaneousIndex>0, we only create a muzzle flash on the first bullet since we use repetition...
			// ..to cause multiple shots of the same type.
			if(simultaneousIndex==0){
				weaponFX.FlashMuzzle();
			}
			
			Vector3 lastStartPosition=weaponFX.GetStartPosition();
			Vector3 lastEndPosition=weaponFX.GetEndPosition();
			// IMPORTANT the LifeClock is essentially updating repeatedly the positions and timings...
			// LIFECLOCK #1: ...
			// --- If the effect is locked to the weapon, the beam follows the weapon's...
			// --- current start and end positions while the effect is in progress.
			if(laserFXPreset.lockToWeaponWhileFiring){
				// The beam is redrawn every frame from the weapon's current start and end
				// positions until the initial life runs out.
				while(initialLifeClock<lifeAmount){
					yield return null;

					lastStartPosition=weaponFX.GetStartPosition();
					lastEndPosition=weaponFX.GetEndPosition();

					// update timers
					shaderTime+=laserFXPreset.initialNoiseSpeed*Time.deltaTime;
					// SEND DATA TO MATERIAL
					laser.weaponFxMaterial.SetFloat("_noisePan", shaderTime);
					
					// UPDATE LASER
					if(laser.effectId==effectId){
						// Checked every frame because another effect may have taken this laser by
						// overwriting its effectId.
						DrawLaserLine(laser,laserFXPreset.initialDistortion,lastStartPosition,lastEndPosition+spreadOffset,points);
					}
					
					for (int k = 0; k < lightsRequired; k++) {
						if(availableLights[k].effectId==effectId){
							// Have the lights to track down the laser beam. Could be one or many.
							availableLights[k].lightTransform.position=Vector3.Lerp(lastStartPosition,lastEndPosition,(float)k/(float)lightsRequired);
						}
					}
					
					// Counted after the yield, so the loop always runs at least one frame even
					// when lifeAmount is zero.
					initialLifeClock+=Time.deltaTime;
					
					// some lights flashing and muzzle flash flashing
					if((int)(initialLifeClock*10)%2==0){
						if(simultaneousIndex==0){
							weaponFX.FlashMuzzle();
						}
					}
				}
			// LIFECLOCK #1: ...
			// --- ...on the other hand if we don't lock to the weapon while firing, we just run the full...
			// --- ...cycle with the last known position of the weapon when the effect was launched.
			// --- This is faster for quick bursty effects.
			}else{
				// The geometry is drawn once per repetition; only the shader noise keeps moving.
				if(laser.effectId==effectId){
					DrawLaserLine(laser,laserFXPreset.initialDistortion,lastStartPosition,lastEndPosition+spreadOffset,points);
				}
				while(initialLifeClock<lifeAmount){
					yield return null;
					shaderTime+=laserFXPreset.initialNoiseSpeed*Time.deltaTime;
					// SEND DATA TO MATERIAL
					laser.weaponFxMaterial.SetFloat("_noisePan", shaderTime);
					
					initialLifeClock+=Time.deltaTime;
				}
			}
			
			// if randomisation fudging is greater than zero, introduce some more variation to the weapon before firing. This can make it seem to elicit a stronger weapon powersource response and bring appropriate feedback after the shot is fired.
			if(laserFXPreset.randomisationAmount>0.01f){
	    		// Change the initial width to suggest pumping power
	    		if(laser.effectId==effectId){
	    		// Start width is reset while end width and brightness scale by a factor between
	    		// 0.5+0.5*(1-amount) and 0.5+0.5*(1+amount).
	    		laser.laserLineRenderer.startWidth = laserFXPreset.initialWidth;
	    		laser.laserLineRenderer.endWidth = laserFXPreset.endWidth*(randomFudger*0.5f+0.5f);
	    		laser.weaponFxMaterial.SetFloat ("_Brightness", laserFXPreset.brightness*(randomFudger*0.5f+0.5f));
	    		}
			}
			
			for (int k = 0; k < lightsRequired; k++) {
				if(availableLights[k].effectId==effectId){
					// Have the lights to track down the laser beam. Could be one or many.
					availableLights[k].lightTransform.position=Vector3.Lerp(lastStartPosition,lastEndPosition,(float)k/(float)lightsRequired);
					// Restores full light intensity before the trail fades it out again.
					availableLights[k].lightLight.intensity = laserFXPreset.brightness/50f;
					
				}
			}
			
			// TERMINATE MUZZLE FLASH
			// Particle system fades out based on looping, we just stop generating it at the beginning of burst.
			// Note this causes issues with lasers longer than the smoke duration, if this is a multiburst 
			// effect. Ignore it because the muzzleeffects only fire once.
			weaponFX.StopGeneratingSmoke();
			
			// "TRAIL"
			// We either have to have a trail, or if this is the last repetition
			// then we need to do the cleanup process.
			if(laserFXPreset.delayBetweenShots>0 || i-laserFXPreset.repetition==-1){
				// Trail and cleanup only run while this coroutine still owns the laser; if another
				// effect took it, that effect frees it.
				if(laser.effectId==effectId){
					// The beam might have moved around while we were emitting initial dissipation. We position
					// the two laser points at its last known position before Starting the steam trail so
					// that the start is locked down,don't continue tracking the weapon.
					DrawLaserLine(laser,laserFXPreset.trailDistortion,lastStartPosition,lastEndPosition+spreadOffset,points);
					
					float dissipation=0f;

					// Correct super high or super low trail life values. Super high trail life values actually have
					// sudden greater than zero impulse effect at the start. The exact values where this might not
					// be noticed dipend on your game but these work fine for a smooth fade in and out.
					float trailLife=laserFXPreset.trailLife*randomFudger;
					// The clamp tests the raw preset value, not the randomised one, so a
					// randomised life can still fall outside 0.1 to 10.
					if(laserFXPreset.trailLife<0.1f){
						trailLife=0.1f;
					}
					if(laserFXPreset.trailLife>10f){
						trailLife=10f;
					}

					// === ADDITIONAL SHOT CLEANUP ===
					// Shots before the last one only trail for the delay between shots.
					if(i-laserFXPreset.repetition!=-1){
						// Earlier repetitions fade only for delayBetweenShots; the clamped trail
						// life is used only on the last one.
						trailLife=laserFXPreset.delayBetweenShots;
					}
					
					int fadeFrames=0;
					while(trailLife>0 && laser.effectId==effectId){
						laser.weaponFxMaterial.SetFloat("_Dissipate",dissipation);
						// Rate uses the unclamped trail life, so dissipation reaches 1 after
						// trailLife*randomFudger seconds; a trailLife of 0 makes the rate infinite
						// and dissipation clamps straight to 1.
						dissipation+=Time.deltaTime*(1/(laserFXPreset.trailLife*randomFudger));
						
						dissipation = Mathf.Clamp01(dissipation);
						
						// The hanging steam is shaped quite differently from the initial impulse. This accounts for that.
						// Since the steam is supposed to look like it's still bleeding out from the initial burst, we have to consider
						// the strength of the steam effect here and how much the steam effect has dissapated.
						
						float newTrailWidth=Mathf.Lerp(laserFXPreset.initialWidth,laserFXPreset.trailWidth,dissipation);
						float newTrailEndWidth=Mathf.Lerp(laserFXPreset.endWidth,laserFXPreset.trailEndWidth,dissipation);
						
						laser.laserLineRenderer.startWidth = newTrailWidth;
						laser.laserLineRenderer.endWidth = newTrailEndWidth;
						
						for (int k = 0; k < lightsRequired; k++) {
							if(availableLights[k].effectId==effectId){
								// Have the lights to track down the laser beam. Could be one or many.
								availableLights[k].lightLight.color = Color.Lerp(laserFXPreset.initialColour,laserFXPreset.trailColour,dissipation);
								// Intensity = base * (1-dissipation)^dropOffPower; with power 2
								// and dissipation 0.5 it is a quarter of base.
								availableLights[k].lightLight.intensity = (laserFXPreset.brightness/50f)-((1-Mathf.Pow(1-dissipation,(laserFXPreset.dropOffPower)))*(laserFXPreset.brightness/50f));

							}
						}
						
						yield return null;
						
						shaderTime+=laserFXPreset.trailNoiseSpeed*Time.deltaTime;
						
						// SEND DATA TO MATERIAL
						laser.weaponFxMaterial.SetFloat("_noisePan", shaderTime);
						
						trailLife-=Time.deltaTime;
						
						// Need to avoid infinite loops, just in case!
						fadeFrames++;
						// Stops the fade after 1000 frames whatever trail time is left, about 16
						// seconds at 60 fps.
						if(fadeFrames>=1000){
							break;
						}
					}

					// == DISPOSE OF LASER ==
					// The laser is released only after the last repetition, and only while this
					// coroutine still owns it.
					if(laser.effectId==effectId && i-laserFXPreset.repetition==-1){
						laser.laserLineRenderer.positionCount=0;
						laser.isAvailable=true;
					}
				}
			}
			
			if(laserFXPreset.spreadAngle>0.0f){
				// Later repetitions use a vector inside the unit sphere without normalising, so
				// their spread can be smaller than the first shot's.
				spreadOffset = Random.insideUnitSphere * Mathf.Sin(0.017453292f * laserFXPreset.spreadAngle)*laserLength;
			}
		}

		// == DISPOSE OF LIGHTS ==
		for (int k = 0; k < availableLights.Count; k++) {
			// Only lights still tagged with this effect are released; lights reassigned elsewhere
			// are left to their new owner.
			if(availableLights[k].effectId==effectId){
				availableLights[k].lightLight.intensity=0;
    			availableLights[k].lightLight.enabled=false;
    			availableLights[k].isAvailable=true;
			}
		}

		#region Clean up weaponFX Muzzle and smoke that may have continued over more than one coroutine
		// Runs once after all repetitions have finished.
		weaponFX.ClearEndPosition(true);
		#endregion
	}
		
	/// <summary>
	/// Returns the length of time the effect will take.
	/// can be used for sounds etc.
	/// </summary>
	/// <returns>The total effect time.</returns>
	/// <param name="laserFXPreset">Laser F.</param>
	public float GetTotalEffectTime(LaserFXpreset laserFXPreset){
		// Counts initial life and delay per repetition but leaves out trail time, so the effect
		// can last longer than this value.
		return (laserFXPreset.initialLife+laserFXPreset.delayBetweenShots)*laserFXPreset.repetition;
	}
}
