using UnityEngine;

public static class AnimationCurveExtensions
{
	/// <summary>
	/// The time of the curve's last key.
	/// </summary>
	public static float Duration(this AnimationCurve curve)
	{
		return curve.keys[curve.keys.Length - 1].time;
	}
}
