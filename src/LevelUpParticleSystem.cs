using UnityEngine;

/// <summary>
/// The level-up emitter that UnitClass instantiates at a marine: it plays its particles on the
/// marine, follows the marine while they play, and then removes itself.
/// </summary>
public class LevelUpParticleSystem : MonoBehaviour {

	public float lifetime = 3.0f;

	private Transform target;

	public void InitiateLevelUp(GameObject unit) {
		target = unit.transform;
		transform.position = target.position;

		ParticleSystem ps = GetComponent<ParticleSystem>();
		if (ps != null) {
			ps.Play();
		}

		Destroy(gameObject, lifetime);
	}

	void Update() {
		if (target != null) {
			transform.position = target.position;
		}
	}
}
