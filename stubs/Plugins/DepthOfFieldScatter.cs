// Stand-in for the depth-of-field image effect on the main camera, written for this project from
// GameController's calls. The picture is the engine's part, so it only holds what is set on it.
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour
{
    /// <summary>What the camera keeps in focus.</summary>
    public Transform focalTransform;
}
