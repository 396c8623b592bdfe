/*
 * Makes a UI health pip pulse while marked and restores its original colour when it is not.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthPip : MonoBehaviour
{
    private bool marked;
    private bool alphaIncreasing;

    private Image image;
    private Color originalColor;

    private float alpha = 1.0f;
    private float alphaDelta = 0.012f;

    void Start()
    {
        image = GetComponent<Image>();
        originalColor = image.color;
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha bounces between about 0.05 and 0.95 in steps of 0.012 per frame, so one sweep
        // takes about 75 frames and its speed depends on frame rate.
        if (marked)
        {
            if(alpha < 0.05f)
            {
                alphaIncreasing = true;
            }
            else if(alpha > 0.95f)
            {
                alphaIncreasing = false;
            }

            if(alphaIncreasing)
            {
                alpha += alphaDelta;
            }
            else
            {
                alpha -= alphaDelta;
            }

            image.color = new Color(originalColor.r, originalColor.g, originalColor.b, alpha);
        }
        else
        {
            image.color = originalColor;
            alpha = 1.0f;
        }
    }

    /// <summary>
    /// Before Start has run, image is null and only the flag changes; otherwise the pulse restarts
    /// from full alpha.
    /// </summary>
    public void Mark(bool mark)
    {
        if(image != null)
        {
            image.color = originalColor;
            alpha = 1.0f;
        }

        marked = mark;
    }
}
