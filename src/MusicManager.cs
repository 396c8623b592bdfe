/*
 * Picks a background track from the active scene each frame and cross-fades to it, using one
 * AudioSource per MusicIndices value on the same GameObject. Update calls PlaySpecificMusic only
 * when the wanted track differs from currentlyPlayingMusic. That method starts fading the old
 * channel, records the new one at once, and 1.5 seconds later PlayCurrentMusic starts it and
 * begins the stepwise fade-in. Fades move volume by fadeStep every fadeStepDelay seconds toward
 * masterVolume times musicVolume.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour
{
    /// <summary>
    /// Each value doubles as an index into audioSources, so the components must be in the order
    /// GetComponents returns them; Null is channel 0.
    /// </summary>
    [Serializable]
    public enum MusicIndices
    {
        Null,           // 0
        MainMenu,       // 1
        SpaceAmbient,   // 2
        AlienTemple,    // 3
        GearUp,         // 4
        DerelictShip,   // 5
        MassiveBeast,   // 6
        EarthBound,     // 7
        Unaware,        // 8
        HulkAlert,      // 9
        TacticalAmbient // 10
    };

    private SaveManager saveManager;
    private AudioSource[] audioSources;
    /// <summary>
    /// Set as soon as a change is requested, before the new track starts playing.
    /// </summary>
    private MusicManager.MusicIndices currentlyPlayingMusic;
    /// <summary>
    /// Bounds the loops in InitializeMusicChannelVolumes and ZeroMusicChannelVolumes, which touch
    /// audioSources indices 0 to 9.
    /// </summary>
    private int totalTracks = 10;
    /// <summary>
    /// With a 0.4 s delay per 0.05 step, fading from volume 1 to 0 takes 20 steps, about 8 seconds.
    /// </summary>
    private float fadeStep = 0.05f;
    private float fadeStepDelay = 0.4f;
    public float masterVolume;
    public float musicVolume;
    public float sfxVolume;
    /// <summary>
    /// Private and never assigned in this class, so it keeps its default 0 and the fade-in is
    /// invoked right after Play.
    /// </summary>
    private float musicStartDelay;

    /// <summary>
    /// Channel stepped by FadeOutSpecificMusicChannel; the Invoke chain rereads this field on every
    /// step, so setting it again redirects a fade already running.
    /// </summary>
    private int specificMusicChannelToFade;

    // Use this for initialization
    void Start () {

        // Requires an object named _SaveManager in the starting scene; otherwise GetComponent is
        // called on null.
        saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();

        currentlyPlayingMusic = MusicIndices.Null;
        audioSources = gameObject.GetComponents<AudioSource>();

        // ZeroMusicChannelVolumes acts only when master times music volume is above 0; either way,
        // the fade-in that follows works on channel 0, the Null entry.
        ZeroMusicChannelVolumes();
        FadeInMusicChannel();
        
	}

    void Update() {

        // The manager outlives its scene, and each scene has its own save manager.
        if (saveManager == null) {
            saveManager = GameObject.Find("_SaveManager").GetComponent<SaveManager>();
        }

        // Each branch compares against currentlyPlayingMusic so a track is requested once per
        // change; a scene not listed here leaves the current music playing.
        if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("universeView")) {

            if (currentlyPlayingMusic != MusicIndices.SpaceAmbient) {
                PlaySpecificMusic(MusicIndices.SpaceAmbient);
            }
            
        }
        else if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("shipInteriorView")) {

            if (currentlyPlayingMusic != MusicIndices.GearUp) {
                PlaySpecificMusic(MusicIndices.GearUp);
            }

        }
        else if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("mainMenu")) {

            if (currentlyPlayingMusic != MusicIndices.MainMenu) {
                PlaySpecificMusic(MusicIndices.MainMenu);
            }

        }
        else if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("shipCombat")) {

            if (currentlyPlayingMusic != MusicIndices.HulkAlert) {
                PlaySpecificMusic(MusicIndices.HulkAlert);
            }

        }
        else if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("squareTileShipInterior")) {


                // levelType 1 selects AlienTemple; any other value selects TacticalAmbient.
                if (saveManager.levelType == 1) {

                    if (currentlyPlayingMusic != MusicIndices.AlienTemple) {
                        PlaySpecificMusic(MusicIndices.AlienTemple);
                    }

                }
                else {

                    if (currentlyPlayingMusic != MusicIndices.TacticalAmbient) {
                        PlaySpecificMusic(MusicIndices.TacticalAmbient);
                    }

                }

        }

    }

    void PlayCurrentMusic() {

        // The channel starts from whatever volume earlier fades left, and the fade-in raises it
        // from there.
        audioSources[(int)currentlyPlayingMusic].Play();
        Invoke("FadeInMusicChannel", musicStartDelay);

    }
    
    public void PlaySpecificMusic(MusicIndices mi) {
        FadeOutMusicChannel();
        currentlyPlayingMusic = mi;
        // The 1.5 s wait is shorter than most fade-outs, so old and new channels overlap: from
        // volume 0.5 the old one needs about ten 0.4 s steps, roughly 4 seconds.
        Invoke("PlayCurrentMusic", 1.5f);
    }

    public void FadeOutMusicChannel() {
        // Each fade runs as its own coroutine so it keeps the channel it was started for; the
        // field is still set for callers of FadeOutSpecificMusicChannel.
        specificMusicChannelToFade = (int)currentlyPlayingMusic;
        StartCoroutine(FadeOutChannel((int)currentlyPlayingMusic));
    }

    private IEnumerator FadeOutChannel(int channel) {
        // The loop stops once volume is below fadeStep; the leftover fraction is replaced by an
        // exact 0 before Stop.
        while (audioSources[channel].volume >= fadeStep) {
            audioSources[channel].volume -= fadeStep;
            yield return new WaitForSeconds(fadeStepDelay);
        }
        audioSources[channel].volume = 0f;
        audioSources[channel].Stop();
    }

    public void FadeOutSpecificMusicChannel() {

        // Each step rereads the target channel; below fadeStep it silences and stops the channel,
        // which ends the chain.
        if (audioSources[specificMusicChannelToFade].volume < fadeStep) {
            audioSources[specificMusicChannelToFade].volume = 0f;
            audioSources[specificMusicChannelToFade].Stop();
        }
        else {
            audioSources[specificMusicChannelToFade].volume -= fadeStep;
            Invoke("FadeOutSpecificMusicChannel", fadeStepDelay);
        }

    }

    public void FadeInMusicChannel() {

        // The target is masterVolume times musicVolume: 0.5 and 0.6 give 0.3, reached by 0.05
        // steps every 0.4 s, and a step that overshoots to 0.35 is cut back to 0.3 on the next
        // call.
        if ((masterVolume * musicVolume) > 0f) {

            if(audioSources[(int)currentlyPlayingMusic].volume > (masterVolume * musicVolume)) {
                audioSources[(int)currentlyPlayingMusic].volume = (masterVolume * musicVolume);
            }
            else {
                audioSources[(int)currentlyPlayingMusic].volume += fadeStep;
                Invoke("FadeInMusicChannel", fadeStepDelay);
            }

        }
        else {
            // A zero target silences the channel at once and schedules no further step.
            audioSources[(int)currentlyPlayingMusic].volume = 0f;
        }

    }

    public void InitializeMusicChannelVolumes() {

        if ((masterVolume * musicVolume) > 0f) {

            for (int i = 0; i < totalTracks; i++) {
                audioSources[i].volume = (masterVolume * musicVolume);
            }

        }

    }

    public void ZeroMusicChannelVolumes() {

        if ((masterVolume * musicVolume) > 0f) {

            for (int i = 0; i < totalTracks; i++) {
                audioSources[i].volume = 0f;
            }

        }

    }

    public void UpdateVolumes(float newMasterVolume, float newMusicVolume, float newSfxVolume) {

        masterVolume = newMasterVolume;
        musicVolume = newMusicVolume;
        sfxVolume = newSfxVolume;

        // Applies the new level at once to the current channel only; sfxVolume is only stored, and
        // a fade-in call still pending may add one step before clamping back to the target.
        audioSources[(int)currentlyPlayingMusic].volume = (masterVolume * musicVolume);

    }

}
