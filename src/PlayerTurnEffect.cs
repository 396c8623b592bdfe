/*
 * While isShown is true, writes PLAYER TURN into this object's Text and pulses its alpha between
 * 0.3 and 1. When isShown turns false, the text is emptied.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerTurnEffect : MonoBehaviour {

    Text statusText;

    /// <summary>
    /// Starts false, so the first time the text is shown it fades down from the Text's current
    /// alpha to 0.3.
    /// </summary>
    bool isIncreasingAlpha = false;

    /// <summary>
    /// Added once per frame and not scaled by time, so a full swing from 0.3 to 1 takes about 47
    /// frames and the pulse speed follows the frame rate.
    /// </summary>
    float alphaIncrement = 0.015f;

    float maxAlpha = 1f;

    float minAlpha = 0.3f;

    public bool isShown;
	// Use this for initialization
	void Start () {
        statusText = gameObject.GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
	    if(isShown)
        {
            statusText.text = "PLAYER TURN";

            if(isIncreasingAlpha)
            {
                statusText.color = new Color(statusText.color.r,
                    statusText.color.g,
                    statusText.color.b,
                    statusText.color.a + alphaIncrement);

                // Alpha can pass a bound by up to one step before the direction flips.
                if(statusText.color.a >= maxAlpha)
                {
                    isIncreasingAlpha = false;
                }
            }
            else
            {
                statusText.color = new Color(statusText.color.r,
                    statusText.color.g,
                    statusText.color.b,
                    statusText.color.a - alphaIncrement);

                if (statusText.color.a <= minAlpha)
                {
                    isIncreasingAlpha = true;
                }
            }
        }
        else if(statusText.text != string.Empty)
        {
            // Guarded by the check above, so the text is cleared once rather than on every frame.
            statusText.text = string.Empty;
        }
	}
}
