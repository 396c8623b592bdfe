using UnityEngine;

/// <summary>
/// Marks an item pickup. PickupSpawner instantiates the pickups under "_PickupSpawner", and
/// SaveManager.SaveFile finds them there by this component to save their names and tiles.
/// </summary>
public class PickupBehavior : MonoBehaviour {

}
