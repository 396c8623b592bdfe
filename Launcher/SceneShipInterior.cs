// The shipInteriorView scene: the mission briefing and the squad terminal (roster, marine info
// panel, gear, name panel, portraits, character sheet, relationships), the deck buttons, and the
// marine models of each class with their armour and weapon prefabs.
using UnityEngine;
using UnityEngine.UI;

namespace Launcher
{
    public static partial class Scenes
    {
        /// <summary>
        /// Indexed by marine class 0 to 4. A class's position here sets the class part of each
        /// armour callsign, the class's block of the armour list in MarinePrefab and the prefab's
        /// className, so reordering this array changes which pieces each class is given.
        /// </summary>
        static readonly string[] classNames = { "Leader", "Scout", "Grenadier", "Support", "Engineer" };
        /// <summary>
        /// Indexed by armour slot 0 to 4 and kept parallel to armourTypes: slot 0 is named "Helmet"
        /// here and given the head type there.
        /// </summary>
        static readonly string[] armourParts = { "Helmet", "Chestplate", "Vambraces", "Leggings", "Pack" };
        /// <summary>
        /// ArmourPrefab reads this with the same slot index it used for armourParts, so both arrays
        /// must stay the same length and in the same order.
        /// </summary>
        static readonly ModularArmourSet.ArmourTypes[] armourTypes =
            { ModularArmourSet.ArmourTypes.head, ModularArmourSet.ArmourTypes.torso, ModularArmourSet.ArmourTypes.arms, ModularArmourSet.ArmourTypes.legs, ModularArmourSet.ArmourTypes.pack };

