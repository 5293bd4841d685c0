using UnityEngine;

/// <summary>
/// Sits beside a spline with a direction vector for each of its points, spread evenly along t.
/// </summary>
public class SplineExtensionDirectionVector : MonoBehaviour
{
	public Vector3[] directionVectors;

	public Vector3 GetInterpolatedDirectionVector(float t)
	{
		float f = Mathf.Clamp01(t) * (directionVectors.Length - 1);
		int i = Mathf.Min((int)f, directionVectors.Length - 2);

		return Vector3.Lerp(directionVectors[i], directionVectors[i + 1], f - i);
	}
}
