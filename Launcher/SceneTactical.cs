// The squareTileShipInterior scene: the level generator with its node, wall, door, floor and
// clutter prefabs, the fog of war, GAME_MAIN with the grid controller, spawner and enemy turn, the
// managers the tactical scripts find by name, the canvases, the camera rig, and the unit and
// pickup prefabs.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Launcher
{
    public static partial class Scenes
    {
        static void Tactical()
        {
            var cam = Camera();
            cam.AddComponent<CameraOrbit>();
            // The camera starts 12 units above the ground and 10 units back along z from the point
            // (32, 0, 32), and looks at that point.
            cam.transform.position = new Vector3(32f, 12f, 22f);
            cam.transform.LookAt(new Vector3(32f, 0f, 32f));
            EventSystemObject();
            Common();
            var canvas = Obj<Canvas>("Canvas").gameObject;
            var tertiary = Obj<Canvas>("TertiaryCanvas").gameObject;
            var quinary = Obj<Canvas>("QuinaryCanvas").gameObject;
            var side = quinary.AddComponent<SidePanelController>();
            // Three arrays of length 4, kept parallel: index i in each refers to the same side
            // panel.
            side.sidePanels = new GameObject[4];
            side.sideUnitInfoPanelUI = new UnitInfoPanelUI[4];
            side.sidePanelsUnitInfoPanelUITargetFollow = new UnitInfoPanelUITargetFollow[4];
            for (int i = 0; i < 4; i++)
            {
                var panel = Obj<Image>("SidePanel" + i, quinary).gameObject;
                side.sidePanels[i] = panel;
                side.sideUnitInfoPanelUI[i] = panel.AddComponent<UnitInfoPanelUI>();
                side.sideUnitInfoPanelUI[i].canvas = quinary.GetComponent<Canvas>();
                var follow = side.sidePanelsUnitInfoPanelUITargetFollow[i] = panel.AddComponent<UnitInfoPanelUITargetFollow>();
                // Each Pips call makes 11 image children, named HealthPip0 to HealthPip10 and so
                // on.
                follow.healthPips = Pips("HealthPip", panel);
                follow.armorPips = Pips("ArmorPip", panel);
                follow.attackPips = Pips("AttackPip", panel);
                follow.actionCounter = Label("ActionCounter", panel).gameObject;
            }
            var pivot = Obj<CameraMove>("CamPivot");
            // The orbit camera turns around the CameraMove pivot, which GameController is also
            // given below.
            cam.GetComponent<CameraOrbit>().pivot = pivot.transform;
            var options = Obj<GameplayOptionsManager>("_GameplayOptionsManager"); // the saved gameplay options that CameraMove reads
            options.actionCamToggle = Obj<Toggle>("ActionCamToggle", options.gameObject); options.enemyCameraToggle = Obj<Toggle>("EnemyCameraToggle", options.gameObject);
            options.actionCamToggle.isOn = options.enemyCameraToggle.isOn = true; // on while none are saved, as on the menu

            var mapNav = Obj<MapNav>("MapNav");
            var masterGo = Obj("MasterObject");
            // GAME_MAIN is created as a plain object first, and then GAME_MAIN, GameController and
            // the other game components are added to it.
            var game = Obj("GAME_MAIN");
            game.AddComponent<GAME_MAIN>();
            var gc = game.AddComponent<GameController>();
            var fow = Obj<FOWSystem>("FoW").gameObject;

            var spawner = game.AddComponent<UnitSpawner>();
            game.AddComponent<EnemyController>();
            game.AddComponent<DialogueManager>();
            var relations = game.AddComponent<MarineRelationshipEventHandler>();
            relations.relationshipBanner = Obj<Image>("RelationshipBanner", canvas, false).gameObject;
            relations.relationshipBanner.AddComponent<AudioSource>();
            relations.relationshipBannerText = Label("RelationshipBannerText", relations.relationshipBanner).gameObject;
            relations.relationChangeText = Label("RelationChangeText", relations.relationshipBanner).gameObject;
            var tips = game.AddComponent<TooltipManager>();
            tips.tooltipPanel = Obj("TooltipPanel", canvas);
            tips.tooltipText = Label("TooltipText", tips.tooltipPanel);
            tips.selectedUnitNameText = Label("SelectedUnitNameText", canvas);
            gc.masterObject = masterGo;
            // The chained assignment turns on both turns and combat.
            gc.useTurns = gc.combatOn = true;
            var tec = Obj<TacticalElementControl>("TacticalElementControl", canvas);
            gc.tacticalElementControl = tec.gameObject;
            tec.attackButton = Btn(tec.gameObject, tec.AttackButton).gameObject;
            tec.attackDefaultButton = Btn(tec.gameObject, tec.AttackDefaultButton).gameObject;
            tec.itemsButton = Btn(tec.gameObject, tec.ItemsButton).gameObject;
            tec.defendButton = Btn(tec.gameObject, tec.DefendButton).gameObject;
            tec.skillsButton = Btn(tec.gameObject, tec.SkillsButton).gameObject;
            // Enumerating a Transform gives only its direct children, so every direct child of the
            // control, the five buttons included, gets a tracker.
            foreach (Transform b in tec.transform) b.gameObject.AddComponent<TacticalTargetTracker>();
            gc.selectionMarker = Obj<SelectionIndicator>("SelectionIndicator");
            gc.attackRangeMarker = Obj<RadiusMarker>("RadiusMarker");
            gc.camPivot = pivot.gameObject;
            gc.tertiaryCanvas = tertiary;
            gc.fow = fow;
            gc.activeTalentsPanel = Obj<ActiveTalentTooltips>("ActiveTalentsPanel", canvas).gameObject;
            gc.enemyTurnEffectObject = Label("EnemyTurnEffect", canvas).gameObject;
            gc.enemyTurnEffectObject.AddComponent<EnemyTurnEffect>();
            gc.playerTurnEffectObject = Label("PlayerTurnEffect", canvas).gameObject;
            gc.playerTurnEffectObject.AddComponent<PlayerTurnEffect>();
            var armour = game.AddComponent<ArmourManager>();
            armour.bones = new ArmourManager.Bones();
            armour.characterName = "";
            // The scene-level list of 50 armour prefabs, built in one loop with the same layout as
            // the ship interior's tier*25 + class*5 + part.
            armour.armorPrefabList = new GameObject[50];
            var classes = new[] { "Leader", "Scout", "Grenadier", "Support", "Engineer" };
            var pieces = new[] { "Helmet", "Chestplate", "Vambraces", "Leggings", "Pack" };
            var kinds = new[] { ModularArmourSet.ArmourTypes.head, ModularArmourSet.ArmourTypes.torso, ModularArmourSet.ArmourTypes.arms, ModularArmourSet.ArmourTypes.legs, ModularArmourSet.ArmourTypes.pack };
            for (int i = 0; i < 50; i++)
            {
                // Example: i = 38 gives 38 % 25 = 13, and 13 / 5 = 2, which is Grenadier. 38 % 5 =
                // 3 is Leggings, and since i is at least 25 the suffix is "_T2", giving
                // "Grenadier_Leggings_T2".
                var callsign = classes[i % 25 / 5] + "_" + pieces[i % 5] + (i < 25 ? "" : "_T2");
                var piece = Prefab(callsign);
                var set = piece.AddComponent<ModularArmourSet>();
                set.armourType = kinds[i % 5];
                set.armourPieces = new ArmourPiece[0];
                // Here the loadout gets only a callsign, while the ship interior's ArmourPrefab
                // also sets its slot.
                piece.AddComponent<ArmorLoadout>().callsign = callsign;
                armour.armorPrefabList[i] = piece;
            }
            var ammo = Obj<AmmoBarTween>("AmmoFill", canvas).gameObject;
            ammo.AddComponent<Image>();
            // GameController and SaveManager share this one ammo fill object.
            gc.ammoFill = ammo;
            Find<SaveManager>().ammoFillObject = ammo;
            // The inner assignment stores _EnemyUnits on the spawner and yields the same object,
            // whose transform the save manager then receives.
            Find<SaveManager>().enemyUnitsTransform = (spawner._EnemyUnits = Obj("_EnemyUnits")).transform;

            Obj<MissionManager>("_MissionManager").saveManagerObject = GameObject.Find("_SaveManager");
            var pickups = Obj<PickupSpawner>("_PickupSpawner");
            pickups.masterObject = masterGo;
            // Each name must match a public field of PickupSpawner exactly. If none matches,
            // GetField returns null and SetValue throws NullReferenceException.
            foreach (var name in new[] { "alienTabletPickup", "alienToolPickup", "alienTubePickup", "woodenChestPickup", "alienMerchantPickup" })
            {
                var p = Prefab(name);
                p.AddComponent<PickupBehavior>();
                p.AddComponent<BoxCollider>();
                typeof(PickupSpawner).GetField(name).SetValue(pickups, p);
            }
            var doors = Obj<DoorController>("_DoorHandler");
            doors.masterObject = masterGo;
            // The door controller is given the GAME_MAIN object itself, not one of its components.
            doors.gameMain = game;
            Obj<ExplosionTrigger>("_ExplosionHandler");
            Obj("_PlayerUnits");
            // A new TacticalButtoncControls object is created and passed in, and MissionEnd links
            // it to GameController.
            MissionEnd(canvas, gc, Obj<TacticalButtoncControls>("_ASID_Button_Control"));
            Obj<ResourceLoader>("_ResourceLoader");
            Obj<InventoryManager>("_InventoryManager").configManagerObject = GameObject.Find("_ConfigManager");
            var bar = Obj<ActionBarAdjuster>("ActionBarPanel", canvas);
            // The number of icons comes from the length the component itself gives abilityIcons,
            // and each slot i is filled with AbilityIcon i.
            for (int i = 0; i < bar.abilityIcons.Length; i++) bar.abilityIcons[i] = Obj<Image>("AbilityIcon" + i, bar.gameObject).gameObject;
            var dialogue = game.GetComponent<DialogueManager>();
            dialogue.canvas = canvas;
            // The speech balloon is a prefab, and its panel and text are made with Part so they
            // belong to that asset: the panel under the balloon and the text under the panel.
            dialogue.dialoguePrefab = Prefab("SpeechBalloon");
            var balloon = dialogue.dialoguePrefab.AddComponent<DialogueBoxFollow>();
            balloon.dialoguePanel = Part("DialoguePanel", dialogue.dialoguePrefab);
            balloon.dialoguePanel.AddComponent<Image>();
            balloon.dialogueText = Part("DialogueText", balloon.dialoguePanel);
            balloon.dialogue = balloon.dialogueText.AddComponent<Text>();
            // The target panel: the crosshair with the two sub-targets, the target's name and pips.
            gc.unitTargetPanel = Obj("UnitTargetPanel", canvas);
            gc.crosshairHolder = Obj("CrosshairHolder", gc.unitTargetPanel, false);
            gc.headShotTarget = Obj<Image>("HeadShotTarget", gc.crosshairHolder).gameObject;
            gc.headShotTargetText = Label("HeadShotTargetText", gc.headShotTarget);
            gc.centerMassTarget = Obj<Image>("CenterMassTarget", gc.crosshairHolder).gameObject;
            gc.centerMassTargetText = Label("CenterMassTargetText", gc.centerMassTarget);
            gc.healthPaneName = Label("HealthPaneName", gc.crosshairHolder).gameObject;
            // Pips always makes 11, so Take keeps the first 10 health and the first 8 armour pips.
            // TargetHealthPip10 and TargetArmorPip8 to TargetArmorPip10 are still created under
            // the holder but are not kept in the arrays.
            gc.healthPips = Pips("TargetHealthPip", gc.crosshairHolder).Take(10).ToArray();
            gc.armorPips = Pips("TargetArmorPip", gc.crosshairHolder).Take(8).ToArray();
            foreach (var pip in gc.healthPips) pip.AddComponent<HealthPip>();
            foreach (var pip in gc.armorPips) pip.AddComponent<ArmorPip>();
            // The ship strike: the targeting with the ship it spawns, and the strafe menu with its two buttons.
            var ship = Obj<ShipTargeting>("ShipTargeting");
            gc.shipTargetingObject = ship.gameObject;
            ship.delhi = Prefab("Delhi");
            ship.delhi.AddComponent<AudioSource>();
            // The thrusters are a Part of the ship prefab, so they are spawned along with it.
            ship.delhi.AddComponent<ShipStrafingRun>().thrusters = Part("Thrusters", ship.delhi);
            ship.shipStrafeTextObject = Label("ShipStrafeText", canvas).gameObject;
            gc.shipStrafeMenu = Obj("ShipStrafeMenu", canvas, false);
            gc.shipStrafeDescription = Label("ShipStrafeDescription", gc.shipStrafeMenu);
            Btn(gc.shipStrafeMenu, gc.ExecuteShipStrafe);
            Btn(gc.shipStrafeMenu, gc.AbortShipStrafe);
            // The popup box of a turn event, which pauses time until its button closes it.
            gc.popupMessageBox = Obj("PopupMessageBox", canvas, false);
            gc.popupText = Label("PopupText", gc.popupMessageBox);
            Btn(gc.popupMessageBox, gc.ClosePopupMessage);
            // The grid's buttons that GameController offers, and the bindings loaded as the main menu's are.
            var turnButtons = Obj("TurnButtons", canvas);
            foreach (var name in new[] { "UIAttackButton", "UIGuardButton", "UIMeleeButton", "UICycleTargetButton", "UISubcycleButton", "UICycleMarineButton", "UIEndTurnButton", "TriggerAbilitySlot1", "TriggerAbilitySlot2", "TriggerAbilitySlot3", "TriggerAbilitySlot4", "UICamRotateButton", "UICamAngleButton" })
                Btn(turnButtons, (UnityEngine.Events.UnityAction)System.Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), gc, name));
            var keys = Obj<KeybindingManager>("_KeybindingManager");
            keys.keybindingPanel = Obj("KeybindingPanel", canvas, false);
            // Every public field of type Text on KeybindingManager gets a label named after that
            // field, under the keybinding panel.
            foreach (var f in typeof(KeybindingManager).GetFields())
                if (f.FieldType == typeof(Text)) f.SetValue(keys, Label(f.Name, keys.keybindingPanel));
            var log = Obj<TacticalEventLog>("TacticalEventLog", canvas);
            log.logBackpanel = Obj("TacticalEventLogBackpanel", canvas);
            log.logText = Label("TacticalEventLogText", log.logBackpanel);

            // The ConfigManager sits on a prefab and is only read by reflection below to take each
            // weapon class's default stats.
            var config = Prefab("WeaponStats").AddComponent<ConfigManager>();
            weapons = new GameObject[20];
            for (int i = 0; i < weapons.Length; i++)
            {
                weapons[i] = Prefab("Weapon" + i);
                weapons[i].AddComponent<MeshRenderer>();
                var wl = weapons[i].AddComponent<WeaponLoadout>();
                wl.callsign = InventoryManager.GetWeaponCallsignByIndex(i);
                // The weapon's stats as its prefab holds them: the settings' defaults for its class.
                var kind = new[] { "Impact", "Precision", "Explosive", "Rapid", "Rapid" }[i % 5] + "Weapon";
                // Reading a field missing from ConfigManager throws NullReferenceException, and
                // the (int) unboxing throws InvalidCastException if the field is not an int.
                System.Func<string, int> stat = n => (int)typeof(ConfigManager).GetField(kind + n).GetValue(config);
                wl.damage = stat("Damage"); wl.critDamage = stat("CritDamage"); wl.critRange = stat("CritRange"); wl.accuracy = stat("Accuracy"); wl.capacity = stat("Capacity");
                wl.ammoToFire = 1;
            }
            // levelUp and overlay are static and are read by UnitPrefab, so they must be set
            // before the unit loop.
            levelUp = Prefab("LevelUpEmitter");
            levelUp.AddComponent<ParticleSystem>();
            levelUp.AddComponent<LevelUpParticleSystem>();
            overlay = Prefab("UnitInfoOverlay");
            overlay.AddComponent<TextMesh>();
            overlay.AddComponent<CameraBillboardBehavior>();
            Part("ResourcePanel", overlay).AddComponent<ResourcePanel>();
            // Fifteen units: indices 0-4 are marines and 5-14 are enemies. The spawner and
            // GameController receive the same array.
            var units = new GameObject[15];
            for (int i = 0; i < units.Length; i++) units[i] = UnitPrefab(i);
            spawner.marinePrefabs = units;
            gc.unitFabs = units;
            // Last, so that the scripts it loads the save into have started.
            var master = masterGo.AddComponent<LevelGenerator>();
            master.map = mapNav;
            master.saveManagerObject = GameObject.Find("_SaveManager");
            masterGo.AddComponent<TacticalFieldInit>();
            var node = Prefab("node");
            // The mask LevelGenerator leaves on black space and closed doors: they block until a door opens.
            node.AddComponent<TileNode>().tileTypeMask = TileNode.TileType.Wall;
            var tile = node.AddComponent<BoxCollider>();
            // With centre y -0.1 and height 0.1, the box spans y -0.15 to -0.05, just below the
            // node's origin.
            tile.center = new Vector3(0f, -0.1f, 0f);
            tile.size = new Vector3(1f, 0.1f, 1f); // the flat tile, under a shot along the floor
            node.AddComponent<AudioSource>();
            // Layer 8 is used for tiles, while UnitPrefab puts units on layer 9.
            mapNav.tilesLayer = 8;
            master.nodePrefab = node;
            var wall = Prefab("WallTile");
            wall.AddComponent<BoxCollider>();
            var door = Prefab("DoorTile");
            door.tag = "Door";
            door.AddComponent<BoxCollider>();
            door.AddComponent<AudioSource>();
            door.AddComponent<DoorHandler>();
            var floor = Prefab("FloorTile");
            var clutter = Prefab("Clutter");
            clutter.AddComponent<BoxCollider>();
            // The order of the tests decides each field. Every GameObject[] gets the clutter
            // prefab. Non-GameObject fields, nodePrefab and names ending in "Object" are skipped,
            // which keeps nodePrefab and saveManagerObject as set above. A name ending in
            // "DoorTile" gets the door even if it also contains "Wall", blackCube gets the wall,
            // and any other GameObject field gets the floor.
            foreach (var f in typeof(LevelGenerator).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.FieldType == typeof(GameObject[])) f.SetValue(master, new[] { clutter });
                else if (f.FieldType != typeof(GameObject) || f.Name == "nodePrefab" || f.Name.EndsWith("Object")) continue;
                else if (f.Name.EndsWith("DoorTile")) f.SetValue(master, door);
                else if (f.Name.Contains("Wall") || f.Name.EndsWith("PillarTile") || f.Name == "blackCube") f.SetValue(master, wall);
                else f.SetValue(master, floor);
            }
            Obj("_DungeonGeneratorObject");
            Obj<CombineChildren>("_FloorObjects");
            Obj<CombineChildren>("_EnvironmentObjects");
            Obj("_DoorObjects");
            Obj("_ClutterObjects");
            // Set after the loop: if myFOWSystem is a public GameObject field the loop walks, the
            // loop would have given it the floor prefab, and this line puts the fog object back.
            master.myFOWSystem = fow;
        }

        /// <summary>The pause menu, the abort prompt, the mission overview, and the debriefing,
        /// victory and defeat screens, hidden until the game shows them.</summary>
        static void MissionEnd(GameObject canvas, GameController gc, TacticalButtoncControls tbc)
        {
            // GameController reaches the button controls through this object.
            gc.asidButtonControl = tbc.gameObject;
            tbc.canvas = canvas;
            tbc.missionManagerObject = GameObject.Find("_MissionManager");
            tbc.MenuPanel = Obj("MenuPanel", canvas, false);
            // The save button hangs off the canvas, not the menu panel, so showing the panel does
            // not also show the button.
            tbc.saveGameButton = Btn(canvas, tbc.MenuSaveGame, false).gameObject;
            // The four menu handlers are wired under MenuPanel and are not stored in any field.
            foreach (var handler in new UnityEngine.Events.UnityAction[] { tbc.MenuResume, tbc.LoadSaveGame, tbc.ConfirmAbortMission, tbc.MenuQuitToMainMenu })
                Btn(tbc.MenuPanel, handler);
            tbc.confirmAbortPanel = Obj("ConfirmAbortPanel", canvas, false);
            Btn(tbc.confirmAbortPanel, tbc.AbortMission);
            Btn(tbc.confirmAbortPanel, tbc.BelayAbortMission);
            tbc.missionOverviewPanel = Obj("MissionOverviewPanel", canvas, false);
            Btn(tbc.missionOverviewPanel, tbc.ReturnToShip);
            Btn(tbc.missionOverviewPanel, tbc.ReturnToLevel);

            // The debriefing panel with four text areas and a continue button that closes it.
            gc.playerWinUIObject = Obj("PlayerWinUI", canvas, false);
            gc.playerWinTopText = Label("PlayerWinTopText", gc.playerWinUIObject);
            gc.playerWinLeftText = Label("PlayerWinLeftText", gc.playerWinUIObject);
            gc.playerWinMiddleText = Label("PlayerWinMiddleText", gc.playerWinUIObject);
            gc.playerWinRightText = Label("PlayerWinRightText", gc.playerWinUIObject);
            gc.playerWinContinueButton = Btn(gc.playerWinUIObject, gc.CloseMissionDebriefingScreen, false).gameObject;
            gc.playerGameVictoryPanel = Obj("PlayerGameVictoryPanel", canvas, false);
            gc.playerGameVictoryText = Label("PlayerGameVictoryText", gc.playerGameVictoryPanel);
            // Both the victory panel and the defeat panel return through the same handler that
            // loads the main menu.
            Btn(gc.playerGameVictoryPanel, gc.SlowLoadMainMenuScene);
            gc.enemyWinUIObject = Obj("EnemyWinUI", canvas, false);
            gc.enemyWinUIText = Label("EnemyWinUIText", gc.enemyWinUIObject);
            Btn(gc.enemyWinUIObject, gc.SlowLoadMainMenuScene);
        }

        /// <summary>
        /// Shared between Tactical and UnitPrefab. ShipInterior declares its own local weapons
        /// array, which shadows this field.
        /// </summary>
        static GameObject[] weapons;
        static GameObject overlay, levelUp;

        static GameObject[] Pips(string name, GameObject parent)
        {
            // Always 11 pips, named name0 to name10 and all parented under parent, whatever the
            // caller needs. Callers trim the array with Take.
            var pips = new GameObject[11];
            for (int i = 0; i < pips.Length; i++) pips[i] = Obj<Image>(name + i, parent).gameObject;
            return pips;
        }

        /// <summary>A child of a prefab, itself part of the asset.</summary>
        static GameObject Part(string name, GameObject prefab)
        {
            return EngineLoop.MakePrefab(Obj(name, prefab));
        }

        /// <summary>A marine (classes 0-4) or an enemy (5 and up) as UnitSpawner instantiates it.</summary>
        static GameObject UnitPrefab(int index)
        {
            bool marine = index < 5;
            // Index 3 gives "Marine3" with the Player tag, and index 7 gives "Enemy7" with the
            // Enemy tag.
            var go = Prefab(marine ? "Marine" + index : "Enemy" + index);
            go.tag = marine ? "Player" : "Enemy";
            go.layer = 9; // units: out of the line-of-sight mask, as the tiles are
            go.AddComponent<BoxCollider>();
            go.AddComponent<AudioSource>();
            go.AddComponent<Animation>();
            var unit = go.AddComponent<Unit>();
            unit.unitObject = go;
            // Marines are side 1 and enemies side 2. marineClass is set to the index for enemies
            // too.
            unit.playerSide = marine ? 1 : 2;
            unit.marineClass = index;
            var stats = go.AddComponent<UnitClass>();
            stats.maximumHealth = 4;
            stats.armorRating = 1;
            stats.levelUpEmitterObject = levelUp;
            stats.isHuman = marine;
            // The kinds as UnitSpawner's level lists spawn them; the Amputator (10) and Sapper (12) are on neither list.
            stats.isRobot = index == 5 || index == 8 || index == 9;
            // Marines 0-4 are neither robot nor alien, and only 10 and 12 among the enemies are
            // neither.
            stats.isAlien = index == 6 || index == 7 || index == 11 || index == 13 || index == 14;
            go.AddComponent<LineRenderer>();
            var cone = go.AddComponent<ConeFire>();
            cone.segments = 9;
            cone.xradius = 6f;
            cone.yheight = 0.52f;
            go.AddComponent<UnitAbilities>();
            go.AddComponent<TalentManager>();
            go.AddComponent<WeaponLoadout>();
            if (marine)
            {
                // The index is cast to the enum. ToString gives the name of the member with that
                // value, or the number as text if there is none.
                stats.className = ((Unit.MarineClass)index).ToString();
                var wm = go.AddComponent<WeaponManager>();
                wm.prefabWeapons = weapons;
                var am = go.AddComponent<ArmourManager>();
                am.bones = new ArmourManager.Bones();
                am.characterName = "";
                Part("SM2_Marine_Skeleton", go).AddComponent<Animation>();
                // The right hand's bone chain that WeaponManager equips the weapon on.
                var bone = go;
                // This chain starts at the unit object itself, so Bone_ROOT is a sibling of
                // SM2_Marine_Skeleton here, while in MarinePrefab the chain hangs under the
                // skeleton.
                foreach (var b in "Bone_ROOT/Bone_Pelvis/Bone_Spine_lower/Bone_Spine_upper/Bone_Neck/Bone_Clavicle_R/Bone_UpperArm_R/Bone_Forearm_R/Bone_Hand_R/bone_WeaponHolder_R".Split('/')) bone = Part(b, bone);
            }
            else
            {
                // The enemy's weapon as the inspector sets it: the Amputator and Ripsaw strike in melee, the others shoot.
                var ec = go.AddComponent<EnemyController>();
                // Enemy indices 5-14 are cast directly to EnemyType, so each index must equal its
                // enum value.
                ec.enemyType = (EnemyController.EnemyType)index;
                stats.className = ec.enemyType.ToString();
                // Only the Ripsaw gets a SkinnedMeshRenderer. Every other enemy gets a
                // MeshRenderer.
                if (ec.enemyType == EnemyController.EnemyType.Ripsaw) go.AddComponent<SkinnedMeshRenderer>();
                else go.AddComponent<MeshRenderer>();
                ec.canMelee = index == 10 || index == 11;
                // canRanged is always the inverse of canMelee, so each enemy has exactly one
                // attack mode.
                ec.canRanged = !ec.canMelee;
                // The chained assignment gives both ranges 5.
                ec.maxTileRange = ec.maxMeleeTileRange = 5;
                ec.weaponDamage = 5;
                ec.weaponAccuracy = 70;
                ec.weaponCritDamage = 3;
                ec.weaponCritRange = 10;
                ec.experienceGivenUponKilled = 10;
            }
            unit.fowRevealer = Part("FOWRevealer", go);
            unit.fowRevealer.AddComponent<FOWRevealer>();
            // All fifteen units share this single overlay prefab, unlike the ship interior, where
            // each class has its own.
            unit.unitInfoOverlayObject = overlay;
            return go;
        }
    }
}
