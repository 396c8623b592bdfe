/*
 * Each frame places the camera 1.5 units above the target and 1.5 units behind it.
 */
using UnityEngine;

public class ShoulderCamera : MonoBehaviour {

	public Transform cameraTransform;
	public Transform target;

	void Update () {
		if(target != null){
			cameraTransform.position = target.position + new Vector3(0, 1.5f, 0) + target.forward * -1.5f;
		}
	}
}
