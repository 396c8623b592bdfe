/*
 * Reshapes a terrain mesh once at start. Each vertex gets a Perlin-noise height, and then clusters
 * of four vertices are forced to one shared height. The edited array is written back, normals and
 * bounds are recomputed, and the same mesh goes to the MeshCollider so collisions follow the new
 * surface.
 */
using System.Collections.Generic;
using UnityEngine;

public class DynamicTerrainGenerator : MonoBehaviour {
	public GameObject terrainPlane;


	// Use this for initialization
	void Start () {


		int gridWidthSize = 32;


		Vector3[] vertices = terrainPlane.transform.GetComponent<MeshFilter>().mesh.vertices;
		for (int i = 0; i < vertices.Length; ++i) {
			// Sampling at x / 3 and z / 3 spreads the noise over about three mesh units, and
			// scaling by 3 puts heights roughly between 0 and 3.
			vertices[i] = new Vector3 (vertices [i].x, Mathf.PerlinNoise (vertices [i].x / 3.0f, vertices [i].z / 3.0f) * 3.0f, vertices [i].z);
		}

		int fireCounter = gridWidthSize;
		List<int> alreadyOnFire = new List<int> ();
		// 32 picks are made. Picks below index 34 are skipped without a retry, so subtracting 1,
		// 33 and 34 never goes negative; for example, pick 34 touches vertices 34, 33, 1 and 0.
		for (int i = 0; i < fireCounter; ++i) {
			int randomIndex = Random.Range (0, vertices.Length);
			if (randomIndex - (fireCounter + 2) < 0) {
				continue;
			}
			// A new cluster is raised to three times the picked vertex's height. If the pick was
			// touched before, its current height is used instead.
			float fireHeightOffset = vertices [randomIndex].y * 3.0f;

			for (int k = 0; k < alreadyOnFire.Count; ++k) {
				if (randomIndex == alreadyOnFire [k]) {
					fireHeightOffset = vertices [alreadyOnFire [k]].y;
					break;
				}
			}

			alreadyOnFire.Add (randomIndex);
			vertices [randomIndex] = new Vector3 (vertices [randomIndex].x, fireHeightOffset, vertices [randomIndex].z);

			randomIndex -= 1;
			alreadyOnFire.Add (randomIndex);
			vertices [randomIndex] = new Vector3 (vertices [randomIndex].x, fireHeightOffset, vertices [randomIndex].z);

			randomIndex -= gridWidthSize;
			alreadyOnFire.Add (randomIndex);
			vertices [randomIndex] = new Vector3 (vertices [randomIndex].x, fireHeightOffset, vertices [randomIndex].z);

			randomIndex -= 1;
			alreadyOnFire.Add (randomIndex);
			vertices [randomIndex] = new Vector3 (vertices [randomIndex].x, fireHeightOffset, vertices [randomIndex].z);

		}


		// MeshCollider.sharedMesh is set only after the vertices, normals and bounds are updated,
		// so the collider takes the final shape.
		terrainPlane.transform.GetComponent<MeshFilter>().mesh.vertices = vertices;
		terrainPlane.transform.GetComponent<MeshFilter>().mesh.RecalculateNormals ();
		terrainPlane.transform.GetComponent<MeshFilter>().mesh.RecalculateBounds ();
		MeshCollider meshCollider = terrainPlane.GetComponent<MeshCollider> ();
		meshCollider.sharedMesh = terrainPlane.transform.GetComponent<MeshFilter>().mesh;

	}
}
