using UnityEngine;
using UnityEngine.SceneManagement;

public class TacticalFieldInit : MonoBehaviour {

    public LevelGenerator lg;
    public SaveManager sm;

    Scene scene;
    LoadSceneMode loadSceneMode;

    float saveDelay = 0.1f;

    // Use this for initialization
    void Awake () {
        // Runs on every scene load until SaveCurrentTacticalField unsubscribes.
        SceneManager.sceneLoaded += LevelLoadSave;
    }

    void OnDestroy () {
        SceneManager.sceneLoaded -= LevelLoadSave;
    }
	
    /// <summary>
    /// Retries every 0.1 s with the stored scene arguments until enemy data is loaded and level
    /// generation is complete.
    /// </summary>
    void LevelLoadSave(Scene newScene, LoadSceneMode newLoadSceneMode) {

        if(sm.enemyDataLoaded && lg.levelGenerationComplete){
            Invoke("SaveTacticalFieldToFile", saveDelay);
        }
        else
        {
           scene = newScene;
           loadSceneMode = newLoadSceneMode;
           Invoke("DelayLevelLoadSave", saveDelay);
        }
    }

    void DelayLevelLoadSave() {
        LevelLoadSave(scene, loadSceneMode);
    }

    void SaveTacticalFieldToFile() {
        // Saves only when the active scene is squareTileShipInterior. Otherwise nothing happens
        // and the handler stays subscribed.
        if(SceneManager.GetActiveScene() == SceneManager.GetSceneByName("squareTileShipInterior")) // Then we are going back to interior
        {
            sm.LoadMarineRelationshipData();
            Invoke("SaveCurrentTacticalField", saveDelay);
        }
    }

    void SaveCurrentTacticalField() { // repeat check. Not needed really. This will run regardless of what route we came from interior to tactical. As long as we are going up and in
        sm.SaveGameFromTacticalField(); // Passes the cache to the interior
        // Unsubscribing after the first save keeps later scene loads from saving again.
        SceneManager.sceneLoaded -= LevelLoadSave;
    }

}
