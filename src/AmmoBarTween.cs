/*
 * Keeps an ammo count, turns it into a 0 to 1 fill fraction, and each frame eases this object's
 * fill rectangle toward that fraction inside the ammoBar frame. Both rectangles are sized from 30%
 * of screen width, so UpdateBar and TweenFill must use the same screenWidthRatio. The Tween
 * methods only move the target fraction; Update does the easing, and TweenFill redraws the width
 * and recolors the fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmmoBarTween : MonoBehaviour
{
    public GameObject ammoBar;
    RectTransform ammoBarRectTransform;
    /// <summary>
    /// Copied once in Start, so later heights keep using the bar's starting height.
    /// </summary>
    Rect ammoBarRect;

    RectTransform ammoFillRectTransform;

    public float currentAmmoFillWidth;
    float lerpSpeed;

    float fillWidthTolerance;

    int lastScreenWidth;

    float screenWidthRatio;

    /// <summary>
    /// Width that TweenFill last drew; each Update eases from this value.
    /// </summary>
    float lastAmmoFillWidth;

    public int totalAmmoCount;
    public int maxAmmoCount;

    Image ammoFillImage;

    float yellowThreshold = 0.75f;
    float orangeThreshold = 0.5f;
    float redThreshold = 0.25f;

    Color yellowColor = new Color(1f, 1f, 0f, 1f);
    Color orangeColor = new Color(1f, 0.5f, 0f, 1f);
    Color redColor = new Color(1f, 0f, 0f, 1f);
    Color fullColor;

    /// <summary>
    /// Negative, so the fill sits 8 units narrower and 8 shorter than the bar.
    /// </summary>
    int horizontalFillBarInsetBuffer = -8;
    int verticalFillBarInsetBuffer = -8;

    // Use this for initialization
    void Start()
    {
        lerpSpeed = 4f;

        totalAmmoCount = 200;
        maxAmmoCount = 200;

        lastScreenWidth = Screen.width;

        ammoBarRectTransform = ammoBar.GetComponent<RectTransform>();
        ammoBarRect = ammoBar.GetComponent<RectTransform>().rect;

        ammoFillRectTransform = gameObject.GetComponent<RectTransform>();


        screenWidthRatio = 0.3f;

        fillWidthTolerance = 0.5f;
        
        currentAmmoFillWidth = 1f;
        lastAmmoFillWidth = 1f;
        ammoFillImage = gameObject.GetComponent<Image>();
        fullColor = ammoFillImage.color;

        // Sizes the frame first, then draws the fill at fraction 1 right away, so the bar starts
        // full.
        UpdateBar();
        TweenFill(currentAmmoFillWidth);
    }

    // Update is called once per frame
    void Update()
    {
        if(lastScreenWidth != Screen.width)
        {
            lastScreenWidth = Screen.width;
            UpdateBar();
        }

        if(lastAmmoFillWidth < currentAmmoFillWidth + fillWidthTolerance)
        {
            // Example: drawn 1.0, target 0.9, a 0.016 s frame gives t = 0.064, so 0.9936 is drawn,
            // closing about 6% of the gap per frame.
            float tempWidth = Mathf.Lerp(lastAmmoFillWidth, currentAmmoFillWidth, lerpSpeed * Time.deltaTime);
            TweenFill(tempWidth);
        }
    }

    void UpdateBar()
    {
        ammoBarRectTransform.sizeDelta = new Vector2(Screen.width * screenWidthRatio, ammoBarRect.height);
    }

    public void TweenCurrentAmmoBar()
    {
        TweenAmmoBar(totalAmmoCount);
    }

    public void TweenAmmoBar(int currentAmmoCount)
    {
        // Saves the old target as the easing start; 150 of 200 then gives a target of 0.75.
        lastAmmoFillWidth = currentAmmoFillWidth;
        totalAmmoCount = currentAmmoCount;
        currentAmmoFillWidth = (float)totalAmmoCount / (float)maxAmmoCount;
    }

    public void TweenFullAmmoBar()
    {
        TweenAmmoBar(maxAmmoCount);
    }

    public void TweenAmmoCrateAmmoBar()
    {
        // 190 plus 20 is capped at 200. The drawn width is left alone, so easing carries on from
        // what is already on screen.
        if (totalAmmoCount + 20 > maxAmmoCount)
        {
            totalAmmoCount = maxAmmoCount;
        }

        else
        {
            totalAmmoCount += 20;
        }

        currentAmmoFillWidth = (float)totalAmmoCount / (float)maxAmmoCount;
    }

    public bool HaveAmmoToFire(int ammoCost)
    {
        // Only compares; no ammo is spent here.
        return (totalAmmoCount >= ammoCost);
    }

    void TweenFill(float tweenWidth)
    {
        // At fraction 0.5 on a 1000-pixel-wide screen: 0.5 * 1000 * 0.3 - 8 = 142 wide.
        ammoFillRectTransform.sizeDelta = new Vector2(tweenWidth * Screen.width * screenWidthRatio + 
            horizontalFillBarInsetBuffer, ammoBarRect.height + verticalFillBarInsetBuffer);
        // Color bands below: above 0.75 keeps the color read in Start, above 0.5 is yellow, above
        // 0.25 is orange, and anything lower is red.
        lastAmmoFillWidth = tweenWidth;
        //mini bar triggers

        if (tweenWidth <= yellowThreshold &&
            tweenWidth > orangeThreshold)
        {
            ammoFillImage.color = yellowColor;
        }
        else if (tweenWidth <= orangeThreshold &&
            tweenWidth > redThreshold)
        {
            ammoFillImage.color = orangeColor;
        }
        else if (tweenWidth <= redThreshold)
        {
            ammoFillImage.color = redColor;
        }
        else
        {
            ammoFillImage.color = fullColor;
        }
    }
}