        /// <summary>
        /// Builds the ship interior scene in a fixed order. It creates the camera, GAME_MAIN and
        /// the managers, then the armour, weapon and marine prefabs, and then the character sheet
        /// and the ShipDeckSelection panels, whose fields it fills with the objects it creates.
        /// </summary>
        static void ShipInterior()
        {
            var cam = Camera();
            // The track gets its target further down, once the SquadTarget object exists.
            var track = cam.AddComponent<SquadSelectionCameraTrack>();
            EventSystemObject();
            // GAME_MAIN comes first: the save manager's Start builds a new campaign on its values.
            var gm = Obj<GAME_MAIN>("GAME_MAIN");
            var game = gm.gameObject;
            Common();
            var canvas = Obj<Canvas>("Canvas").gameObject;

            // GameObject.Find only sees objects already in the scene and returns null when none
            // has the name, so _ConfigManager and _SaveManager must exist by this point.
            Obj<InventoryManager>("_InventoryManager").configManagerObject = GameObject.Find("_ConfigManager");
            Obj<MissionManager>("_MissionManager").saveManagerObject = GameObject.Find("_SaveManager");
            // The portrait is made before the ResourceLoader so it can be that loader's target,
            // and the same object is handed to the deck panel as sds.portrait.
            var portrait = Obj<Image>("Portrait", canvas).gameObject;
            Obj<ResourceLoader>("_ResourceLoader").targetUI = portrait;
            Obj("_PlayerUnits");

            game.AddComponent<AudioSource>();
            var spawner = game.AddComponent<UnitSpawner>();
            var armoury = game.AddComponent<ArmourManager>();
            // Scene-level list holder with no character: it carries all 50 armour prefabs, which
            // the loop below fills.
            armoury.bones = new ArmourManager.Bones();
            armoury.characterName = "";
            armoury.armorPrefabList = new GameObject[50];
            // Slot index is tier*25 + class*5 + part, so tier 0 fills 0-24 and tier 1 fills 25-49.
            // Example: tier 1, class 2, part 3 goes to 25+10+3 = 38 with the callsign
            // "Grenadier_Leggings_T2".
            for (int tier = 0; tier < 2; tier++)
                for (int c = 0; c < 5; c++)
                    for (int s = 0; s < 5; s++)
                        armoury.armorPrefabList[tier * 25 + c * 5 + s] = ArmourPrefab(classNames[c] + "_" + armourParts[s] + (tier == 1 ? "_T2" : ""), s);
            // Local array that shadows the static weapons field used by the tactical scene. Its 25
            // entries match the 25 names in InventoryWeaponName, which throws for any higher
            // index.
            var weapons = new GameObject[25];
            for (int i = 0; i < weapons.Length; i++)
            {
                weapons[i] = Prefab("Weapon" + i);
                weapons[i].AddComponent<MeshRenderer>();
                // Weapon i carries inventory name i as its callsign, for example Weapon3 is
                // "Vanguard Machinegun".
                weapons[i].AddComponent<WeaponLoadout>().callsign = InventoryWeaponName(i);
            }
            spawner.marinePrefabs = new GameObject[5];
            // One prefab per class, in classNames order. All five get the same 50-entry armour
            // list and the same weapon array.
            for (int c = 0; c < 5; c++) spawner.marinePrefabs[c] = MarinePrefab(c, armoury.armorPrefabList, weapons);
            // The save manager spawns a saved roster with its own spawner.
            GameObject.Find("_SaveManager").AddComponent<UnitSpawner>().marinePrefabs = spawner.marinePrefabs;
            // The error label exists from the start and is switched off at once, so GAME_MAIN only
            // has to activate it when recruiting fails.
            gm.recruitMarineErrorText = Label("RecruitMarineErrorText", canvas).gameObject;
            gm.recruitMarineErrorText.SetActive(false);

            // The character sheet starts active so that its Start runs before the terminal hides it.
            var sheetObj = Obj("CharacterSheet", canvas);
            var sheet = sheetObj.AddComponent<CharacterSheetHandler>();
            sheet.characterSheet = sheetObj;
            sheet.classTalentLabel = Label("ClassTalentLabel", sheetObj).gameObject;
            sheet.selectedTalentDescription = Label("SelectedTalentDescription", sheetObj).gameObject;
            var talents = new UnityEngine.Events.UnityAction[] { sheet.TalentButton11MouseClick, sheet.TalentButton12MouseClick,
                sheet.TalentButton21MouseClick, sheet.TalentButton22MouseClick, sheet.TalentButton31MouseClick,
                sheet.TalentButton32MouseClick, sheet.TalentButton41MouseClick, sheet.TalentButton42MouseClick };
            var talentButtons = new GameObject[8];
            for (int i = 0; i < 8; i++)
            {
                talentButtons[i] = Btn(sheetObj, talents[i]).gameObject;
                talentButtons[i].AddComponent<Image>();
            }
            sheet.talent11 = talentButtons[0]; sheet.talent12 = talentButtons[1];
            sheet.talent21 = talentButtons[2]; sheet.talent22 = talentButtons[3];
            sheet.talent31 = talentButtons[4]; sheet.talent32 = talentButtons[5];
            sheet.talent41 = talentButtons[6]; sheet.talent42 = talentButtons[7];
            // Each class gets an array of eight null entries, one per talent button.
            sheet.leaderClassTalentSprites = new Sprite[8];
            sheet.scoutClassTalentSprites = new Sprite[8];
            sheet.grenadierClassTalentSprites = new Sprite[8];
            sheet.supportClassTalentSprites = new Sprite[8];
            sheet.engineerClassTalentSprites = new Sprite[8];
            Btn(sheetObj, sheet.CloseCharacterSheet);
            sheet.messageWindow = Obj("MessageWindow", sheetObj, false);
            sheet.messageWindowText = Label("MessageWindowText", sheet.messageWindow);
            Btn(sheet.messageWindow, sheet.CloseMessageWindow);

            // The deck controller receives most of the references below: cameras, light, buttons,
            // labels and panels.
            var sds = Obj<ShipDeckSelection>("_Ship_Menu_Buttons");
            sds.myCanvas = canvas.GetComponent<Canvas>();
            sds.overrideBriefText = true;
            sds.characterSheet = sheetObj;
            sds.inventoryManagerObject = GameObject.Find("_InventoryManager");
            sds.sceneTransitionObject = GameObject.Find("_SceneTransition");
            sds.mainCamera = cam.GetComponent<UnityEngine.Camera>();
            track.target = Obj("SquadTarget").transform;
            sds.squadCamera = Obj<UnityEngine.Camera>("SquadCamera");
            sds.squadBackdropCamera = Obj<UnityEngine.Camera>("SquadBackdropCamera");
            sds.terminalSpotlight = Obj<Light>("TerminalSpotlight");

            // Each Btn call wires a ShipDeckSelection handler, and the returned object is stored
            // so the controller can reach the button later.
            sds.missionBriefingButtonLeft = Btn(canvas, sds.MissionBriefing).gameObject;
            sds.squadLoadoutButton = Btn(canvas, sds.SquadLoadout).gameObject;
            sds.galaxyMapButton = Btn(canvas, sds.GalaxyMap).gameObject;
            sds.rejectMissionButton = Btn(canvas, sds.RejectMission, sds.canRejectMission).gameObject;
            sds.launchMissionButton = Btn(canvas, sds.LaunchMission).gameObject;
            sds.shipHangarButton = Btn(canvas, sds.ShipHangar).gameObject;
            sds.quitToMainMenuButton = Btn(canvas, sds.QuitToMainMenu).gameObject;
            // The four deck buttons are not stored in any field, so their handlers can only be
            // reached by clicking.
            foreach (var deck in new UnityEngine.Events.UnityAction[] { sds.EnterCommandDeck, sds.EnterEngineeringDeck, sds.EnterArmoryDeck, sds.EnterBridgeDeck })
                Btn(canvas, deck);
            // The hangar description starts hidden.
            sds.shipDescription = Label("ShipDescription", canvas, "I.S.S. Delhi hangar: three ship bays.").gameObject;
            sds.shipDescription.SetActive(false);
            sds.missionBrief = Obj("MissionBrief", canvas);
            sds.missionBriefText = Label("MissionBriefText", sds.missionBrief);
            sds.missionBriefBackpanel = Obj("MissionBriefBackpanel", canvas);

            // The info panel holds the stats, commendations, weapon gear, roster button and
            // relationships button, while the five armour gear buttons hang directly off the
            // canvas.
            var info = sds.marineInfoBackPanel = Obj("MarineInfoBackPanel", canvas);
            sds.portrait = portrait;
            sds.portraitText = Label("PortraitText", portrait, "Click to change portrait").gameObject;
            Btn(portrait, sds.MouseEnterPortrait);
            Btn(portrait, sds.MouseExitPortrait);
            sds.portraitSelectionBackPanel = Obj("PortraitSelectionBackPanel", canvas, false);
            // Six portrait choices, each a Button with a PortraitSelector, placed under the
            // selection panel.
            foreach (var name in new[] { "f01", "f02", "f03", "m01", "m02", "m03" })
                Obj<Button>(name, sds.portraitSelectionBackPanel).gameObject.AddComponent<PortraitSelector>();
            sds.marineStats = Label("MarineStats", info).gameObject;
            sds.marineCommendations = Label("MarineCommendations", info).gameObject;
            // The promotions button calls the character sheet's own opener, not a
            // ShipDeckSelection method.
            sds.marinePromotionsButton = Btn(canvas, sheet.OpenCharacterSheet).gameObject;
            sds.marineNameButton = Btn(canvas, sds.EditMarineName).gameObject;
            sds.marineNameText = Label("MarineNameText", sds.marineNameButton).gameObject;
            // Gear returns the text object and hands the button back through the out parameter, so
            // each call fills two fields.
            sds.marineWeaponText = Gear(info, sds.CycleWeapon, "MarineWeaponText", out sds.marineWeaponButton);
            sds.marineArmorHeadText = Gear(canvas, sds.CycleHelmet, "MarineArmorHeadText", out sds.marineArmorHeadButton);
            sds.marineArmorTorsoText = Gear(canvas, sds.CycleTorso, "MarineArmorTorsoText", out sds.marineArmorTorsoButton);
            sds.marineArmorArmsText = Gear(canvas, sds.CycleArms, "MarineArmorArmsText", out sds.marineArmorArmsButton);
            sds.marineArmorLegsText = Gear(canvas, sds.CycleLegs, "MarineArmorLegsText", out sds.marineArmorLegsButton);
            sds.marineArmorPackText = Gear(canvas, sds.CyclePack, "MarineArmorPackText", out sds.marineArmorPackButton);
            sds.marinePrevButton = Btn(canvas, sds.MarinePrev).gameObject;
            sds.marineNextButton = Btn(canvas, sds.MarineNext).gameObject;
            sds.rosterCount = Label("RosterCount", canvas);
            sds.commanderIcon = Label("CommanderIcon", canvas, "Commander").gameObject;

            var roster = Obj("SquadRoster", canvas);
            Btn(info, sds.ShowSquadRoster);
            // Seven roster slots, MarineSlot0 to MarineSlot6, all under the SquadRoster object.
            sds.marineSlot0 = Obj("MarineSlot0", roster); sds.marineSlot1 = Obj("MarineSlot1", roster);
            sds.marineSlot2 = Obj("MarineSlot2", roster); sds.marineSlot3 = Obj("MarineSlot3", roster);
            sds.marineSlot4 = Obj("MarineSlot4", roster); sds.marineSlot5 = Obj("MarineSlot5", roster);
            sds.marineSlot6 = Obj("MarineSlot6", roster);
            sds.squadCapacity = Label("SquadCapacity", roster, "Squad: 4 marines deploy");
            // The limit is joined into the text once, when the scene is built.
            sds.rosterCapacity = Label("RosterCapacity", roster, "Roster: up to " + GAME_MAIN.maxMarinesPerRoster + " marines");
            // Recruiting is handled by GAME_MAIN rather than the deck controller.
            sds.recruitMarineButton = Btn(canvas, gm.RecruitMarine).gameObject;
            sds.recruitMarineCostLabel = Obj<Text>("RecruitMarineCostLabel", canvas).gameObject;
            sds.recruitMarineCostLabel.AddComponent<RecruitmentCostLabel>();

            sds.relationshipsButton = Btn(info, sds.ToggleRelationshipsViewer).gameObject;
            var viewer = sds.relationshipsViewer = Obj("RelationshipsViewer", canvas, false);
            // Five portrait and text pairs for the relationships viewer, one pair per line.
            sds.marine1Portrait = Obj<Image>("Marine1Portrait", viewer).gameObject; sds.marine1Text = Label("Marine1Text", viewer).gameObject;
            sds.marine2Portrait = Obj<Image>("Marine2Portrait", viewer).gameObject; sds.marine2Text = Label("Marine2Text", viewer).gameObject;
            sds.marine3Portrait = Obj<Image>("Marine3Portrait", viewer).gameObject; sds.marine3Text = Label("Marine3Text", viewer).gameObject;
            sds.marine4Portrait = Obj<Image>("Marine4Portrait", viewer).gameObject; sds.marine4Text = Label("Marine4Text", viewer).gameObject;
            sds.marine5Portrait = Obj<Image>("Marine5Portrait", viewer).gameObject; sds.marine5Text = Label("Marine5Text", viewer).gameObject;

            var namePanel = sds.marineNamePanel = Obj("MarineNamePanel", canvas, false);
            // NameField returns the input's GameObject, and each placeholder label below is
            // created as a child of it.
            sds.givenNameInputField = NameField("GivenNameInputField", namePanel);
            sds.callsignInputField = NameField("CallsignInputField", namePanel);
            sds.surNameInputField = NameField("SurNameInputField", namePanel);
            sds.givenNamePlaceholder = Label("GivenNamePlaceholder", sds.givenNameInputField).gameObject;
            sds.callsignPlaceholder = Label("CallsignPlaceholder", sds.callsignInputField).gameObject;
            sds.surNamePlaceholder = Label("SurNamePlaceholder", sds.surNameInputField).gameObject;
            sds.saveNameButton = Btn(namePanel, sds.SaveMarineName).gameObject;
            Btn(namePanel, sds.CloseMarineName);

            // Five class model objects in classNames order.
            sds.leaderMarine = Obj("LeaderMarine"); sds.scoutMarine = Obj("ScoutMarine");
            sds.grenadierMarine = Obj("GrenadierMarine"); sds.supportMarine = Obj("SupportMarine");
            sds.engineerMarine = Obj("EngineerMarine");
        }

