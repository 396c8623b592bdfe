// The firstPersonShooter scene: the first-person controller with its camera and laser weapon,
// the FX manager with its effect modules and the FX test bench that fires them, and a target.
// Also the planet view that universeView holds beside its own objects.
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

namespace Launcher
{
    public static partial class Scenes
    {
        static void FirstPersonShooter()
        {
            EventSystemObject();
            Common();
            // The three effect modules are added to the same object as the FX manager.
            var fx = Obj<FXManager>("FXManager");
            fx.gameObject.AddComponent<FxMod_Instahit>();
            fx.gameObject.AddComponent<FxMod_FlameThrower>();
            fx.gameObject.AddComponent<FxMod_PlasmaProjectile>();
            // Each name plus "Transform" must match a public field of FXManager. Otherwise
            // GetField gives null and the build stops with an exception. For example,
            // "fireParticle" sets fireParticleTransform to a ParticleSystem child of the manager.
            foreach (var name in new[] { "fireParticle", "fireGroundParticle", "smokeParticle", "smokeWispyParticle", "embersParticle",
                "flashParticle", "bloodSplatParticle", "bloodParticle", "charParticles", "fireCharParticles", "sparksParticles" })
                typeof(FXManager).GetField(name + "Transform").SetValue(fx, Obj<ParticleSystem>(name, fx.gameObject).transform);
            fx.explosionTransform = Obj<Explosion>("Explosion", fx.gameObject).transform;
            // The laser and the plasma bolt are prefabs, so they join the prefabs list. Wire then
            // treats their empty fields as prefab fields.
            fx.laserPrefab = Prefab("LaserBeam");
            fx.laserPrefab.AddComponent<LineRenderer>();
            fx.plasmaPrefab = Prefab("PlasmaProjectile");
            // The plasma prefab's mesh is a new, empty Mesh, so it has a filter and renderer but
            // no geometry.
            fx.plasmaPrefab.AddComponent<MeshFilter>().mesh = new Mesh();
            fx.plasmaPrefab.AddComponent<MeshRenderer>();
            fx.plasmaPrefab.AddComponent<Rigidbody>();

            var fps = Obj<FirstPersonController>("FPSController");
            // SetParent with false keeps the camera's local values. The localPosition set after it
            // puts the view 0.8 above the controller's origin.
            var cam = Camera("FirstPersonCharacter");
            cam.transform.SetParent(fps.transform, false);
            cam.transform.localPosition = new Vector3(0f, 0.8f, 0f);
            cam.AddComponent<FirearmRecoil>().firstPersonControllerObject = fps.gameObject;
            // The weapon is a child of the camera, so it follows the view. Its preset is created
            // in memory as a ScriptableObject instance rather than loaded.
            var weapon = Obj<WeaponFX>("Weapon", cam);
            weapon.fxManager = fx;
            weapon.weaponFxPreset = ScriptableObject.CreateInstance<LaserFXpreset>();
            weapon.gameObject.AddComponent<WeaponSoundFX>();
            weapon.gameObject.AddComponent<AudioSource>();
            var shooter = Obj<FirstPersonShooterController>("FirstPersonShooterController");
            shooter.weaponObject = weapon.gameObject;
            shooter.fpsControllerObject = fps.gameObject;

            // The test bench fires effects through the same manager and weapon as the player.
            var bench = Obj<DebugFXTesting>("DebugFXTesting");
            bench.fxManager = fx;
            bench.weaponAutoFireTest = weapon;
            // The controller sits at the origin and the camera is 0.8 above it. So the target at y
            // 0.8 is level with the view and 8 straight ahead.
            Obj("Target").transform.position = new Vector3(0f, 0.8f, 8f);
        }

        /// <summary>The planet view in universeView: its own camera, the four planets with their
        /// labels, and the capsules it launches from "Delhi".</summary>
        static void PlanetView()
        {
            // The view object also carries an ExplosionTrigger.
            var view = Obj<PlanetViewController>("PlanetView");
            view.gameObject.AddComponent<ExplosionTrigger>();
            // The planet camera sits 50 back along z from the planets, which lie on the x axis.
            view.planetCamera = Obj<Camera>("PlanetCamera");
            view.planetCamera.transform.position = new Vector3(0f, 0f, -50f);
            var canvas = Obj<Canvas>("PlanetLabels", view.gameObject).gameObject;
            // The planets are spaced 20 apart, from x -30 to 30. Each call fills the two label
            // fields of its planet through the out parameters.
            view.mandrakeMoon = Planet("Mandrake Moon", -30f, canvas, out view.mandrakeMoonLabel, out view.mandrakeMoonLabelSmall);
            view.scredMinor = Planet("Scred Minor", -10f, canvas, out view.scredMinorLabel, out view.scredMinorLabelSmall);
            view.memikVox = Planet("Memik Vox", 10f, canvas, out view.memikVoxLabel, out view.memikVoxLabelSmall);
            view.kadoHel = Planet("Kado Hel", 30f, canvas, out view.kadoHelLabel, out view.kadoHelLabelSmall);
            view.spaceship = GameObject.Find("Delhi") ?? Obj("Delhi");
            view.capsule = Prefab("Capsule");
            view.capsule.AddComponent<CapsuleLaunch>().spaceship = view.spaceship;
        }

        static GameObject Planet(string name, float x, GameObject canvas, out GameObject label, out GameObject small)
        {
            // The lookup drops the spaces, so "Mandrake Moon" becomes "MandrakeMoon". Only a
            // planet that is not found is created and placed at x. One that already exists keeps
            // its own position.
            var planet = GameObject.Find(name.Replace(" ", ""));
            if (planet == null)
            {
                planet = Obj(name.Replace(" ", ""));
                planet.transform.position = new Vector3(x, 0f, 0f);
            }
            // The labels are named after the found object, e.g. "MandrakeMoonViewLabel". The small
            // "(orbit)" label starts hidden.
            label = Label(planet.name + "ViewLabel", canvas, name).gameObject;
            small = Label(planet.name + "ViewLabelSmall", canvas, name + " (orbit)").gameObject;
            small.SetActive(false);
            return planet;
        }
    }
}
