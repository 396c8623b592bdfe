/*
 * Keeps the attached Button non-interactable from Start until the SaveManager found as
 * _SaveManager reports no save file in use.
 */
using UnityEngine;
using UnityEngine.UI;

public class GalaxyMapButtonBehavior : MonoBehaviour {

    SaveManager sm;

    float enableDelay = 0.05f;

    void Start ()
    {
        sm = GameObject.Find("_SaveManager").GetComponent<SaveManager>();
        gameObject.GetComponent<Button>().interactable = false;
        EnableButton();
    }

    void EnableButton()
    {
        if (sm.SaveFileInUse())
        {
            // Rechecks every 0.05 seconds, calling the method by name.
            Invoke("EnableButton", enableDelay);
        }
        else
        {
            gameObject.GetComponent<Button>().interactable = true;
        }
    }

}
