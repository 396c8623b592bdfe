/*
 * Holds a reference to a unit prefab's parent object, with no behaviour of its own.
 */
using UnityEngine;

public class UnitPrefabLabelScript : MonoBehaviour {
    public GameObject unitPrefabParent;
}
