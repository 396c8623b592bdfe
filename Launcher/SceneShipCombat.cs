// The shipCombat scene: the player's ship and the enemy ship facing it, each with its combat
// control, shields and shield pips; the player's missile weapon and the effects manager behind it;
// the boarding capsule bay; the combat buttons.
using UnityEngine;

namespace Launcher
{
    public static partial class Scenes
    {
        static void ShipCombat()
        {
            Camera().transform.position = new Vector3(-20f, 10f, 9.5f);
            EventSystemObject();
            Common();
            var canvas = Obj<Canvas>("Canvas").gameObject;
            Obj<GAME_MAIN>("GAME_MAIN");
            Obj<MissionManager>("_MissionManager").saveManagerObject = GameObject.Find("_SaveManager");
            CombatEffects();

            var player = CombatShip("PlayerShip", Vector3.zero, true);
            var enemy = CombatShip("EnemyShip", new Vector3(0f, 0f, 19f), false);
            player.target = enemy.gameObject;
            enemy.target = player.gameObject;

            var ai = enemy.gameObject.AddComponent<EnemyShipAIBehavior>();
            ai.humanGunboat = Obj("HumanGunboat", enemy.gameObject, false);
            ai.alienShrimp = Obj("AlienShrimp", enemy.gameObject, false);
            ai.robotGrinder = Obj("RobotGrinder", enemy.gameObject, false);

            // The missile: a plasma bolt at the preset's speed reaches the enemy as the 1.9 s damage lands.
            var weapons = Obj<WeaponFX_PlasmaProjectile>("Weapons", player.gameObject);
            weapons.transform.LookAt(enemy.transform);
            weapons.firingPosEnd = enemy.transform;
            weapons.weaponFxPreset = ScriptableObject.CreateInstance<PlasmaProjectileFXpreset>();
            player.weaponsObject = weapons.gameObject;
            player.ballisticGrenadeLauncher = Prefab("BallisticGrenadeLauncher");

            // The capsule bay. Bodies take no force in the stand-in, so the capsules cannot fly; the bay
            // sits within the capsules' landing distance (5) of the enemy and they land as they spawn.
            var bay = Obj<CapsuleTargetingSystem>("BoardingCapsule");
            bay.transform.position = enemy.transform.position - new Vector3(0f, 0f, 4f);
            bay.gameObject.AddComponent<Rigidbody>();
            bay.sceneTransitionOutObject = GameObject.Find("_SceneTransition");
            player.boardingCapsule = bay.gameObject;

            Btn(canvas, player.LaunchMissile);
            Btn(canvas, player.ShieldsUp);
            Btn(canvas, player.Withdraw);
            player.boardShipButton = Btn(canvas, player.BoardShip, false).gameObject;
        }

        static ShipCombatControl CombatShip(string name, Vector3 position, bool isPlayer)
        {
            var ship = Obj<ShipCombatControl>(name);
            ship.transform.position = position;
            ship.gameObject.AddComponent<AudioSource>();
            ship.isPlayerShip = isPlayer;
            ship.developerConsoleObject = GameObject.Find("_DeveloperConsole");
            ship.sceneTransitionOutObject = GameObject.Find("_SceneTransition");
            ship.shieldSphere = Obj<MeshRenderer>("ShieldSphere", ship.gameObject).gameObject;
            ship.shieldSphere.GetComponent<MeshRenderer>().enabled = false;

            var resources = ship.gameObject.AddComponent<ShipResources>();
            resources.isPlayerShip = isPlayer;
            resources.shieldPips = 3;
            resources.shieldPipsObject = Obj<TextMesh>("ShieldPips", ship.gameObject).gameObject;
            return ship;
        }

        /// <summary>The effects manager that fires the plasma bolt, with its particle systems and pools.</summary>
        static void CombatEffects()
        {
            var fx = Obj<FXManager>("FXManager");
            fx.gameObject.AddComponent<FxMod_PlasmaProjectile>();
            foreach (var f in typeof(FXManager).GetFields())
                if (f.FieldType == typeof(Transform) && f.Name.EndsWith("Transform"))
                    f.SetValue(fx, Obj<ParticleSystem>(f.Name, fx.gameObject).transform);
            fx.plasmaPrefab = Prefab("PlasmaProjectile");
            fx.plasmaPrefab.AddComponent<MeshRenderer>();
            fx.plasmaPrefab.AddComponent<MeshFilter>();
            fx.plasmaPrefab.AddComponent<Rigidbody>();
            fx.laserPrefab = Prefab("Laser");
            fx.laserPrefab.AddComponent<LineRenderer>();
        }
    }
}
