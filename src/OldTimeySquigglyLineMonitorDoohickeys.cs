/*
 * Start looks up the shader by name and wraps it in a material. OnRenderImage, which Unity calls
 * with each rendered camera frame, then copies every public field and the current time into that
 * material before blitting through it. SetHighMarines is the only code here that turns the effect
 * on, and it loads a fixed preset.
 */
using UnityEngine;

/// <summary>
/// Full-screen post effect that passes the public fields to a shader each frame; until isRunning is
/// set it passes the image through unchanged.
/// </summary>
public class OldTimeySquigglyLineMonitorDoohickeys : MonoBehaviour {

    /// <summary>
    /// Private and set only by SetHighMarines, so once the effect is turned on it stays on.
    /// </summary>
    private bool isRunning;
    private Shader shader;
    private Material material;
    public float squiggleSize1;
    public float squiggleSpeed1;
    public float squiggleSize2;
    public float squiggleSpeed2;
    public float squiggleAmount;
    public float vignetteSize;
    public float vignetteFade;
    public float vignetteEdgeRounding;
    public Vector2 redOffset;
    public Vector2 blueOffset;
    public Vector2 greenOffset;

    // Use this for initialization
    void Start () {

        shader = Shader.Find("Custom/Old Timey Squiggly Line Monitor Doohickeys");
        material = new Material(shader);

    }

    void OnRenderImage(RenderTexture source, RenderTexture destination) {
        
        // While not running, the image is passed through unchanged.
        if (isRunning) {

            // Time.time in seconds drives the squiggle animation; each string must match a
            // property name in the shader.
            material.SetFloat("time", Time.time);
            material.SetFloat("squiggleSize1", squiggleSize1);
            material.SetFloat("squiggleSpeed1", squiggleSpeed1);
            material.SetFloat("squiggleSize2", squiggleSize2);
            material.SetFloat("squiggleSpeed2", squiggleSpeed2);
            material.SetFloat("squiggleAmount", squiggleAmount);
            material.SetFloat("vignetteSize", vignetteSize);
            material.SetFloat("vignetteFade", vignetteFade);
            material.SetFloat("vignetteEdgeRounding", vignetteEdgeRounding);
            material.SetVector("redOffset", redOffset);
            material.SetVector("blueOffset", blueOffset);
            material.SetVector("greenOffset", greenOffset);
            Graphics.Blit(source, destination, material);

        } else {
            Graphics.Blit(source, destination);
        }

    }

    /// <summary>
    /// Overwrites any values set in the Inspector, so the preset applies from the next rendered
    /// frame.
    /// </summary>
    public void SetHighMarines() {

        isRunning = true;

        squiggleSize1 = 0.1f;
        squiggleSpeed1 = -0.1f;
        squiggleSize2 = 450f;
        squiggleSpeed2 = 0.1f;
        squiggleAmount = -0.1f;
        vignetteSize = 0f;
        vignetteFade = 0f;
        vignetteEdgeRounding = 23f;
        redOffset = new Vector2(0.01f, 0f);
        blueOffset = new Vector2(0.01f, 0f);
        greenOffset = new Vector2(0.01f, 0f);

    }

}
