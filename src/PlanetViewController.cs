/*
 * Moves planetCamera between a neutral view and four planets in response to the number keys. Keys
 * 0 to 4 set planetTarget, and every frame HandleInput eases the camera toward that view's point
 * until it arrives, then sets planetTarget back to -1. Each key also swaps which planet labels are
 * active. Space spawns four capsules from the capsule prefab and an explosion effect at the
 * spaceship.
 */
using UnityEngine;

public class PlanetViewController : MonoBehaviour
{

    public Camera planetCamera;

    public GameObject mandrakeMoon;
    public GameObject mandrakeMoonLabel;
    public GameObject mandrakeMoonLabelSmall;

    public GameObject scredMinor;
    public GameObject scredMinorLabel;
    public GameObject scredMinorLabelSmall;

    public GameObject memikVox;
    public GameObject memikVoxLabel;
    public GameObject memikVoxLabelSmall;

    public GameObject kadoHel;
    public GameObject kadoHelLabel;
    public GameObject kadoHelLabelSmall;

    GameObject currentPlanet;

    public GameObject spaceship;
    public GameObject capsule;

    /// <summary>
    /// -1 means idle; 0 is the neutral view, and 1 to 4 pick a planet in the same order as the
    /// number keys.
    /// </summary>
    int planetTarget = -1;

    /// <summary>
    /// Z offsets: a planet view puts the camera this far back on Z from the planet, for example 15
    /// units for mandrakeMoon, and the neutral view sits at (0, 0, -50).
    /// </summary>
    float neutralCameraZDistance = -50f;
    float mandrakeMoonCameraZDistance = -15f;
    float scredMinorCameraZDistance = -25f;
    float memikVoxCameraZDistance = -20f;
    float kadoHelCameraZDistance = -35f;

    /// <summary>
    /// Multiplied by frame time to form the Lerp fraction. At 60 fps each frame closes about 6.7%
    /// of the gap, leaving roughly 1.6% after one second.
    /// </summary>
    float cameraLerpSpeed = 4f;

    void Update() { HandleInput(); }

