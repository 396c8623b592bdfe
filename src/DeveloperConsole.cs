/*
 * Runs an in-game developer console. A key toggles a UI panel, and on Return the typed line is
 * echoed into an output text and matched first as a whole command, then by its first word for
 * commands that take arguments. Most commands append a reply line to outputText, which is wiped
 * once it holds too many lines; others change camera, screen, quality or scene state, or reach
 * game objects found by name. The same class gates game key input for other scripts, drives a
 * timed save/load test loop through Invoke, runs a card-deal simulation, and hosts a small
 * roguelike that is redrawn into outputText after each move. Scene loads can also raise a
 * save-file-corrupted dialog once the main menu is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// A developer console. Not listed in the game credits, but a 
/// valuable developer asset. Actually more flexible than UnityEngine.Debug.
/// Derived from the FileManager class.
/// </summary>
public class DeveloperConsole : FileManager {

    public GameObject developerConsolePanel; // Appears when in-game and ~ is toggled on.
    public InputField inputField; // Here, you can see what you're typing.
    public Text outputText; // Here, you can see stuff outputted by the program.
    public Text inputText; // To try to avoid the pesky keypress issue, use a second input field to play "keep up." Code otherwise not wholly suppored as a backup and/or extension.
    private bool developerConsoleActive; // True if the console is open, otherwise false.
    /// <summary>
    /// Checked against the count of '\n' characters at each submit; at 10 or more the output is
    /// wiped before the new line is echoed.
    /// </summary>
    private int maxLines = 10; // Number of lines that can be displayed in the output text field.
    /// <summary>
    /// Applied by the sdf and setdefaultfov commands through SetMainCameraFov.
    /// </summary>
    private float defaultFov = 60; // The default field of view vertically.
    public GameObject fpsPrefab; // An FPS display prefab.
    /// <summary>
    /// Set to the lowercased line after every Return, recognized or not, and put back into both
    /// input fields by the Up arrow.
    /// </summary>
    private string lastCommand = string.Empty; // Last command triggered by the developer.
    /// <summary>
    /// Only GetKeyUp reads this lock; GetKey ignores it, and the console's own key handling in
    /// Update does not check it.
    /// </summary>
    private bool isInputLocked = false;
    /// <summary>
    /// Captured from the main camera in Start. Update writes it back to the camera every frame, so
    /// SetRenderPath changes the path by changing this field rather than the camera.
    /// </summary>
    private RenderingPath rp; // Parameter for potential print command somewhere.
    private ModdingManager moddingManager; // Single instance.
    /// <summary>
    /// The parity of this counter decides which input changes InputChange trims. Starting at -1
    /// makes the first counted change 0, an even count.
    /// </summary>
    private int inputChangeCount = -1; // Inits to -1 but sets to 0 in Update().
    /// <summary>
    /// Set just before InputChange assigns the field text itself, so the change event that
    /// assignment raises is ignored instead of being counted and trimmed again.
    /// </summary>
    private bool skipNextInputChange = false;

    // Variables used in auto save tests.
    private bool autoSaveLoadCycleTest = false;
    /// <summary>
    /// Only incremented and logged by MenuSaveAndQuit, once per load-and-quit cycle.
    /// </summary>
    private int saveLoadCyclesTested = 0;
    /// <summary>
    /// Seconds from the main menu check to loading the game, from loading to quitting to the menu,
    /// and from quitting to the next check; one loop takes about 9 seconds plus load time.
    /// </summary>
    private const float loadSceneTestDelay = 1f;
    private const float menuSaveAndQuitDelay = 5f;
    private const float loadMultiSceneTestsDelay = 3f;
    // FoW system
    private FOWSystem fowSys;

    #region VARIABLES/FIELDS - ROGUELIKE
    // Rougelike.
    private bool playingRoguelike = false;
    /// <summary>
    /// Used as an index into mapSymbols; the ten values match that array's length of 10.
    /// </summary>
    private enum MapTile {
        Null, Player, Floor, Water, Wall, DoorClosed, DoorOpened, Banker, Police, Stairs
    };
    /// <summary>
    /// Update only ever sends North, South, East or West. ProcessPlayerInput has no case for Wait,
    /// so Wait would leave the player in place.
    /// </summary>
    enum RoguelikeInput
    {
        Null, Wait, North, South, East, West
    };
    private char[] mapSymbols = new char[10];
    private const int mapWidth = 80;
    private const int mapHeight = 25;
    /// <summary>
    /// Indexed [x, y] with x 0-79 and y 0-24. It holds only terrain symbols; the player, bankers
    /// and police are kept apart and overlaid by DrawScreen.
    /// </summary>
    private char[,] roguelikeMap = new char[mapWidth, mapHeight];
    /// <summary>
    /// A struct held in the player field, so its members are changed in place through that field;
    /// InitializePlayer replaces it wholesale.
    /// </summary>
    struct PlayerRogue
    {
        public int money;
        public int x;
        public int y;
        public int bankersRobbed;
        public int policeBribed;
        public int levelsCompleted;
    };
    /// <summary>
    /// Reference types, so the objects found by TileHasBanker and TileHasPolice can be passed
    /// straight to List.Remove.
    /// </summary>
    private class Banker
    {
        public int money;
        public int x;
        public int y;
    };
    private class Police
    {
        public int bribeRequired;
        public int x;
        public int y;
    };

    /// <summary>
    /// Recreated empty by each GenerateRandomLevel call. Tiles are matched by x and y, and the
    /// first entry found wins.
    /// </summary>
    private System.Collections.Generic.List<Banker> bankers;
    private System.Collections.Generic.List<Police> police;
    private PlayerRogue player;
    #endregion

    /// <summary>
    /// Set from outside this class. While it is true, each scene load calls
    /// DetectSaveFileCorrupted, which clears it once the dialog is shown.
    /// </summary>
    public bool saveFileCorruptedDetected = false;
    public GameObject saveFileCorruptedDialogBoxPrefab;
    private GameObject saveFileCorruptedDialogBox;

    /// <summary>
    /// Subscribes to scene loads and hooks the Linux-only input workaround outside the editor. It
    /// then captures the render path, removes this object unless it is the one found under the
    /// console's name, resumes any save/load test and finds the modding manager, which must exist
    /// as _ModdingManager.
    /// </summary>
    void Start ()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;

        // INPUT POSSIBLY NOT READ, HERESY!
        if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.Linux && !Application.isEditor)
        {
            // Weird keypress issue.
            inputField.onValueChanged.AddListener((string a) => { InputChange(); });
        }

        rp = Camera.main.renderingPath;

        // Destroy this game object if there's another instance in the scene.
        GameObject dcTestGO = GameObject.Find("_DeveloperConsole");
        // GameObject.Find returns the first active match, so this object survives only when that
        // match is itself.
        if (dcTestGO != gameObject)
        {
            Destroy(gameObject, 0);
        }

        LoadMultiSceneTests();

        moddingManager = GameObject.Find("_ModdingManager").GetComponent<ModdingManager>();
    }

    /// <summary>
    /// Counts every value change of inputField and, on even counts, removes the last character from
    /// both fields. Example: the first change takes the count from -1 to 0 and is trimmed; the
    /// assignment it makes raises another change, which skipNextInputChange swallows. The next real
    /// change counts 1 and is kept, and the one after counts 2 and is trimmed.
    /// </summary>
    public void InputChange()
    {
        if (skipNextInputChange)
        {
            skipNextInputChange = false;
            return;
        }

        inputChangeCount++;
        // After 10001 the count goes back to -1. In C#, -1 % 2 is -1, so that change is kept and
        // the next one counts 0 and is trimmed, which keeps the even/odd alternation going.
        if (inputChangeCount == 10001)
        {
            inputChangeCount = -1;
        }

        if ((inputChangeCount % 2) == 0 && inputField.text.Length > 0)
        {
            // Delete the accidentally grabbed letter. InputText and InputField are supposed to agree.
            string un_ifText = inputField.text;
            // Only the last character is removed. With an empty field the check above skips the
            // trim, so Remove never gets a negative index.
            un_ifText = un_ifText.Remove(un_ifText.Length - 1, 1);
            skipNextInputChange = true;
            inputField.text = un_ifText;
            inputText.text = un_ifText;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Counter to ensure rendering path is preserved.
        if (Camera.main.renderingPath != rp)
        {
            // Undoes any render-path change made elsewhere on the main camera by the next frame at
            // the latest.
            Camera.main.renderingPath = rp;
        }

        // Main developer console toggle.
        if (Input.GetKeyUp(KeyCode.BackQuote))
        {
            // Opening the console focuses and clears the input; closing it clears the input, so
            // text typed earlier does not carry over.
            if (developerConsoleActive == true)
                DeactivateDeveloperConsolePanel();
            else
                ActivateDeveloperConsolePanel();
        }

        // Check input if rougelike is happening.
        if (playingRoguelike && developerConsoleActive)
        {
            // Arrow keys move the roguelike player only while the game flag is set and the console
            // is open; Q ends the game. Only one of these keys is handled per frame, checked in
            // this order.
            if (Input.GetKeyUp(KeyCode.UpArrow))
            {
                ProcessPlayerInput(RoguelikeInput.North);
            }
            else if (Input.GetKeyUp(KeyCode.DownArrow))
            {
                ProcessPlayerInput(RoguelikeInput.South);
            }
            else if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                ProcessPlayerInput(RoguelikeInput.East);
            }
            else if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                ProcessPlayerInput(RoguelikeInput.West);
            }
            else if (Input.GetKeyUp(KeyCode.Q))
            {
                EndRoguelike();
            }
        }

        // Non-game functions.
        if (developerConsoleActive || SceneManager.GetActiveScene().name=="squareTileShipInterior")
        {
            // Commands are handled while the console is open, and also in the
            // squareTileShipInterior scene even when the panel is hidden.
            if (Input.GetKeyUp(KeyCode.UpArrow))
            {
                inputText.text = lastCommand;
                inputField.GetComponent<InputField>().text = lastCommand;
            }

            // List of commands. On submit, do the command.
            else if (Input.GetKeyUp(KeyCode.Return))
            {
                // Reset the console when it's full.
                if (GetLinesInOutput() >= maxLines)
                {
                    // Example: when the output holds ten '\n' characters, it is wiped before this
                    // line is echoed, so the reply starts on a fresh screen.
                    outputText.text = string.Empty;
                }

                // Initially parse input.
                outputText.text += Environment.NewLine;
                // The echo comes from inputText, the same text the command is parsed from, not
                // from inputField.
                outputText.text += inputText.text;

                // Parse. Use toLower here because inputText capital letters don't appear to be processed properly.

                string enteredLine = inputText.text.ToLower();

                // Matches the whole lowercased line, so a line with extra words or spaces matches
                // no case here. Several commands have two spellings routed to the same method.
                switch (enteredLine)
                {
                    case ("bums"):
                        Bums();
                        break;

                    case ("gama"):
                        outputText.text += Environment.NewLine;
                        outputText.text += "==>Generating aggregate mod assembly!";
                        moddingManager.GenerateAssembly();
                        break;

                    case ("version"):
                        PrintGameVersion();
                        break;

                    case ("hello"):
                        GameHello();
                        break;

                    case ("help"):
                        GameHelp();
                        break;

                    case ("?"):
                        QuestionMarkHelp();
                        break;

                    case ("?!?!"):
                        MimicMockery();
                        break;

                    case ("getres"):
                        GetResolutionFromConsole();
                        break;

                    case ("q"):
                        FastQuit();
                        break;

                    case ("time"):
                        ShowTime();
                        break;

                    case ("showfps"):
                        ShowFPS();
                        break;

                    case ("hidefps"):
                        HideFPS();
                        break;

                    case ("sdf"):
                        SetMainCameraFov(defaultFov);
                        break;

                    case ("setdefaultfov"):
                        SetMainCameraFov(defaultFov);
                        break;

                    case ("engineversion"):
                        GetUnityVersion();
                        break;

                    case ("unityversion"):
                        GetUnityVersion();
                        break;

                    case ("gameversion"):
                        ShowGameVersion();
                        break;

                    case ("playerwin"):
                        PlayerWin();
                        break;

                    case ("playerlose"):
                        PlayerLose();
                        break;

                    case ("fpsdemo"):
                        FpsDemo();
                        break;

                    case ("startsaveloadtest"):
                        StartSaveLoadTest();
                        break;

                    case ("sslt"):
                        StartSaveLoadTest();
                        break;

                    case ("stopsaveloadtest"):
                        StopSaveLoadTest();
                        break;

                    case ("dof"):
                        ToggleDepthOfField();
                        break;

                    case ("disablefow"):
                        DisableFoW();
                        break;

                    case ("enablefow"):
                        EnableFoW();
                        break;

                    case ("listresolutions"):
                        ListResolutions();
                        break;

                    case ("llrr"):
                        ListResolutions();
                        break;

                    case ("alphasquad"):
                        AlphaSquad();
                        break;

                    case ("vsyncoff"):
                        VSyncOff();
                        break;

                    case ("cycleua"):
                        CycleUnitAbilities();
                        break;

                    case ("turnevent"):
                        TurnEvent();
                        break;

                    case ("runshs"):
                        RunShadowhandSimulations();
                        break;

                    case ("rougelike"):
                        StartRoguelike();
                        break;

                    case ("prl"):
                        StartRoguelike();
                        break;
                }

                // Commands that require follow-up with an argument.
                string[] words = enteredLine.Split(' ');
                // Argument commands run only when the line splits into at least two words.
                // Example: "setres 1280 720" matches nothing above, splits into three words and
                // reaches SetResolutionFromConsole with words[1] "1280" and words[2] "720". The
                // split is on a single space, so double spaces yield empty words.
                if (words.Length > 1)
                {
                    switch (words[0])
                    {
                        case ("setres"):
                            SetResolutionFromConsole(words);
                            break;

                        case ("setfov"):
                            SetCameraFov(words);
                            break;

                        case ("setfps"):
                            SetFPSTarget(words);
                            break;

                        case ("setrenderpath"):
                            SetRenderPath(words[1]);
                            break;

                        case ("setmaxtex"):
                            SetMaxTex(words[1]);
                            break;

                        case ("targetfps"):
                            SetTargetFramerate(words[1]);
                            break;
                    }
                }

                // Stored even when no case matched, so the Up arrow recalls the last line typed,
                // not the last valid command.
                lastCommand = enteredLine;

                // Focus is restored after each submit so the next command can be typed without
                // clicking.
                FocusInputField();
            }
        }
    }

    // Toggle the visibility of the console.

    #region FUNCTIONS - CONSOLE ACTIVATION (visibility on game screen in corner

    void ActivateDeveloperConsolePanel()
    {
        developerConsoleActive = true;
        developerConsolePanel.SetActive(true);
        FocusInputField();
        ClearInputField();
    }

    void DeactivateDeveloperConsolePanel()
    {
        developerConsoleActive = false;
        developerConsolePanel.SetActive(false);
        ClearInputField();
    }

    /// <summary>
    /// Clears inputField only; inputText is not touched here.
    /// </summary>
    void ClearInputField()
    {
        inputField.GetComponent<InputField>().text = string.Empty;
    }

    void FocusInputField()
    {
        inputField.ActivateInputField();
        inputField.Select();
    }

    /// <summary>
    /// Counts raw '\n' characters, so a Windows "\r\n" newline counts once and a trailing newline
    /// also counts.
    /// </summary>
    int GetLinesInOutput()
    {
        int linesInOutput = 0;
        for (int i = 0; i < outputText.text.Length; i++)
        {
            if (outputText.text[i] == '\n')
            {
                linesInOutput++;
            }
        }

        return linesInOutput;
    }

    public bool IsConsoleActive()
    {
        return developerConsoleActive;
    }

    #endregion

    #region FUNCTIONS - INPUT (not so much commands, more like key checks
    
    /// <summary>
    /// Public key gate that returns true only when Input.GetKeyUp reports the key this frame, the
    /// console is closed and LockInput has not set the lock. Keys read through this return false
    /// while commands are being typed.
    /// </summary>
    public bool GetKeyUp(KeyCode kc)
    {
        if (!IsConsoleActive() && !IsInputLocked() && Input.GetKeyUp(kc))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsInputLocked()
    {
        return isInputLocked;
    }

    /// <summary>
    /// The lock holds until LockInput(false) is called; nothing in this class sets it on its own.
    /// </summary>
    public void LockInput(bool lockState)
    {
        isInputLocked = lockState;
    }

    /// <summary>
    /// Like GetKeyUp but for held keys. It checks only the console state, not the input lock.
    /// </summary>
    public bool GetKey(KeyCode kc)
    {
        if (!IsConsoleActive() && Input.GetKey(kc))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    #endregion

    #region FUNCTIONS - COMMANDS AND SUPPORTING VOID FUNCTIONS

    void Bums()
    {
        outputText.text += Environment.NewLine;
        outputText.text += "==>Bums mode activated!";
    }

    void PrintGameVersion()
    {
        outputText.text += Environment.NewLine;
        outputText.text += "==>v0.7.9a";
    }

    void GameHello()
    {
        outputText.text += Environment.NewLine;
        outputText.text += "==>Steam Marines 2 does not like you.";
    }

    /// <summary>
    /// The first line uses plain assignment, so any earlier output is replaced rather than
    /// appended. The listing ends without a newline.
    /// </summary>
    void GameHelp()
    {
        outputText.text = Environment.NewLine;
        outputText.text += "==>Steam Marines 2 does not help squishy hoomans. Okay fine.";
        outputText.text += Environment.NewLine + Environment.NewLine;
        outputText.text += "help: This help command, alternately use (?)." + Environment.NewLine;
        outputText.text += "q: Fast quit." + Environment.NewLine;
        outputText.text += "version: Gets the game version." + Environment.NewLine;
        outputText.text += "engineversion: Gets the engine version." + Environment.NewLine;
        outputText.text += "time: Show time." + Environment.NewLine;
        outputText.text += "showfps: Show framerate." + Environment.NewLine;
        outputText.text += "hidefps: Hide framerate." + Environment.NewLine;
        outputText.text += "vsyncoff: Forces vsync off." + Environment.NewLine;
        outputText.text += "getres: Gets the resolution." + Environment.NewLine;
        outputText.text += "listresolutions: Lists available resolutions." + Environment.NewLine;
        outputText.text += "sdf: Sets default main camera field of view." + Environment.NewLine;
        outputText.text += "playerwin: Player win on the tactical field (only use in tactical field)."+ Environment.NewLine;
        outputText.text += "playerlose: Player loss on the tactical field (only use in tactical field)."+Environment.NewLine;
        outputText.text += "dof: Toggle depth of field (only use in tactical field)."+Environment.NewLine;
        outputText.text += "disablefow: Disables fog of war (only use in tactical field)." + Environment.NewLine;
        outputText.text += "enablefoW: Enables fog of war (only use in tactical field)." + Environment.NewLine;
        outputText.text += "alphasquad: Sets all marines' health, action, armor, and attacks to 999 (only use in tactical field)."+Environment.NewLine;
        outputText.text += "cycleua: Resets all marines' skills (only use in tactical field)." + Environment.NewLine;
        outputText.text += "turnevent: Triggers a turn event (only use in tactical field)." + Environment.NewLine;
        outputText.text += "setres <width> <height>: Sets resolution." + Environment.NewLine;
        outputText.text += "setfov <fov>: Sets camera field of view." + Environment.NewLine;
        outputText.text += "setfps <fps>: Tries to target the specified framerate." + Environment.NewLine;
        outputText.text += "setrenderpath <renderpath>: Sets the render path to deferred1, deferreds, forward, or vertexlit." + Environment.NewLine;
        outputText.text += "setmaxtex <maxtex>: Sets the texture limit (default is 0)." + Environment.NewLine;
        outputText.text += "targetfps <fps>: Sets the target framerate.";
    }

    /// <summary>
    /// "?" and "?!?!" both lead here and show the same listing as help.
    /// </summary>
    void QuestionMarkHelp()
    {
        GameHelp();
    }

    void MimicMockery()
    {
        GameHelp();
    }

    /// <summary>
    /// Reports Screen.width, Screen.height and Screen.fullScreen as they read at the moment of the
    /// call.
    /// </summary>
    void GetResolutionFromConsole()
    {
        outputText.text += Environment.NewLine;
        outputText.text += "==>" + "Window resolution is " + Screen.width.ToString() + ", " + Screen.height.ToString() + " " + ((Screen.fullScreen == true) ? "fullscreen" : "windowed");
    }

    /// <summary>
    /// Three words keep the current fullscreen mode. Four words take the fourth as a flag, where
    /// only 1 means fullscreen; for example, "setres 1280 720 0" gives 1280x720 windowed. A number
    /// that fails to parse leaves its out value at 0, and that 0 is passed to Screen.SetResolution.
    /// </summary>
    void SetResolutionFromConsole(string[] words)
    {
        // Simple as Screen.SetResolution will be (not sure on whether refreshRate is working on userspace or what regards to fullscreen...)
        int width;
        int height;

        if (words.Length == 3)
        {
            int.TryParse(words[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out width);
            int.TryParse(words[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out height);

            Screen.SetResolution(width, height, Screen.fullScreen);

            outputText.text += Environment.NewLine + "==>" + "Window resolution set to " + width.ToString() + ", " + height.ToString();
        }
        else if (words.Length == 4)
        {
            int intWidth;
            int intHeight;
            int intFullScreen;

            int.TryParse(words[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out intWidth);
            int.TryParse(words[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out intHeight);
            int.TryParse(words[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out intFullScreen);

            bool fullScreen;

            if (intFullScreen == 1)
                fullScreen = true;
            else
                fullScreen = false;

            Screen.SetResolution(intWidth, intHeight, fullScreen);

            outputText.text += Environment.NewLine + "==>" + "Window resolution set to " + intWidth.ToString() + ", " + intHeight.ToString() + " " + ((fullScreen == true) ? "fullscreen" : "windowed");
        }
        else
        {
            outputText.text += Environment.NewLine;
            outputText.text += "==>Incorrect setres format: \"setres (int width, int height, int fullScreen\"";
        }
    }

    /// <summary>
    /// words[1] always exists because Update calls this only for lines of two or more words. A
    /// value that fails to parse becomes 0 and is applied as is.
    /// </summary>
    void SetCameraFov(string[] words)
    {
        // Parse.
        float newFOV;
        float.TryParse(words[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out newFOV);

        // Position changes before changing FOV.
        outputText.text += Environment.NewLine;
        outputText.text += "==>Parsing camera field of view...";

        // Finally change the field of view.
        SetMainCameraFov(newFOV);
    }

    /// <summary>
    /// Used by setfov and by sdf/setdefaultfov. InvariantCulture keeps the decimal point as '.' in
    /// the reply.
    /// </summary>
    void SetMainCameraFov(float fov)
    {
        Camera.main.fieldOfView = fov;
        outputText.text += Environment.NewLine;
        outputText.text += "==>" + "Setting camera field of view to " + fov.ToString(System.Globalization.CultureInfo.InvariantCulture) + " degrees horizontally.";
    }

    /// <summary>
    /// Outside the editor the process is killed at once, so the message appended first may never be
    /// drawn and Unity's quit callbacks do not run.
    /// </summary>
    void FastQuit()
    {
        if (!Application.isEditor)
        {
            outputText.text += Environment.NewLine;
            outputText.text += "==>Fast quitting! Thanks for playing!";

            // Make sure we nuke it... (sometimes this can cause issues - graph building can't be paused... but maybe you want to stop the game eventually!)
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
        else
        {
            outputText.text += Environment.NewLine;
            outputText.text += "==>Can't fast quit in editor mode!";
        }
    }

    /// <summary>
    /// InvariantCulture fixes the date and time layout regardless of the machine's locale.
    /// </summary>
    void ShowTime()
    {
        outputText.text += Environment.NewLine;
        outputText.text += "==>" + "Time is " + DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The Find name only matches an instance made from a prefab whose name plus Unity's "(Clone)"
    /// suffix equals this string. When a match is found, no second copy is made, and the reply is
    /// written either way.
    /// </summary>
    void ShowFPS()
    {
        GameObject dcFpsPrefab = GameObject.Find("_ConsoleFPS(Clone)");
        if (dcFpsPrefab == null)
        {
            dcFpsPrefab = Instantiate(fpsPrefab, Vector3.zero, Quaternion.identity);
        }

        outputText.text += Environment.NewLine;
        outputText.text += "==>Showing FPS in upper left corner of the screen.";
    }

    /// <summary>
    /// Destroys at most the first match found. The reply is written even when no match exists.
    /// </summary>
    void HideFPS()
    {
        GameObject dcFpsPrefab = GameObject.Find("_ConsoleFPS(Clone)");
        if (dcFpsPrefab != null)
        {
            Destroy(dcFpsPrefab, 0);
        }

        outputText.text += Environment.NewLine;
        outputText.text += "==>Hiding FPS.";
    }

    /// <summary>
    /// Example: "setfps 30" sets Application.targetFrameRate to 30, while "setfps abc" fails to
    /// parse and sets it to 0.
    /// </summary>
    void SetFPSTarget(string[] words)
    {
        int fpsInt;

        int.TryParse(words[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out fpsInt);
        Application.targetFrameRate = fpsInt;

        outputText.text += Environment.NewLine;
        outputText.text += "==>" + "Setting framerate target to " + fpsInt.ToString() + ".";
    }

    void GetUnityVersion()
    {
        outputText.text += Environment.NewLine;
        outputText.text += "==>" + "Unity version " + Application.unityVersion;
    }

    void ShowGameVersion()
    {
        outputText.text += Environment.NewLine;
        outputText.text += "==>" + GetGameTitle() + " version " + GetGameVersion();
    }

    /// <summary>
    /// Acts only in the squareTileShipInterior scene; elsewhere nothing is written. It needs a
    /// GAME_MAIN object carrying a GameController.
    /// </summary>
    void PlayerWin()
    {
        if (SceneManager.GetActiveScene().name=="squareTileShipInterior")
        {
            outputText.text += Environment.NewLine;
            outputText.text += "==>Setting player level win!";

            // Execute the argument.
            GameController gc = GameObject.Find("GAME_MAIN").GetComponent<GameController>();
            gc.ExecutePlayerMissionWin();
        }
    }

    /// <summary>
    /// Uses the same scene guard as PlayerWin but calls EnemyWinCommanderKilled to force the loss.
    /// </summary>
    void  PlayerLose()
    {
        if (SceneManager.GetActiveScene().name == "squareTileShipInterior")
        {
            outputText.text += Environment.NewLine;
            outputText.text += "==>Setting player level lose!";

            // Execute the argument.
            GameController gc = GameObject.Find("GAME_MAIN").GetComponent<GameController>();
            gc.EnemyWinCommanderKilled();
        }
    }

    /// <summary>
    /// Only rp changes here, and Update copies it onto the main camera on the next frame. An
    /// unrecognized name leaves rp as it was and is printed back.
    /// </summary>
    void SetRenderPath(string path)
    {
        switch (path)
        {
            case ("deferredl"):
                Debug.Log("Setting render path to deferred lighting!");
                outputText.text += Environment.NewLine;
                outputText.text += "==>Setting render path to deferred lighting!";
                rp = RenderingPath.DeferredLighting;
                break;

            case ("deferreds"):
                Debug.Log("Setting render path to deferred shading!");
                outputText.text += Environment.NewLine;
                outputText.text += "==>Setting render path to deferred shading!";
                rp = RenderingPath.DeferredShading;
                break;

            case ("forward"):
                Debug.Log("Setting render path to forward!");
                outputText.text += Environment.NewLine;
                outputText.text += "==>Setting render path to forward!";
                rp = RenderingPath.Forward;
                break;

            case ("vertexlit"):
                Debug.Log("Setting render path to vertex lit!");
                outputText.text += Environment.NewLine;
                outputText.text += "==>Setting render path to vertex lit!";
                rp = RenderingPath.VertexLit;
                break;

            default:
                outputText.text += Environment.NewLine;
                outputText.text += "==>Render path \"" + path + "\" not recognized.";
                break;
        }
    }

    /// <summary>
    /// int.Parse throws on text that is not a whole number. That stops the rest of the Return
    /// handling in Update, so for that line lastCommand is not stored and focus is not restored.
    /// </summary>
    void SetMaxTex(string masterTextureLimit)
    {
        QualitySettings.masterTextureLimit = int.Parse(masterTextureLimit);
    }

    /// <summary>
    /// Same int.Parse behaviour as SetMaxTex; no reply line is written on success.
    /// </summary>
    void SetTargetFramerate(string targetFramerate)
    {
        Application.targetFrameRate = int.Parse(targetFramerate);
    }

    /// <summary>
    /// LoadScene with only a name loads in single mode, replacing the current scene.
    /// </summary>
    void FpsDemo()
    {
        outputText.text += Environment.NewLine;
        outputText.text += "==>Loading first person shooter demo...";
        SceneManager.LoadScene("firstPersonShooter");
    }

    /// <summary>
    /// Sets the loop flag and starts the loop at once. The loop only begins if the active scene is
    /// mainMenu at this moment.
    /// </summary>
    void StartSaveLoadTest()
    {
        autoSaveLoadCycleTest = true;

        LoadMultiSceneTests();
    }

    /// <summary>
    /// Only clears the flag. Already scheduled LoadCurrentGame or MenuSaveAndQuit calls still fire,
    /// and the loop stops at the next LoadMultiSceneTests check.
    /// </summary>
    void StopSaveLoadTest()
    {
        autoSaveLoadCycleTest = false;
    }

    /// <summary>
    /// Entry and repeat point of the save/load loop: mainMenu, then LoadCurrentGame after 1 s,
    /// MenuSaveAndQuit after 5 s more, and back here after 3 s. Invoke takes method names as
    /// strings, so renaming any of these three methods breaks the chain without a compile error.
    /// </summary>
    void LoadMultiSceneTests()
    {
        if (autoSaveLoadCycleTest)
        {
            if (SceneManager.GetActiveScene().name == "mainMenu")
            {
                Invoke("LoadCurrentGame", loadSceneTestDelay);
            }
        }
    }

    void LoadCurrentGame()
    {
        // Needs a _Main_Menu_Buttons object carrying a ButtonLoadScene in the main menu scene.
        ButtonLoadScene bls = GameObject.Find("_Main_Menu_Buttons").GetComponent<ButtonLoadScene>();
        bls.LoadGame();

        Invoke("MenuSaveAndQuit", menuSaveAndQuitDelay);
    }

    /// <summary>
    /// Needs _ASID_Button_Control with a TacticalButtoncControls in the loaded game scene. The
    /// counter rises once the quit is requested, not once the menu has loaded.
    /// </summary>
    void MenuSaveAndQuit()
    {
        TacticalButtoncControls tbc = GameObject.Find("_ASID_Button_Control").GetComponent<TacticalButtoncControls>();
        tbc.MenuQuitToMainMenu();

        // Landing at this spot should loop the cycle for saving and loading test.
        Invoke("LoadMultiSceneTests", loadMultiSceneTestsDelay);
        saveLoadCyclesTested++;
        Debug.Log("saveLoadCyclesTested = " + saveLoadCyclesTested);
    }

    /// <summary>
    /// Flips GameController.useDepthOfField only in squareTileShipInterior; nothing is written to
    /// the console.
    /// </summary>
    void ToggleDepthOfField()
    {
        if (SceneManager.GetActiveScene().name=="squareTileShipInterior")
        {
            GameController gc = GameObject.Find("GAME_MAIN").GetComponent<GameController>();
            gc.useDepthOfField = !gc.useDepthOfField;
        }
    }

    /// <summary>
    /// Runs in any scene except shipInteriorView and caches the found FOWSystem in fowSys for
    /// EnableFoW. An object named FoW must exist in that scene.
    /// </summary>
    void DisableFoW()
    {
        if (SceneManager.GetActiveScene().name != "shipInteriorView")
        {
            fowSys = GameObject.Find("FoW").GetComponent<FOWSystem>();
            fowSys.showFogOfWar = false;
        }
    }

    /// <summary>
    /// Uses only the system cached by DisableFoW, so enabling before any disable in this object
    /// does nothing.
    /// </summary>
    void EnableFoW()
    {
        if (SceneManager.GetActiveScene().name != "shipInteriorView")
        {
            if (fowSys != null)
            {
                fowSys.showFogOfWar = true;
            }
        }
    }

    /// <summary>
    /// Writes one WIDTHxHEIGHT line per entry in Screen.resolutions, without the "==&gt;" prefix.
    /// </summary>
    void ListResolutions()
    {
        Resolution[] resolutions = Screen.resolutions;

        if (resolutions.Length == 0)
        {
            outputText.text += Environment.NewLine;
            outputText.text += "Screen.resolutions length = 0!";
        }
        else
        {
            for (int i=0; i<resolutions.Length; i++)
            {
                outputText.text += Environment.NewLine;
                outputText.text += resolutions[i].width + "x" + resolutions[i].height;
            }
        }
    }

    /// <summary>
    /// Adds 999 to the health, armor rating, moves and attacks of every object in gc.units[0], then
    /// refreshes each overlay; running it twice adds 1998.
    /// </summary>
    void AlphaSquad()
    {
        // Only in level.
        if (SceneManager.GetActiveScene().name == "squareTileShipInterior")
        {
            GameController gc = GameObject.Find("GAME_MAIN").GetComponent<GameController>();

            for (int i=0; i<gc.units[0].Count; i++)
            {
                (gc.units[0][i]).GetComponent<Unit>().health += 999;
                (gc.units[0][i]).GetComponent<UnitClass>().armorRating += 999;
                (gc.units[0][i]).GetComponent<Unit>().currMoves += 999;
                (gc.units[0][i]).GetComponent<Unit>().currAttacks += 999;
                (gc.units[0][i]).GetComponent<Unit>().UpdateUnitInfoOverlay();
            }
        }
    }

    /// <summary>
    /// Only sets Application.targetFrameRate to -1; QualitySettings is not changed here.
    /// </summary>
    void VSyncOff()
    {
        Application.targetFrameRate = -1;
    }

    /// <summary>
    /// The "====&gt;" prefix sets messages from other scripts apart from the "==&gt;" replies to
    /// commands.
    /// </summary>
    public void ShowStringInConsole(string displayString)
    {
        outputText.text += Environment.NewLine;
        outputText.text += "====>" + displayString;
    }

    // This is both a command and function (called from within TurnEvent(). Rechoose unit classes.
    public void CycleUnitAbilities()
    {
        // Unlike the other tactical commands, this has no scene check, so it needs GAME_MAIN and
        // its units list in whichever scene is active.
        GameController gc = GameObject.Find("GAME_MAIN").GetComponent<GameController>();
        for (int i=0; i<gc.units[0].Count; i++)
        {
            gc.units[0][i].gameObject.GetComponent<UnitClass>().SetRandomAbilities();
        }
    }

    /// <summary>
    /// Scene-guarded like PlayerWin; the choice of event is left to
    /// GameController.SetRandomTurnEvent.
    /// </summary>
    public void TurnEvent()
    {
        if (SceneManager.GetActiveScene().name == "squareTileShipInterior")
        {
            GameController gc = GameObject.Find("GAME_MAIN").GetComponent<GameController>();
            gc.SetRandomTurnEvent();
        }
    }

    /// <summary>
    /// Deals 50000 independent hands and reports wins over hands. All of the work runs inside this
    /// frame's Update.
    /// </summary>
    void RunShadowhandSimulations()
    {
        outputText.text += Environment.NewLine;
        outputText.text += "==>Running Shadowhand simulations!";
        int successes = 0;
        int numberOfHands = 50000;

        for (int a=0; a<numberOfHands; a++)
        {
            if (SimulateHand())
            {
                successes++;
            }
        }

        outputText.text += Environment.NewLine;
        outputText.text += "==>Successes: " + successes + "/" + numberOfHands + ".";
    }

    /// <summary>
    /// Plays one hand. The 60 cards (6 suits of ranks 0-9) live in allCards, and 40 random ones
    /// form dealList; then up to 10 deals each draw a fresh card from the remaining 20 and chain
    /// matches through dealList. The hand wins as soon as every dealList entry is -1. At most 50 of
    /// the 60 cards are drawn, so GetRandomUnchoosenCard always finds a free card.
    /// </summary>
    bool SimulateHand()
    {
        // Set up all 60 cards.
        int[,] allCards = new int[6, 10];
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                allCards[i, j] = j;
            }
        }

        // Randomly select the 40 cards to use in our deal.
        int[] dealList = new int[40];
        for (int i = 0; i < 40; i++)
        {
            dealList[i] = GetRandomUnchoosenCard(allCards);
        }

        int maxDeals = 10;
        int currentCardRank;
        bool endTurn;
        bool win = false;

        // Start dealing! Make maxDeals deals, maximum.
        for (int i = 0; i < maxDeals; i++)
        {
            endTurn = false;
            // Each deal starts from a newly drawn card; cards removed in earlier deals stay
            // removed.
            currentCardRank = GetRandomUnchoosenCard(allCards);

            // Given a deck and a starting card, search through the 40 cards in order to find matches; run multiple times if first card has a match.
            do
            {
                // Example: the current rank is 3 and the first adjacent card in dealList is a 4,
                // so the 4 is removed and the search goes on from 4, looking for a 3 or a 5. When
                // nothing matches, the deal ends.
                int tempInt = MatchCards(dealList, currentCardRank);
                if (tempInt != -1)
                {
                    currentCardRank = tempInt;
                }
                else
                {
                    endTurn = true;
                }
            } while (!endTurn);

            // Check for a win condition.
            if (CardsCleared(dealList))
            {
                win = true;
                break;
            }
        }

        return win;
    }

    /// <summary>
    /// Retries a random suit and rank until it finds a slot not yet marked -1. It returns that
    /// slot's rank and marks the slot -1 so it cannot be drawn again.
    /// </summary>
    int GetRandomUnchoosenCard(int[,] deck)
    {
        int suitRandom;
        int rankRandom;
        do
        {
            suitRandom = UnityEngine.Random.Range(0, 6);
            rankRandom = UnityEngine.Random.Range(0, 10);
        } while (deck[suitRandom, rankRandom] == -1);
        int tempInt = deck[suitRandom, rankRandom]; // Save the card!
        deck[suitRandom, rankRandom] = -1; // -1 out that card, it's been examined.
        return tempInt;
    }

    /// <summary>
    /// Scans from index 0 and takes only the first match, removing it by writing -1. It returns the
    /// matched rank, or -1 when nothing matched.
    /// </summary>
    int MatchCards(int[] cards, int currentRank)
    {
        int matchRank = -1;

        // Start searching for a match. NOTE: ONLY A SINGLE MATCH CAN BE MADE PER MOVE.
        for (int i = 0; i < cards.Length; i++)
        {
            if (AreMatching(cards[i], currentRank))
            {
                matchRank = cards[i];
                cards[i] = -1;
                break;
            }
        }

        return matchRank;
    }

    /// <summary>
    /// Ranks match when they differ by one, with 0 and 9 wrapping round. Examples: 4 and 5 match, 9
    /// and 0 match, 5 and 5 do not, and 2 and 4 do not.
    /// </summary>
    bool AreMatching(int rank1, int rank2)
    {
        bool match = false;

        // First, check if the ranks add up by one. Remember that ace has a rank of zero.
        if (Math.Abs(rank1 - rank2) == 1)
        {
            match = true;
        }
        // Next, check if cards can wrap.
        else if (rank1 == 0 && rank2 == 9)
        {
            match = true;
        }
        else if (rank1 == 9 && rank2 == 0)
        {
            match = true;
        }

        return match;
    }

    /// <summary>
    /// True only when every entry is -1; an empty array counts as cleared.
    /// </summary>
    bool CardsCleared(int[] cards)
    {
        for (int i=0; i<cards.Length; i++)
        {
            if (cards[i]!=-1)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The order matters: the symbol table must be filled before GenerateRandomLevel and DrawScreen
    /// read it, and the player is created before the level resets its position.
    /// </summary>
    void StartRoguelike ()
    {
        playingRoguelike = true;
        MapPlayerInput();
        InitializePlayer();
        GenerateRandomLevel();
        DrawScreen("Welcome to a rougelike!");
    }

    /// <summary>
    /// Fills mapSymbols, indexed by MapTile, with the character each tile prints as. GetMapSymbol
    /// and the tile tests read only this table.
    /// </summary>
    void MapPlayerInput()
    {
        mapSymbols[(int)MapTile.Null] = ' ';
        mapSymbols[(int)MapTile.Player] = '@';
        mapSymbols[(int)MapTile.Floor] = '.';
        mapSymbols[(int)MapTile.Water] = '~';
        mapSymbols[(int)MapTile.Wall] = '#';
        mapSymbols[(int)MapTile.DoorClosed] = '+';
        mapSymbols[(int)MapTile.DoorOpened] = '-';
        mapSymbols[(int)MapTile.Banker] = 'B';
        mapSymbols[(int)MapTile.Police] = 'P';
        mapSymbols[(int)MapTile.Stairs] = '>';
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so starting money is 500 to 1199. Position
    /// (40,13) is the same start every level digs from.
    /// </summary>
    void InitializePlayer()
    {
        player = new PlayerRogue();
        player.money = UnityEngine.Random.Range(500, 1200);
        player.x = 40;
        player.y = 13;
        player.bankersRobbed = 0;
        player.policeBribed = 0;
        player.levelsCompleted = 0;
    }

    /// <summary>
    /// Builds a level by a 256-step random walk from the player's start through solid wall. Each
    /// step digs the current tile and then moves. A banker (5% chance), or else police (5% of the
    /// rest), is added only where the new position is already free floor; that happens only when
    /// the walk revisits a dug tile, because a newly entered tile is not dug until the next step.
    /// The final position becomes the stairs.
    /// </summary>
    void GenerateRandomLevel()
    {
        // Reset the player.
        player.x = 40;
        player.y = 13;

        // Reset the bankers & police.
        bankers = new System.Collections.Generic.List<Banker>();
        police = new System.Collections.Generic.List<Police>();

        // Fill map with wall symbols.
        for (int x=0; x<mapWidth; x++)
        {
            for (int y=0; y<mapHeight; y++)
            {
                roguelikeMap[x, y] = GetMapSymbol(MapTile.Wall);
            }
        }

        // Dig out a level style from the environment.
        int maxDigs = 256;

        Vector2 currentPosition;
        currentPosition = new Vector2();
        currentPosition.x = player.x;
        currentPosition.y = player.y;
        for (int i=0; i<maxDigs; i++)
        {
            // Dig a floor tile.
            roguelikeMap[(int)currentPosition.x, (int)currentPosition.y] = GetMapSymbol(MapTile.Floor);

            // Move the dig point.
            currentPosition = TakeRandomStep(currentPosition);

            // If we can move here, possibly add a fixed object.
            if (CanMoveToTile((int)currentPosition.x, (int)currentPosition.y))
            {
                // More bankers!
                if (UnityEngine.Random.Range(0, 100) < 5)
                {
                    bankers.Add(new Banker());
                    bankers[bankers.Count - 1].money = UnityEngine.Random.Range(100, 250);
                    bankers[bankers.Count - 1].x = (int)currentPosition.x;
                    bankers[bankers.Count - 1].y = (int)currentPosition.y;
                }

                // Occasional police!
                else if (UnityEngine.Random.Range(0, 100) < 5)
                {
                    police.Add(new Police());
                    police[police.Count - 1].bribeRequired = 500;
                    police[police.Count - 1].x = (int)currentPosition.x;
                    police[police.Count - 1].y = (int)currentPosition.y;
                }
            }
        }

        // To end the level, use the stairs symbol to advance to the next level.
        roguelikeMap[(int)currentPosition.x, (int)currentPosition.y] = GetMapSymbol(MapTile.Stairs);
    }

    /// <summary>
    /// Picks one of four directions at random and retries until the move stays within y 1-22 and x
    /// 1-77, so digging never reaches the outer rows and columns and the map keeps a wall border.
    /// Example: at y 22 a north roll is rejected and re-rolled. Only one axis changes per call.
    /// </summary>
    Vector2 TakeRandomStep(Vector2 currentPosition)
    {
        bool successfulMove = false;

        Vector2 nextMove = currentPosition;

        while (!successfulMove)
        {
            switch (UnityEngine.Random.Range(0, 4))
            {
                case 0: // Move north.
                    if (currentPosition.y + 1 < 23)
                    {
                        nextMove.y = currentPosition.y + 1;
                        successfulMove = true;
                    }
                    break;

                case 1: // Move south.
                    if (currentPosition.y - 1 > 0)
                    {
                        nextMove.y = currentPosition.y - 1;
                        successfulMove = true;
                    }
                    break;

                case 2: // Move east.
                    if (currentPosition.x + 1 < 78)
                    {
                        nextMove.x = currentPosition.x + 1;
                        successfulMove = true;
                    }
                    break;

                case 3: // Move west.
                    if (currentPosition.x - 1 > 0)
                    {
                        nextMove.x = currentPosition.x - 1;
                        successfulMove = true;
                    }
                    break;
            }
        }

        return nextMove;
    }

    char GetMapSymbol(MapTile mapTile)
    {
        return mapSymbols[(int)mapTile];
    }

    // Main switch to make something happen.
    void ProcessPlayerInput(RoguelikeInput playerInput)
    {
        // North adds to y, and DrawScreen prints the highest y first, so North moves the @ up the
        // screen.
        int newX = player.x;
        int newY = player.y;
        string tileMessage = string.Empty;

        switch (playerInput)
        {
            case (RoguelikeInput.Null):
                break;

            case (RoguelikeInput.North):
                newY++;
                break;

            case (RoguelikeInput.South):
                newY--;
                break;

            case (RoguelikeInput.East):
                newX++;
                break;

            case (RoguelikeInput.West):
                newX--;
                break;
        }

        // The bounds are checked before IsTileWalkable reads the array. Walls and closed doors
        // block the move silently, but NPCs still get their turn and the screen is redrawn.
        if (newX >= 0 && newX < 79 && newY >= 0 && newY < 24 && IsTileWalkable(newX, newY))
        {
            Banker banker = TileHasBanker(newX, newY);
            Police pol = TileHasPolice(newX, newY);

            bool cantMove = false;

            // Walking into a banker robs it and moves onto its tile. Walking into police pays the
            // 500 bribe and moves on, or, with too little money, leaves the player where they
            // were.
            if (banker != null)
            {
                player.money = player.money + banker.money;
                // The format adds group separators from the current culture, so 1234 shows as
                // 1,234 under a culture that groups with commas, and 250 stays 250.
                tileMessage = "Retrieved $" + string.Format("{0:#,###0.#}", banker.money) + " from the clueless banker!";
                player.bankersRobbed++;
                bankers.Remove(banker);
            }
            else if (pol != null)
            {
                if (player.money >= pol.bribeRequired)
                {
                    player.money = player.money - pol.bribeRequired;
                    tileMessage = "Bribed the police officer with $" + string.Format("{0:#,###0.#}", pol.bribeRequired) + "!";
                    player.policeBribed++;
                    police.Remove(pol);
                }
                else
                {
                    cantMove = true;
                }
            }

            if (!cantMove)
            {
                player.x = newX;
                player.y = newY;
            }

            // AdvanceLevel draws its own screen, so returning here skips ProcessNPCs and the
            // redraw with tileMessage.
            if (IsTileStairs(player.x, player.y))
            {
                AdvanceLevel();
                return;
            }
        }

        ProcessNPCs();
        DrawScreen(tileMessage);
    }

    /// <summary>
    /// Keeps money and counters, rebuilds the map and NPC lists, and puts the player back at the
    /// start. The level number shown is levelsCompleted + 1.
    /// </summary>
    void AdvanceLevel()
    {
        player.levelsCompleted++;
        GenerateRandomLevel();
        DrawScreen("Welcome to Bank level " + (player.levelsCompleted + 1) + "!");
    }

    /// <summary>
    /// Used by level generation to place NPCs only on walkable tiles not already taken by a banker
    /// or police.
    /// </summary>
    bool CanMoveToTile(int x, int y)
    {
        if (IsTileWalkable(x, y) && TileHasBanker(x, y)==null && TileHasPolice(x, y)==null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A linear scan on every call; DrawScreen calls it for each of the 2000 map cells.
    /// </summary>
    Banker TileHasBanker(int x, int y)
    {
        for (int i=0; i<bankers.Count; i++)
        {
            if (x==bankers[i].x && y == bankers[i].y)
            {
                return bankers[i];   
            }
        }

        return null;
    }

    Police TileHasPolice(int x, int y)
    {
        for (int i = 0; i < police.Count; i++)
        {
            if (x == police[i].x && y == police[i].y)
            {
                return police[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Floor, open doors and stairs are walkable; walls, water, closed doors and blank tiles are
    /// not. Callers must keep x and y inside the map, because these index roguelikeMap directly.
    /// </summary>
    bool IsTileWalkable(int x, int y)
    {
        if (roguelikeMap[x,y]==mapSymbols[(int)MapTile.Floor] || roguelikeMap[x, y] == mapSymbols[(int)MapTile.DoorOpened] || IsTileStairs(x, y))
        {
            return true;
        }

        return false;
    }

    bool IsTileStairs(int x, int y)
    {
        if (roguelikeMap[x, y] == mapSymbols[(int)MapTile.Stairs])
        {
            return true;
        }

        return false;
    }

    void ProcessNPCs()
    {
    }

    /// <summary>
    /// Rebuilds outputText from scratch: a status header, then rows from y 24 down to 0, each 80
    /// characters wide. The player is drawn over a banker, a banker over police and police over
    /// terrain, and the message goes last.
    /// </summary>
    void DrawScreen(string message)
    {
        ClearScreen();

        outputText.text = "Type 'q' to quit!\nMoney: \t\t\t$" + string.Format("{0:#,###0.#}", player.money) + "\nBankers Robbed: " + player.bankersRobbed + "\nPolice Bribed: \t" + player.policeBribed + "\nLevel: \t\t\t" + (player.levelsCompleted+1) + Environment.NewLine;

        // Y, X for proper computation of roguelike map. And to print the game correctly.
        for (int y = mapHeight - 1; y >= 0; y--)
        {
            for (int x = 0; x < mapWidth; x++)
            {
                // Prints player. Or, bankers which will have different symbols.
                if (player.x == x && player.y == y)
                {
                    outputText.text += GetMapSymbol(MapTile.Player);
                }
                else if (TileHasBanker(x,y) != null)
                {
                    outputText.text += GetMapSymbol(MapTile.Banker);
                }
                else if (TileHasPolice(x, y) != null)
                {
                    outputText.text += GetMapSymbol(MapTile.Police);
                }
                // Else, print map.
                else
                {
                    outputText.text += roguelikeMap[x, y];
                }
            }

            outputText.text += Environment.NewLine;
        }
        outputText.text += message;
    }

    /// <summary>
    /// Clearing playingRoguelike stops Update from routing arrow keys and Q here. The map and lists
    /// stay in memory until the next StartRoguelike.
    /// </summary>
    void EndRoguelike()
    {
        // Disables rougelike-specific inputs:
        playingRoguelike = false;
        ClearScreen();
        outputText.text = "Thank you for playing Rougelike!\n";
    }

    void ClearScreen()
    {
        outputText.text = string.Empty;
    }

    /// <summary>
    /// Shows the dialog only from the main menu; in any other scene it reschedules itself every 0.1
    /// seconds until mainMenu is active. The flag is cleared after showing, so further scene loads
    /// add no more dialogs. It needs a Canvas object and a prefab with at least one Button, and the
    /// first Button found hides the box.
    /// </summary>
    public void DetectSaveFileCorrupted()
    {
        // Read from the main menu on.
        if (SceneManager.GetActiveScene().name == "mainMenu")
        {
            // First, create the box.
            saveFileCorruptedDialogBox = Instantiate(saveFileCorruptedDialogBoxPrefab);
            // Assigning transform.parent keeps the world position, so localPosition is reset
            // afterwards to put the box at the Canvas origin.
            saveFileCorruptedDialogBox.transform.parent = GameObject.Find("Canvas").transform;
            saveFileCorruptedDialogBox.transform.localPosition = new Vector3(0, 0, 0);

            // Second, create an event listener here so the OK button hides the box.
            saveFileCorruptedDialogBox.GetComponentsInChildren<Button>()[0].onClick.AddListener(() => { DisableSaveFileCorruptedDialogBox(); });

            // Finally, reset the exception flag. This step serves to block all other calls which might snowball.
            saveFileCorruptedDetected = false;
        }
        // In all other cases, try harder.
        else
        {
            Invoke("DetectSaveFileCorrupted", 0.1f);
        }
    }

    /// <summary>
    /// Subscribed in Start; it acts only while saveFileCorruptedDetected is set.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (saveFileCorruptedDetected)
        {
            DetectSaveFileCorrupted();
        }
    }

    /// <summary>
    /// Hides the most recently created box without destroying it.
    /// </summary>
    public void DisableSaveFileCorruptedDialogBox()
    {
        saveFileCorruptedDialogBox.SetActive(false);
    }

    #endregion
}
