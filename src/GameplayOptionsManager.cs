/*
 * Saves three gameplay toggles (action camera, constant pixel size canvas and enemy camera
 * tracking) to a plain-text config file under the inherited config path, and restores them into UI
 * toggles. Start loads the file after a short delay. Loading creates the folder and, if the file
 * is missing, first writes one from the toggles' current states. The Get methods reread the file
 * on every call, so other code sees saved values, not unsaved toggle changes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameplayOptionsManager : FileManager
{
    public GameObject gameplayOptionsPanel;

    public Toggle actionCamToggle;
    public Toggle canvasConstantPixelSizeToggle;
    public Toggle enemyCameraToggle;

    // Config file stuff
    private string gameplayConfigPath;
    private string gameplayConfigVersion = "v0.3.4";
    private string gameplayConfigFileName = "ConfigGameplay.bum";

    // Load from file delay
    private float loadGameplayFromFileDelay = 0.1f;

    // Use this for initialization
    void Start()
    {
        gameplayConfigPath = GetConfigPath();
        // Invoke delays the load by 0.1 s and finds the method by its name string, so renaming
        // LoadGameplayFromFile breaks it silently.
        Invoke("LoadGameplayFromFile", loadGameplayFromFileDelay);
    }

    /// <summary>
    /// Each setter ignores an unassigned toggle reference.
    /// </summary>
    private void SetActionCamToggle(bool value)
    {
        if (actionCamToggle)
        {
            actionCamToggle.isOn = value;
        }
    }

    private void SetConstantPixelSizeToggle(bool value)
    {
        if (canvasConstantPixelSizeToggle)
        {
            canvasConstantPixelSizeToggle.isOn = value;
        }
    }

    private void SetEnemyCameraToggle(bool value)
    {
        if (enemyCameraToggle)
        {
            enemyCameraToggle.isOn = value;
        }
    }

    /// <summary>
    /// The defaults written are whatever the toggles hold when the file is first found missing.
    /// </summary>
    private void WriteDefaultGameplayConfig(string gameplayConfigFilePath)
    {
        SaveGameplayToFile(gameplayConfigFilePath);
    }

    public void SaveGameplayCongig()
    {
        SaveGameplayToFile(gameplayConfigPath + gameplayConfigFileName);
    }

    /// <summary>
    /// WriteAllText replaces any existing file with the header line. AppendAllText then adds the
    /// version line and the START/END block, one key per line with 1 or 0. The values come straight
    /// from the toggles, so saving writes what the UI currently shows.
    /// </summary>
    private void SaveGameplayToFile(string gameplayConfigFilePath)
    {
        // changes the existing file if present, or creates a new file
        string gameplayInitText = "Steam Marines 2 v0.7.9a" + Environment.NewLine;
        File.WriteAllText(gameplayConfigFilePath, gameplayInitText);

        // write custom values
        var sb = new StringBuilder();
        sb.Append("ConfigGameplayVersion " + gameplayConfigVersion + Environment.NewLine);
        sb.Append("START ConfigGameplay\n");
        sb.Append("EnableActionCam " + (actionCamToggle.isOn ? 1 : 0).ToString() + Environment.NewLine);
        sb.Append("EnableConstantPixelSize " + (canvasConstantPixelSizeToggle.isOn ? 1 : 0).ToString() + Environment.NewLine);
        sb.Append("EnemyCameraTracking " + (enemyCameraToggle.isOn ? 1 : 0).ToString() + Environment.NewLine);
        sb.Append("END ConfigGameplay\n");
        File.AppendAllText(gameplayConfigFilePath, sb.ToString());
    }

    private void LoadGameplayFromFile()
    {
        if (!Directory.Exists(gameplayConfigPath))
        {
            Directory.CreateDirectory(gameplayConfigPath);
        }

        LoadGameplayData(gameplayConfigPath);
    }

    private void LoadGameplayData(string gameConfigPath)
    {
        string gameConfigPathAndFile = gameConfigPath + gameplayConfigFileName;

        if (!File.Exists(gameConfigPathAndFile))
        {
            // Write default gameplayConfig file
            WriteDefaultGameplayConfig(gameConfigPathAndFile);
        }

        // Int32.TryParse sets the out value to 0 whenever parsing fails, so the 1 assigned here
        // does not survive an unreadable entry, and such a key reads as off. Only an exact 1 turns
        // a toggle on; 2 or -1 also count as off.
        int actionCamEnabled = 1;
        // NumberStyles.Any accepts surrounding spaces, a sign and a zero fraction, so "1.0" also
        // reads as 1.
        Int32.TryParse(GetValueFromKey(gameConfigPathAndFile, "EnableActionCam"), NumberStyles.Any, CultureInfo.InvariantCulture, out actionCamEnabled);
        SetActionCamToggle(actionCamEnabled == 1);

        int constantPixelSizeEnabled = 0;
        Int32.TryParse(GetValueFromKey(gameConfigPathAndFile, "EnableConstantPixelSize"), NumberStyles.Any, CultureInfo.InvariantCulture, out constantPixelSizeEnabled);
        SetConstantPixelSizeToggle(constantPixelSizeEnabled == 1);

        int enemyCameraEnabled = 1;
        Int32.TryParse(GetValueFromKey(gameConfigPathAndFile, "EnemyCameraTracking"), NumberStyles.Any, CultureInfo.InvariantCulture, out enemyCameraEnabled);
        SetEnemyCameraToggle(enemyCameraEnabled == 1);
    }

    /// <summary>
    /// Returns true when the file is missing; otherwise the same parse rule as loading applies, so
    /// an unreadable entry returns false.
    /// </summary>
    public bool GetActionCamToggle()
    {
        string gameConfigPathAndFile = gameplayConfigPath + gameplayConfigFileName;

        if (!File.Exists(gameConfigPathAndFile))
        {
            // Not found, return default of 'true'
            return true;
        }

        int actionCamEnabled = 1;
        Int32.TryParse(GetValueFromKey(gameConfigPathAndFile, "EnableActionCam"), NumberStyles.Any, CultureInfo.InvariantCulture, out actionCamEnabled);
        return (actionCamEnabled == 1);
    }

    public bool GetConstantPixelSizeToggle()
    {
        string gameConfigPathAndFile = gameplayConfigPath + gameplayConfigFileName;

        if (!File.Exists(gameConfigPathAndFile))
        {
            // Not found, return default of 'false'
            return false;
        }

        int constantPixelSizeEnabled = 0;
        Int32.TryParse(GetValueFromKey(gameConfigPathAndFile, "EnableConstantPixelSize"), NumberStyles.Any, CultureInfo.InvariantCulture, out constantPixelSizeEnabled);
        return (constantPixelSizeEnabled == 1);
    }

    public bool GetEnemyCameraToggle()
    {
        string gameConfigPathAndFile = gameplayConfigPath + gameplayConfigFileName;

        if (!File.Exists(gameConfigPathAndFile))
        {
            // Not found, return default of 'true'
            return true;
        }

        int enemyCameraEnabled = 0;
        Int32.TryParse(GetValueFromKey(gameConfigPathAndFile, "EnemyCameraTracking"), NumberStyles.Any, CultureInfo.InvariantCulture, out enemyCameraEnabled);
        return (enemyCameraEnabled == 1);
    }
}
