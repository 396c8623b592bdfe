/*
 * Base weapon-effect component. It resolves a muzzle and an end point, hands itself to FXManager
 * to play the effect, tints the weapon's glow mesh to the preset's muzzle colour, and emits muzzle
 * smoke from Update. The end point comes from a target transform if one is set, otherwise from a
 * stored position, otherwise from weaponRange along the muzzle's forward axis. Subclasses can
 * override Init, FireWeapon, GetTimeToHit, GetTotalEffecTime and the end point. The trigger
 * methods record distanceToTarget before firing.
 */
using UnityEngine;

public class WeaponFX : MonoBehaviour
{
    public FXManager fxManager;
    public WeaponFxPreset weaponFxPreset;
    public Transform firingPosStart;
    public Transform firingPosEnd;
    /// <summary>
    /// Used only when firingPosEnd is null.
    /// </summary>
    public Vector3? targetPosition;
    [Range(0.1f, 150.0f)]
    public float weaponRange = 10.0f;
    public float distanceToTarget = 10.0f;

    private float fadeOutSmokeClock;
    private bool generateMuzzleSmoke;
    private bool fadingOutSmoke;
    private Mesh weaponModelFxMesh;
    private float smokeClock;
    private float smokeRate = 0.2f;

    private void Start()
    {
        // Init runs before the lookups, so a subclass can set fields first.
        Init();
        InitializeWeaponFX();
    }

    public void InitializeWeaponFX()
    {
        if (fxManager == null) {
            fxManager = FindObjectOfType<FXManager>();
        }
        if (firingPosStart == null) {
            // Falls back to a child named "muzzle position", and then to this object's own
            // transform.
            firingPosStart = transform.Find("muzzle position");
            if (firingPosStart == null) {
                firingPosStart = this.transform;
            }
        }

        InitializeWeaponGlows();
    }

    public void InitializeWeaponGlows()
    {
        if (weaponFxPreset != null)
        {
            Color c;
            Vector3 presetHSV;
            Vector3 hsv;
            Transform weaponModelFX;

            c = weaponFxPreset.muzzleFlashColor;
            // Only the hue and saturation of the preset colour are used below.
            Color.RGBToHSV(c, out presetHSV.x, out presetHSV.y, out presetHSV.z);

            if (weaponModelFxMesh == null)
            {
                weaponModelFX = transform.Find("weaponModelFX");
                if (weaponModelFX != null)
                {
                    if (Application.isPlaying)
                    {
                        // In play mode, .mesh gives this renderer its own copy, so recolouring
                        // leaves the shared asset alone. In edit mode, sharedMesh is edited
                        // directly.
                        weaponModelFxMesh = weaponModelFX.GetComponent<MeshFilter>().mesh;
                    }
                    else
                    {
                        weaponModelFxMesh = weaponModelFX.GetComponent<MeshFilter>().sharedMesh;
                    }
                }
            }

            if (weaponModelFxMesh != null)
            {
                    Color32[] newMeshColors;

                newMeshColors = new Color32[weaponModelFxMesh.vertexCount];
                for (int m = 0; m < weaponModelFxMesh.vertexCount; m++)
                {
                    Color.RGBToHSV(weaponModelFxMesh.colors[m], out hsv.x, out hsv.y, out hsv.z);
                    // Keeps each vertex's brightness and alpha: a vertex with value 0.8 under a
                    // red flash colour becomes red at value 0.8.
                    Vector3 newHSV = new Vector3(presetHSV.x, presetHSV.y, hsv.z);
                    c = Color.HSVToRGB(newHSV.x, newHSV.y, newHSV.z);
                    c.a = weaponModelFxMesh.colors[m].a;
                    newMeshColors[m] = c;
                }
                weaponModelFxMesh.colors32 = newMeshColors;
            }
        }
    }

    protected virtual void Init()
    {
    }

