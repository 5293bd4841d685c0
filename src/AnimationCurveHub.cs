/*
 * Holds the default animation curves as one serializable Plating group on a behaviour. Each curve
 * maps seconds to a value. Those made by FromTo span one second, so their Duration is 1, while the
 * stack jump is shorter.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's animation curves, grouped by station.
/// </summary>
public class AnimationCurveHub : MonoBehaviour
{
	public Plating plating = new Plating();

	[Serializable]
	public class Plating
	{
		// Seconds to height; it ends well under a second, as the stack clamps its jump time below 1.
		public AnimationCurve plateSwitchStackJump = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.12f, 0.15f), new Keyframe(0.3f, 0f));
		public AnimationCurve plateScrapScaleCurve = FromTo(1f, 0f);
		public AnimationCurve plateSwitchPreviousPlateRemoveCurve = FromTo(1f, 0f);
		public AnimationCurve plateSwitchDropFromStackCurve = FromTo(1f, 0f);
		/// <summary>
		/// Starts and ends at 0 and peaks at 0.3 after 0.4 seconds, so it rises and falls back
		/// instead of going from one value to another.
		/// </summary>
		public AnimationCurve plateSwitchBounceIn = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.4f, 0.3f), new Keyframe(1f, 0f));
		public AnimationCurve plateSwitchCurrentPlateMoveCurve = FromTo(0f, 1f);
		public AnimationCurve plateSwitchSplineInToTurnTableWeightCurve = FromTo(0f, 1f);
		public AnimationCurve plateSwitchSplineInToTurnTableRotationWeightCurve = FromTo(0f, 1f);
		public AnimationCurve plateSwitchNextPlateAppearCurve = FromTo(0f, 1f);
		public AnimationCurve plateSwitchLiftFromStackCurve = FromTo(0f, 1f);
		public AnimationCurve plateSwitchLiftDragCurve = FromTo(0f, 1f);

		/// <summary>
		/// Two eased keys at 0 and 1 seconds: FromTo(0f, 1f) evaluated at 0.25 gives 0.25² × (3 −
		/// 0.5) = 0.15625.
		/// </summary>
		private static AnimationCurve FromTo(float start, float end)
		{
			return new AnimationCurve(new Keyframe(0f, start), new Keyframe(1f, end));
		}
	}
}
