/*
 * Pulses the alpha of this object's Text between about 0.3 and 0.7, stepping 0.003 per frame and
 * reversing direction 0.35 s after the alpha reaches either bound.
 */
using UnityEngine;

public class PulsingTextAlpha : MonoBehaviour
{
    float targetAlpha;
    float alphaDelta;
    float minAlpha;
    float maxAlpha;
    bool alphaIncreasing;
    float alphaPeakValleyDelay;

    void Start()
    {
        // The pulse starts from the Text's own alpha and climbs, because alphaIncreasing starts
        // true.
        targetAlpha = gameObject.GetComponent<UnityEngine.UI.Text>().color.a;
        alphaDelta = 0.003f;
        minAlpha = 0.3f;
        maxAlpha = 0.7f;
        alphaIncreasing = true;
        alphaPeakValleyDelay = 0.35f;        
    }
   
	void Update ()
    {
        if(gameObject.GetComponent<UnityEngine.UI.Text>().color.a >= maxAlpha)
        {
            // Called on every frame the alpha sits at or beyond a bound, while the step keeps
            // going during the 0.35 s wait. At 60 fps that is about 21 extra steps, so the peak
            // lands near 0.76 and the low point near 0.24.
            Invoke("SetAlphaDecreasing", alphaPeakValleyDelay);
        }
        else if (gameObject.GetComponent<UnityEngine.UI.Text>().color.a <= minAlpha)
        {
            Invoke("SetAlphaIncreasing", alphaPeakValleyDelay);
        }

        if (alphaIncreasing)
        {
            targetAlpha += alphaDelta;
        }
        else
        {
            targetAlpha -= alphaDelta;
        }

        Color currentColor = new Color(gameObject.GetComponent<UnityEngine.UI.Text>().color.r,
            gameObject.GetComponent<UnityEngine.UI.Text>().color.g,
            gameObject.GetComponent<UnityEngine.UI.Text>().color.b, targetAlpha);

        gameObject.GetComponent<UnityEngine.UI.Text>().color = currentColor;
	}

    void SetAlphaIncreasing()
    {
        alphaIncreasing = true;
    }

    void SetAlphaDecreasing()
    {
        alphaIncreasing = false;
    }
    
}
