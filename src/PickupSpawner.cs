/*
 * Places pickup prefabs on maze tiles, using the LevelGenerator found on masterObject. Start
 * launches a coroutine that polls for that generator. DelayedItemPickupsSpawn later schedules a
 * random batch, and SpawnItemAtLocation places one named item at the given tile indices. Both
 * spawn paths move the new object onto its tile through lg and parent it under this object.
 */
using System.Collections;
using UnityEngine;

public class PickupSpawner : MonoBehaviour {
	
	public GameObject masterObject;
	/// <summary>
	/// Set by FindLevelGenerator; both spawn methods need it before they run.
	/// </summary>
	LevelGenerator lg;

    public GameObject alienTabletPickup;
    public GameObject alienToolPickup;
    public GameObject alienTubePickup;
    public GameObject woodenChestPickup;

    public GameObject alienMerchantPickup;

    // Use this for initialization
    void Start () {
        StartCoroutine(FindLevelGenerator());
	}

    // Repeats each frame until the component is found; if masterObject never has one, lg
    // stays unset.
    private IEnumerator FindLevelGenerator()
    {
        do
        {
            lg = masterObject.GetComponent<LevelGenerator>();
            if (!lg) yield return null;
        }
        while(!lg);
    }

    public void DelayedItemPickupsSpawn()
    {
        // SpawnPickups reads lg, so the coroutine must have found it before these 3 seconds end.
        Invoke("SpawnPickups", 3);
    }

	void SpawnPickups () {

        GameObject pickupObject = null;
        int x;
        int y;
        int numPickupSpawns = 12;

        // Not reset per pickup, so the 128 draws are shared by the whole batch; once the count
        // passes 128, each remaining pickup is skipped.
        int iterations = 0;
        int maxIterations = 128;

        for (int i = 0; i < numPickupSpawns; i++)
        {
            do
           {
                iterations++;

                // The integer Range excludes its upper bound, so indices run from 15 to 44.
                x = Random.Range(15, 45);
                y = Random.Range(15, 45);

                // Rejects any tile whose x or y lies in 29 to 35, leaving four corner blocks of
                // the 15 to 44 square.
                if (lg.TileIsFloor(lg.mazeRoom[x, y]) && ((x <= 28 || x >= 36)
                    && (y <= 28 || y >= 36)))
                {
                    break;
                }
            }
            while (iterations < maxIterations); //failure prevention

            if(iterations <= maxIterations)
            {
                // Gives 0 to 4, one value per prefab, so the default case is never reached.
                int pickupType = Random.Range(0, 5);
                switch (pickupType)
                {
                    case 0:
                        // Each prefab gets a fixed name, the same strings that SpawnItemAtLocation
                        // matches.
                        pickupObject = GameObject.Instantiate(alienTabletPickup, new Vector3(0f, 0.5f, 0f), Quaternion.identity);
                        pickupObject.name = "AlienTablet";
                        break;
                    case 1:
                        pickupObject = GameObject.Instantiate(alienToolPickup, new Vector3(0f, 0.5f, 0f), Quaternion.identity);
                        pickupObject.name = "AlienTool";
                        break;
                    case 2:
                        pickupObject = GameObject.Instantiate(alienTubePickup, new Vector3(0f, 0.5f, 0f), Quaternion.identity);
                        pickupObject.name = "AlienTube";
                        break;
                    case 3:
                        pickupObject = GameObject.Instantiate(woodenChestPickup, new Vector3(0f, 0.5f, 0f), Quaternion.identity);
                        pickupObject.name = "WoodenChest";
                        break;
                    case 4:
                        pickupObject = GameObject.Instantiate(alienMerchantPickup, new Vector3(0f, 0.5f, 0f), Quaternion.identity);
                        pickupObject.name = "AlienMerchant";
                        break;
                    default:
                        break;
                }

                if (pickupObject)
                {
                    // Replaces the Instantiate position with the tile's position plus 0.5 up.
                    pickupObject.transform.position = lg.CalculateTilePositionFromIndices(x, y) + new Vector3(0f, 0.5f, 0f);
                    pickupObject.transform.parent = gameObject.transform;
                }
            }
        }
	}

    public void SpawnItemAtLocation(string itemName, int x, int y)
    {
        GameObject pickupObject = null;

        float offsetHeight = 0.5f;

        // An itemName that matches no case leaves pickupObject null, so nothing is spawned.
        switch (itemName)
        {
            case "AlienTablet":
                pickupObject = GameObject.Instantiate(alienTabletPickup, new Vector3(0f, 0.5f, 0f), Quaternion.identity);
                break;
            case "AlienTool":
                pickupObject = GameObject.Instantiate(alienToolPickup, new Vector3(0f, 0.5f, 0f), Quaternion.identity);
                break;
            case "AlienTube":
                pickupObject = GameObject.Instantiate(alienTubePickup, new Vector3(0f, 0.5f, 0f), Quaternion.identity);
                break;
            case "WoodenChest":
                pickupObject = GameObject.Instantiate(woodenChestPickup, new Vector3(0f, 0.5f, 0f), Quaternion.identity);
                break;
            case "AlienMerchant":
                // The merchant alone is placed with no height offset.
                pickupObject = GameObject.Instantiate(alienMerchantPickup, new Vector3(0f, 0f, 0f), Quaternion.identity);
                offsetHeight = 0f;
                break;  
            default:
                break;
        }

        if (pickupObject)
        {
            pickupObject.name = itemName;
            pickupObject.transform.position = lg.CalculateTilePositionFromIndices(x, y) + new Vector3(0f, offsetHeight, 0f);
            pickupObject.transform.parent = gameObject.transform;

            //special alien merchant work
            if (pickupObject.name == "AlienMerchant")
            {
                 pickupObject.transform.position = lg.CalculateTilePositionFromIndices(x, y) + new Vector3(0f, 0f, 0f);

            }
        }
    }

}
