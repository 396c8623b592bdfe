/*
 * Plays a one-shot explosion from pre-assigned particle systems and a light, scaling everything by
 * explosionSize. Explode sets start values on the particle modules, emits bursts and enables the
 * light. Update then shapes the light's intensity with brightnessOverTime over a lifetime equal to
 * the size, and switches the light off when that lifetime runs out.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
	public Light explosionLight;
	public ParticleSystem mainExplosionParticles;
	public ParticleSystem sparksParticles;
	public ParticleSystem spikeExplosionParticles;
	public AnimationCurve brightnessOverTime;
	private float lifeRemaining;
	public float lifeTotal;
	public float baseLightIntensity = 1f;
	private float brightnessMultiplier = 1f;

	public void Explode(float explosionSize)
	{
		Explode (this.transform.position, explosionSize);
	}

	/// <summary>
	/// MainModule is a struct view onto the system, so setting a property on the local copy changes
	/// ps itself, and the same reference is returned.
	/// </summary>
	private ParticleSystem GetNewParticleSystemMainStartSpeed(ParticleSystem ps, float startSpeed)
	{
		ParticleSystem retval = ps;
		ParticleSystem.MainModule main = retval.main;
		main.startSpeed = startSpeed;
		return retval;
	}
	private ParticleSystem GetNewParticleSystemMainStartSize(ParticleSystem ps, float startSize)
	{
		ParticleSystem retval = ps;
		ParticleSystem.MainModule main = retval.main;
		main.startSize = startSize;
		return retval;
	}

	private ParticleSystem GetNewParticleSystemMainStartLifetime(ParticleSystem ps, float startLifetime)
	{
		ParticleSystem retval = ps;
		ParticleSystem.MainModule main = retval.main;
		main.startLifetime = startLifetime;
		return retval;
	}

	public void Explode(Vector3 explosionPosition, float explosionSize)
	{
		mainExplosionParticles = GetNewParticleSystemMainStartSize (mainExplosionParticles, 2f + 2f * explosionSize);
		spikeExplosionParticles = GetNewParticleSystemMainStartSize (spikeExplosionParticles, 2.5f + 2.5f * explosionSize);
		mainExplosionParticles = GetNewParticleSystemMainStartSpeed (mainExplosionParticles, 10f * explosionSize);
		sparksParticles = GetNewParticleSystemMainStartLifetime (sparksParticles, 1f);

		// Counts are truncated to int. Size 1 gives 10 main, 100 spark and 20 spike particles;
		// size 0.2 gives 6, 20 and 12.
		mainExplosionParticles.Emit ((int)(5f + 5f * explosionSize));
		sparksParticles.Emit ((int)(100f * explosionSize));
		spikeExplosionParticles.Emit ((int)(10f + 10f * explosionSize));
		lifeTotal = lifeRemaining = 1f * explosionSize;
		explosionLight.range = 11.5f * explosionSize;
		baseLightIntensity = 10f * explosionSize;
		explosionLight.enabled = true;
	}

	// Update is called once per frame
	void Update()
	{
		if (explosionLight.enabled) {
			// A size of zero or less leaves the lifetime non-positive, so the light is switched
			// off on the first update.
			if (lifeTotal > 0 && lifeRemaining > 0) {
				lifeRemaining -= Time.deltaTime;
				// The curve is sampled by elapsed fraction, from 0 at the start to 1 at the end.
				// With lifeTotal 1 and 0.25 s left, it reads the curve at 0.75.
				brightnessMultiplier = brightnessOverTime.Evaluate (1f - (lifeRemaining / lifeTotal));
				explosionLight.intensity = baseLightIntensity * brightnessMultiplier;
			} else {
				explosionLight.enabled = false;
			}
		}
	}
}
