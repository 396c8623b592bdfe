/*
 * Moves a capsule from the object found by name to a target, speeding up as it goes. Any frame in
 * which it is not moving schedules its destruction one second later. This applies both before
 * TriggerCapsuleFiringSequence is called and after it arrives.
 */
using UnityEngine;

public class CapsuleLaunch : MonoBehaviour {

	public GameObject target;
	public GameObject spaceship;
	private bool movingTowardTarget;
	private float speed = 80f;
	private float initialSpeed = 80f;
	private float speedMultiplier = 20f;
	private float capsuleDestructionDelay = 1.0f;

	// Update is called once per frame
	void Update () {
		if (this.movingTowardTarget) {
			if (this.transform.position == this.target.transform.position) {
				this.movingTowardTarget = false;
				this.speed = this.initialSpeed;
			} else {
				// Speed starts at 80 and gains 20 units per second each second. After 2 seconds of
				// flight it moves at 120 units per second.
				this.speed += Time.deltaTime * this.speedMultiplier;
				this.transform.position = Vector3.MoveTowards(this.transform.position, this.target.transform.position, this.speed * Time.deltaTime);
			}
		} else {
			// self destruct
			this.Invoke("DestroySelf", this.capsuleDestructionDelay);
		}
	}

	public void TriggerCapsuleFiringSequence(GameObject planetTarget) {
		if (this.spaceship == null) {
			this.spaceship = GameObject.Find("Delhi");
		}
		this.target = planetTarget;
		// A null target leaves the capsule idle, so its self-destruct timer is scheduled on the
		// next frame.
		if (this.target != null) {
			this.transform.position = this.spaceship.transform.position;
			this.movingTowardTarget = true;
		}
	}

	private void DestroySelf() {
		Destroy(this.gameObject, 0f);
	}
}