    protected virtual void Update()
    {
        if (generateMuzzleSmoke)
        {
            // Emits a puff roughly every 0.2 seconds.
            if (smokeClock > smokeRate)
            {
                if (fadingOutSmoke)
                {
                    // The fade clock advances by smokeRate per puff, not by elapsed frame time.
                    fadeOutSmokeClock += smokeRate;
                    if (fadeOutSmokeClock > weaponFxPreset.smokeTimeAfterFiring)
                    {
                        generateMuzzleSmoke = false;
                    }
                    // Alpha scales with the fade remaining: with a smokeTimeAfterFiring of 1 and a
                    // fade clock of 0.6, smoke keeps 40% of the preset alpha.
                    Color smokeColorFaded = new Color(weaponFxPreset.smokeColor.r, weaponFxPreset.smokeColor.g, weaponFxPreset.smokeColor.b, weaponFxPreset.smokeColor.a * (1 - fadeOutSmokeClock / weaponFxPreset.smokeTimeAfterFiring));
                    fxManager.CreateSmokeWispyParticles(GetStartPosition(), smokeColorFaded, weaponFxPreset.smokeSize, weaponFxPreset.smokeLife);
                    smokeClock = 0.0f;
                }
                else
                {
                    fxManager.CreateSmokeWispyParticles(GetStartPosition(), weaponFxPreset.smokeColor, weaponFxPreset.smokeSize, weaponFxPreset.smokeLife);
                    smokeClock = 0.0f;
                }
            }
            else
            {
                smokeClock += Time.deltaTime;
            }
        }
    }

    [ContextMenu("FIRE!")]
    public void TriggerWeaponFX()
    {
        distanceToTarget = Vector3.Distance(GetStartPosition(), GetEndPosition());
        FireWeapon();
    }

    public float TriggerWeaponFXAtTarget(Transform target)
    {
        // Stores the transform, so later end positions track it as it moves.
        firingPosEnd = target;
        distanceToTarget = Vector3.Distance(GetStartPosition(), GetEndPosition());
        FireWeapon();
        return GetTimeToHit();
    }

    public float TriggerWeaponFXAtTarget(Vector3 targetPos)
    {
        // A firingPosEnd that is already set still takes priority over this position in
        // GetEndPosition.
        targetPosition = targetPos;
        distanceToTarget = Vector3.Distance(GetStartPosition(), GetEndPosition());
        FireWeapon();
        return GetTimeToHit();
    }

    public virtual float GetTimeToHit()
    {
        return 0.0f;
    }

    public virtual void FireWeapon()
    {
        fxManager.PlayWeaponFX(this);
    }

    public virtual float GetTotalEffecTime()
    {
        return 0.0f;
    }

    public Vector3 GetStartPosition()
    {
        return firingPosStart.position;
    }

    public virtual Vector3 GetEndPosition()
    {
        if (firingPosEnd != null)
        {
            return firingPosEnd.position;
        } else if (targetPosition.HasValue)
        {
            return targetPosition.Value;
        } else {
            // With no target, the end is weaponRange ahead along the muzzle's forward axis; a
            // range of 10 ends 10 units out.
            return GetStartPosition() + firingPosStart.forward * weaponRange;
        }
    }

    public virtual void ClearEndPosition(bool clearEndTarget)
    {
        if (clearEndTarget) firingPosEnd = null;
        // targetPosition is always cleared, while the transform is cleared only when asked.
        targetPosition = null;
        distanceToTarget = 0;
    }

    public void FlashMuzzle()
    {
        // A flash size of 0 or less disables the flash.
        if (weaponFxPreset.muzzleFlashSize > 0.0f)
        {
            fxManager.CreateFlashParticles(GetStartPosition(), GetEndPosition() - GetStartPosition(), weaponFxPreset.muzzleFlashSize, weaponFxPreset.muzzleFlashColor, weaponFxPreset.muzzleFlashLife);
        }
    }

    public void StartGeneratingSmoke()
    {
        // Presets with no smoke life produce no smoke.
        if (weaponFxPreset.smokeLife > 0.0f)
        {
            generateMuzzleSmoke = true;
            fadingOutSmoke = false;
            // Starts at smokeRate, but the check is strictly greater, so the first puff comes
            // after one more frame's deltaTime.
            smokeClock = smokeRate;
        }
    }

    public void StopGeneratingSmoke(bool stopImmediately)
    {
        if (stopImmediately)
        {
            generateMuzzleSmoke = false;
        } else {
            // Resets the clock so the fade runs its full smokeTimeAfterFiring.
            fadingOutSmoke = true;
            fadeOutSmokeClock = 0.0f;
        }
    }

    public void StopGeneratingSmoke()
    {
        // Does the same as StopGeneratingSmoke(false).
        fadingOutSmoke = true;
        fadeOutSmokeClock = 0.0f;
    }

}
