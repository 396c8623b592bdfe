/*
 * A plasma-projectile weapon that adds nothing to WeaponFX and behaves exactly as its base.
 */
using UnityEngine;

public class WeaponFX_PlasmaProjectile : WeaponFX
{
	
}
