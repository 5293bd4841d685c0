// Stand-in for the PlaygroundSplines asset's spline: only what the game calls.
using UnityEngine;

namespace PlaygroundSplines
{
	public class PlaygroundSpline : MonoBehaviour
	{
		// Local points: an anchor, two handles, the next anchor, and so on (3n + 1 points for n segments).
		public Vector3[] controlPoints;

		// The world point at t along the chain of cubic Bézier segments, from the first anchor at 0 to the last at 1.
		public Vector3 GetPoint(float t)
		{
			int segments = (controlPoints.Length - 1) / 3;
			t = Mathf.Clamp01(t) * segments;
			int i = Math.Min((int)t, segments - 1);
			t -= i;
			i *= 3;
			float u = 1f - t;
			Vector3 p = controlPoints[i] * (u * u * u) + controlPoints[i + 1] * (3f * u * u * t) + controlPoints[i + 2] * (3f * u * t * t) + controlPoints[i + 3] * (t * t * t);
			return transform.TransformPoint(p);
		}
	}
}
