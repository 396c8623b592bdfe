/*
 * Turns each left mouse press into a shot: weapon visual effects, one of three fire sounds picked
 * at random, and a camera recoil. Start caches every component these steps call, so Update relies
 * on it having run first.
 */
using UnityEngine;

public class FirstPersonShooterController : MonoBehaviour {
  public GameObject weaponObject;
  private WeaponFX wfx;
  private WeaponSoundFX wsfx;
  private FirearmRecoil firearmRecoil;
  public GameObject fpsControllerObject;
  private UnityStandardAssets.Characters.FirstPerson.FirstPersonController fpsController;

  // Use this for initialization
  void Start () {
    wfx = weaponObject.GetComponent<WeaponFX> ()as WeaponFX;
    wsfx = weaponObject.GetComponent<WeaponSoundFX> ()as WeaponSoundFX;
    // The recoil component is looked up on the object tagged MainCamera, not on the weapon.
    firearmRecoil = GameObject.FindWithTag("MainCamera").GetComponent<FirearmRecoil>() as FirearmRecoil;
    fpsController = fpsControllerObject.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController> () 
      as UnityStandardAssets.Characters.FirstPerson.FirstPersonController;

  }

  // Update is called once per frame
  void Update () {
    if (Input.GetMouseButtonDown (0)) {
      wfx.TriggerWeaponFX ();
      FireRandomWeaponSoundFX ();
      FireRecoil ();
    }
  }

  private void FireRandomWeaponSoundFX () {
    // The integer overload of Random.Range excludes its upper bound, so rand is 0, 1 or 2,
    // matching the three cases.
    int rand = Random.Range (0, 3);
    switch (rand) {
      case 0:
        wsfx.GetComponent<AudioSource> ().PlayOneShot (wsfx.weaponFireSFX1);
        break;
      case 1:
        wsfx.GetComponent<AudioSource> ().PlayOneShot (wsfx.weaponFireSFX2);
        break;
      case 2:
        wsfx.GetComponent<AudioSource> ().PlayOneShot (wsfx.weaponFireSFX3);
        break;
    }
  }

  private void FireRecoil () {
    fpsController.UnlockCamera (1.2f);
    firearmRecoil.StartRecoil (0.2f, 1.0f, 10.0f);
  }
}
