/*
 * Places the ability icons on the x axis, half left and half right of a gap near screen centre,
 * then swaps icons 3 and 5. Layout only runs after EnableActionBarAdjustment(true). While enabled,
 * Update sets the last width to -1 before comparing, so positions are recomputed every frame.
 */
using UnityEngine;

public class ActionBarAdjuster : MonoBehaviour {

	public GameObject[] abilityIcons = new GameObject[6];

	private int iconWidth = 96;
	private int iconSpacing = 8;
	private int iconMiddleSpacing = 16;
	private int subPanelHorizontalBuffer;

	private int screenWidth;
	private int lastScreenWidth;

	private bool adjustActionBars;

	// Use this for initialization
	void Start () {
		// With the defaults this is 96*2-8 = 184 pixels, so the bar's centre sits right of screen
		// centre.
		this.subPanelHorizontalBuffer = (this.iconWidth * 2) - this.iconSpacing;
	}
	
	// Update is called once per frame
	void Update () {
		if (this.adjustActionBars) {
			this.ResetLastScreenWidth();
			this.screenWidth = Screen.width;
			if (this.screenWidth != this.lastScreenWidth) {
				this.lastScreenWidth = this.screenWidth;
				this.UpdateIconPositions();
			}
		}
	}

	private int xPos;
	private int halfLength;
	private int halfScreen;
	private int scalar;
	private Vector2 tempPos;

	/// <summary>
	/// Needs at least six non-null icons. At width 1920, halfScreen is 1144 and halfLength is 3.
	/// Icon 0 gets 1144-8-384-24 = 728 and icon 3 gets 1144+8+96 = 1248. Icon 5 gets 1144+8-96-16 =
	/// 1040, and then icons 3 and 5 trade places.
	/// </summary>
	private void UpdateIconPositions() {
		this.halfLength = this.abilityIcons.Length / 2;
		this.halfScreen = (this.screenWidth / 2) + this.subPanelHorizontalBuffer;
		this.scalar = -1;
		for (int ii=0; ii<this.abilityIcons.Length; ii++) {
			if ((ii + 1) > this.halfLength) {
				this.scalar = 1;
			}
			this.xPos = this.halfScreen;
			this.xPos += (this.scalar * this.iconMiddleSpacing) / 2;
			this.xPos += this.scalar * this.iconWidth * (this.halfLength - ii + 1);
			this.xPos += this.scalar * this.iconSpacing * (this.halfLength - ii);
			this.abilityIcons[ii].transform.position = new Vector3(this.xPos, this.abilityIcons[ii].transform.position.y, this.abilityIcons[ii].transform.position.z);
		}

		// flip element 3 and 5
		this.tempPos = this.abilityIcons[3].transform.position;
		this.abilityIcons[3].transform.position = this.abilityIcons[5].transform.position;
		this.abilityIcons[5].transform.position = this.tempPos;
	}

	public void ResetLastScreenWidth() {
		this.lastScreenWidth = -1;
	}

	public void EnableActionBarAdjustment(bool value) {
		this.adjustActionBars = value;
	}
}
