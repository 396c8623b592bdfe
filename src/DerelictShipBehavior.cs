using UnityEngine;

public class DerelictShipBehavior : MonoBehaviour {

	Rigidbody rb;
	public Vector3 eulerAngleVelocity = new Vector3(10.15f, 10.15f, 10.15f);

	// Use this for initialization
	void Start () {
		rb = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update () {
		// Scaling by deltaTime makes this a rate in degrees per second, independent of frame rate.
		Quaternion deltaRotation = Quaternion.Euler(eulerAngleVelocity * Time.deltaTime);
		rb.MoveRotation(rb.rotation * deltaRotation);
	}
}
