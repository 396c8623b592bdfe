/*
 * Groups the armour pieces of one body region so they can be tinted or given a glow material
 * together. Pieces with glows set take the glow material and keep their vertex colours.
 */
using UnityEngine;

public class ModularArmourSet : MonoBehaviour {

    [System.Serializable]
    public enum ArmourTypes { head, torso, legs, arms, pack }
    public ArmourTypes armourType;
    public Color32 tintColour;
    public ArmourPiece[] armourPieces;
    [HideInInspector]
    public Transform thisTransform;

    void Start()
    {
        thisTransform = transform;
    }

    /// <summary>
    /// Overwrites every vertex colour of each non-glowing piece's mesh with tintColour; a null
    /// array entry throws.
    /// </summary>
    [ContextMenu("Set Tint Colour")]
    public void SetVertexColourTint()
    {
        for (int i = 0; i < armourPieces.Length; i++)
        {
            if (!armourPieces[i].glows)
            {
                Color32[] recolouredVertices = new Color32[armourPieces[i].pieceMesh.vertexCount];
                for (int j = 0; j < armourPieces[i].pieceMesh.vertexCount; j++)
                {
                    recolouredVertices[j] = tintColour;
                }
                armourPieces[i].pieceMesh.colors32 = recolouredVertices;
            }
        }
    }

    /// <summary>
    /// Assigns glowMaterial only to the Renderer of each glowing piece.
    /// </summary>
    public void SetGlowMaterial(Material glowMaterial)
    {
        for (int i = 0; i < armourPieces.Length; i++)
        {
            if (armourPieces[i].glows)
            {
                armourPieces[i].GetComponent<Renderer>().material = glowMaterial;
            }
        }
    }

    public void DestroyMe()
    {
    }

}
