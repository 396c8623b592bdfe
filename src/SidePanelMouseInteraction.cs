/*
 * A click on a side panel selects the player unit whose list index is the last character of the
 * panel object's name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SidePanelMouseInteraction : MonoBehaviour, IPointerClickHandler {
	public GameController gc;

	void Start(){
		gc = GameObject.Find ("GAME_MAIN").GetComponent<GameController> ();
	}

	public void OnPointerClick(PointerEventData eventData) {
		// Only one trailing character is parsed, so only indexes 0 to 9 can be reached this way.
		gc.OnNaviUnitClick(gc.units[0][int.Parse(gameObject.name[gameObject.name.Length - 1] + string.Empty)].gameObject);
	}
}
