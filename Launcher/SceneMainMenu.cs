// The mainMenu scene: the menu buttons, the new-campaign prompt and commander creation, high
// scores, credits, the settings panels, and the objects every scene keeps (save manager,
// developer console, modding and config managers, music, scene transition).
using UnityEngine;
using UnityEngine.UI;

namespace Launcher
{
    public static partial class Scenes
    {
        /// <summary>
        /// Common runs before the menu because the menu's save manager is found by the name
        /// "_SaveManager", which Common creates.
        /// </summary>
        static void MainMenu()
        {
            Camera();
            EventSystemObject();
            Common();
            var canvas = Obj<Canvas>("Canvas").gameObject;

            var game = Obj("GAME_MAIN");
            game.AddComponent<GAME_MAIN>();

            // Each menu button is named after its handler, such as "NewCampaign" or "QuitGame", so
            // a click command can name it.
            var menu = Obj<ButtonLoadScene>("_Main_Menu_Buttons");
            menu.saveManagerObject = GameObject.Find("_SaveManager");
            menu.mainLogo = Obj("MainLogo", canvas);
            menu.mainPanel = Obj("MainPanel", canvas);
            Btn(menu.mainPanel, menu.NewCampaign);
            // The load button starts inactive. The menu keeps it in loadButton, so it can be shown
            // there.
            menu.loadButton = Btn(menu.mainPanel, menu.LoadGame, false).gameObject;
            Btn(menu.mainPanel, menu.NewCommando);
            Btn(menu.mainPanel, menu.SetupGame);
            Btn(menu.mainPanel, menu.HighScores);
            Btn(menu.mainPanel, menu.GameManual);
            Btn(menu.mainPanel, menu.QuitGame);

            // The overwrite prompt panel is created active, with its warning and two buttons.
            menu.newPromptPanel = Obj("NewPromptPanel", canvas);
            menu.newPromptWarning = Label("NewPromptWarning", menu.newPromptPanel, "Starting a new campaign overwrites the saved game.").gameObject;
            menu.newPromptOverwrite = Btn(menu.newPromptPanel, menu.StartNewCampaign).gameObject;
            menu.newPromptCancel = Btn(menu.newPromptPanel, menu.HideNewOverwritePrompt).gameObject;

            // The high scores panel starts hidden. Its close button, "HighScoresOff", is a child
            // of it, so that button cannot be found until the panel is shown.
            menu.highScoresMenu = Obj("HighScoresMenu", canvas, false);
            menu.highScoresMenu.AddComponent<HighScoresBehavior>();
            Btn(menu.highScoresMenu, menu.HighScoresOff);

            // The commander panel starts inactive, so every object under it is inactive in the
            // hierarchy. GameObject.Find, and with it a click or a type command, cannot reach them
            // until the panel is shown.
            menu.commanderGenerationPanel = Obj("CommanderGenerationPanel", canvas, false);
            var cc = Obj<CommanderCreator>("CommanderCreator", menu.commanderGenerationPanel);
            menu.commanderCreatorObject = cc.gameObject;
            cc.givenNameInputField = Field("GivenNameInputField", cc.gameObject);
            cc.callsignInputField = Field("CallsignInputField", cc.gameObject);
            cc.surNameInputField = Field("SurNameInputField", cc.gameObject);
            // Each of the three name fields gets an InputFieldController pointing at the field and
            // at its own Text.
            foreach (var field in new[] { cc.givenNameInputField, cc.callsignInputField, cc.surNameInputField })
            {
                var keepUp = field.gameObject.AddComponent<InputFieldController>();
                keepUp.inputField = field;
                keepUp.inputText = field.textComponent;
            }
            // The creator's name texts are the same Text components that the input fields draw
            // into, not separate labels.
            cc.givenNameText = cc.givenNameInputField.textComponent;
            cc.callsignText = cc.callsignInputField.textComponent;
            cc.surnameText = cc.surNameInputField.textComponent;
            // These are fourteen buttons on the creator, each named after its handler, for example
            // "CycleClass" or "ShowWillTooltip".
            foreach (var handler in new UnityEngine.Events.UnityAction[] { cc.CycleClass, cc.CycleGameMode, cc.LoadRandomNames,
                cc.IncreaseAggression, cc.IncreaseInitiative, cc.IncreaseEmpathy, cc.IncreaseConfidence, cc.IncreaseWill,
                cc.ShowAggressionTooltip, cc.ShowInitiativeTooltip, cc.ShowEmpathyTooltip, cc.ShowConfidenceTooltip,
                cc.ShowWillTooltip, cc.ClearPersonalityTooltip })
                Btn(cc.gameObject, handler);
            Btn(menu.commanderGenerationPanel, menu.ExecuteNewCampaignGeneration);
            // The commander data holder is a prefab for the menu to instantiate. It is not placed
            // in the scene.
            menu.persistCommanderDataPrefab = Prefab("_PersistCommanderData");
            menu.persistCommanderDataPrefab.AddComponent<PersistCommanderData>();

            // The settings panel starts hidden. Setup fills it with its three sub-panels.
            menu.audioVideoPanel = Obj("SetupPanel", canvas, false);
            Setup(canvas, menu.audioVideoPanel);

            var credits = Obj("Credits", canvas);
            // The credits text carries both a Text and a CreditsHandler.
            Obj<Text>("CreditsText", credits).gameObject.AddComponent<CreditsHandler>();
            var extended = Obj<ExtendedCredits>("ExtendedCredits", credits);
            // The credits list starts as an empty label. The "ToggleCreditsList" button is the way
            // to switch it.
            extended.creditsList = Label("CreditsList", credits, "").gameObject;
            Btn(credits, extended.ToggleCreditsList);
        }

