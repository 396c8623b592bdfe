using UnityEngine;

public class TacticalTargetTracker : MonoBehaviour {

	public Transform target;
	public Camera mainCamera;

	// Buttons are laid out on a grid around the target. 
    // Column 1: Attack, Items, Skills
    // Column 2: Specific Target (some item, skill, or weapon)

    public int xOffset; // in grid off set
    public int yOffset; // in grid off set

    float offsetMultiplier;

    Vector3 targetPositionOffset;

	// Use this for initialization
	void Start () {
        // Offsets are in screen pixels: one grid step is 60 px, and the grid sits 30 px above the
        // target's screen point. For example, xOffset 1 and yOffset -1 give 60 px right and 30 px
        // below.
        offsetMultiplier = 60f;
        targetPositionOffset = new Vector3(0f, 30f, 0f);
	}
	
	// Update is called once per frame
	void Update () {

		if (target) {
            Vector3 tempPosition = Camera.main.WorldToScreenPoint(target.position) + targetPositionOffset;
			transform.position = tempPosition + new Vector3(xOffset * offsetMultiplier, yOffset*offsetMultiplier, 0);
		}
	}
}
