/*
 * Holds three firing sound clips that a weapon can play.
 */
using UnityEngine;

public class WeaponSoundFX : MonoBehaviour 
{
	public AudioClip weaponFireSFX1;
	public AudioClip weaponFireSFX2;
	public AudioClip weaponFireSFX3;
}
