using UnityEngine;

public class FlatFaceCamera : MonoBehaviour {

  public Camera cameraToLookAt;

  // Use this for initialization
  void Start () {

    // Any camera set in the Inspector is replaced by Camera.main here.
    cameraToLookAt = Camera.main;
  }

  // Update is called once per frame
  void Update () {
    
    Vector3 v = cameraToLookAt.transform.position - transform.position;
    // Only the vertical offset is kept, so the target is directly above or below the camera at
    // this object's height and the object turns about its vertical axis only.
    v.x = v.z = 0f;
    transform.LookAt (cameraToLookAt.transform.position - v);
  }
}
