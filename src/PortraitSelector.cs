/*
 * When this button is clicked, tells the ShipDeckSelection on the _Ship_Menu_Buttons object to
 * hide its portraits, then to set the portrait named after this button's object.
 */
using UnityEngine;

public class PortraitSelector : MonoBehaviour {

    ShipDeckSelection sds;
	// Use this for initialization
	void Start () {
        gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => OnMouseClick(gameObject.name));
        sds = GameObject.Find("_Ship_Menu_Buttons").GetComponent<ShipDeckSelection>();
    }
	
    void OnMouseClick(string objectName)
    {
        sds.HidePortraits();
        sds.SetPortraitByName(objectName);
    }

}
