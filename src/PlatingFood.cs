using UnityEngine;

/// <summary>
/// A food item on the plate. Its graphics lerp each frame toward an end pose kept in its parent's space, so the food
/// moves with the grid it lies on.
/// </summary>
public class PlatingFood : MonoBehaviour
{
	public MeshCollider meshCollider;
	public float lerpSpeed = 10f;

	private Vector3 _endPosition;
	private Quaternion _endRotation;
	private Vector3 _endScale;

	void Awake()
	{
		_endPosition = transform.localPosition;
		_endRotation = transform.localRotation;
		_endScale = transform.localScale;
	}

	void Update()
	{
		float t = lerpSpeed * Time.deltaTime;

		transform.localPosition = IsLerpingGraphics() ? Vector3.Lerp(transform.localPosition, _endPosition, t) : _endPosition;
		transform.localRotation = Quaternion.Slerp(transform.localRotation, _endRotation, t);
		transform.localScale = Vector3.Lerp(transform.localScale, _endScale, t);
	}

	public void SetEndPosition(Vector3 worldPosition)
	{
		_endPosition = transform.parent.InverseTransformPoint(worldPosition);
	}

	public bool IsLerpingGraphics()
	{
		return Vector3.Distance(transform.localPosition, _endPosition) > 0.001f || Vector3.Distance(transform.localScale, _endScale) > 0.001f;
	}

	public Quaternion GetEndRotation()
	{
		return transform.parent.rotation * _endRotation;
	}

	public Vector3 GetEndScale()
	{
		return _endScale;
	}
}
