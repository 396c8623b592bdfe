/*
 * Preset asset for plasma projectiles. It holds inner and outer colours and brightness, size and
 * speed, tail shape, trail opacity, and how many shots fire, how often and with what spread.
 * RandomizeValues fills these fields with linked random values, and OnEnable tags the asset as
 * plasmaProjectile.
 */
using UnityEngine;

[CreateAssetMenu]
public class PlasmaProjectileFXpreset : WeaponFxPreset
{
    public Color innerColour;
    public Color outerColour;

    [Header("Projectile Effects")]
    [Header("INCOMING!!!")]
    public float speed = 10.0f;
    public float innerBrightness = 100.0f;
    public float outerBrightness = 50.0f;
    [Range(0.1f, 1.2f)]
    public float size = 1.0f;
    public bool createLight;
    [Range(0.0f, 5.0f)]
    public float tailLength;
    [Range(0.0f, 1.0f)]
    public float tailPinch;
    [Range(0.0f, 1.0f)]
    public float tailTaper;
    [Range(0.0f, 1.0f)]
    public float noiseScale = 0.65f;

    [Range(1, 20)]
    public int simultaneousShots = 1;
    [Range(1, 50)]
    public int repetition = 1;
    [Range(0.0f, 1.0f)]
    public float delayBetweenShots = 0.05f;

    [Range(0.0f, 1.0f)]
    public float randomisationAmount;
    [Range(0.0f, 10.0f)]
    public float spreadAngle;
    [Range(0.0f, 1.0f)]
    public float opacityTrailClip = 1f;
    [Range(0.0f, 1.0f)]
    public float opacityTrailFade = 1f;

    private void OnEnable()
    {
        fxType = FxType.plasmaProjectile;
    }

    public override void RandomizeValues()
    {
        // The muzzle flash and smoke colours follow innerColour, while outerColour is drawn
        // independently.
        innerColour = GenerateRandomSaturatedColour();
        outerColour = GenerateRandomSaturatedColour();
        muzzleFlashColor = innerColour;
        smokeColor = GetSlightlyDarkerColour(innerColour);

        muzzleFlashLife = NextSkewedBoundedFloat(0.1f, 0.5f, 0.5f, -2.0f);

        smokeSize = NextSkewedBoundedFloat(0.0f, 5.0f, 0.5f);
        smokeLife = NextSkewedBoundedFloat(0.0f, 5.0f, 0.5f);
        smokeTimeAfterFiring = NextSkewedBoundedFloat(0.0f, 5.0f, 0.5f);

        innerBrightness = NextSkewedBoundedFloat(100f, 500f, 0.5f, -2f);
        // Outer brightness is 20% to 100% of the inner value, so an inner value of 300 gives 60 to
        // 300.
        outerBrightness = innerBrightness * Random.Range(0.2f, 1f);
        size = NextSkewedBoundedFloat(0.3f, 1.2f, 0.5f, 0.5f);
        // The flash size bound scales with projectile size: a size of 0.5 caps the flash at 1.
        muzzleFlashSize = NextSkewedBoundedFloat(0.0f, size * 2f, 0.7f, 0.2f);
        speed = NextSkewedBoundedFloat(10f, 60f, 0.5f, -0.5f);
        // The casts drop the fraction, so 4.8 becomes 4.
        simultaneousShots = (int)NextSkewedBoundedFloat(1f, 10f, 0.5f, -3f);
        repetition = (int)NextSkewedBoundedFloat(1f, 30f, 0.5f, -3f);
        delayBetweenShots = NextSkewedBoundedFloat(0.0f, 0.3f, 0.8f, -2f);

        // Randomised plasma presets always create a light.
        createLight = true;

        spreadAngle = NextSkewedBoundedFloat(0.0f, 10.0f, 0.5f, -2.0f);
        randomisationAmount = NextSkewedBoundedFloat(0.0f, 1.0f, 0.1f, -2.0f);
        noiseScale = NextSkewedBoundedFloat(0.0f, 1.0f, 0.5f);


        // Tail values are drawn uniformly from 0 to 1, so tailLength uses only the lower fifth of
        // its 0 to 5 inspector range.
        tailLength = Random.Range(0f, 1f);
        tailPinch = Random.Range(0f, 1f);
        tailTaper = Random.Range(0f, 1f);

        opacityTrailClip = NextSkewedBoundedFloat(0.0f, 1f, 0.5f, -1f);
        opacityTrailFade = Random.Range(0f, 1f);

    }
}