    private void HandleInput()
    {

        // Runs before the key checks, so on the frame a key is released the camera takes one step
        // toward the old target and then one toward the new target.
        if(planetTarget == 0)
        {
            planetCamera.transform.position = Vector3.Lerp(planetCamera.transform.position,
                new Vector3(0, 0, neutralCameraZDistance), cameraLerpSpeed * Time.deltaTime);

            // Unity's Vector3 == is true once the points are within about 1e-5, so the target
            // clears only after the easing has all but converged. The planet position is read
            // again every frame, so the goal tracks the planet if it moves.
            if(planetCamera.transform.position == new Vector3(0, 0, neutralCameraZDistance))
            {
                planetTarget = -1;
            }
        }
        else if(planetTarget == 1)
        {
            planetCamera.transform.position = Vector3.Lerp(planetCamera.transform.position, mandrakeMoon.transform.position + new Vector3(0, 0, mandrakeMoonCameraZDistance), cameraLerpSpeed * Time.deltaTime);

            if (planetCamera.transform.position == mandrakeMoon.transform.position + new Vector3(0, 0, mandrakeMoonCameraZDistance))
            {
                planetTarget = -1;
            }
        }
        else if (planetTarget == 2)
        {
            planetCamera.transform.position = Vector3.Lerp(planetCamera.transform.position, scredMinor.transform.position + new Vector3(0, 0, scredMinorCameraZDistance), cameraLerpSpeed * Time.deltaTime);

            if (planetCamera.transform.position == scredMinor.transform.position + new Vector3(0, 0, scredMinorCameraZDistance))
            {
                planetTarget = -1;
            }
        }
        else if (planetTarget == 3)
        {
            planetCamera.transform.position = Vector3.Lerp(planetCamera.transform.position, memikVox.transform.position + new Vector3(0, 0, memikVoxCameraZDistance), cameraLerpSpeed * Time.deltaTime);

            if (planetCamera.transform.position == memikVox.transform.position + new Vector3(0, 0, memikVoxCameraZDistance))
            {
                planetTarget = -1;
            }
        }
        else if (planetTarget == 4)
        {
            planetCamera.transform.position = Vector3.Lerp(planetCamera.transform.position, kadoHel.transform.position + new Vector3(0, 0, kadoHelCameraZDistance), cameraLerpSpeed * Time.deltaTime);

            if (planetCamera.transform.position == kadoHel.transform.position + new Vector3(0, 0, kadoHelCameraZDistance))
            {
                planetTarget = -1;
            }
        }

        // GetKeyUp fires on release, once per press.
        if (Input.GetKeyUp(KeyCode.Alpha0))
        {
            planetTarget = 0;
            currentPlanet = null;
            planetCamera.transform.position = Vector3.Lerp(planetCamera.transform.position,
                new Vector3(0, 0, neutralCameraZDistance), cameraLerpSpeed * Time.deltaTime);
            // The neutral view shows all four large labels and no small ones.
            ShowAllLargePlanetLabels();
            HideAllSmallPlanetLabels();
        }

        if (Input.GetKeyUp(KeyCode.Alpha1))
        {
            planetTarget = 1;
            currentPlanet = mandrakeMoon;
            planetCamera.transform.position = Vector3.Lerp(planetCamera.transform.position, mandrakeMoon.transform.position + new Vector3(0, 0, mandrakeMoonCameraZDistance), cameraLerpSpeed * Time.deltaTime);
            // A planet view hides every label, then shows only this planet's small label.
            HideAllLargePlanetLabels();
            HideAllSmallPlanetLabels();
            mandrakeMoonLabelSmall.SetActive(true);
        }

        if (Input.GetKeyUp(KeyCode.Alpha2))
        {
            planetTarget = 2;
            currentPlanet = scredMinor;
            planetCamera.transform.position = Vector3.Lerp(planetCamera.transform.position, scredMinor.transform.position + new Vector3(0, 0, scredMinorCameraZDistance), cameraLerpSpeed * Time.deltaTime);
            HideAllLargePlanetLabels();
            HideAllSmallPlanetLabels();
            scredMinorLabelSmall.SetActive(true);
        }

        if (Input.GetKeyUp(KeyCode.Alpha3))
        {
            planetTarget = 3;
            currentPlanet = memikVox;
            planetCamera.transform.position = Vector3.Lerp(planetCamera.transform.position, memikVox.transform.position + new Vector3(0, 0, memikVoxCameraZDistance), cameraLerpSpeed * Time.deltaTime);
            HideAllLargePlanetLabels();
            HideAllSmallPlanetLabels();
            memikVoxLabelSmall.SetActive(true);
        }

        if (Input.GetKeyUp(KeyCode.Alpha4))
        {
            planetTarget = 4;
            currentPlanet = kadoHel;
            planetCamera.transform.position = Vector3.Lerp(planetCamera.transform.position, kadoHel.transform.position + new Vector3(0, 0, kadoHelCameraZDistance), cameraLerpSpeed * Time.deltaTime);
            HideAllLargePlanetLabels();
            HideAllSmallPlanetLabels();
            kadoHelLabelSmall.SetActive(true);
        }

        // Space launches one capsule for each of the four planets and shows a blue explosion at
        // the spaceship.
        if (Input.GetKeyUp(KeyCode.Space))
        {
            // Each capsule starts at z -50000, and its CapsuleLaunch is handed one planet.
            GameObject capsuleObject0 = GameObject.Instantiate(capsule, new Vector3(0, 0, -50000), Quaternion.identity);
            capsuleObject0.GetComponent<CapsuleLaunch>().TriggerCapsuleFiringSequence(mandrakeMoon);

            GameObject capsuleObject1 = GameObject.Instantiate(capsule, new Vector3(0, 0, -50000), Quaternion.identity);
            capsuleObject1.GetComponent<CapsuleLaunch>().TriggerCapsuleFiringSequence(scredMinor);

            GameObject capsuleObject2 = GameObject.Instantiate(capsule, new Vector3(0, 0, -50000), Quaternion.identity);
            capsuleObject2.GetComponent<CapsuleLaunch>().TriggerCapsuleFiringSequence(memikVox);

            GameObject capsuleObject3 = GameObject.Instantiate(capsule, new Vector3(0, 0, -50000), Quaternion.identity);
            capsuleObject3.GetComponent<CapsuleLaunch>().TriggerCapsuleFiringSequence(kadoHel);

            // Requires an ExplosionTrigger on this same object.
            gameObject.GetComponent<ExplosionTrigger>().SpawnBlueExplosion(spaceship.transform.position);
        }
    }

    /// <summary>
    /// These helpers switch the four label objects as a set; the key handlers call them before
    /// enabling a single small label.
    /// </summary>
    private void ShowAllLargePlanetLabels()
    {
        mandrakeMoonLabel.SetActive(true);
        scredMinorLabel.SetActive(true);
        memikVoxLabel.SetActive(true);
        kadoHelLabel.SetActive(true);
    }

    private void HideAllLargePlanetLabels()
    {
        mandrakeMoonLabel.SetActive(false);
        scredMinorLabel.SetActive(false);
        memikVoxLabel.SetActive(false);
        kadoHelLabel.SetActive(false);
    }

    private void ShowAllSmallPlanetLabels()
    {
        mandrakeMoonLabelSmall.SetActive(true);
        scredMinorLabelSmall.SetActive(true);
        memikVoxLabelSmall.SetActive(true);
        kadoHelLabelSmall.SetActive(true);
    }
    
    private void HideAllSmallPlanetLabels()
    {
        mandrakeMoonLabelSmall.SetActive(false);
        scredMinorLabelSmall.SetActive(false);
        memikVoxLabelSmall.SetActive(false);
        kadoHelLabelSmall.SetActive(false);
    }


}
