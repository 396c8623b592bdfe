/*
 * A component that holds a reference to a backdrop camera and has no behavior.
 */
using UnityEngine;

public class SquadCameraController : MonoBehaviour {
	public Camera backdropCamera;
}
