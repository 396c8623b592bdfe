/*
 * Caches an armour piece's mesh, transform and MeshRenderer on Awake, so other code can toggle the
 * piece's visibility through Show and Hide without repeated component lookups. Glowing pieces also
 * have shadow casting switched off. The childOf value is set per prefab and picks a bone from the
 * ChildOf list; nothing here reads it.
 */
using System;

using UnityEngine;
using UnityEngine.Rendering;

public class ArmourPiece : MonoBehaviour
{
	[Serializable]
	public enum ChildOf
	{
		boneRoot,
		bonePelvis,
		boneSpineLower,
		boneSpineUpper,
		boneBackpack,
		boneNeck,
		boneHead,
		boneStomach,
		boneThighL,
		boneKneeL,
		boneCalfL,
		boneFootL,
		boneToeL,
		boneThighR,
		boneKneeR,
		boneCalfR,
		boneFootR,
		boneToeR,
		boneClavicleL,
		boneShoulderL,
		boneUpperArmL,
		boneElbowL,
		boneForearmL,
		boneHandL,
		boneFinger1UpperL,
		boneFinger1LowerL,
		boneFinger2UpperL,
		boneFinger2LowerL,
		boneFinger3UpperL,
		boneFinger3LowerL,
		boneFinger4UpperL,
		boneFinger4LowerL,
		boneThumbUpperL,
		boneThumbLowerL,
		boneClavicleR,
		boneShoulderR,
		boneUpperArmR,
		boneElbowR,
		boneForearmR,
		boneHandR,
		boneFinger1UpperR,
		boneFinger1LowerR,
		boneFinger2UpperR,
		boneFinger2LowerR,
		boneFinger3UpperR,
		boneFinger3LowerR,
		boneFinger4UpperR,
		boneFinger4LowerR,
		boneThumbUpperR,
		boneThumbLowerR
	}

	public ChildOf childOf; // linked in prefab
	[HideInInspector]
	public Mesh pieceMesh;
	[HideInInspector]
	public Transform pieceTransform;
	[HideInInspector]
	public MeshRenderer pieceMeshRenderer;
	public Renderer pieceRenderer; //given that some armour pieces will be glowing
	public bool glows;


	void Awake()
	{
		// Reading MeshFilter.mesh gives this object its own mesh instance, so edits made through
		// pieceMesh do not alter the shared mesh asset.
		pieceMesh = GetComponent<MeshFilter>().mesh;
		pieceTransform = transform;
		pieceMeshRenderer = GetComponent<MeshRenderer>();
		// When glows is false, pieceRenderer keeps whatever was assigned in the Inspector.
		if (glows) {
			pieceRenderer = GetComponent<Renderer> ();
			pieceRenderer.shadowCastingMode = ShadowCastingMode.Off;
			pieceMeshRenderer.shadowCastingMode = ShadowCastingMode.Off;
		}
	}

	public void Show()
	{
		pieceMeshRenderer.enabled = true;
	}

	public void Hide()
	{
		pieceMeshRenderer.enabled = false;
	}
}
