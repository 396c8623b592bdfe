// Stand-ins for the grid navigation add-on's markers (the ring under the selected unit and the
// attack range marker), written for this project from GameController's calls. Drawing is the
// engine's part, so they only hold what they are told to show.
using UnityEngine;

/// <summary>The marker under the selected unit.</summary>
public class SelectionIndicator : MonoBehaviour
{
    private Transform target;
    private bool shown;

    /// <summary>Shows the marker at target, which it keeps.</summary>
    public void Show(Transform target)
    {
        this.target = target;
        shown = target != null;
        if (shown)
        {
            transform.position = target.position;
        }
    }

    /// <summary>Hides the marker.</summary>
    public void Hide()
    {
        target = null;
        shown = false;
    }


}

/// <summary>The marker of a unit's attack range, as a filled area and as an outline.</summary>
public class RadiusMarker : MonoBehaviour
{
    private Vector3 center;
    private int radius;
    private bool option;
    private bool shown;
    private bool outlineShown;

    /// <summary>Shows the range of radius tiles around position (the third value is kept as given).</summary>
    public void Show(Vector3 position, int radius, bool option)
    {
        Hold(position, radius, option);
        shown = true;
    }

    /// <summary>Shows the outline of the range of radius tiles around position.</summary>
    public void ShowOutline(Vector3 position, int radius, bool option)
    {
        Hold(position, radius, option);
        outlineShown = true;
    }

    /// <summary>Hides the range and its outline.</summary>
    public void HideAll()
    {
        shown = false;
        outlineShown = false;
    }





    void Hold(Vector3 position, int radius, bool option)
    {
        center = position;
        this.radius = radius;
        this.option = option;
    }
}
