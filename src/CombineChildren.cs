/*
 * Merges child meshes into static "Combined mesh" children, one per material and vertex-limited
 * chunk, and rewrites the level grid when wall tiles are destroyed. CombineChildrenIntoOne groups
 * the children's MeshFilters by material, cuts each group into chunks, builds one child per chunk
 * and then destroys every other child. SquashWallTile flattens a wall tile's meshes, disables its
 * collider, drops a random floor tile from LevelGenerator under it and removes the blackCube_ and
 * destroyedTileMarker_ objects named after its coordinates. FlagDestroyedTileAsFloor then marks
 * the matching grid node as Normal, records the cell as destroyed in LevelGenerator.mazeRoom, and
 * places markers on blocked neighbour cells. Scene objects are found by name, including
 * "MasterObject", "_FloorObjects" and "node_x_z".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class CombineChildren : MonoBehaviour {

	public GameObject destroyedTilePrefab;

	private MeshFilter[] deformingMeshFilters;
	private Mesh[] deformingMeshes;
	private Vector3[] originalVertices;
	private Vector3[] displacedVertices;

	LevelGenerator lg;

	GameObject _FloorObjects;

	/// <summary>
	/// This threshold is checked against a running vertex total in the chunking loop. Raising it
	/// toward Unity's 65535-vertex limit for 16-bit index meshes risks meshes that cannot be
	/// indexed.
	/// </summary>
	int maxVertexCount = 32000; //maximum unity vertices to combine is ~64k

	public void CombineChildrenIntoOne()
	{
		// Keys come from every shared material of every child renderer, so a key can end up with
		// an empty list; such a list yields no mesh because the final remainder check fails for a
		// zero-length array.
		Dictionary<Material, List<CombineInstance>> combines = new Dictionary<Material, List<CombineInstance>>();

		//Create initial CombineInstance material list	
		//get a list of all children MeshRenderers that we want to combine
		foreach(MeshRenderer mr in GetComponentsInChildren<MeshRenderer>())
		{
			for(int i = 0; i < mr.sharedMaterials.Length; i++)
			{
				Material mat = mr.sharedMaterials[i];
				if(mat != null && !combines.ContainsKey(mat))
				{
					combines.Add(mat, new List<CombineInstance>());
				}
			}
		}

		//fill each combine, add matching materals
		foreach(MeshFilter mf in GetComponentsInChildren<MeshFilter>())
		{
			if(mf.sharedMesh != null)
			{
				CombineInstance ci = new CombineInstance();
				ci.mesh = mf.sharedMesh;
				// The matrix maps each child into this object's local space, so the combined
				// child, placed at an identity local transform, reproduces the original world
				// placement.
				ci.transform = transform.worldToLocalMatrix * mf.transform.localToWorldMatrix;

				// Each mesh goes into the list of its renderer's first shared material. The
				// renderer is then disabled so the mesh stops drawing before the child is
				// destroyed.
				combines[mf.GetComponent<Renderer>().sharedMaterial].Add(ci);
				mf.GetComponent<Renderer>().enabled = false;
			}
		}

		//create combined meshes so that each material is only used once
		for(int i = 0; i < combines.Count; i++)
		{
			Material currentMaterial = combines.ElementAt(i).Key;
			CombineInstance[] currentCombine = combines[currentMaterial].ToArray();
			int currentVertexCount = 0;
			int currentSubCombineIndex = 0;

			for(int j = 0; j < currentCombine.Length; j++)
			{
				currentVertexCount += currentCombine[j].mesh.vertexCount;
				// A chunk is cut when the running total reaches the limit. For example, with
				// 12000-vertex meshes the third mesh brings the total to 36000, so meshes 0 and 1
				// are combined and the next chunk starts at mesh 2.
				if(currentVertexCount >= maxVertexCount)
				{
					CreateCombinedMesh(SubCombineInstanceArray(currentCombine, currentSubCombineIndex, j-1), currentMaterial, true, true);         
					currentSubCombineIndex = j;
					currentVertexCount = 0; //reset current vertex count
				}
			}

			// Combines whatever remains from the last cut through the end of the list.
			if(currentSubCombineIndex < currentCombine.Length)
			{
				CreateCombinedMesh(SubCombineInstanceArray(currentCombine, currentSubCombineIndex, currentCombine.Length-1), currentMaterial, true, true);
			}
		}

		//Destroy children surplus to requirements
		foreach(Transform child in transform)
		{
			// The name check keeps every chunk child created above. Destroy takes effect later in
			// the frame, so removing children while looping over the transform does not disturb
			// the loop.
			if(child.gameObject.name != "Combined mesh")
			{
				Destroy(child.gameObject, 0);
			}
		}
	}

	void CreateCombinedMesh(CombineInstance[] cisa, Material material, bool mergeSubMeshes, bool useMatrices)
	{
		GameObject combinedMesh = new GameObject("Combined mesh");
		// The combine matrices are in this object's local space, so the child must sit at identity
		// position, rotation and scale under this object.
		combinedMesh.transform.parent = transform; //make combine object master
		combinedMesh.transform.localPosition = Vector3.zero;
		combinedMesh.transform.localRotation = Quaternion.identity;
		combinedMesh.transform.localScale = Vector3.one;
		// mergeSubMeshes true produces a single submesh, which matches the single material
		// assigned next.
		combinedMesh.AddComponent<MeshFilter>().mesh.CombineMeshes(cisa, mergeSubMeshes, useMatrices);
		combinedMesh.AddComponent<MeshRenderer>().material = material;
		combinedMesh.isStatic = true;
	}

	CombineInstance[] SubCombineInstanceArray(CombineInstance[] combine, int startIndex, int stopIndex)
	{
		// Both indices are inclusive: start 2 and stop 4 copy three instances.
		CombineInstance[] returnCombine = new CombineInstance[stopIndex - startIndex + 1];
		for(int i = startIndex; i <= stopIndex; i++)
		{
			returnCombine[i-startIndex] = combine[i];
		}
		return returnCombine;
	}

	public void DelayedDeformEnvironmentMesh()
	{
	}

	/// <summary>
	/// Picks 32 random filters, and the same filter can be picked more than once, deforming it
	/// again. Reading .mesh gives each filter its own mesh instance, so the shared asset is left
	/// unchanged.
	/// </summary>
	void DeformEnvironmentMesh()
	{
		deformingMeshFilters = GetComponentsInChildren<MeshFilter>();
		deformingMeshes = new Mesh[deformingMeshFilters.Length];
		originalVertices = new Vector3[deformingMeshFilters.Length];
		displacedVertices = new Vector3[deformingMeshFilters.Length];

		int meshToDeform, tilesToDestroy = 32;
		for(int d = 0; d < tilesToDestroy; d++)
		{
			meshToDeform = Random.Range(0, deformingMeshFilters.Length);
			deformingMeshes[meshToDeform] = deformingMeshFilters[meshToDeform].mesh;
			originalVertices = deformingMeshes[meshToDeform].vertices;
			displacedVertices = DeformVertices(originalVertices);
			deformingMeshes[meshToDeform].vertices = displacedVertices;
			// The bounds must be recalculated for culling and the normals for lighting once the
			// vertices have moved.
			deformingMeshes[meshToDeform].RecalculateBounds();
			deformingMeshes[meshToDeform].RecalculateNormals();

			// Each deformed tile's position is also recorded in the grid, the same as a squashed
			// wall.
			FlagDestroyedTileAsFloor(deformingMeshFilters[meshToDeform].gameObject.transform.position);
		}
	}

	Vector3[] DeformVertices(Vector3[] vertices)
	{
		Vector3[] displacedVertices = new Vector3[vertices.Length];
		for(int v = 0; v < displacedVertices.Length; v++)
		{
			displacedVertices[v] = new Vector3(
				originalVertices[v].x + GetRandomDeltaVertexZPosition(originalVertices[v].x),
				originalVertices[v].y + GetRandomDeltaVertexYPosition(),
				originalVertices[v].z + GetRandomDeltaVertexZPosition(originalVertices[v].z));
		}
		return displacedVertices;
	}

	/// <summary>
	/// Lowers each vertex by 0.95–0.99 and pulls x and z toward zero by 0.1–0.2. For example, (0.5,
	/// 1, -0.5) becomes roughly (0.35, 0.03, -0.35).
	/// </summary>
	Vector3[] DeformInitialVertices(Vector3[] initialVertices)
	{
		Vector3[] displacedVertices = new Vector3[initialVertices.Length];
		for(int v = 0; v < displacedVertices.Length; v++)
		{
			displacedVertices[v] = new Vector3(
				initialVertices[v].x + GetRandomDeltaVertexZPosition(initialVertices[v].x),
				initialVertices[v].y + GetRandomDeltaVertexYPosition(),
				initialVertices[v].z + GetRandomDeltaVertexZPosition(initialVertices[v].z));
		}
		return displacedVertices;
	}

	float GetRandomDeltaVertexXPosition(float x)
	{
		if(x < 0f)
		{
			return Random.Range(0.01f, 0.02f);
		}
		return Random.Range(-0.02f, -0.01f);
	}

	float GetRandomDeltaVertexYPosition()
	{
		return Random.Range(-0.99f, -0.95f);
	}

	/// <summary>
	/// The sign of the result is opposite to the coordinate's sign, so the offset always moves the
	/// coordinate toward the local origin.
	/// </summary>
	float GetRandomDeltaVertexZPosition(float z)
	{
		if(z < 0f)
		{
			return Random.Range(0.2f, 0.1f);
		}
		return Random.Range(-0.2f, -0.1f);
	}

	/// <summary>
	/// Squashing must come first, because FlagDestroyedTileAsFloor then records the cell and adds
	/// markers around it.
	/// </summary>
	public void DestroyWallTile(GameObject wallTile)
	{
		SquashWallTile(wallTile);
		FlagDestroyedTileAsFloor(wallTile.transform.position);
	}

	public void SquashWallTile(GameObject wallTile)
	{
		// This local array shadows the field of the same name, so DeformEnvironmentMesh's state is
		// untouched.
		MeshFilter[] deformingMeshFilters = wallTile.GetComponentsInChildren<MeshFilter>();

		Vector3[] displacedVertices = new Vector3[]{Vector3.zero};
		for(int m = 0; m < deformingMeshFilters.Length; m++)
		{
			displacedVertices = DeformInitialVertices(deformingMeshFilters[m].mesh.vertices);
			deformingMeshFilters[m].mesh.vertices = displacedVertices;
			deformingMeshFilters[m].mesh.RecalculateBounds();
			deformingMeshFilters[m].mesh.RecalculateNormals();
		}

		BoxCollider boxCollider = wallTile.GetComponent<BoxCollider>();
		if(boxCollider != null)
		{
			// With its collider disabled, the flattened wall no longer blocks movement or
			// raycasts.
			boxCollider.enabled = false;
		}

		if(lg == null)
		{
			// The LevelGenerator is looked up on "MasterObject" once and cached in lg for the
			// later calls.
			lg = GameObject.Find("MasterObject").GetComponent<LevelGenerator>();
		}

		if(lg != null)
		{
			// The new floor tile sits 0.1 below the wall's position.
			GameObject newFloorTile = Instantiate(lg.GetRandomFloorTile(), wallTile.transform.position + new Vector3(0f, -0.1f, 0f), Quaternion.identity);
			newFloorTile.isStatic = true;
			GameObject _floorObjects = GameObject.Find("_FloorObjects");
			if(_floorObjects != null)
			{
				newFloorTile.transform.parent = _floorObjects.transform;
			}
		}

		// The name uses the unrounded float coordinates, so it matches objects named with the same
		// formatting; for example, a wall at x 3, z 7 gives blackCube_3_7.
		GameObject blackCube = GameObject.Find("blackCube_" + wallTile.transform.position.x + "_" + wallTile.transform.position.z);
		if(blackCube != null)
		{
			Destroy(blackCube, 0f);
		}

		GameObject destroyedTileMarker = GameObject.Find("destroyedTileMarker_" + wallTile.transform.position.x + "_" + wallTile.transform.position.z);
		if(destroyedTileMarker != null)
		{
			Destroy(destroyedTileMarker, 0f);
		}
	}

	void FlagDestroyedTileAsFloor(Vector3 tilePosition)
	{
		
		// The casts truncate, so x 3.9 looks up node_3_….
		GameObject tileObject = GameObject.Find("node_" + (int)tilePosition.x + "_" + (int)tilePosition.z);
		if(tileObject != null)
		{
			tileObject.GetComponent<TileNode>().tileTypeMask = TileNode.TileType.Normal;
		}

		//flag in levelGenerator.mazeRoom so we can persist destroyed tiles between play throughs by replicating them on level gen
		if(lg == null)
		{
			lg = GameObject.Find("MasterObject").GetComponent<LevelGenerator>();
		}
		// Marks the cell as destroyed so the level generator can replicate the destroyed tile on the
		// next play through.
		lg.mazeRoom[(int)tilePosition.x, (int)tilePosition.z] = (int)LevelGenerator.NodeType.destroyed;

		// Spawns markers on the neighbouring blocked cells of this tile.
		CreateAdjacentTileBlockersAtPosition(tilePosition);
	}

	void DestroyAllDestroyedTileMarkersAtPosition(Vector3 tilePosition)
	{
		for(int c = 0; c < 4; c++) //4 walls around every floor tile suffix _0: West wall, _1: North Wall, _2: East Wall, _3: South Wall
		{
			GameObject destroyedTileMarker = GameObject.Find("destroyedTileMarker_" + tilePosition.x + "_" + tilePosition.z);
			if(destroyedTileMarker != null)
			{
				Destroy(destroyedTileMarker, 0f);
			}
		}
	}

	/// <summary>
	/// Places a destroyedTilePrefab marker at height 0.5 under _FloorObjects, which must exist in
	/// the scene.
	/// </summary>
	void CreateDestroyedTileAtPosition(Vector3 tilePosition)
	{
		//look for _FloorObjects, assign as parent
		if(_FloorObjects == null)
		{
			_FloorObjects = GameObject.Find("_FloorObjects");
		}
		Vector3 destroyedTileMarkerPosition = new Vector3(tilePosition.x, 0.5f, tilePosition.z);
		GameObject destroyedTile = Instantiate(destroyedTilePrefab, destroyedTileMarkerPosition, Quaternion.identity);
		destroyedTile.isStatic = true;
		destroyedTile.name = "destroyedTileMarker_" + tilePosition.x + "_" + tilePosition.z;
		destroyedTile.transform.parent = _FloorObjects.transform;
	}

	/// <summary>
	/// Scans every mazeRoom cell marked destroyed and removes the blackCube_ and
	/// destroyedTileMarker_ objects at that cell, using the grid's second index as z.
	/// </summary>
	void ClearObsoleteTileMarkers()
	{
		for(int x = 0; x < lg.mazeDimension; x++)
		{
			for(int y = 0; y < lg.mazeDimension; y++)
			{
				if(lg.mazeRoom[x, y] == (int)LevelGenerator.NodeType.destroyed)
				{
					for(int c = 0; c < 4; c++) //4 walls around every floor tile suffix _0: West wall, _1: North Wall, _2: East Wall, _3: South Wall
					{
						GameObject blackCube = GameObject.Find("blackCube_" + x + "_" + y);
						if(blackCube != null)
						{
							Destroy(blackCube, 0f);
						}
						GameObject destroyedTileMarker = GameObject.Find("destroyedTileMarker_" + x + "_" + y);
						if(destroyedTileMarker != null)
						{
							Destroy(destroyedTileMarker, 0f);
						}
					}
				}
			}
		}
	}

	public void CreateAdjacentTileBlockersAtPosition(Vector3 tilePosition)
	{
		//look for _FloorObjects, assign as parent
		if(_FloorObjects == null)
		{
			_FloorObjects = GameObject.Find("_FloorObjects");
		}

		if(lg == null)
		{
			lg = GameObject.Find("MasterObject").GetComponent<LevelGenerator>();
		}

		// Rounds to the nearest integer, unlike the truncation in FlagDestroyedTileAsFloor: x 3.6
		// gives 4 here but 3 there.
		List<Vector2> adjacentBlockedTiles = lg.GetAdjacentBlockedTiles(Mathf.RoundToInt(tilePosition.x), Mathf.RoundToInt(tilePosition.z)); //pass _x, _z off of vec3 tilePosition
		for(int c = 0; c < adjacentBlockedTiles.Count; c++)
		{
			GameObject adjacentBlackCube = GameObject.Find("blackCube_" + adjacentBlockedTiles[c].x + "_" + adjacentBlockedTiles[c].y);
			// A marker is spawned only for a blocked neighbour that has no blackCube_ object under
			// the same coordinates.
			if(adjacentBlackCube == null)
			{
				GameObject destroyedTile = Instantiate(destroyedTilePrefab, new Vector3(adjacentBlockedTiles[c].x, 0.5f, adjacentBlockedTiles[c].y), Quaternion.identity);
				destroyedTile.isStatic = true;
				destroyedTile.name = "destroyedTileMarker_" + adjacentBlockedTiles[c].x + "_" + adjacentBlockedTiles[c].y;
				destroyedTile.transform.parent = _FloorObjects.transform;
			}
		}
	}
}
