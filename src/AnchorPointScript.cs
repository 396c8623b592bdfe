/*
 * Returns this component's own transform as the unit anchor. unitPrefabParent is only stored here.
 */
using UnityEngine;

public class AnchorPointScript : MonoBehaviour {

	public GameObject unitPrefabParent;

	public Transform GetUnitAnchorTransform() {
		return(transform);
	}
}
