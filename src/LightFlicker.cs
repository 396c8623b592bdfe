/*
 * Flickers a Light: every flickerRate seconds it picks a new target within flickerRange of
 * baseLightIntensity, eases toward that target each frame, and scales the result by
 * fadeMultiplier, which FxMod_FlameThrower uses for fading.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour
{
    private Light thisLight;
    public float baseLightIntensity = 1.5f;
    public float flickerRange = 0.5f;
    public float flickerRate = 0.1f;
	private float flickerBrightness = 1.0f;
    private float clock;
    public float fadeMultiplier = 1.0f;

    private void OnEnable()
    {
        if (thisLight == null) {
            thisLight = GetComponent<Light>();
        }
    }

    private void Update()
    {
		if (clock < flickerRate) {
            clock += Time.deltaTime;
        } else {
            flickerBrightness = Random.Range(baseLightIntensity - flickerRange, baseLightIntensity + flickerRange);
            clock = 0.0f;
        }

        thisLight.intensity = Mathf.Lerp(thisLight.intensity, flickerBrightness, Time.deltaTime * 1f / flickerRate) * fadeMultiplier;

	}
}
