/*
 * Holds editor-assigned references to a portrait and four pip arrays; it has no behavior of its
 * own.
 */
using UnityEngine;

public class ResourcePanel : MonoBehaviour {

	public SpriteRenderer portrait;

	public GameObject[] healthPips;
	public GameObject[] armorPips;
	public GameObject[] actionPips;
	public GameObject[] attackPips;
}
