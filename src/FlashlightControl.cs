/*
 * Defines an empty MonoBehaviour with no fields or per-frame logic.
 */
using UnityEngine;

public class FlashlightControl : MonoBehaviour {
}
