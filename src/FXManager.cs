/*
 * Runs the game's visual effects from one scene object, found lazily as a singleton that is kept
 * across scene loads. Start caches the shared particle systems, fetches the weapon effect
 * components from the same GameObject and builds the laser, plasma and light pools, so pool
 * lookups before Start has run fail on null arrays. Weapon effects are routed to those components
 * by preset type, one-off effects move a shared particle system to the spot and emit, burning
 * objects are ticked on a fixed interval from Update, and camera shake is accumulated by callers
 * and decayed each frame. Lights taken by CreateFlashParticles are marked busy and handed back by
 * the FadeOutLight coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FXManager : MonoBehaviour
{

    /// <summary>
    /// Cached singleton; stays null until the instance getter finds an FXManager in the scene.
    /// </summary>
    static FXManager _instance;
    /// <summary>
    /// Effect components fetched from this same GameObject in Start; GetComponent gives null when
    /// one is missing, and PlayWeaponFX would then throw for that type.
    /// </summary>
    FxMod_Instahit fxMod_Instahit;
    FxMod_FlameThrower fxMod_FlameThrower;
    FxMod_PlasmaProjectile fxMod_PlasmaProjectile;
    /// <summary>
    /// On first access this searches the scene with FindObjectOfType and marks the found GameObject
    /// DontDestroyOnLoad; if none exists it returns null and searches again on the next access.
    /// </summary>
    public static FXManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<FXManager>();
                if (_instance != null) DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Instantiates poolSize copies of plasmaPrefab under pooledObjectsHolder and deactivates them,
    /// unlike the laser pool, whose objects stay active.
    /// </summary>
    void InitializePlasmaPool(int poolSize)
    {
        plasmaPool = new PlasmaProjectilePool[poolSize];
        for (int i = 0; i < poolSize; i++)
        {
            plasmaPool[i] = new PlasmaProjectilePool(plasmaPrefab);
            plasmaPool[i].weaponFxTransform.SetParent(pooledObjectsHolder);
            plasmaPool[i].weaponFxTransform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Two passes: the first gathers available entries until requestedAmount is reached; if that
    /// falls short, the second appends entries from index 0 whether busy or not, so an entry can
    /// appear twice. Example: pool of 3 with only index 1 free, request 2 gives [p1, p0]. The list
    /// can still be short when the pool is smaller than the request.
    /// </summary>
    public List<PlasmaProjectilePool> FindAvailablePlasmas(int requestedAmount)
    {

        List<PlasmaProjectilePool> pps = new List<PlasmaProjectilePool>();

        for (int i = 0; i < plasmaPool.Length; i++)
        {
            if (plasmaPool[i].isAvailable)
            {


                pps.Add(plasmaPool[i]);
            }
            // Checked after the add so the loop stops as soon as enough entries are gathered.
            if (pps.Count == requestedAmount)
            {
                break;
            }
        }
        if (pps.Count < requestedAmount)
        {
            // Fallback pass that takes over busy entries; the caller reuses them as they are.
            for (int i = 0; i < plasmaPool.Length; i++)
            {
                pps.Add(plasmaPool[i]);
                if (pps.Count == requestedAmount)
                {
                    break;
                }
            }
        }
        return pps;
    }

    /// <summary>
    /// Returns the first free entry, or entry 0 even if it is busy; an empty pool throws
    /// IndexOutOfRangeException.
    /// </summary>
    public PlasmaProjectilePool FindAvailablePlasma()
    {
        for (int i = 0; i < plasmaPool.Length; i++)
        {
            if (plasmaPool[i].isAvailable)
            {
                return plasmaPool[i];
            }
        }

        return plasmaPool[0];
    }

    /// <summary>
    /// Same search returning the index instead; the bool argument only picks this overload and is
    /// never read. Returns 0 when nothing is free.
    /// </summary>
    public int FindAvailablePlasma(bool temp)
    {
        for (int i = 0; i < plasmaPool.Length; i++)
        {
            if (plasmaPool[i].isAvailable)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Builds the laser pool under pooledObjectsHolder; these objects are left active.
    /// </summary>
    void InitializeLaserPool(int poolSize)
    {
        laserPool = new LaserPool[poolSize];
        for (int i = 0; i < poolSize; i++)
        {
            laserPool[i] = new LaserPool(laserPrefab);
            laserPool[i].weaponFxTransform.SetParent(pooledObjectsHolder);
        }
    }

    /// <summary>
    /// Same two-pass selection as FindAvailablePlasmas: free lasers first, then busy ones from
    /// index 0 if short.
    /// </summary>
    public List<LaserPool> FindAvailableLasers(int requestedAmount)
    {
        List<LaserPool> lps = new List<LaserPool>();

        for (int i = 0; i < laserPool.Length; i++)
        {
            if (laserPool[i].isAvailable)
            {
                lps.Add(laserPool[i]);
            }
            if (lps.Count == requestedAmount)
            {
                break;
            }
        }
        if (lps.Count < requestedAmount)
        {
            for (int i = 0; i < laserPool.Length; i++)
            {
                lps.Add(laserPool[i]);
                if (lps.Count == requestedAmount)
                {
                    break;
                }
            }
        }
        return lps;
    }

    /// <summary>
    /// First free laser, or laser 0 when all are busy.
    /// </summary>
    public LaserPool FindAvailableLaser()
    {
        for (int i = 0; i < laserPool.Length; i++)
        {
            if (laserPool[i].isAvailable)
            {
                return laserPool[i];
            }
        }

        return laserPool[0];
    }

    /// <summary>
    /// Index of the first free laser, or 0 when none is free; the bool only selects the overload.
    /// </summary>
    public int FindAvailableLaser(bool temp)
    {
        for (int i = 0; i < laserPool.Length; i++)
        {
            if (laserPool[i].isAvailable)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Every Transform used here must be assigned in the Inspector, or GetComponent throws on null.
    /// The pools are built last, after the effect components are fetched.
    /// </summary>
    void Start()
    {
        _fireParticleSystem = fireParticleTransform.GetComponent<ParticleSystem>();
        _fireGroundParticleSystem = fireGroundParticleTransform.GetComponent<ParticleSystem>();
        _embersParticleSystem = embersParticleTransform.GetComponent<ParticleSystem>();
        _smokeParticleSystem = smokeParticleTransform.GetComponent<ParticleSystem>();
        _smokeWispyParticleSystem = smokeWispyParticleTransform.GetComponent<ParticleSystem>();
        _bloodSplatParticleSystem = bloodSplatParticleTransform.GetComponent<ParticleSystem>();
        _bloodParticleSystem = bloodParticleTransform.GetComponent<ParticleSystem>();
        _charParticleSystem = charParticlesTransform.GetComponent<ParticleSystem>();
        _flashParticleSystem = flashParticleTransform.GetComponent<ParticleSystem>();
        _fireCharParticleSystem = fireCharParticlesTransform.GetComponent<ParticleSystem>();
        explosion = explosionTransform.GetComponent<Explosion>();
        fxMod_Instahit = GetComponent<FxMod_Instahit>();
        fxMod_FlameThrower = GetComponent<FxMod_FlameThrower>();
        fxMod_PlasmaProjectile = GetComponent<FxMod_PlasmaProjectile>();
        InitializeLaserPool(laserPoolPreAllocateSize);
        InitializePlasmaPool(plasmaPoolPreAllocateSize);
        InitializeLightPool(lightPoolAmount);
    }

    /// <summary>
    /// Dispatches on the preset's fxType; any other type does nothing.
    /// </summary>
    public void PlayWeaponFX(WeaponFX weaponFx)
    {
        switch (weaponFx.weaponFxPreset.fxType)
        {
            case WeaponFxPreset.FxType.instahitLaser:
                fxMod_Instahit.FireWeapon(weaponFx);
                break;
            case WeaponFxPreset.FxType.particleSteam:
                fxMod_FlameThrower.FireWeapon(weaponFx);
                break;
            case WeaponFxPreset.FxType.plasmaProjectile:
                fxMod_PlasmaProjectile.FireWeapon(weaponFx);
                break;
        }
    }
    /// <summary>
    /// Casts the preset to the type matching fxType, so a preset whose class does not match throws
    /// InvalidCastException. Plasma projectiles report 0.
    /// </summary>
    public float GetTotalEffectTime(WeaponFX weaponFx)
    {
        float totalTime = 0f;
        switch (weaponFx.weaponFxPreset.fxType)
        {
            case WeaponFxPreset.FxType.instahitLaser:
                totalTime = fxMod_Instahit.GetTotalEffectTime((LaserFXpreset)weaponFx.weaponFxPreset);
                break;
            case WeaponFxPreset.FxType.particleSteam:
                totalTime = fxMod_FlameThrower.GetTotalEffectTime(weaponFx.distanceToTarget, (ParticleStreamFXpreset)weaponFx.weaponFxPreset);
                break;
            case WeaponFxPreset.FxType.plasmaProjectile:
                break;
        }
        return totalTime;
    }

    /// <summary>
    /// Camera shake state: callers add magnitude through CameraShake and Update turns it into a
    /// random camera offset.
    /// </summary>
    public bool allowCameraShake = true;
    public Camera mainCamera;
    Vector3 cameraShake;
    float currentShakeMagnitude;
    /// <summary>
    /// Decay per second; with the 0.1 cap a full shake dies out in about one second.
    /// </summary>
    const float shakeReductionSpeed = 0.1f;
    const float maximumShakeMagnitude = 0.1f;

    //particle systems
    public bool allowParticles = true;
    /// <summary>
    /// One shared particle system per effect kind; each Create method moves its Transform to the
    /// target and emits, so all emissions of a kind come from this single system.
    /// </summary>
    public Transform fireParticleTransform;
    ParticleSystem _fireParticleSystem;
    public Transform fireGroundParticleTransform;
    ParticleSystem _fireGroundParticleSystem;
    public Transform smokeParticleTransform;
    ParticleSystem _smokeParticleSystem;
    public Transform smokeWispyParticleTransform;
    ParticleSystem _smokeWispyParticleSystem;
    public Transform embersParticleTransform;
    ParticleSystem _embersParticleSystem;
    public Transform flashParticleTransform;
    ParticleSystem _flashParticleSystem;
    public Transform bloodSplatParticleTransform;
    ParticleSystem _bloodSplatParticleSystem;
    public Transform bloodParticleTransform;
    ParticleSystem _bloodParticleSystem;
    public Transform sparksParticlesTransform;
    public Transform charParticlesTransform;
    ParticleSystem _charParticleSystem;
    public Transform fireCharParticlesTransform;
    ParticleSystem _fireCharParticleSystem;
    public Transform explosionTransform;
    Explosion explosion;

    public int debrisAmount = 10;
    public int hitParticleAmount = 5;
    public int destroyParticleAmount = 20;

    //fires
    public float fireBurnTime = 3f;
    /// <summary>
    /// Seconds between fire ticks, and also the amount taken off each fire's fireLife per tick, so
    /// fireLife counts roughly in seconds.
    /// </summary>
    public float fireUpdateRate = 0.2f;
    /// <summary>
    /// charClock grows by fireUpdateRate per tick, so with 5 and 0.2 a burning object leaves a char
    /// mark about every 26 ticks, roughly 5 seconds.
    /// </summary>
    public float charUpdateRate = 5f;
    public float fireGroundUpdateRate = 1f;
    /// <summary>
    /// Burning objects ticked by UpdateFires; entries are removed when their life runs out or their
    /// Transform is destroyed.
    /// </summary>
    public List<FireObject> fireObjects = new List<FireObject>();

    /// <summary>
    /// Shake scales with size: an explosion of size 2 adds 0.06. The shared explosion object is
    /// moved to the position before it explodes, and a char mark is left on the ground.
    /// </summary>
    public void Explosion(Vector3 explosionPosition, float explosionSize)
    {
        CameraShake(explosionSize * 0.03f);
        explosionTransform.position = explosionPosition;
        explosion.Explode(explosionSize);
        CreateCharMarkParticles(explosionPosition, explosionSize);
    }

    /// <summary>
    /// Adds to the current shake and clamps at 0.1; two 0.06 shakes give 0.12, stored as 0.1.
    /// Ignored completely while allowCameraShake is false.
    /// </summary>
    public void CameraShake(float magnitude)
    {
        if (allowCameraShake)
        {
            currentShakeMagnitude += magnitude;

            if (currentShakeMagnitude > maximumShakeMagnitude)
            {
                currentShakeMagnitude = maximumShakeMagnitude;
            }
        }
    }

    /// <summary>
    /// Linear search by Transform. An object already burning just gets 3 more seconds, and the new
    /// smoke, light and life arguments are ignored; otherwise a new FireObject is added.
    /// </summary>
    public void NewFlamableObject(Transform burnThis, bool smoke, bool createLight, bool temporary, float life)
    {
        int index;

        index = fireObjects.FindIndex(delegate (FireObject FireObject)
        {
            return FireObject.onFireTransform == burnThis;
        }
                        );

        if (index >= 0)
        {
            fireObjects[index].fireLife += 3f;
        }
        else
        {
            fireObjects.Add(new FireObject(burnThis, smoke, createLight, temporary, life));
        }
    }

    /// <summary>
    /// Removes the entry and destroys the light GameObject that FireObject created for it; does
    /// nothing if the Transform is not tracked.
    /// </summary>
    public void KillFlamableObject(Transform extinguishThis)
    {
        int index;

        index = fireObjects.FindIndex(delegate (FireObject FireObject)
        {
            return FireObject.onFireTransform == extinguishThis;
        }
                        );

        if (index >= 0)
        {
            FireObject fo = fireObjects[index];
            if (fo.fireLight != null)
            {
                Destroy(fo.fireLight.lightTransform.gameObject);
            }
            fireObjects.RemoveAt(index);
        }
    }

    /// <summary>
    /// Adds deltaTime until it exceeds fireUpdateRate, then runs one tick and resets the clock to
    /// 0. The frame that ticks adds no time and any excess is dropped, so ticks run slightly longer
    /// than fireUpdateRate.
    /// </summary>
    void UpdateFires()
    {
        if (fireClock > fireUpdateRate)
        {
            fireClock = 0;

            for (int i = 0; i < fireObjects.Count; i++)
            {
                // Unity's null check also treats destroyed objects as null, so fires on destroyed
                // objects fall to the removal branch.
                if ((fireObjects[i] != null) && (fireObjects[i].fireLife > 0f) && (fireObjects[i].onFireTransform != null))
                {
                    // Particles are emitted only while at least one second of life is left; the
                    // last second is used only to dim the light.
                    if (fireObjects[i].fireLife >= 1f)
                    {
                        CreateFireParticles(fireObjects[i].onFireTransform.position, true, fireObjects[i].generateSmoke);
                        CreateFireGroundParticles(fireObjects[i].onFireTransform.position);
                        // charClock starts at 100, so the first tick always leaves a mark, then
                        // the clock resets.
                        if (fireObjects[i].charClock > charUpdateRate)
                        {
                            CreateFireCharMarkParticles(fireObjects[i].onFireTransform.position, 1f);
                            fireObjects[i].charClock = 0f;
                        }
                        else
                        {
                            fireObjects[i].charClock += fireUpdateRate;
                        }
                    }

                    // Dims the flicker in step with the remaining life; life 0.6 gives multiplier
                    // 0.6.
                    if ((fireObjects[i].fireLife < 1f) && (fireObjects[i].lightFlicker != null))
                    {
                        fireObjects[i].lightFlicker.fadeMultiplier = fireObjects[i].fireLife;
                    }

                    fireObjects[i].fireLife -= fireUpdateRate;
                }
                else
                {
                    // The light belongs to this fire alone, not to lightPool, so it is destroyed
                    // rather than returned.
                    if (fireObjects[i].fireLight != null)
                    {
                        Destroy(fireObjects[i].fireLight.lightTransform.gameObject);

                    }
                    fireObjects.RemoveAt(i);
                }
            }
        }
        else
        {
            fireClock += Time.deltaTime;
        }
    }

    /// <summary>
    /// Fires are only ticked while any are tracked.
    /// </summary>
    void Update()
    {

        if (fireObjects.Count > 0)
        {
            UpdateFires();
        }

        if (currentShakeMagnitude > 0f)
        {

            if ((mainCamera != null) && (allowCameraShake))
            {
                // Random offset inside a sphere whose radius is the current magnitude. It
                // overwrites localPosition rather than adding to it, so the offset is taken from
                // the camera's parent origin.
                cameraShake = Random.insideUnitSphere * currentShakeMagnitude;
                currentShakeMagnitude -= Time.deltaTime * shakeReductionSpeed;
                mainCamera.transform.localPosition = cameraShake;
            }
        }
        else
        {

            // Clears the small negative value left by the last decay step.
            currentShakeMagnitude = 0f;
        }
    }

    /// <summary>
    /// Per-object burn state. fireLife defaults to 3 for constructors that do not take a life;
    /// charClock starts high so the first tick leaves a char mark.
    /// </summary>
    public class FireObject
    {
        public Transform onFireTransform;
        public LightPool fireLight;
        public bool generateSmoke;
        public bool isTemporary;
        public float fireLife = 3f;
        public float charClock = 100f;
        public float fireGroundClock = 100f;
        public LightFlicker lightFlicker;
        /// <summary>
        /// With createLight it builds a separate LightPool object outside the pool array, sets it
        /// 0.6 above the object, orange, with range 3.5, and adds a second LightFlicker. That
        /// component, not the disabled one from the LightPool constructor, is the one UpdateFires
        /// fades.
        /// </summary>
        public FireObject(Transform onFire, bool smoke, bool createLight, bool temporary, float life)
        {
            onFireTransform = onFire;
            if (createLight)
            {
                fireLight = new LightPool();
                fireLight.lightTransform.position = onFire.position + Vector3.up * 0.6f;
                lightFlicker = fireLight.lightTransform.gameObject.AddComponent<LightFlicker>();
                fireLight.lightLight.color = new Color(1f, 0.5f, 0f);
                fireLight.lightLight.range = 3.5f;
                fireLight.lightLight.enabled = true;
            }
            generateSmoke = smoke;
            isTemporary = temporary;
            fireLife = life;
        }
        /// <summary>
        /// No light; fireLife keeps its default of 3.
        /// </summary>
        public FireObject(Transform onFire, bool smoke, bool temporary)
        {
            onFireTransform = onFire;
            generateSmoke = smoke;
            isTemporary = temporary;
        }
        /// <summary>
        /// Always temporary, with no light and the default life.
        /// </summary>
        public FireObject(Transform onFire, bool smoke)
        {
            onFireTransform = onFire;
            generateSmoke = smoke;
            isTemporary = true;
        }
        public FireObject(Transform onFire, bool smoke, bool temporary, float life)
        {
            onFireTransform = onFire;
            generateSmoke = smoke;
            isTemporary = temporary;
            fireLife = life;
        }
    }

    /// <summary>
    /// A pooled point of light. The constructor creates a new "fxLight" GameObject with its Light
    /// and LightFlicker both disabled and marks it free; InitializeLightPool parents it.
    /// </summary>
    public class LightPool
    {
        public bool isAvailable;
        public Transform lightTransform;
        public Light lightLight;
        public int effectId;
        public LightFlicker lightFlicker;
        public LightPool()
        {
            isAvailable = true;
            lightTransform = new GameObject("fxLight").GetComponent<Transform>();
            lightLight = lightTransform.gameObject.AddComponent<Light>();
            lightFlicker = lightTransform.gameObject.AddComponent<LightFlicker>();
            lightFlicker.enabled = false;
            lightLight.enabled = false;
        }
    }
    /// <summary>
    /// Fields shared by laser and plasma pool entries; the FindAvailable methods read isAvailable,
    /// which this class sets to true only when an entry is created.
    /// </summary>
    public class WeaponFXPool
    {
        public WeaponFX weaponCurrentlyUsing;
        public WeaponFxPreset fxPresetCurrentlyUsing;
        public bool isAvailable;
        public Transform weaponFxTransform;
        public Material weaponFxMaterial;
        public int effectId;
        public WeaponFXPool() { }
    }
    public class LaserPool : WeaponFXPool
    {
        public LineRenderer laserLineRenderer;
        /// <summary>
        /// The prefab must have a Renderer and a LineRenderer. Reading Renderer.material gives this
        /// instance its own material copy, so changes made to one laser do not affect the others.
        /// </summary>
        public LaserPool(GameObject weaponFxPrefabGO)
        {
            isAvailable = true;
            weaponFxTransform = Instantiate(weaponFxPrefabGO).GetComponent<Transform>();
            weaponFxMaterial = weaponFxTransform.GetComponent<Renderer>().material;
            laserLineRenderer = weaponFxTransform.GetComponent<LineRenderer>();
        }
    }
    public class PlasmaProjectilePool : WeaponFXPool
    {
        public Rigidbody plasmaRigidbody;

        public Mesh plasmaMesh;
        /// <summary>
        /// The prefab needs a Renderer, a MeshFilter and a Rigidbody; material and mesh are
        /// per-instance copies.
        /// </summary>
        public PlasmaProjectilePool(GameObject weaponFxPrefabGO)
        {
            isAvailable = true;
            weaponFxTransform = Instantiate(weaponFxPrefabGO).GetComponent<Transform>();
            weaponFxMaterial = weaponFxTransform.GetComponent<Renderer>().material;
            plasmaMesh = weaponFxTransform.GetComponent<MeshFilter>().mesh;
            plasmaRigidbody = weaponFxTransform.GetComponent<Rigidbody>();
        }
    }
    public GameObject plasmaPrefab;
    public PlasmaProjectilePool[] plasmaPool;
    /// <summary>
    /// Number of projectiles created in Start.
    /// </summary>
    public int plasmaPoolPreAllocateSize = 10;
    public int plasmaProjectilePoolAmount = 10;
    public int particleStreamPoolAmount = 2;

    public LaserPool[] laserPool;

    public int lightPoolAmount = 10;
    /// <summary>
    /// Range applied to every pooled light when it is created.
    /// </summary>
    public float lightRange = 25f;

    public int laserPoolPreAllocateSize = 10;
    public GameObject laserPrefab;

    public LightPool[] lightPool;

    /// <summary>
    /// Parent for all pooled objects; when it is null they sit at the scene root.
    /// </summary>
    public Transform pooledObjectsHolder;

    /// <summary>
    /// Builds the light pool; the lights stay disabled until borrowed.
    /// </summary>
    void InitializeLightPool(int poolSize)
    {
        lightPool = new LightPool[poolSize];
        for (int i = 0; i < poolSize; i++)
        {
            lightPool[i] = new LightPool();
            lightPool[i].lightTransform.SetParent(pooledObjectsHolder);
            lightPool[i].lightLight.range = lightRange;
        }
    }

    /// <summary>
    /// Three fire particles and one ember at the position. The optional smoke starts 0.4 higher,
    /// plus the 0.1 CreateSmokeParticles adds, at size 2.5 with a 10-second life.
    /// </summary>
    public void CreateFireParticles(Vector3 position, bool createEmbers, bool createSmoke)
    {
        fireParticleTransform.position = position;
        _fireParticleSystem.Emit(3);

        if (createEmbers)
        {
            embersParticleTransform.position = position;
            _embersParticleSystem.Emit(1);
        }
        if (createSmoke)
        {
            CreateSmokeParticles(position + Vector3.up * 0.4f, 2.5f, 10f);
        }
    }

    /// <summary>
    /// Height is fixed at 0.1, so ground fire always sits just above the y = 0 plane whatever the
    /// object's height.
    /// </summary>
    public void CreateFireGroundParticles(Vector3 position)
    {
        fireGroundParticleTransform.position = new Vector3(position.x, 0.1f, position.z);
        _fireGroundParticleSystem.Emit(1);
    }

    /// <summary>
    /// The size and lifetime are written into the shared system's main module and stay set for
    /// later emissions until changed again.
    /// </summary>
    public void CreateSmokeParticles(Vector3 position, float size, float life)
    {
        smokeParticleTransform.position = position + Vector3.up * 0.1f;
        _smokeParticleSystem = GetNewParticleSystemMainStartSize(_smokeParticleSystem, size);
        _smokeParticleSystem = GetNewParticleSystemMainStartLifetime(_smokeParticleSystem, life);
        _smokeParticleSystem.Emit(1);
    }

    /// <summary>
    /// Same as CreateSmokeParticles, with a start colour that also persists.
    /// </summary>
    public void CreateSmokeWispyParticles(Vector3 position, Color color, float size, float life)
    {
        smokeWispyParticleTransform.position = position + Vector3.up * 0.1f;
        _smokeWispyParticleSystem = GetNewParticleSystemMainStartSize(_smokeWispyParticleSystem, size);
        _smokeWispyParticleSystem = GetNewParticleSystemMainStartLifetime(_smokeWispyParticleSystem, life);
        _smokeWispyParticleSystem = GetNewParticleSystemMainStartColor(_smokeWispyParticleSystem, color);
        _smokeWispyParticleSystem.Emit(1);
    }

    /// <summary>
    /// Same two-pass pick as the weapon pools, logging once for each busy light taken.
    /// </summary>
    public List<LightPool> FindAvailableLights(int requestedAmount)
    {
        List<LightPool> lps = new List<LightPool>();

        for (int i = 0; i < lightPool.Length; i++)
        {
            if (lightPool[i].isAvailable)
            {
                lps.Add(lightPool[i]);
            }
            if (lps.Count == requestedAmount)
            {
                break;
            }
        }
        if (lps.Count < requestedAmount)
        {
            for (int i = 0; i < lightPool.Length; i++)
            {
                print("stealing light");
                lps.Add(lightPool[i]);
                if (lps.Count == requestedAmount)
                {
                    break;
                }
            }
        }
        return lps;
    }

    /// <summary>
    /// First free light, or light 0 even if it is still fading.
    /// </summary>
    public LightPool FindAvailableLight()
    {
        for (int i = 0; i < lightPool.Length; i++)
        {
            if (lightPool[i].isAvailable)
            {
                return lightPool[i];
            }
        }

        return lightPool[0];
    }

    /// <summary>
    /// MainModule is a struct that writes straight through to the particle system, so setting it
    /// through the local copy changes the system. The same ps is returned, so callers'
    /// reassignments leave their field unchanged.
    /// </summary>
    ParticleSystem GetNewParticleSystemMainStartSpeed(ParticleSystem ps, float startSpeed)
    {
        var main = ps.main;
        main.startSpeed = startSpeed;
        return ps;
    }

    ParticleSystem GetNewParticleSystemMainStartSize(ParticleSystem ps, float startSize)
    {
        var main = ps.main;
        main.startSize = startSize;
        return ps;
    }

    ParticleSystem GetNewParticleSystemMainStartLifetime(ParticleSystem ps, float startLifetime)
    {
        var main = ps.main;
        main.startLifetime = startLifetime;
        return ps;
    }
    ParticleSystem GetNewParticleSystemMainStartColor(ParticleSystem ps, Color startColor)
    {
        var main = ps.main;
        main.startColor = startColor;
        return ps;
    }

    /// <summary>
    /// The values are in radians.
    /// </summary>
    ParticleSystem GetNewParticleSystemMainStartRotation(ParticleSystem ps, float x, float y, float z)
    {
        var main = ps.main;
        main.startRotationX = x;
        main.startRotationY = y;
        main.startRotationZ = z;
        return ps;
    }

    /// <summary>
    /// Emits three particles: a main flash pulled back from the hit by 0.2 × size along the
    /// direction, then two at 0.3 × size on the hit point. For size 1 that is a 0.2 offset and
    /// speed 0.1, then size 0.3 and speed 0.04. The colour and lifetime set for the first stay in
    /// effect for the other two.
    /// </summary>
    public void CreateFlashParticles(Vector3 hitPosition, Vector3 hitDirection, float size, Color flashColor, float life, bool doLight = true)
    {

        if (allowParticles)
        {
            flashParticleTransform.position = hitPosition - hitDirection.normalized * 0.2f * size;

            flashParticleTransform.rotation = Quaternion.LookRotation(hitDirection);
            _flashParticleSystem = GetNewParticleSystemMainStartSize(_flashParticleSystem, size);
            _flashParticleSystem = GetNewParticleSystemMainStartSpeed(_flashParticleSystem, size * 0.1f);
            _flashParticleSystem = GetNewParticleSystemMainStartColor(_flashParticleSystem, flashColor);
            _flashParticleSystem = GetNewParticleSystemMainStartLifetime(_flashParticleSystem, life);
            _flashParticleSystem.Emit(1);


            flashParticleTransform.position = hitPosition;

            _flashParticleSystem = GetNewParticleSystemMainStartSize(_flashParticleSystem, size * 0.3f);
            _flashParticleSystem = GetNewParticleSystemMainStartSpeed(_flashParticleSystem,
                                    size * 0.04f);

            // The random vector can reach length 10, so for a unit-length hit direction these two
            // particles point almost anywhere.
            flashParticleTransform.rotation = Quaternion.LookRotation(hitDirection
                                               + UnityEngine.Random.insideUnitSphere * 10);
            _flashParticleSystem.Emit(1);


            flashParticleTransform.rotation = Quaternion.LookRotation(hitDirection
                                               + UnityEngine.Random.insideUnitSphere * 10);
            _flashParticleSystem.Emit(1);

            if (doLight)
            {
                LightPool lp = FindAvailableLight();
                // Marked busy before the fade starts, so other callers skip it until FadeOutLight
                // frees it.
                lp.isAvailable = false;
                lp.lightLight.enabled = true;
                // The light is placed 0.2 beyond the hit point along the direction, with intensity
                // 2 × size.
                lp.lightTransform.position = hitPosition + hitDirection.normalized * 0.2f;
                lp.lightLight.color = flashColor;
                lp.lightLight.intensity = size * 2f;

                StartCoroutine(FadeOutLight(lp, life));
            }
        }

    }

    /// <summary>
    /// Scales intensity linearly by the remaining fraction each frame: with 0.5 s and intensity 4
    /// it is about 2 after 0.25 s. The first yield leaves the first frame at full strength, and a
    /// fadeTime of 0 or less disables the light at once.
    /// </summary>
    private IEnumerator FadeOutLight(LightPool fadeLight, float fadeTime)
    {
        float totalTime = fadeTime;
        float initialIntensity = fadeLight.lightLight.intensity;
        while (fadeTime > 0)
        {
            yield return null;
            fadeTime -= Time.deltaTime;
            fadeLight.lightLight.intensity = (fadeTime / totalTime) * initialIntensity;
        }
        fadeLight.lightLight.enabled = false;
        fadeLight.isAvailable = true;
    }

    public void CreateBloodSplatParticles(Vector3 decalHere, Vector3 alignment, Color splatColour)
    {
        if (allowParticles)
        {
            // Raised 0.01 along the normal so the splat sits just off the surface.
            bloodSplatParticleTransform.position = decalHere + alignment * 0.01f;

            // The random up vector gives each splat a random spin around the surface normal.
            Quaternion q = Quaternion.LookRotation(alignment, UnityEngine.Random.insideUnitSphere);

            // eulerAngles are in degrees; 0.01745329251 is π/180, which converts them to the
            // radians startRotation expects.
            _bloodSplatParticleSystem = GetNewParticleSystemMainStartRotation(_bloodSplatParticleSystem, (0.01745329251f * q.eulerAngles.x), (0.01745329251f * q.eulerAngles.y), (0.01745329251f * q.eulerAngles.z));
            _bloodSplatParticleSystem = GetNewParticleSystemMainStartColor(_bloodSplatParticleSystem, splatColour);
            _bloodSplatParticleSystem.Emit(1);
        }

    }

    /// <summary>
    /// Flattened to y = 0.01 on the ground plane, with size doubled: size 3 becomes a start size of
    /// 6.
    /// </summary>
    public void CreateCharMarkParticles(Vector3 decalHere, float size)
    {
        if (allowParticles)
        {
            charParticlesTransform.position = new Vector3(decalHere.x, 0.01f, decalHere.z);

            _charParticleSystem = GetNewParticleSystemMainStartSize(_charParticleSystem, size * 2f);
            _charParticleSystem.Emit(1);
        }
    }

    /// <summary>
    /// Same placement and doubling as CreateCharMarkParticles, on the fire char system.
    /// </summary>
    public void CreateFireCharMarkParticles(Vector3 decalHere, float size)
    {
        if (allowParticles)
        {
            fireCharParticlesTransform.position = new Vector3(decalHere.x, 0.01f, decalHere.z);

            _fireCharParticleSystem = GetNewParticleSystemMainStartSize(_fireCharParticleSystem, size * 2f);
            _fireCharParticleSystem.Emit(1);
        }
    }

    /// <summary>
    /// Sprays bloodAmount particles along the normal, and leaves the colour set on the shared
    /// system.
    /// </summary>
    public void CreateBloodParticles(Vector3 sprayHere, Vector3 normalDirection, int bloodAmount, Color bloodColour)
    {
        if (allowParticles)
        {
            bloodParticleTransform.position = sprayHere;
            bloodParticleTransform.rotation = Quaternion.LookRotation(normalDirection);
            _bloodParticleSystem = GetNewParticleSystemMainStartColor(_bloodParticleSystem, bloodColour);
            _bloodParticleSystem.Emit(bloodAmount);
        }
    }


    /// <summary>
    /// Uses the blood particle system and its Transform, recoloured, rather than
    /// sparksParticlesTransform.
    /// </summary>
    public void CreateSparkParticles(Vector3 sprayHere, Vector3 normalDirection, int amount, Color particleColour)
    {
        if (allowParticles)
        {
            bloodParticleTransform.position = sprayHere;
            bloodParticleTransform.rotation = Quaternion.LookRotation(normalDirection);
            _bloodParticleSystem = GetNewParticleSystemMainStartColor(_bloodParticleSystem, particleColour);
            _bloodParticleSystem.Emit(amount);
        }
    }

    /// <summary>
    /// Seconds gathered since the last fire tick; UpdateFires resets it to 0 on each tick.
    /// </summary>
    float fireClock;
}
