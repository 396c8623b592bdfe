/*
 * After this camera renders, copies its whole image through a material built from the
 * CameraShaders/Pixelated shader.
 */
using UnityEngine;

public class PixelatedShaderEffect : MonoBehaviour {

	private Material material;


	// Use this for initialization
	void Awake () {
		material = new Material (Shader.Find("CameraShaders/Pixelated"));
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit (source, destination, material);
	}
}
