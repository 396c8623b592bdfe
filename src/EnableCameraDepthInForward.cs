/*
 * At start, switches the attached camera to depth-texture rendering when its mode is still None.
 */
using UnityEngine;

[RequireComponent (typeof (Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {
	
	void Start () {
		Set ();
	}
	
	void Set () {
		// Render depth under forward, not deferred
		if(GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
			GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
	}
}
