// The universeView scene: the galaxy map of the Garkodd system with the player ship "Delhi", the
// planets, the space station and the derelicts with their labels, orbit button and info panels,
// the patrol ships, the ship's communications strip, the system list (warp) and the map's buttons.
// The named points in space ("Space_North", ...) are only targets for the start's `click`.
using UnityEngine;
using UnityEngine.UI;

namespace Launcher
{
    public static partial class Scenes
    {
        static void Universe()
        {
            // The map's camera looks down +z at the plane z = 25 where the ship and planets lie.
            var cam = Camera();
            cam.transform.position = new Vector3(0f, 0f, -50f);
            cam.AddComponent<MoveCamera>();
            EventSystemObject();
            var gm = Obj<GAME_MAIN>("GAME_MAIN");
            gm.gameObject.AddComponent<AudioSource>();
            Common();
            var canvas = Obj<Canvas>("Canvas").gameObject;
            gm.recruitMarineErrorText = Label("RecruitMarineErrorText", canvas).gameObject;
            gm.recruitMarineErrorText.SetActive(false);

            // The key bindings (click to move) load from the settings as the main menu's do.
            var keys = Obj<KeybindingManager>("_KeybindingManager");
            keys.keybindingPanel = Obj("KeybindingPanel", canvas, false);
            foreach (var f in typeof(KeybindingManager).GetFields())
                if (f.FieldType == typeof(Text)) f.SetValue(keys, Label(f.Name, keys.keybindingPanel));

            Obj<MissionManager>("_MissionManager").saveManagerObject = GameObject.Find("_SaveManager");
            var uc = Obj<UniverseController>("UniverseController");
            var systems = Obj<SystemListController>("SystemListController");
            systems.universeControllerObject = uc.gameObject;
            uc.gameMainObject = gm.gameObject;
            uc.sceneTransitionObject = GameObject.Find("_SceneTransition");
            uc.missionManagerObject = GameObject.Find("_MissionManager");
            uc.systemListControllerObject = systems.gameObject;

            var ship = Obj<GalaxyShipControl>("Delhi");
            ship.transform.position = new Vector3(0f, 0f, 25f);
            ship.gameObject.AddComponent<AudioSource>();
            ship._SaveManager = GameObject.Find("_SaveManager");
            ship.shipStatusLabel = Label("ShipStatusLabel", canvas).gameObject;
            ship.clickIndicator = Prefab("ClickIndicator");
            ship.sceneTransitionOutObject = uc.sceneTransitionObject;
            ship.systemListControllerObject = systems.gameObject;
            uc.playerShip = ship.gameObject;

            var comms = Obj<ShipCommunications>("ShipCommunications");
            comms.gameObject.AddComponent<AudioSource>();
            uc.shipCommunicationsObject = comms.gameObject;
            comms.dialogueBackgroundObject = Obj("DialogueBackground", canvas);
            comms.marineDialogueStripObject = Obj("MarineDialogueStrip", canvas);
            comms.marineStripTextObject = Label("MarineStripText", comms.marineDialogueStripObject).gameObject;

            // Planets and derelicts around the system's centre, each with its label and info panel.
            GameObject label, panel;
            uc.mandrakeMoon = Target("MandrakeMoon", -40f, 20f, canvas, out label, out panel);
            uc.mandrakeMoonLabel = label; uc.MandrakeMoonOrbitInfoPanel = panel;
            uc.scredMinor = Target("ScredMinor", 40f, 20f, canvas, out label, out panel);
            uc.scredMinorLabel = label; uc.ScredMinorOrbitInfoPanel = panel;
            uc.memikVox = Target("MemikVox", -40f, -20f, canvas, out label, out panel);
            uc.memikVoxLabel = label; uc.MemikVoxOrbitInfoPanel = panel;
            uc.kadoHel = Target("KadoHel", 40f, -20f, canvas, out label, out panel);
            uc.kadoHelLabel = label; uc.kadoHelOrbitInfoPanel = panel;
            uc.spaceStation = Target("SpaceStation", 0f, 40f, canvas, out label, out panel, "Space Station");
            uc.spaceStationLabel = label; uc.SpaceStationOrbitInfoPanel = panel;
            uc.derelictAlienShip = Target("DerelictAlienShip", -70f, 0f, canvas, out label, out panel, "Derelict Alien Ship");
            uc.derelictAlienShipLabel = label; uc.DerelictAlienShipOrbitInfoPanel = panel;
            uc.derelictRobotShip = Target("DerelictRobotShip", 70f, 0f, canvas, out label, out panel, "Derelict Robot Ship");
            uc.derelictRobotShipLabel = label; uc.DerelictRobotShipOrbitInfoPanel = panel;
            foreach (var derelict in new[] { uc.derelictAlienShip, uc.derelictRobotShip })
            {
                derelict.AddComponent<Rigidbody>();
                derelict.AddComponent<DerelictShipBehavior>();
            }
            comms.mandrakeMoonEnergyBeam = Obj("EnergyBeam", uc.mandrakeMoon);
            comms.scredMinorEnergyBeam = Obj("EnergyBeam", uc.scredMinor);
            comms.memikVoxEnergyBeam = Obj("EnergyBeam", uc.memikVox);
            comms.kadoHelEnergyBeam = Obj("EnergyBeam", uc.kadoHel);
            comms.shieldSphere = Obj("ShieldSphere", uc.spaceStation);

            // The ships that chase the player's.
            var ships = Obj("InteractableShips");
            ship.interactableShipsObject = ships.transform;
            var patrol = Obj<UniverseShipAIPatrol>("PatrolShip", ships);
            patrol.shipType = GAME_MAIN.ShipType.AlienShrimp;
            patrol.transform.position = new Vector3(0f, -120f, 25f);
            var hunter = Obj<UniverseShipAIPatrol>("HunterShip", ships);
            hunter.gameObject.AddComponent<HunterShipBehavior>();
            hunter.shipType = GAME_MAIN.ShipType.RobotGrinder;
            hunter.transform.position = new Vector3(120f, -60f, 25f);
            foreach (var p in new[] { patrol, hunter }) { p.target = ship.transform; p.gameMain = gm; }

            // The map's buttons; the warp hides the HUD.
            var orbit = Btn(canvas, uc.EnterOrbit, false).gameObject;
            orbit.AddComponent<EnterOrbitButton>().uc = uc;
            uc.orbitButton = orbit;
            var hud = Obj("HUD", canvas);
            uc.nonWarpUI = new[] { hud };
            uc.enterShipButton = Btn(hud, uc.EnterSpaceship).gameObject;
            Btn(hud, uc.RecruitMarineButton);
            Btn(hud, systems.WarpToGarkoddSystem);
            Btn(hud, systems.WarpToTiorenSystem);

            foreach (var (point, v) in new[] { ("North", Vector3.up), ("South", Vector3.down), ("East", Vector3.right), ("West", Vector3.left) })
                Obj("Space_" + point).transform.position = v * 30f + new Vector3(0f, 0f, 25f);
        }

        /// <summary>An orbit target at (x, y) on the map's plane, its label (the planets' are written by the
        /// controller) and its info panel.</summary>
        static GameObject Target(string name, float x, float y, GameObject canvas, out GameObject label, out GameObject panel, string text = "")
        {
            var target = Obj(name);
            target.transform.position = new Vector3(x, y, 25f);
            var mesh = Obj<TextMesh>(name + "Label");
            mesh.text = text;
            label = mesh.gameObject;
            label.transform.position = new Vector3(x, y - 6f, 25f);
            panel = Obj<Button>(name + "OrbitInfoPanel", canvas, false).gameObject;
            return target;
        }
    }
}
