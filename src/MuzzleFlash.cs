/*
 * Animates a muzzle flash: every flickerRate seconds it spins and stretches the flash, and each
 * frame it randomly switches its light on or off.
 */
using UnityEngine;

public class MuzzleFlash : MonoBehaviour {

    Transform thisTransform;
    Vector3 rotationChange;

    public Light muzzleLight;
    public float flickerRate = 0.3f;

    Vector3 originalScale;
    bool lightOn;
    float flickerClock;
    public float rotationAmount = 45f;
    public float lightIntensityMax = 1.25f;

    void Start()
    {
        thisTransform = transform;
        rotationChange = new Vector3(0.0f, 0.0f, rotationAmount);
        originalScale = thisTransform.localScale;
    }

    void Update()
    {
        if (flickerClock <= flickerRate)
        {
            flickerClock += Time.deltaTime;
        }
        else
        {
            flickerClock = 0.0f;
            // Integer Random.Range excludes its upper bound, so the spin is -4 to 3 steps of
            // rotationAmount, or -180 to 135 degrees by default.
            thisTransform.Rotate(rotationChange * Random.Range(-4, 4));
            float zScale = Random.Range(0.6f, 1.4f);
            thisTransform.localScale = new Vector3(originalScale.x, originalScale.y, originalScale.z * zScale);
        }

        float useLight = Random.value;

        // About half of all frames light up, at 1.875 to 2.5 intensity with the default maximum.
        if (useLight > 0.5)
            muzzleLight.intensity = lightIntensityMax * (1.0f + useLight);
        else
            muzzleLight.intensity = 0.0f;
    }

}
