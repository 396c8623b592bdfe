using UnityEngine;

/// <summary>
/// Marks an item pickup. PickupSpawner instantiates the pickups under "_PickupSpawner", and
/// SaveManager.SaveFile finds them there by this component to save their names and tiles.
/// A marine that walks onto the pickup's tile takes it, for score and a line over the marine.
/// </summary>
public class PickupBehavior : MonoBehaviour {

    void Update () {
        foreach (GameObject marine in GameObject.FindGameObjectsWithTag("Player"))
        {
            Unit unit = marine.GetComponent<Unit>();
            Vector3 offset = marine.transform.position - transform.position;
            if (unit && Mathf.Abs(offset.x) < 0.5f && Mathf.Abs(offset.z) < 0.5f)
            {
                bool merchant = name == "AlienMerchant";
                unit.gm.ModScore(merchant ? GAME_MAIN.PlayerScoreRatings.MerchantsFound : GAME_MAIN.PlayerScoreRatings.ItemsPickedUp, 1);
                unit.TriggerPickupDialogue(marine, merchant ? "Found a merchant!" : "Picked up " + name + "!");
                Destroy(gameObject);
                return;
            }
        }
    }
}
