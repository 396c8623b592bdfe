/*
 * Preset for particle-stream weapons: light options, flame duration in seconds, and its fxType set
 * on enable.
 */
using UnityEngine;

[CreateAssetMenu]
public class ParticleStreamFXpreset : WeaponFxPreset
{
    public bool createLights;
    public Gradient lightColorGradient;

    [Header("{PARTICLE STREAM specific Effects")]
    [Header("BURN BABY BURN!")]
    public float flameLife = 3.0f;

    private void OnEnable()
    {
        fxType = FxType.particleSteam;
    }
}
