/*
 * Builds a 12 by 12 grid of navigation tile nodes under a map, one for each cell of an integer
 * maze array. Each node gets a sequential index and is stored at that index in the map's node
 * cache. Cell values are read as NodeType, and space, floor and wall are mapped to tile types.
 */
using UnityEngine;

public class SpaceBattleLevelGenerator : MonoBehaviour {
	public MapNav map;
	public GameObject nodePrefab;
	private int[,] mazeRoom;
	private int mazeDimension = 12;

	[System.Serializable]
	public enum NodeType{
		space, floor, wall, openedDoor, closedDoor, blackSpace, destroyed
	}

	private void InitiateSpaceBattleLevel(){
		// A new array is all zeros, which is NodeType.space, so every cell maps to the water tile
		// type.
		mazeRoom = new int[mazeDimension, mazeDimension];

		// Count node index
		int count = 0;
		
		// Create tiles for ground floor
		for(int j=0; j < mazeDimension; j++) {
			for (int k = 0; k < mazeDimension; k++) {
				CreateTileNodeInLevelMapNav (mazeRoom [j, k], j, k, count);
				// The count runs row by row, so cell (j, k) gets index j * 12 + k; for example,
				// (1, 2) gets 14, which is also its slot in nodesCache.
				count++;
			}
		}
	}

	private void CreateTileNodeInLevelMapNav(int tileType, int x, int y, int count){
		GameObject node;
		node = Instantiate(nodePrefab, CalculateTilePositionFromIndices(x, y), Quaternion.identity);
		node.name = "node_" + x + "_" + y;
		node.layer = map.tilesLayer;
		node.tag = "Node";

		float width = map.tileSpacing, height = map.tileSpacing;
		node.transform.parent = map.transform;
		// The local position replaces the position given at instantiation and spaces nodes by
		// tileSpacing along x and z.
		node.transform.localPosition = new Vector3 (x * width, 0, y * height);
		node.transform.localScale = new Vector3 (map.tileSize, map.tileSize, map.tileSize);

		// Set idx + mapnav
		TileNode t = node.GetComponent<TileNode>();
		t.idx = count;
		t.mapnav = map;
		// Any other node type leaves tileTypeMask as it is on the prefab.
		switch ((NodeType)tileType) {
		case NodeType.space:
			t.tileTypeMask = TileNode.TileType.Water;
			break;
		case NodeType.floor:
			t.tileTypeMask = TileNode.TileType.Normal;
			break;
		case NodeType.wall:
			t.tileTypeMask = TileNode.TileType.Wall;
			break;
		}

		node.GetComponent<Collider>().enabled = false;
		node.GetComponent<MeshRenderer>().enabled = true;

		map.nodesCache[count] = node;
	}

	private Vector3 CalculateTilePositionFromIndices(int x, int y){
		Vector3 position = new Vector3 ();
		return position;
	}
}
