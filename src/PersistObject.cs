using UnityEngine;

public class PersistObject : MonoBehaviour {

	// Use this for initialization
    void Awake() {
        // Keeps this object alive across scene loads, so a second copy appears if the scene
        // holding it is loaded again.
        DontDestroyOnLoad(this.gameObject);
    }

}
