/*
 * Makes the attached Text's alpha bounce between 0.35 and 0.75. It moves 0.4 per second, scaled by
 * frame time, so each half of the cycle takes about one second.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaPulse : MonoBehaviour {

	private Color textColor;
	private Text text;
	private bool fadingOut = true;
	private float minAlpha = 0.35f;
	private float maxAlpha = 0.75f;
	private float newAlpha;
	private float fadeSpeed = 0.4f;

	// Use this for initialization
	void Start () {
		this.text = this.gameObject.GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		this.textColor = this.text.color;
		if (this.fadingOut) {
			this.newAlpha = this.textColor.a - (Time.deltaTime * this.fadeSpeed);
			// Clamping to the bound and flipping direction in the same frame keeps alpha inside
			// the range even after a long frame.
			if (this.newAlpha < this.minAlpha) {
				this.newAlpha = this.minAlpha;
				this.fadingOut = false;
			} 
		} else {
			this.newAlpha = this.textColor.a + (Time.deltaTime * this.fadeSpeed);
			if (this.newAlpha > this.maxAlpha) {
				this.newAlpha = this.maxAlpha;
				this.fadingOut = true;
			} 
		}
		this.text.color = new Color(this.textColor.r, this.textColor.g, this.textColor.b, this.newAlpha);
	}

}
