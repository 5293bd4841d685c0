/*
 * Shows a temporary mesh collider with a plating food's mesh and end rotation and scale at a given
 * position. It hides itself once it has no food, or once the food has stopped lerping and two
 * seconds have passed.
 */
using UnityEngine;

public class PrePlacementCollider : MonoBehaviour
{
	public MeshCollider placementCollider;

	[System.NonSerialized] public PlatingFood platingFood;

	private GameObject _gameObject;
	private Transform _transform;
	private float _timeSet;

	public void Init()
	{
		_gameObject = this.gameObject;
		_transform = this.transform;
	}

	void Update()
	{
		if (_gameObject == null)
		{
			Init();
		}

		if (platingFood == null || (!platingFood.IsLerpingGraphics() && Time.time > _timeSet + 2f))
		{
			Disable();
		}
	}

	public void SetPlacementCollider(PlatingFood platingFood, Vector3 position)
	{
		// Init must already have run, because this uses the cached game object.
		_gameObject.SetActive(true);

		placementCollider.sharedMesh = platingFood.meshCollider.sharedMesh;
		this.platingFood = platingFood;
		_transform.position = position;
		_transform.rotation = platingFood.GetEndRotation();
		_transform.localScale = platingFood.GetEndScale();

		_timeSet = Time.time;
	}

	public void Disable()
	{
		_gameObject.SetActive(false);
	}
}
