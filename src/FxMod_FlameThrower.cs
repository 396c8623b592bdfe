/*
 * Drives a flamethrower effect for a WeaponFX. It keeps one particle-stream instance, aims it from
 * the muzzle toward the end point, and runs a coroutine that ignites the stream, holds it for the
 * preset's flame life and then lets it die out. Pooled lights from FXManager are strung along the
 * stream, and they fade in, flicker and fade out with it. Every pollRate seconds the end position
 * is saved to a short history, and lights farther from the muzzle follow older entries, so the lit
 * stream lags behind a moving target. FireWeapon is the entry point, and isFiring keeps a second
 * coroutine from starting until the first one finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FxMod_FlameThrower : MonoBehaviour
{
    private FXManager fxManager;
    private ParticleSystem flameThrowerPS;
    private Transform flameThrowerPsTransform;
    /// <summary>
    /// Instantiated only on the first initialisation, and the ParticleSystem is then fetched from
    /// that instance.
    /// </summary>
    public GameObject particleStreamPrefab;

    /// <summary>
    /// Distance between lights along the weapon range: a 10-unit range with 0.5 spacing asks
    /// FXManager for 20 lights.
    /// </summary>
    public float lightSpacing = 0.5f;

    private const float pollRate = 0.1f;
    /// <summary>
    /// Counts up each frame and is reset only by UpdatePastPositions, so it carries over from one
    /// shot to the next.
    /// </summary>
    private float pollClock;

    /// <summary>
    /// Holds the newest end position at index 0 and the oldest at the last index. It is sized from
    /// the particle lifetime in InitializeParticleStream.
    /// </summary>
    private Vector3[] pastEndPositions;
    private int lastPollIndex;

    /// <summary>
    /// Stays true for the whole run of FireParticleStream, so FireWeapon calls made during a burst
    /// start nothing.
    /// </summary>
    private bool isFiring;

    private void Start()
    {
        // Lights are requested from this FXManager, which must sit on the same GameObject.
        fxManager = GetComponent<FXManager>();
    }

    /// <summary>
    /// These helpers write through the MainModule struct, which applies each change to the system
    /// itself, so the returned reference is the same one passed in.
    /// </summary>
    private ParticleSystem GetNewParticleSystemMainStartSpeed(ParticleSystem ps, float startSpeed)
    {
        ParticleSystem particleSystemAfter = ps;
        var particleSystemMain = particleSystemAfter.main;
        particleSystemMain.startSpeed = startSpeed;

        return particleSystemAfter;
    }

    private ParticleSystem GetNewParticleSystemMainStartSize(ParticleSystem ps, float startSize)
    {
        ParticleSystem particleSystemAfter = ps;
        var particleSystemMain = particleSystemAfter.main;
        particleSystemMain.startSize = startSize;

        return particleSystemAfter;
    }

    private ParticleSystem GetNewParticleSystemMainStartColor(ParticleSystem ps, Color startColor)
    {
        ParticleSystem particleSystemAfter = ps;
        var particleSystemMain = particleSystemAfter.main;
        particleSystemMain.startColor = startColor;

        return particleSystemAfter;
    }

    private ParticleSystem GetNewParticleSystemMainStartRotation(ParticleSystem ps, float x, float y, float z)
    {
        ParticleSystem particleSystemAfter = ps;
        var particleSystemMain = particleSystemAfter.main;
        particleSystemMain.startRotationX = x;
        particleSystemMain.startRotationY = y;
        particleSystemMain.startRotationZ = z;

        return particleSystemAfter;
    }

    private ParticleSystem GetNewParticleSystemMainStartLifetime(ParticleSystem ps, float startLifetime)
    {
        ParticleSystem particleSystemAfter = ps;
        var particleSystemMain = particleSystemAfter.main;
        particleSystemMain.startLifetime = startLifetime;

        return particleSystemAfter;
    }

    public void InitializeParticleStream(WeaponFX weaponFX)
    {
        // A single instance is reused across calls, and only the first call instantiates it.
        if (flameThrowerPsTransform == null) {
            flameThrowerPsTransform = Instantiate<GameObject>(particleStreamPrefab).GetComponent<Transform>();
        }
        // Places the emitter 0.58 units from the muzzle along the firing direction.
        flameThrowerPsTransform.position = weaponFX.GetStartPosition() + (weaponFX.GetEndPosition() - weaponFX.GetStartPosition()).normalized * 0.58f;
        // Parenting makes the stream follow the weapon, and FireWeapon compares this parent to
        // detect a switch to another WeaponFX.
        flameThrowerPsTransform.SetParent(weaponFX.transform);
		flameThrowerPsTransform.rotation = Quaternion.LookRotation(weaponFX.GetEndPosition() - weaponFX.GetStartPosition());

        flameThrowerPS = flameThrowerPsTransform.GetComponent<ParticleSystem>();

        // Lifetime scales with range: a range of 10 gives particles 2 seconds.
        float pslifetime = weaponFX.weaponRange / 5.0f;
        flameThrowerPS = GetNewParticleSystemMainStartLifetime(flameThrowerPS, pslifetime);

        // One slot per poll over a particle's lifetime, so a 10-unit range yields about 20 slots
        // and the oldest entry is roughly as old as a dying particle.
        pastEndPositions = new Vector3[(int)(pslifetime / pollRate)];
    }

    public void FireWeapon(WeaponFX weaponFX)
    {
        ParticleStreamFXpreset psFXPreset = weaponFX.weaponFxPreset as ParticleStreamFXpreset;

        // Re-initialises when no stream exists yet or when the stream is parented to a different
        // WeaponFX.
        if (flameThrowerPsTransform == null) {
            InitializeParticleStream(weaponFX);
        } else if (flameThrowerPsTransform.parent != weaponFX.transform) {
            InitializeParticleStream(weaponFX);
        }

        if (!isFiring) {
            StartCoroutine(FireParticleStream(weaponFX, psFXPreset));
        }
    }

    private IEnumerator FireParticleStream(WeaponFX weaponFX, ParticleStreamFXpreset psFXPreset)
    {
        isFiring = true;
        // Every claimed light is tagged with this id. Later loops touch a light only while it
        // still carries the tag, so a light taken over by another effect is left alone.
        int effectId = UnityEngine.Random.Range(0, 999999);
        weaponFX.StartGeneratingSmoke();
        // Fills every history slot with the current end point, so lights do not reach toward
        // positions left over from an earlier shot.
        ResetPastPositions(weaponFX);

        // EmissionModule is a struct handle, and setting enabled through it applies to the
        // particle system.
        ParticleSystem.EmissionModule emission = flameThrowerPS.emission;
        emission.enabled = false;

        // Emission stays off for one frame before the lights are placed and the stream ignites.
        yield return null;

        // Lights
        int lightsRequired = 0;
        if (psFXPreset.createLights) {
            // A 10-unit range at 0.5 spacing asks for 20 lights. No lights are requested when the
            // preset turns lights off.
            lightsRequired = (int)(weaponFX.weaponRange / lightSpacing);
        }

        List<FXManager.LightPool> availableLights = fxManager.FindAvailableLights(lightsRequired);
        // Caps the count to what the pool returned, so the indexes below stay inside the list.
        if (lightsRequired > availableLights.Count) {
            lightsRequired = availableLights.Count;
        }

        for (int i = 0; i < lightsRequired; i++) {
            // Spreads lights evenly from 0 at the muzzle to 1 at the end; with a single light this
            // is 0, so it sits at the muzzle.
            float lerpT = lightsRequired > 1 ? i / (lightsRequired - 1.0f) : 0.0f;
            availableLights[i].lightTransform.position = Vector3.Lerp(weaponFX.GetStartPosition(), weaponFX.GetEndPosition(), lerpT);
            // The light starts dark, with fadeMultiplier and intensity both 0, and the first loop
            // below brings it up.
            availableLights[i].lightFlicker.fadeMultiplier = 0.0f;
            availableLights[i].lightFlicker.flickerRate = 0.05f;
            availableLights[i].lightLight.color = psFXPreset.lightColorGradient.Evaluate(lerpT);
            // Gradient alpha drives both brightness and reach: an alpha of 0.5 gives a base
            // intensity of 1 and a range of 2.
            availableLights[i].lightFlicker.baseLightIntensity = psFXPreset.lightColorGradient.Evaluate(lerpT).a * 2.0f;
            availableLights[i].lightLight.intensity = 0.0f;
            availableLights[i].lightFlicker.enabled = true;
            availableLights[i].lightLight.range = psFXPreset.lightColorGradient.Evaluate(lerpT).a * 4.0f;
            // Marked as claimed so FindAvailableLights does not hand it out before the release
            // loop at the end.
            availableLights[i].isAvailable = false;
            availableLights[i].effectId = effectId;
            availableLights[i].lightLight.enabled = true;
        }

        emission.enabled = true; // Ignite!
        float lifeClock = 0.0f;
        // Phase one lasts one second: the stream emits while the lights fade in.
        while (lifeClock < 1.0f) {
            // The check runs before the clocks advance, so the history shifts on the first frame
            // after pollClock passes 0.1.
            if (pollClock > pollRate) {
                UpdatePastPositions(weaponFX);
            }
            pollClock += Time.deltaTime;
            lifeClock += Time.deltaTime;

            for (int i = 0; i < lightsRequired; i++) {
                if (availableLights[i].effectId == effectId) {
                    float lerpT = lightsRequired > 1 ? i / (lightsRequired - 1.0f) : 0.0f;
                    // Staggers the fade-in by distance. The muzzle light gets lifeClock and the
                    // far-end light gets lifeClock squared, so at 0.5 seconds they stand at 0.5
                    // and 0.25 and the glow spreads outward.
                    availableLights[i].lightFlicker.fadeMultiplier = lifeClock * Mathf.Clamp01(1.0f - lerpT + lifeClock);
                    // Light i sits lerpT of the way from the muzzle to an end point taken lerpT of
                    // the way back through the history, so far lights trail older aim.
                    availableLights[i].lightTransform.position = Vector3.Lerp(weaponFX.GetStartPosition(), GetPastEndPosition(lerpT), lerpT);
                }
            }
            yield return null;
        }

        lifeClock = 0.0f;
        // Phase two holds the flame for flameLife seconds and only moves the lights.
        while (lifeClock < psFXPreset.flameLife) {

            if (pollClock > pollRate) {
                UpdatePastPositions(weaponFX);
            }
            pollClock += Time.deltaTime;
            lifeClock += Time.deltaTime;

            for (int i = 0; i < lightsRequired; i++) {
                if (availableLights[i].effectId == effectId) {
                    float lerpT = lightsRequired > 1 ? i / (lightsRequired - 1.0f) : 0.0f;
                    availableLights[i].lightTransform.position = Vector3.Lerp(weaponFX.GetStartPosition(), GetPastEndPosition(lerpT), lerpT);
                }
            }

            yield return null;
        }

        // Phase three stops emission and gives the remaining particles one second to die out while
        // the lights dim.
        emission.enabled = false;
        lifeClock = 0.0f;
        while (lifeClock < 1.0f) { 
            if (pollClock > pollRate) {
                UpdatePastPositions(weaponFX);
            }
            pollClock += Time.deltaTime;
            lifeClock += Time.deltaTime;

            for (int i = 0; i < lightsRequired; i++) {
                if (availableLights[i].effectId == effectId) {
                    availableLights[i].lightFlicker.fadeMultiplier = lifeClock;

                    float lerpT = lightsRequired > 1 ? i / (lightsRequired - 1.0f) : 0.0f;
                    // Dims from 1 at the start of the phase to 0 after one second.
                    availableLights[i].lightFlicker.fadeMultiplier = 1.0f - lifeClock;
                    availableLights[i].lightTransform.position = Vector3.Lerp(weaponFX.GetStartPosition(), GetPastEndPosition(lerpT), lerpT);
                }
            }

            yield return null;
        }

        // Returns the claimed lights to the pool, skipping any light whose effectId has changed.
        for (int i = 0; i < lightsRequired; i++) {
            if (availableLights[i].effectId == effectId) {
                availableLights[i].lightLight.enabled = false;
                availableLights[i].isAvailable = true;
                availableLights[i].lightLight.intensity = 0.0f;
            }
        }

        isFiring = false;

        // The smoke fades out over the preset's smokeTimeAfterFiring instead of stopping at once.
        weaponFX.StopGeneratingSmoke();
    }

    private void ResetPastPositions(WeaponFX weaponFx)
    {
        for (int i = 0; i < pastEndPositions.Length; i++) {
            pastEndPositions[i] = weaponFx.GetEndPosition();
        }
    }

    private void UpdatePastPositions(WeaponFX weaponFx)
    {
        pollClock = 0;
        // Shifts from the back so each value moves one slot older before it is overwritten, and
        // the oldest value drops off.
        for (int i = pastEndPositions.Length - 1; i > 0; i--) {
            pastEndPositions[i] = pastEndPositions[i - 1];
        }
        pastEndPositions[0] = weaponFx.GetEndPosition();
    }

    private Vector3 GetPastEndPosition(float pastLerpT)
    {
        // Maps 0..1 across the indexes: with 20 slots, a lerpT of 0.5 gives 9.5, which floors to
        // index 9, and a lerpT of 1 gives the oldest slot, 19.
        float lerpT = Mathf.Lerp(0, pastEndPositions.Length - 1.0f, pastLerpT);
        return pastEndPositions[Mathf.FloorToInt(lerpT)];
    }

    public float GetTimeToHit(float distanceToTarget)
    {
        // One time unit per unit of distance.
        return distanceToTarget * 1.0f;
    }

    public float GetTotalEffectTime(float distanceToTarget, ParticleStreamFXpreset psFXPreset)
    {
        // For example, a distance of 8 and a flameLife of 3 give 11.
        return GetTimeToHit(distanceToTarget) + psFXPreset.flameLife;
    }
}
