using UnityEngine;

/// <summary>
/// On the galaxy map's "Main Camera". Centring the view on the player's ship is what the ship's own
/// GalaxyShipControl.TriggerTrackShip does, so this hands it on to that.
/// </summary>
public class MoveCamera : MonoBehaviour {

	/// <summary>
	/// Keeps the camera's zoom depth and moves it over the ship "Delhi" in x and y; nothing moves
	/// when the ship is absent.
	/// </summary>
	public void SetCameraOverShipPosition () {
		GameObject playerShip = GameObject.Find("Delhi");
		if (playerShip) {
			playerShip.GetComponent<GalaxyShipControl>().TriggerTrackShip();
		}
	}
}
