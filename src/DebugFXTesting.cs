/*
 * Tests effects from input every frame. It can auto-fire a WeaponFX on a timer, and Space fires
 * one shot. Mouse clicks raycast from the main camera up to 1000 units: left spawns an explosion,
 * right spawns blood tinted with bloodColor, and middle sets the hit transform alight through the
 * FXManager.
 */
using System;

using UnityEngine.UI;
using UnityEngine;

public class DebugFXTesting : MonoBehaviour
{
	public FXManager fxManager;
	public WeaponFX weaponAutoFireTest;
	public bool autofireWeapon;
	public float debug_autofireRate = 1.0f;
	float debugClock;
	public Color bloodColor = new Color(0.6f, 0, 0);
	[Range(0.2f, 2f)]
	public float explosionSize = 1.0f;

	void Update()
	{
		if (autofireWeapon && weaponAutoFireTest != null)
		{
			// The firing frame adds no time and the clock resets to zero. At 0.3 s frames and a
			// rate of 1, the clock reaches 1.2 after four frames and fires on the fifth.
			if (debugClock > debug_autofireRate) {
				weaponAutoFireTest.TriggerWeaponFX ();
				debugClock = 0;
			} else {
				debugClock += Time.deltaTime;
			}
		}

		if (Input.GetKeyDown (KeyCode.Space) && weaponAutoFireTest != null) {
			weaponAutoFireTest.TriggerWeaponFX ();
		}

		if (Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 1000))
			{
				fxManager.Explosion(hit.point, explosionSize);
			}
		}

		if (Input.GetMouseButtonDown(1)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 1000))
			{
				fxManager.CreateBloodSplatParticles(hit.point, hit.normal, bloodColor);
				fxManager.CreateBloodParticles(hit.point, hit.normal, 3, bloodColor); 
			}
		}


		if (Input.GetMouseButtonDown(2)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit, 1000)) {
				fxManager.NewFlamableObject (hit.transform, true, true, true, 5f);
			}
		}
	}
}
