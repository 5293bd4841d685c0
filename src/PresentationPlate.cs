/*
 * Holds one presentation plate: serialized setup (prefab, stand offset, material type) plus
 * runtime fields for its spawned instance, its scales, its lift and the 0-to-1 animation timers
 * that PlateSwitching drives. Init spawns the instance and derives the rest, DoShadow and
 * RemoveShadow create and release its single shadow, and Clone makes a shallow copy around the
 * same instance.
 */
using System;
using UnityEngine;

[Serializable]
public class PresentationPlate
{
	public enum PlateType
	{
		None = 0,
		Porcelain,
		Wood
	}

	private static int _OverallIndex = 0;

	public GameObject prefab;
	public Vector3 plateStandOffset;
	public PlateType plateType;

	[NonSerialized] public FoodGrid foodGrid;
	[NonSerialized] public GameObject instanceGameObject;
	[NonSerialized] public Transform instanceTransform;
	[NonSerialized] public MeshFilter instanceMeshFilter;
	[NonSerialized] public Renderer instanceRenderer;
	[NonSerialized] public Bounds instanceRendererBounds;
	[NonSerialized] public Quaternion initRotation;
	/// <summary>
	/// The prefab's scale at spawn, which is the plate's size on the turntable.
	/// </summary>
	[NonSerialized] public Vector3 presentationScale;
	[NonSerialized] public Quaternion rotationOnTurntable;
	[NonSerialized] public Transform standPositionTransform;
	[NonSerialized] public Quaternion stackRotation;
	/// <summary>
	/// Half of presentationScale, set in Init.
	/// </summary>
	[NonSerialized] public Vector3 stackScale;

	/// <summary>
	/// Vertical offset added above the plate's base position while it is dragged, scrapped or
	/// switched in.
	/// </summary>
	[NonSerialized] public float lift = 0f;
	[NonSerialized] public float appearPlateT = 0f;
	[NonSerialized] public float scrapPlateT = 0f;
	[NonSerialized] public float stackJumpT = 0f;
	/// <summary>
	/// Scale at the moment a switch began, used as the start of the fly-in scale blend.
	/// </summary>
	[NonSerialized] public Vector3 scaleOnSelect;

	[NonSerialized] public Vector3 turntableOffset;
	[NonSerialized] public Vector3 conveyorBeltOffset;
	[NonSerialized] public Quaternion rotationInPlateStack;
	[NonSerialized] public float heightInPlateStack;
	[NonSerialized] public int index;

	[NonSerialized] public ShadowManager.Shadow shadow;

	public void Init(Transform parent, int index)
	{
		// Spawns at the parent's position with the prefab's own rotation, then parents it; the
		// rotation and scale read after that become initRotation and presentationScale.
		instanceGameObject = GameObject.Instantiate(prefab, parent.position, prefab.transform.rotation) as GameObject;
		_OverallIndex++;
		instanceTransform = instanceGameObject.transform;
		instanceTransform.parent = parent;
		initRotation = instanceTransform.rotation;
		presentationScale = instanceTransform.localScale;
		stackScale = presentationScale * 0.5f;
		this.index = index;
		shadow = null;

		instanceRenderer = instanceGameObject.GetComponentInChildren<Renderer>();
		instanceMeshFilter = instanceGameObject.GetComponentInChildren<MeshFilter>();
		instanceRendererBounds = instanceRenderer.bounds;

		// Needs a FoodGrid on the prefab root and a Renderer and MeshFilter somewhere below it;
		// the grid supplies both offsets.
		foodGrid = instanceGameObject.GetComponent<FoodGrid>();

		turntableOffset = foodGrid.turntableOffset;
		conveyorBeltOffset = foodGrid.conveyorBeltOffset;

		// Stays hidden until the plate is placed on a stand or chosen.
		instanceGameObject.SetActive(false);
	}

	public void DoShadow()
	{
		// Creates at most one shadow; further calls do nothing until RemoveShadow clears it.
		if (shadow == null)
		{
			shadow = ShadowManager.DoShadowFor(this.instanceGameObject, new Vector3(1.01f, 0.1f, 1.01f), 1);

			shadow.SetMesh(instanceMeshFilter.sharedMesh);
			shadow.FollowRotation();
			// Offset y is the mesh's lowest point: center 0.02 with extents 0.01 gives 0.01, and z
			// is pushed 0.1.
			shadow.SetShadowOffset(new Vector3(0, instanceMeshFilter.sharedMesh.bounds.center.y - instanceMeshFilter.sharedMesh.bounds.extents.y, 0.1f));
			shadow.setShadowScale = true;
			shadow.SetMaterial(SingleBehaviour<ShadowManager>.Instance.shadowColorOnlyMaterial);
			shadow.EnableStencil(false);

			shadow.AnimateShadowAppear();
		}
	}

	/// <summary>
	/// Returns the shadow it started destroying, or null when there was none; clearing the field
	/// lets DoShadow build a new one.
	/// </summary>
	public ShadowManager.Shadow RemoveShadow(float disappearSpeed = 5f, float disappearScaleSpeed = 1f)
	{
		ShadowManager.Shadow toReturn = null;

		if (shadow != null)
		{
			toReturn = shadow;
			shadow.DestroyWithAnimation(Vector3.zero, disappearSpeed, disappearScaleSpeed);
			shadow = null;
		}

		return toReturn;
	}

	public Vector3 GetPlateStandPosition()
	{
		// World position of the current stand plus this plate's own offset, so
		// standPositionTransform must be set first.
		return standPositionTransform.position + plateStandOffset;
	}

	public PresentationPlate Clone()
	{
		// Shallow copy: instance, transform, mesh filter and shadow are shared, while the food
		// grid and renderer bounds are read again. The stand, stack rotation, scaleOnSelect and
		// every timer keep their defaults; lift is copied.
		PresentationPlate clone = new PresentationPlate();
		clone.prefab = prefab;
		clone.plateStandOffset = plateStandOffset;
		clone.plateType = plateType;
		clone.instanceGameObject = instanceGameObject;
		clone.foodGrid = instanceGameObject.GetComponent<FoodGrid>();
		clone.instanceTransform = instanceGameObject.transform;
		clone.instanceRenderer = instanceGameObject.GetComponentInChildren<Renderer>();
		clone.instanceRendererBounds = clone.instanceRenderer.bounds;
		clone.instanceMeshFilter = instanceMeshFilter;
		clone.turntableOffset = turntableOffset;
		clone.conveyorBeltOffset = conveyorBeltOffset;
		clone.initRotation = initRotation;
		clone.presentationScale = presentationScale;
		clone.stackScale = stackScale;
		clone.lift = lift;
		clone.index = index;
		clone.shadow = shadow;

		return clone;
	}
}
