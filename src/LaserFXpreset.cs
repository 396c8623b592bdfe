/*
 * Preset asset for an instant-hit laser. It holds colours, beam and trail widths, lifetimes,
 * distortion and noise settings, shot counts and spread, and a RandomizeValues routine that fills
 * them with linked random values. OnEnable tags the asset with the instahitLaser type.
 */
using UnityEngine;

[CreateAssetMenu]
public class LaserFXpreset : WeaponFxPreset
{
    [Header("InstaHit Effects")]
    [Header("PEW PEW PEW")]
    public Color initialColour;

    public Color trailColour;
    public float brightness;
    public float initialWidth;
    public float endWidth;
    public float trailWidth;
    public float trailEndWidth;
    public float initialLife;
    public float trailLife;
    [Range(0.0f, 2.5f)]
    public float initialDistortion;
    [Range(0.0f, 2.5f)]
    public float trailDistortion;
    [Range(0.0f, 100.0f)]
    public float initialNoiseSpeed;
    [Range(0.0f, 100.0f)]
    public float trailNoiseSpeed;

    public bool lockToWeaponWhileFiring;

    public bool createLightsAlongLength;
    public float dropOffPower = 20;
    [Range(0.0f, 1.0f)]
    public float startEndOpacityBias = 0.5f;
    [Range(0.0f, 1.0f)]
    public float startEndNoiseBias = 0.5f;
    [Range(0.0f, 10.0f)]
    public float noiseScale = 8.0f;
    [Range(1, 20)]
    public int simultaneousShots = 1;
    [Range(1, 50)]
    public int repetition = 1;
    [Range(0.0f, 1.0f)]
    public float delayBetweenShots;

    [Range(0.0f, 1.0f)]
    public float randomisationAmount;
    [Range(0.0f, 10.0f)]
    public float spreadAngle;

    /// <summary>
    /// Order matters here because several values derive from earlier ones: trail and smoke colours
    /// come from initialColour, locking and repetition come from initialLife, and the light flag
    /// comes from life, delay and repetition.
    /// </summary>
    public override void RandomizeValues()
    {
        initialColour = GenerateRandomSaturatedColour();
        trailColour = GetSlightlyDarkerColour(initialColour);
        muzzleFlashColor = initialColour;
        smokeColor = GetSlightlyDarkerColour(initialColour);

        muzzleFlashSize = NextSkewedBoundedFloat(0.0f, 3.0f, 0.7f, -0.10f);
        muzzleFlashLife = NextSkewedBoundedFloat(0.1f, 1.0f, 0.7f, -0.9f);

        smokeSize = NextSkewedBoundedFloat(0.0f, 5.0f, 0.5f);
        smokeLife = NextSkewedBoundedFloat(0.0f, 5.0f, 0.5f);
        smokeTimeAfterFiring = NextSkewedBoundedFloat(0.0f, 5.0f, 0.5f);

        brightness = NextSkewedBoundedFloat(100.0f, 500.0f, 0.5f, -2.0f);
        initialWidth = Random.Range(-0.1f, 0.3f);
        endWidth = Random.Range(-0.1f, 0.3f);
        // Both trail widths get the same value, between 1 and 10 times initialWidth.
        trailWidth = trailEndWidth = initialWidth * Random.Range(1.0f, 10.0f);

        initialLife = NextSkewedBoundedFloat(0.0f, 3.0f, 0.5f, -2.0f);
        // Beams lasting longer than 0.2 seconds stay locked to the weapon.
        lockToWeaponWhileFiring = initialLife > 0.2f;
        trailLife = Random.Range(-0.1f, 3.0f);

        dropOffPower = Random.Range(20.0f, 150.0f);
        // The draw range is wider than 0..1 and then clamped, so any draw past an end is pinned to
        // 0 or 1.
        startEndOpacityBias = Mathf.Clamp01(NextSkewedBoundedFloat(-0.3f, 1.3f, 1.5f));
        startEndNoiseBias = Mathf.Clamp01(NextSkewedBoundedFloat(-0.3f, 1.3f, 1.5f));
        noiseScale = NextSkewedBoundedFloat(0.0f, 10.0f, 1.5f, 1.0f);

        initialDistortion = Mathf.Clamp(NextSkewedBoundedFloat(-1.0f, 1.5f, 1.5f), 0.0f, 1.5f);
        // Trail distortion is 0.8 to 5 times the initial distortion, capped at 2.
        trailDistortion = Mathf.Clamp(initialDistortion * Random.Range(0.8f, 5.0f), 0.0f, 2.0f);

        initialNoiseSpeed = NextSkewedBoundedFloat(0.0f, 100.0f, 0.5f, -2.0f);
        // Clamp01 turns every negative draw into 0, so about 1 draw in 1.3 leaves the trail noise
        // speed at 0. Otherwise the trail speed is at most 0.3 of the initial speed.
        trailNoiseSpeed = initialNoiseSpeed * Mathf.Clamp01(Random.Range(-1.0f, 0.3f));

        // The cast drops the fraction, so 3.9 becomes 3 shots.
        simultaneousShots = (int)NextSkewedBoundedFloat(1.0f, 10.0f, 0.5f, -3.0f);
        // Only very short beams, under 0.1 seconds, get extra repetitions; longer beams fire once.
        repetition = initialLife < 0.1f ? (int)NextSkewedBoundedFloat(1f, 50.0f, 0.5f, -3.0f) : 1;

        delayBetweenShots = NextSkewedBoundedFloat(0.0f, 0.3f, 0.8f, -2.0f);
        // A life of 0.05, a delay of 0.01 and two repetitions give 0.12, which is over 0.08, so
        // lights are created.
        createLightsAlongLength = (initialLife + delayBetweenShots) * repetition > 0.08f;

        randomisationAmount = NextSkewedBoundedFloat(0.0f, 1.0f, 0.1f, -2.0f);
        spreadAngle = NextSkewedBoundedFloat(0.0f, 10.0f, 0.5f, -2.0f);
    }

    private void OnEnable()
    {
        fxType = FxType.instahitLaser;
    }
}
