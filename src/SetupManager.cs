/*
 * Switches between three settings panels, each Open method activating its own panel and
 * deactivating the other two. Closing saves the audio, video and gameplay settings and then hides
 * all three panels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SetupManager : MonoBehaviour
{
    public GameObject audioVideoManager;
    public AudioVideoManager avm;
    public GameObject audioVideoPanel;
    public GameObject keybindingPanel;
    public GameObject gameplayPanel;
    public GameObject gameplayButtons;

    // Saves and closes all setup panels
    public void CloseSetupPanels()
    {
        // Call element specific 'save' functions
        audioVideoManager.GetComponent<AudioVideoManager>().SaveAudioConfig();
        // Saving looks up AudioVideoManager through audioVideoManager, while OpenAudioVideoPanel
        // uses the separately assigned avm field, so both must refer to a usable
        // AudioVideoManager.
        audioVideoManager.GetComponent<AudioVideoManager>().SaveVideoConfig();
        audioVideoPanel.SetActive(false);
        keybindingPanel.SetActive(false);
        gameplayButtons.GetComponent<GameplayOptionsManager>().SaveGameplayCongig();
        gameplayPanel.SetActive(false);
    }

    public void OpenAudioVideoPanel()
    {
        audioVideoPanel.SetActive(true);
        // Runs after activation so the resolution label is filled on the now-visible panel.
        avm.SetResolutionText();
        keybindingPanel.SetActive(false);
        gameplayPanel.SetActive(false);
    }

    public void OpenKeybindingPanel()
    {
        audioVideoPanel.SetActive(false);
        keybindingPanel.SetActive(true);
        gameplayPanel.SetActive(false);
    }

    public void OpenGameplayPanel()
    {
        audioVideoPanel.SetActive(false);
        keybindingPanel.SetActive(false);
        gameplayPanel.SetActive(true);
    }
}