        /// <summary>The settings screen: its three panels and the managers behind them, which load the
        /// saved settings at the start.</summary>
        static void Setup(GameObject canvas, GameObject setupPanel)
        {
            // The setup manager and its four panel buttons live inside the hidden setup panel.
            var setup = Obj<SetupManager>("SetupManager", setupPanel);
            foreach (var handler in new UnityEngine.Events.UnityAction[] { setup.OpenAudioVideoPanel, setup.OpenKeybindingPanel, setup.OpenGameplayPanel, setup.CloseSetupPanels })
                Btn(setupPanel, handler);

            // The audio-video manager sits on the canvas, not inside the setup panel. It therefore
            // stays active while the setup panel is hidden.
            var avm = Obj<AudioVideoManager>("_AudioVideoManager", canvas);
            setup.audioVideoManager = avm.gameObject;
            setup.avm = avm;
            // One object serves as the audio-video panel for both managers. It is active itself
            // but inactive in the hierarchy while its parent setup panel is hidden.
            setup.audioVideoPanel = avm.audioVideoPanel = Obj("AudioVideoPanel", setupPanel);
            // These are ten buttons named after the manager's handlers.
            foreach (var handler in new UnityEngine.Events.UnityAction[] { avm.NextResolution, avm.PrevResolution, avm.ToggleFullScreen,
                avm.CycleQualityPreset, avm.CycleTextures, avm.CycleAAFiltering, avm.CycleShadows, avm.ToggleVSync, avm.SaveAndCloseButton, avm.CancelButton })
                Btn(avm.audioVideoPanel, handler);
            avm.resolutionText = Label("ResolutionText", avm.audioVideoPanel);
            // The volume sliders, 0 to 1 (a slider's default range) as the listener and the music sources take them.
            avm.masterVolumeSlider = Obj<Slider>("MasterVolumeSlider", avm.audioVideoPanel);
            avm.musicVolumeSlider = Obj<Slider>("MusicVolumeSlider", avm.audioVideoPanel);
            avm.sfxVolumeSlider = Obj<Slider>("SfxVolumeSlider", avm.audioVideoPanel);
            avm.cycleQualityPresetTextObject = Label("QualityPresetText", avm.audioVideoPanel).gameObject;

            // The keybinding manager also sits on the canvas. Its panel starts hidden inside the
            // setup panel.
            var keys = Obj<KeybindingManager>("_KeybindingManager", canvas);
            setup.keybindingPanel = keys.keybindingPanel = Obj("KeybindingPanel", setupPanel, false);
            // The assign pop-up label exists but starts hidden.
            keys.assignPopUp = Label("AssignPopUp", keys.keybindingPanel, "Press a key or mouse button").gameObject;
            keys.assignPopUp.SetActive(false);
            // Each public method whose name starts with "Keybind", plus DefaultAllBindings,
            // becomes a button named after the method. Each of them must take no parameters and
            // return void, or CreateDelegate throws.
            foreach (var m in typeof(KeybindingManager).GetMethods())
                if (m.Name.StartsWith("Keybind") || m.Name == "DefaultAllBindings")
                    Btn(m.Name, keys.keybindingPanel, (UnityEngine.Events.UnityAction)System.Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), keys, m));
            // Each public Text field of the manager gets a label named after the field, inside the
            // keybinding panel.
            foreach (var f in typeof(KeybindingManager).GetFields())
                if (f.FieldType == typeof(Text)) f.SetValue(keys, Label(f.Name, keys.keybindingPanel));