        /// <summary>A gear button and the text on it that names what is worn.</summary>
        static GameObject Gear(GameObject parent, UnityEngine.Events.UnityAction cycle, string text, out GameObject button)
        {
            // The button is made first so the label can be parented under it.
            button = Btn(parent, cycle).gameObject;
            return Label(text, button).gameObject;
        }

        /// <summary>A name input that undoes the Linux player's doubled keystrokes.</summary>
        static GameObject NameField(string name, GameObject parent)
        {
            var field = Field(name, parent);
            var controller = field.gameObject.AddComponent<InputFieldController>();
            // The controller is given both the field and the field's own text component.
            controller.inputField = field;
            controller.inputText = field.textComponent;
            return field.gameObject;
        }

        /// <summary>
        /// Builds one armour piece prefab whose armour type comes from armourTypes[slot], so slot
        /// must be 0 to 4. For example, slot 0 gives the head type.
        /// </summary>
        static GameObject ArmourPrefab(string callsign, int slot)
        {
            var p = Prefab(callsign);
            var set = p.AddComponent<ModularArmourSet>();
            set.armourType = armourTypes[slot];
            // An empty array rather than null.
            set.armourPieces = new ArmourPiece[0];
            var loadout = p.AddComponent<ArmorLoadout>();
            // The loadout's callsign is the same string as the prefab's name.
            loadout.callsign = callsign;
            loadout.slot = slot;
            return p;
        }

