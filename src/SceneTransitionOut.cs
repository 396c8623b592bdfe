using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Full-screen overlay that fades in from black on scene start and fades to black on EndScene,
/// saving the player ship position across the universe scene.
/// </summary>
public class SceneTransitionOut : MonoBehaviour {

	private bool sceneStarting = true; // Is the scene starting?
	private bool fadingToBlack = false;
	private bool sceneStarted = false;
	private float fadeSpeed = 1.0f; // Speed that the screen fades to and from black
	
	void Awake() {
		// Stretch the overlay to the screen size at load so the fade covers the whole view.
		GetComponent <GUITexture>().pixelInset = new Rect(0f,0f,Screen.width,Screen.height);
	}

	void Update() {
		// If the scene is starting...
		if(sceneStarting) {
			// Runs every frame until the fade-in finishes, so the position restore inside must be
			// guarded to happen once.
			StartScene();
		}

		if(fadingToBlack) {
			// ... call the FadeToBlack function.
			FadeToBlack();
		}
	}

	/// <summary>
	/// Lerp toward clear by a frame-scaled fraction, so the fade eases out and never reaches zero
	/// on its own; StartScene snaps it once alpha is small enough.
	/// </summary>
	void FadeToClear() {
		// Lerp the colour of the texture between itself and transparent.
		GetComponent <GUITexture>().color = Color.Lerp(GetComponent <GUITexture>().color, Color.clear, fadeSpeed * Time.deltaTime);
	}
	
	
	void FadeToBlack() {
		// Lerp the colour of the texture between itself and black.
		GetComponent <GUITexture>().color = Color.Lerp(GetComponent <GUITexture>().color, Color.black, fadeSpeed * Time.deltaTime);
	}

	void StartScene() {        
        // Check to see if we got to main game scene
        if(SceneManager.GetActiveScene() == SceneManager.GetSceneByName("universeView")) {
          GameObject gameMainObject = GameObject.Find("GAME_MAIN");
          if(gameMainObject) {
		    GAME_MAIN gameMain = gameMainObject.GetComponent<GAME_MAIN>();
	        GameObject playerShipObject = GameObject.Find("Delhi");
	        // sceneStarted limits the restore to the first frame; later frames would otherwise
	        // keep pulling the ship back to the saved spot.
	        if(playerShipObject && !sceneStarted) {
	          gameMain.SetPlayerShipPosition();
	        }
	      }
        }
        
        sceneStarted = true;
		// Fade the texture to clear.
		FadeToClear();

		// Below 5% alpha the overlay is snapped fully clear and disabled, since the lerp only
		// approaches zero.
		if(GetComponent <GUITexture>().color.a <= 0.05f) {
			GetComponent <GUITexture>().color = Color.clear;
			GetComponent <GUITexture>().enabled = false;
			// The scene is no longer starting.
			sceneStarting = false;
		}
	}


	/// <summary>
	/// Called once to begin the exit; Update keeps the fade going through fadingToBlack.
	/// </summary>
	public void EndScene() {
		// Make sure the texture is enabled.
		GetComponent <GUITexture>().enabled = true;

		// One step here darkens the overlay immediately in the same frame the exit begins.
		FadeToBlack();

        // Check to see if we got to main game scene
        if(SceneManager.GetActiveScene() == SceneManager.GetSceneByName("universeView")) {
          GameObject gameMainObject = GameObject.Find("GAME_MAIN");
          if(gameMainObject) {
		    GAME_MAIN gameMain = gameMainObject.GetComponent<GAME_MAIN>();
	        GameObject playerShipObject = GameObject.Find("Delhi");
	        if(playerShipObject) {
	          gameMain.SavePlayerShipPosition(playerShipObject);
	        }
	      }
        }

		// Start fading towards black.
		fadingToBlack = true;
	}
}
