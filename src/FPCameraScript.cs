/*
 * Holds one inspector-assigned GameObject reference and defines no behaviour.
 */
using UnityEngine;

public class FPCameraScript : MonoBehaviour {

  public GameObject other;
}
