/*
 * Keeps a particle beam pointed at the object named SpaceStation. At start, the particle start
 * speed is set to twice the distance to the station, so with no other forces a particle covers
 * that distance in half a second. Each frame, Update turns the beam to face the station again.
 */
using UnityEngine;

public class EnergyBeamBehavior : MonoBehaviour {

	GameObject target;
	ParticleSystem ps;
	
	// Use this for initialization
	void Start () {
		target = GameObject.Find ("SpaceStation");
		ps = gameObject.GetComponent<ParticleSystem> ();
		SetInitialParticleLifetime ();
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 dir = (target.gameObject.transform.position - gameObject.transform.position);
		transform.rotation = Quaternion.LookRotation (dir);
	}


	ParticleSystem GetNewParticleSystemMainStartSpeed(ParticleSystem newParticleSystem, float startSpeed) {
		ParticleSystem ps = newParticleSystem;
		// The main module is a struct, but setting its properties writes through to the particle
		// system, so ps itself is changed and the same object is returned.
		var main = ps.main;
		main.startSpeed = startSpeed;
		return ps;
	}


	float distanceMultiplier = 2.0f;
	void SetInitialParticleLifetime() {
		float distance = Mathf.Abs (Vector3.Distance (target.gameObject.transform.position, gameObject.transform.position));
		ps = GetNewParticleSystemMainStartSpeed (ps, distance * distanceMultiplier);
	}
}