        /// <summary>The callsign a weapon model carries: the inventory's name of that index.</summary>
        static string InventoryWeaponName(int index)
        {
            // A new array is allocated on each call. Position i is weapon i's name, and any index
            // outside 0-24 throws IndexOutOfRangeException.
            string[] names = { "Smoothbore Shotgun", "Longshot Rifle", "Barrel Launcher", "Vanguard Machinegun", "Cho Submachinegun",
                "Breach Shotgun", "Eagle Rifle", "Grunt Launcher", "Wargear Machinegun", "Taz Submachinegun",
                "PK-Vaporizer", "FG-11 Laser Drop", "BV-E Plasma Launcher", "XT-Laz Machine", "VT-Mng SubMachine",
                "Double Barrel Slammer", "Felm Penetrator", "Plasma Overshell", "Las Pounder", "Bullpup Barker",
                "Pumpcharger 9000", "KOD-Beamshot", "Overtank Bomber", "Thunderstrucken", "Azure Cycler" };
            return names[index];
        }

        /// <summary>A marine model of one class: its skeleton with the weapon bone, sight, gear and talents.</summary>
        static GameObject MarinePrefab(int marineClass, GameObject[] armour, GameObject[] weapons)
        {
            // The prefab is named after the class, for example class 1 becomes "ScoutMarine".
            var m = Prefab(classNames[marineClass] + "Marine");
            m.tag = "Player";
            var skeleton = Obj("SM2_Marine_Skeleton", m);
            skeleton.AddComponent<Animation>();
            // Each Obj call parents the new bone under the previous one, so the loop builds a
            // single chain from Bone_ROOT under the skeleton down to bone_WeaponHolder_R.
            var bone = skeleton;
            foreach (var b in new[] { "Bone_ROOT", "Bone_Pelvis", "Bone_Spine_lower", "Bone_Spine_upper", "Bone_Neck", "Bone_Clavicle_R",
                "Bone_UpperArm_R", "Bone_Forearm_R", "Bone_Hand_R", "bone_WeaponHolder_R" })
                bone = Obj(b, bone);
            Obj<FOWRevealer>("FOWRevealer", m).range = new Vector2(1.5f, 7.5f);
            var unit = m.AddComponent<Unit>();
            unit.marineClass = marineClass;
            unit.unitObject = m;
            // Each class has its own overlay prefab, for example "UnitInfoOverlay2" for class 2.
            unit.unitInfoOverlayObject = Prefab("UnitInfoOverlay" + marineClass);
            unit.unitInfoOverlayObject.AddComponent<TextMesh>();
            unit.unitInfoOverlayObject.AddComponent<CameraBillboardBehavior>();
            Obj<ResourcePanel>("ResourcePanel", unit.unitInfoOverlayObject).portrait = Obj<SpriteRenderer>("Portrait", unit.unitInfoOverlayObject);
            var uc = m.AddComponent<UnitClass>();
            uc.className = classNames[marineClass];
            uc.weaponIndex = -1;
            uc.isHuman = true;
            m.AddComponent<WeaponLoadout>();
            m.AddComponent<ArmorLoadout>();
            var am = m.AddComponent<ArmourManager>();
            am.bones = new ArmourManager.Bones();
            // The name matches the skeleton child created above, whereas the scene-level armoury
            // uses "".
            am.characterName = "SM2_Marine_Skeleton";
            // Class c takes entries c*5 to c*5+4, which all fall inside the tier-0 half. For
            // example, class 4 gets 20-24, Engineer_Helmet through Engineer_Pack.
            am.prefabHEAD = armour[marineClass * 5];
            am.prefabTORSO = armour[marineClass * 5 + 1];
            am.prefabARMS = armour[marineClass * 5 + 2];
            am.prefabLEGS = armour[marineClass * 5 + 3];
            am.prefabPACK = armour[marineClass * 5 + 4];
            // All five marine prefabs share this one weapon array.
            m.AddComponent<WeaponManager>().prefabWeapons = weapons;
            m.AddComponent<TalentManager>();
            m.AddComponent<AudioSource>();
            return m;
        }
    }
}
