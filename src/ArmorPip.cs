/*
 * Makes a UI image pulse while marked. Alpha moves 0.012 per frame between about 0.05 and 0.95,
 * roughly 80 frames each way. Unmarking restores the colour captured at Start and resets alpha to
 * 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArmorPip : MonoBehaviour {

	private bool marked;
	private bool alphaIncreasing;
	private float alpha = 1.0f;
	private float alphaDelta = 0.012f;
	private Image image;
	private Color originalColor;

	// Use this for initialization
	void Start () {
		this.image = this.GetComponent<Image>();
		this.originalColor = this.image.color;
	}
	
	// Update is called once per frame
	void Update () {
		if (this.marked) {
			// Direction only flips once alpha passes a threshold. The step is per frame, not per
			// second, so the pulse speeds up at higher frame rates.
			if (this.alpha < 0.05f) {
				this.alphaIncreasing = true;
			} else if (this.alpha > 0.95f) {
				this.alphaIncreasing = false;
			}
			if (this.alphaIncreasing) {
				this.alpha += this.alphaDelta;
			} else {
				this.alpha -= this.alphaDelta;
			}
			this.image.color = new Color (this.originalColor.r, this.originalColor.g, this.originalColor.b, this.alpha);
		} else {
			// Runs every unmarked frame, so a marked pip always restarts its pulse from full alpha
			// and fades down first.
			this.image.color = this.originalColor;
			this.alpha = 1.0f;
		}
	}

	public void Mark(bool mark) {
		this.marked = mark;
	}
}
