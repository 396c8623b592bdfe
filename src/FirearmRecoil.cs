/*
 * Kicks the weapon transform upward when StartRecoil is called, then brings it back to the aim
 * held by the first-person controller's mouse look. StartRecoil sets a timer, a speed and a pitch,
 * and stores the current rotation as the mouse-look target. Each frame the transform rotates while
 * the timer runs. Once the timer ends and the controller reports isRecoiling, it eases back until
 * within 0.1 degrees and then calls RecoilRecoveryUnlock.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class FirearmRecoil : MonoBehaviour {

	float recoil;
	float maxRecoil_x = -20.0f;
	float recoilSpeed = 2.0f;

	public GameObject firstPersonControllerObject;
	FirstPersonController fpc;

	float muzzleClimbRate = -7.0f;
	float angleSnapLimit = 0.1f;
	bool boundMuzzleRise;
	float recoilRotationUpperLimit = 0.9f;
	float recoilRotationLowerLimit = -0.9f;

	Quaternion recoilRotation;
	float angleX;
	Quaternion deltaRotation;
	Quaternion mouseRotation;

	// Use this for initialization
	void Start () {
		fpc = firstPersonControllerObject.GetComponent<FirstPersonController> ();
	}
	
	// Update is called once per frame
	void Update () {
		Recoiling ();
	}

	public void StartRecoil(float recoilParam, float recoilModifier, float recoilSpeedParam) {
		recoil = recoilParam;
		recoilSpeed = recoilSpeedParam;
		// Pitch is -7 times the modifier; for example, modifier 2 gives -14 degrees about x.
		maxRecoil_x = muzzleClimbRate * recoilModifier;
		// Storing the rotation from before the kick makes it the point recovery returns to.
		fpc.m_MouseLook.m_CameraTargetRot = transform.localRotation;
	}


	void Recoiling() {
		fpc.flaggedForRecovery = false;

		if (recoil > 0f) {
			// The pitch is applied on top of the current rotation every frame, so the target keeps
			// moving and the muzzle climbs for as long as the timer runs.
			recoilRotation = Quaternion.Euler (maxRecoil_x, 0f, 0f) * transform.localRotation;

			if (boundMuzzleRise == true) {
				angleX = Mathf.Clamp (recoilRotation.eulerAngles.x, recoilRotationLowerLimit, recoilRotationUpperLimit);
				recoilRotation = Quaternion.Euler (angleX, recoilRotation.eulerAngles.y, recoilRotation.eulerAngles.z);
				
				deltaRotation = Quaternion.Slerp (transform.localRotation, recoilRotation, Time.deltaTime * recoilSpeed);
				
				transform.localRotation = Quaternion.Slerp (deltaRotation, deltaRotation, Time.deltaTime * recoilSpeed);
			} else {
				transform.localRotation = Quaternion.Slerp (transform.localRotation, recoilRotation, Time.deltaTime * recoilSpeed);
			}

			
			// recoil counts down in seconds of frame time.
			recoil -= Time.deltaTime;

		} else if (fpc.isRecoiling == true) {
			mouseRotation = fpc.m_MouseLook.m_CameraTargetRot;
			float angle = Mathf.Abs (Quaternion.Angle(transform.localRotation, mouseRotation));

			if (angle > angleSnapLimit) {
				// Setting recoil to zero drops any negative remainder left by the countdown.
				recoil = 0f;
				transform.localRotation = Quaternion.Slerp (transform.localRotation, mouseRotation, Time.deltaTime * recoilSpeed);
			} else {
				// Within 0.1 degrees the rotation is left as it is, and the controller is told
				// that recovery is done.
				fpc.RecoilRecoveryUnlock ();
			}


		}

	} 
}