            // The gameplay panel starts hidden. Its manager sits on the canvas and holds the three
            // toggles that live inside the panel.
            setup.gameplayPanel = Obj("GameplayPanel", setupPanel, false);
            var gameplay = Obj<GameplayOptionsManager>("GameplayButtons", canvas);
            setup.gameplayButtons = gameplay.gameObject;
            gameplay.gameplayOptionsPanel = setup.gameplayPanel;
            gameplay.actionCamToggle = Obj<Toggle>("ActionCamToggle", setup.gameplayPanel);
            gameplay.canvasConstantPixelSizeToggle = Obj<Toggle>("ConstantPixelSizeToggle", setup.gameplayPanel);
            gameplay.enemyCameraToggle = Obj<Toggle>("EnemyCameraToggle", setup.gameplayPanel);
            // The action camera and enemy camera toggles start on. The constant pixel size toggle
            // keeps whatever state the component starts with.
            gameplay.actionCamToggle.isOn = gameplay.enemyCameraToggle.isOn = true;
        }

        /// <summary>The objects that the scripts of every scene find by name.</summary>
        static void Common()
        {
            // Every scene builder calls this, so these names exist in each scene before any
            // builder looks them up.
            Obj<SaveManager>("_SaveManager");
            Obj<ModdingManager>("_ModdingManager");
            Obj<ConfigManager>("_ConfigManager");
            // The scene transition object carries a GUITexture and a SceneTransitionOut.
            Obj<GUITexture>("_SceneTransition").gameObject.AddComponent<SceneTransitionOut>();

            // The developer console carries PersistObject. Its panel, input field and output label
            // start hidden under it.
            var console = Obj<DeveloperConsole>("_DeveloperConsole");
            console.gameObject.AddComponent<PersistObject>();
            console.developerConsolePanel = Obj("DeveloperConsolePanel", console.gameObject, false);
            console.inputField = Field("InputField", console.developerConsolePanel);
            console.inputText = console.inputField.textComponent;
            console.outputText = Label("OutputText", console.developerConsolePanel);
            // The console's FPS counter is a prefab with a Text and an FpsCounter.
            console.fpsPrefab = Prefab("_ConsoleFPS");
            console.fpsPrefab.AddComponent<Text>();
            console.fpsPrefab.AddComponent<FpsCounter>();
            // The corrupted-save notice: its OK button gets the console's DisableSaveFileCorruptedDialogBox.
            console.saveFileCorruptedDialogBoxPrefab = Prefab("SaveFileCorruptedDialogBox");
            // The button is a child of the prefab, named after the console method; no listener is
            // added to it here.
            Obj<Button>("DisableSaveFileCorruptedDialogBox", console.saveFileCorruptedDialogBoxPrefab);

            // One music manager for the whole run: made with the first scene, kept by PersistObject.
            if (GameObject.Find("_MusicManager(Clone)") != null) return;
            // The template is a prefab. Instantiate names the live copy "_MusicManager(Clone)",
            // which is the name the check above looks for. Because that check returns early, any
            // step placed after it would be skipped in later scenes.
            var music = Prefab("_MusicManager");
            // One AudioSource is added for each music index from 0 up to TacticalAmbient. If
            // TacticalAmbient were 4, there would be five sources.
            for (int i = 0; i <= (int)MusicManager.MusicIndices.TacticalAmbient; i++) music.AddComponent<AudioSource>();
            music.AddComponent<MusicManager>();
            music.AddComponent<PersistObject>();
            // Only the instantiated copy runs in the scene. The template stays in the prefabs
            // list.
            Object.Instantiate(music);
        }
    }
}
