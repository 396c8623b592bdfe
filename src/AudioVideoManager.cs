/*
 * Drives an audio and video options panel. Start reads the current screen resolutions and
 * fullscreen state, then uses Invoke to load the saved video and audio settings a fraction of a
 * second later, video first. Each load reads "key value" lines from a text file through the
 * inherited GetValueFromKey. If the file is missing or its version line differs, it first rewrites
 * the file with defaults. It then pushes the values into AudioListener, the music manager,
 * QualitySettings, Screen and the UI. The panel's buttons move a shared resolutionIndex through
 * Screen.resolutions, cycle quality presets and toggle fullscreen, and SaveAndCloseButton writes
 * both files and then hides the panel.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AudioVideoManager : FileManager
{
    float loadVideoFromFileDelay = 0.15f; // Load Video before Audio (width/height issue).
    /// <summary>
    /// Must stay larger than loadVideoFromFileDelay so the audio load runs after the video load.
    /// </summary>
    float loadAudioFromFileDelay = 0.3f;

    /// <summary>
    /// Compared against the ConfigAudioVersion line on load; changing this string makes every
    /// existing audio file be replaced with defaults on the next start.
    /// </summary>
    string audioConfigVersion = "v0.1.0";
    string audioConfigFileName = "ConfigAudio.bum";

    string videoConfigVersion = "v0.1.0";
    string videoConfigFileName = "ConfigVideo.bum";

    public GameObject audioVideoPanel;

    public Slider masterVolumeSlider;
    public Slider musicVolumeSlider;
    public Slider sfxVolumeSlider;

    public Text resolutionText;
    Resolution[] resolutions;
    /// <summary>
    /// Position in resolutions of the entry the panel currently shows; GetCurrentResolutionIndex
    /// yields -1 only for an empty list, a case the range checks in SetResolutionText and
    /// SetCurrentIndexResolution guard.
    /// </summary>
    int resolutionIndex;
    bool fullScreen = false;
    /// <summary>
    /// Holds ToggleVSync's state; it starts true and is neither read from nor written to the config
    /// files.
    /// </summary>
    bool vsyncOn = true;

    public float masterVolume;
    public float musicVolume;
    public float sfxVolume;

    public GameObject cycleQualityPresetTextObject;
    Text cycleQualityPresetText;
    MusicManager mm;

    string audioConfigPath;
    int maxTextureLimit;
    int aafiltering;
    int shadowResolution = 0;
    int vsync;

    string videoConfigPath;
    int qualityLevel;

    public Text texturesButtonText;
    public Text aaFilteringButtonText;
    public Text shadowsButtonText;
    public Text vsyncButtonText;

    void Start()
    {
        // Both paths come from the same GetConfigPath call, so the two files share one directory
        // and differ only by file name.
        videoConfigPath = GetConfigPath();
        audioConfigPath = GetConfigPath();

        // The slider is seeded before its listener is attached, so this assignment does not call
        // MasterVolumeSliderUpdate.
        masterVolumeSlider.value = AudioListener.volume;
        // Each listener ignores the value it is passed and re-reads the slider, then forwards all
        // three volumes to the music manager.
        masterVolumeSlider.onValueChanged.AddListener((a) => { MasterVolumeSliderUpdate(); });
        musicVolumeSlider.onValueChanged.AddListener((a) => { MusicVolumeSliderUpdate(); });
        sfxVolumeSlider.onValueChanged.AddListener((a) => { SfxVolumeSliderUpdate(); });

        // fullScreen starts from the live screen here; LoadVideoData later replaces it with the
        // saved flag.
        resolutions = Screen.resolutions;
        fullScreen = Screen.fullScreen;
        resolutionIndex = GetCurrentResolutionIndex();
        SetResolutionText();

        // Invoke finds the method by its string name, so renaming LoadVideoFromFile or
        // LoadAudioFromFile also requires updating these strings.
        Invoke("LoadVideoFromFile", loadVideoFromFileDelay);
        Invoke("LoadAudioFromFile", loadAudioFromFileDelay);

        // Must run before SetCurrentQualityPresetText, which writes its label through
        // cycleQualityPresetText.
        cycleQualityPresetText = cycleQualityPresetTextObject.GetComponent<Text>();
        SetCurrentQualityPresetText();
    }

    /// <summary>
    /// Shows the pending choice rather than the applied one: the entry at resolutionIndex plus the
    /// fullScreen field. For example, an entry of 1920x1080 with fullScreen true shows "1920 x 1080
    /// (FS)".
    /// </summary>
    public void SetResolutionText()
    {
        resolutions = Screen.resolutions;
        // This call refreshes resolutions. Its result is not stored, so resolutionIndex stays as
        // the caller left it.
        GetCurrentResolutionIndex();

        // If we can't find the resolution in the config show what we have instead.
        if (resolutionIndex < 0 || resolutionIndex >= resolutions.Length)
        {
            // The fallback reports the live window size and the live fullscreen state, not the
            // pending fullScreen field.
            resolutionText.text = Screen.width.ToString() + " x " + Screen.height.ToString() + " " + (Screen.fullScreen ? "(FS)" : "(W)");
        }
        else
        {
            resolutionText.text = resolutions[resolutionIndex].width.ToString() + " x " + resolutions[resolutionIndex].height.ToString() + " " + (fullScreen ? "(FS)" : "(W)");
        }
    }

    /// <summary>
    /// Returns the first entry whose width and height equal the window, ignoring refresh rate, so
    /// the earliest of several same-size entries wins. With no match it returns the last entry, and
    /// an empty list gives -1.
    /// </summary>
    int GetCurrentResolutionIndex()
    {
        resolutions = Screen.resolutions;
        for (int i = 0; i < resolutions.Length; i++)
        {
            Resolution r = resolutions[i];
            if (Screen.width == r.width && Screen.height == r.height)
            {
                return i;
            }
        }

        return resolutions.Length - 1;
    }

    /// <summary>
    /// Any entry narrower than 1024 pixels counts as too small: 800x600 is skipped, 1024x768 is
    /// kept. resolutionIndex must already be inside the array.
    /// </summary>
    bool CurrentResolutionIsTooSmall()
    {
        if (resolutions[resolutionIndex].width < 1024)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Steps forward with wrap-around, then skips entries that are too small. With widths [800,
    /// 1280, 1920] at index 2, it wraps to 0, finds 800 too small and lands on 1 (1280). Only the
    /// label changes; the screen is resized later, when SetCurrentIndexResolution runs.
    /// </summary>
    public void NextResolution()
    {
        if (resolutionIndex < resolutions.Length - 1)
        {
            resolutionIndex++;
        }
        else
        {
            resolutionIndex = 0;
        }

        while(CurrentResolutionIsTooSmall())
        {
            resolutionIndex++;
            if (resolutionIndex >= resolutions.Length)
            {
                resolutionIndex = 0;
            }
        }

        SetResolutionText();
    }

    /// <summary>
    /// Mirror of NextResolution. With widths [800, 1280, 1920] at index 1, it steps to 0, finds 800
    /// too small, and then wraps from -1 to 2 (1920).
    /// </summary>
    public void PrevResolution()
    {
        if (resolutionIndex > 0)
        {
            resolutionIndex--;
        }
        else
        {
            resolutionIndex = resolutions.Length - 1;
        }

        while (CurrentResolutionIsTooSmall())
        {
            resolutionIndex--;
            if (resolutionIndex < 0)
            {
                resolutionIndex = resolutions.Length - 1;
            }
        }

        SetResolutionText();
    }

    /// <summary>
    /// Unlike the resolution buttons, this applies the selected entry with the new flag
    /// immediately.
    /// </summary>
    public void ToggleFullScreen()
    {
        fullScreen = !fullScreen;
        SetResolutionText();
        SetCurrentIndexResolution();
    }

    /// <summary>
    /// Applies the selected resolution before writing both files, then hides the panel through
    /// CancelButton.
    /// </summary>
    public void SaveAndCloseButton()
    {
        GetCurrentResolutionIndex();
        SetCurrentIndexResolution();
        SaveAudioConfig();
        SaveVideoConfig();
        CancelButton();
    }

    public void CancelButton()
    {
        audioVideoPanel.SetActive(false);
    }

    /// <summary>
    /// Applies the selected entry with the pending fullScreen flag; an out-of-range index leaves
    /// the screen unchanged.
    /// </summary>
    void SetCurrentIndexResolution()
    {
        // If we can't find the resolution in the config do nothing.
        if (resolutionIndex < 0 || resolutionIndex >= resolutions.Length)
        {
        }
        else
        {
            Screen.SetResolution(resolutions[resolutionIndex].width, resolutions[resolutionIndex].height, fullScreen);
        }
    }

    /// <summary>
    /// Looks up the music manager by its spawned object name on every call. If no object has that
    /// name, Find returns null and the GetComponent call throws.
    /// </summary>
    void MasterVolumeSliderUpdate()
    {
        mm = GameObject.Find("_MusicManager(Clone)").GetComponent<MusicManager>();
        // The master volume also sets the global AudioListener volume, which scales all audio,
        // while the music and sfx handlers below only store and forward their values.
        masterVolume = AudioListener.volume = masterVolumeSlider.value;
        mm.UpdateVolumes(masterVolume, musicVolume, sfxVolume);
    }

    void MusicVolumeSliderUpdate()
    {
        mm = GameObject.Find("_MusicManager(Clone)").GetComponent<MusicManager>();
        musicVolume = musicVolumeSlider.value;
        mm.UpdateVolumes(masterVolume, musicVolume, sfxVolume);
    }

    void SfxVolumeSliderUpdate()
    {
        mm = GameObject.Find("_MusicManager(Clone)").GetComponent<MusicManager>();
        sfxVolume = sfxVolumeSlider.value;
        mm.UpdateVolumes(masterVolume, musicVolume, sfxVolume);
    }

    /// <summary>
    /// Makes sure the config directory exists before LoadAudioData reads or creates the file in it.
    /// </summary>
    void LoadAudioFromFile()
    {
        if (!Directory.Exists(audioConfigPath))
        {
            Directory.CreateDirectory(audioConfigPath);
        }
        else
        {
        }

        LoadAudioData();
        RefreshAudioVolumeDisplays();
    }

    /// <summary>
    /// Any version value other than audioConfigVersion replaces the file with defaults before the
    /// volumes are read, so the reads below always see a file of the current layout.
    /// </summary>
    void LoadAudioData()
    {
        string theConfigFilePath = audioConfigPath + audioConfigFileName;

        if (!File.Exists(theConfigFilePath))
        {
            WriteDefaultAudioConfig(theConfigFilePath);
        }
        else
        {
            string keyToGet = "ConfigAudioVersion";
            string value = GetValueFromKey(theConfigFilePath, keyToGet);

            if (string.Equals(value, audioConfigVersion) == false)
            {
                WriteDefaultAudioConfig(theConfigFilePath);
            }
        }

        // TryParse writes 0 into the field when a value cannot be parsed; for example, an
        // unreadable MusicVolume line loads as 0 instead of keeping the earlier value.
        float.TryParse(GetValueFromKey(theConfigFilePath, "MasterVolume"), NumberStyles.Any, CultureInfo.InvariantCulture, out masterVolume);
        AudioListener.volume = masterVolume;
        float.TryParse(GetValueFromKey(theConfigFilePath, "MusicVolume"), NumberStyles.Any, CultureInfo.InvariantCulture, out musicVolume);
        float.TryParse(GetValueFromKey(theConfigFilePath, "SfxVolume"), NumberStyles.Any, CultureInfo.InvariantCulture, out sfxVolume);

        RefreshAudioVolumeDisplays();
        // Setting a slider's value fires its listener only when the value changes. These explicit
        // calls make sure the music manager receives all three volumes even when the sliders
        // already held them.
        MasterVolumeSliderUpdate();
        MusicVolumeSliderUpdate();
        SfxVolumeSliderUpdate();
    }

    /// <summary>
    /// Leaves 1.0, 0.3 and 1.0 both in the fields and on disk, so the reads in LoadAudioData that
    /// follow parse those values back.
    /// </summary>
    void WriteDefaultAudioConfig(string audioConfigFilePath)
    {
        DefaultAudioVolumes();
        SaveAudioToFile(audioConfigFilePath);

        RefreshAudioVolumeDisplays();
    }

    /// <summary>
    /// WriteAllText replaces any earlier file with a single header line. AppendAllText then adds
    /// one "Key value" line per setting between START and END markers. Invariant-culture formatting
    /// means 0.3 is written as "0.3" on any locale, matching the invariant parse in LoadAudioData.
    /// </summary>
    void SaveAudioToFile(string audioConfigFilePath)
    {
        File.WriteAllText(audioConfigFilePath, "Steam Marines 2 v0.7.9a" + Environment.NewLine);
        StringBuilder sb = new StringBuilder();
        sb.Append("ConfigAudioVersion " + audioConfigVersion + Environment.NewLine);
        sb.Append("START ConfigAudio\n");
        sb.Append("MasterVolume " + masterVolume.ToString(CultureInfo.InvariantCulture) + Environment.NewLine);
        sb.Append("MusicVolume " + musicVolume.ToString(CultureInfo.InvariantCulture) + Environment.NewLine);
        sb.Append("SfxVolume " + sfxVolume.ToString(CultureInfo.InvariantCulture) + Environment.NewLine);
        sb.Append("END ConfigAudio\n");
        File.AppendAllText(audioConfigFilePath, sb.ToString());
    }

    public void SaveAudioConfig()
    {
        SaveAudioToFile(audioConfigPath + audioConfigFileName);
    }

    void DefaultAudioVolumes()
    {
        masterVolume = 1.0f;
        musicVolume = 0.3f;
        sfxVolume = 1.0f;
    }

    void RefreshAudioVolumeDisplays()
    {
        masterVolumeSlider.value = masterVolume;
        musicVolumeSlider.value = musicVolume;
        sfxVolumeSlider.value = sfxVolume;
    }

    /// <summary>
    /// Creates the config directory if needed before LoadVideoData reads or creates the video file.
    /// </summary>
    void LoadVideoFromFile()
    {
        if (!Directory.Exists(audioConfigPath))
        {
            Directory.CreateDirectory(videoConfigPath);
        }
        else
        {
        }

        LoadVideoData();
    }

    /// <summary>
    /// Requires an object named "_DeveloperConsole" carrying a DeveloperConsole, which receives
    /// progress messages. After the version check it applies the quality level and resolution, then
    /// aligns resolutionIndex and fullScreen with the loaded values.
    /// </summary>
    void LoadVideoData()
    {
        GameObject devConsoleGameObject = GameObject.Find("_DeveloperConsole");
        DeveloperConsole devConsole = devConsoleGameObject.GetComponent<DeveloperConsole>();
        string theConfigFilePath = videoConfigPath + videoConfigFileName;

        if (!File.Exists(theConfigFilePath))
        {
            devConsole.ShowStringInConsole("Video Config file DOES NOT exist!");
            WriteDefaultVideoConfig(theConfigFilePath);
        }
        else
        {
            devConsole.ShowStringInConsole("Video Config file DOES exist!");
            string keyToGet = "ConfigVideoVersion";
            string value = GetValueFromKey(theConfigFilePath, keyToGet);

            if (string.Equals(value, videoConfigVersion) == true)
            {
                devConsole.ShowStringInConsole("Video Config file version DOES match!");
            }
            else
            {
                devConsole.ShowStringInConsole("Video Config file version DOES NOT match!");
                WriteDefaultVideoConfig(theConfigFilePath);
            }
        }

        int width;
        int.TryParse(GetValueFromKey(theConfigFilePath, "ResolutionWidth"), NumberStyles.Any, CultureInfo.InvariantCulture, out width);
        int height;
        int.TryParse(GetValueFromKey(theConfigFilePath, "ResolutionHeight"), NumberStyles.Any, CultureInfo.InvariantCulture, out height);
        int fullscreen;
        // The flag is stored as 1 or 0; any other number, including the 0 left by a failed parse,
        // loads as windowed.
        int.TryParse(GetValueFromKey(theConfigFilePath, "Fullscreen"), NumberStyles.Any, CultureInfo.InvariantCulture, out fullscreen);
        int.TryParse(GetValueFromKey(theConfigFilePath, "QualityLevel"), NumberStyles.Any, CultureInfo.InvariantCulture, out qualityLevel);
        // The true argument applies expensive changes at once. SetCurrentQualityPresetText then
        // reads the level back from QualitySettings into qualityLevel.
        QualitySettings.SetQualityLevel(qualityLevel, true);
        SetCurrentQualityPresetText();
        int.TryParse(GetValueFromKey(theConfigFilePath, "MaxTextureLimit"), NumberStyles.Any, CultureInfo.InvariantCulture, out maxTextureLimit);
        float.TryParse(GetValueFromKey(theConfigFilePath, "SfxVolume"), NumberStyles.Any, CultureInfo.InvariantCulture, out sfxVolume);
        Screen.SetResolution(width, height, fullscreen == 1);

        devConsole.ShowStringInConsole("width = " + width.ToString());
        devConsole.ShowStringInConsole("height = " + height.ToString());
        devConsole.ShowStringInConsole("fullscreen = " + fullscreen.ToString());
        devConsole.ShowStringInConsole("resolutionIndex = " + resolutionIndex.ToString());

        // SetResolution takes effect later, so the index is matched against the loaded width and
        // height.
        resolutionIndex = GetCurrentResolutionIndex();
        // Overrides the guess with the first entry equal to the loaded size. For example, a saved
        // 1920x1080 selects that entry even while the window still has its old size.
        for (int i = 0; i < resolutions.Length; i++)
        {
            if (resolutions[i].width == width && resolutions[i].height == height)
            {
                resolutionIndex = i;
                break;
            }
        }
        // Mirrors the loaded flag so the label and a later ToggleFullScreen start from the saved
        // state.
        fullScreen = fullscreen == 1;
        SetResolutionText();

        RefreshVideoDisplays();
    }

    void WriteDefaultVideoConfig(string videoConfigFilePath)
    {
        DefaultVideoData();
        SaveVideoToFile(videoConfigFilePath);

        RefreshVideoDisplays();
    }

    public void SaveVideoConfig()
    {
        SaveVideoToFile(videoConfigPath + videoConfigFileName);
    }

    void SaveVideoToFile(string videoConfigFilePath)
    {
        File.WriteAllText(videoConfigFilePath, "Steam Marines 2 v0.7.9a" + Environment.NewLine);
        StringBuilder sb = new StringBuilder();
        sb.Append("ConfigVideoVersion " + videoConfigVersion + Environment.NewLine);
        sb.Append("START ConfigVideo\n");

        // Starts from the selected entry; resolutionIndex must be inside the array here.
        int width = resolutions[resolutionIndex].width;
        int height = resolutions[resolutionIndex].height;
        // Taken from the live screen, not from the pending fullScreen field.
        int fullscreen = Screen.fullScreen ? 1 : 0;

        // Fix for when the user sets their main monitor to a higher resolution.
        // This will save the Current Window/Scene size.
        int currentIndex = GetCurrentResolutionIndex();
        // GetCurrentResolutionIndex returns a matching index whenever one exists, so this branch
        // runs only when no entry has the window's size. For example, a 1600x900 window missing
        // from the list saves 1600x900 instead of the selected entry.
        if (currentIndex == -1 || resolutions[currentIndex].width != Screen.width || resolutions[currentIndex].height != Screen.height)
        {
            width = Screen.width;
            height = Screen.height;
        }

        sb.Append("ResolutionWidth " + width.ToString() + Environment.NewLine);
        sb.Append("ResolutionHeight " + height.ToString() + Environment.NewLine);
        sb.Append("Fullscreen " + fullscreen.ToString() + Environment.NewLine);
        sb.Append("QualityLevel " + qualityLevel.ToString() + Environment.NewLine);
        sb.Append("MaxTextureLimit " + maxTextureLimit.ToString() + Environment.NewLine);
        sb.Append("SfxVolume " + sfxVolume.ToString(CultureInfo.InvariantCulture) + Environment.NewLine);
        sb.Append("maxTextureLimit " + maxTextureLimit.ToString() + Environment.NewLine);
        sb.Append("aafiltering " + aafiltering.ToString() + Environment.NewLine);
        sb.Append("shadowResolution " + shadowResolution.ToString() + Environment.NewLine);
        sb.Append("vsync " + vsync.ToString() + Environment.NewLine);
        sb.Append("END ConfigVideo\n");
        File.AppendAllText(videoConfigFilePath, sb.ToString());
    }

    /// <summary>
    /// Sets the same three volumes as DefaultAudioVolumes, so a default video file carries
    /// SfxVolume 1.
    /// </summary>
    void DefaultVideoData()
    {
        masterVolume = 1.0f;
        musicVolume = 0.3f;
        sfxVolume = 1.0f;
    }

    /// <summary>
    /// Pushes the volume fields into the sliders, which fires their listeners for any value that
    /// changes.
    /// </summary>
    void RefreshVideoDisplays()
    {
        masterVolumeSlider.value = masterVolume;
        musicVolumeSlider.value = musicVolume;
        sfxVolumeSlider.value = sfxVolume;
    }

    /// <summary>
    /// Shows the preset name and its 1-based position. For example, level 2 of six presets shows
    /// the third name followed by "(3/6)".
    /// </summary>
    void SetCurrentQualityPresetText()
    {
        qualityLevel = QualitySettings.GetQualityLevel();
        cycleQualityPresetText.GetComponent<Text>().text = QualitySettings.names[qualityLevel] + " (" + (qualityLevel + 1) + "/" + QualitySettings.names.Length + ")";
    }

    /// <summary>
    /// Advances from the stored level and wraps after the last preset; with six presets, level 5
    /// goes to 0. The change applies at once but reaches disk only through SaveVideoConfig.
    /// </summary>
    public void CycleQualityPreset()
    {
        qualityLevel++;
        if (qualityLevel >= QualitySettings.names.Length)
        {
            qualityLevel = 0;
        }

        QualitySettings.SetQualityLevel(qualityLevel, true);

        SetCurrentQualityPresetText();
    }

    public void CycleTextures()
    {
    }

    public void CycleAAFiltering()
    {
    }

    public void CycleShadows()
    {
    }

    /// <summary>
    /// When vsyncOn is true, this removes the frame cap (-1 requests the platform default rate);
    /// otherwise it caps at 60. It then flips the flag, so successive clicks alternate between the
    /// two.
    /// </summary>
    public void ToggleVSync()
    {
        if (vsyncOn) // VSync is currently on
        {
            Application.targetFrameRate = -1;
        }
        else // VSync is currently off
        {
            Application.targetFrameRate = 60;
        }

        vsyncOn = !vsyncOn;
    }
}
