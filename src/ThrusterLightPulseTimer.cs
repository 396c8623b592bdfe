/*
 * Pulses a light forever: it brightens to 8 for 0.8 s, then dims to 3 for 1.5 s, repeating every
 * 2.3 s.
 */
using UnityEngine;

public class ThrusterLightPulseTimer : MonoBehaviour {

    Light thrusterLight;
    float pulseDelay;
    float pulseDuration;

    // Use this for initialization
    void Start () {
        pulseDuration = 0.8f;
        pulseDelay = 1.5f;
        thrusterLight = GetComponent<Light>();

        // The first pulse waits two seconds after Start.
        Invoke("PulseThrusterLight", 2);
	}
	
	private void PulseThrusterLight() {
        thrusterLight.intensity = 8f;
        Invoke("DimThrusterLight", pulseDuration);
    }

    private void DimThrusterLight() {
        thrusterLight.intensity = 3.0f;
        Invoke("PulseThrusterLight", pulseDelay);
    }
}
