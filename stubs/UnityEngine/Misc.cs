// Stand-in for the Unity engine's curves, attributes, log and audio. The audio device plays nothing: it writes to the log
// what it would play.
namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		// Keys made from a time and a value have flat tangents, so each span eases in and out; outside the keys the end
		// values hold.
		public float Evaluate(float time)
		{
			for (int i = 0; i < keys.Length; i++)
			{
				if (time < keys[i].time)
				{
					if (i == 0)
					{
						return keys[0].value;
					}

					float s = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
					return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * s * s * (3f - 2f * s);
				}
			}

			return keys[keys.Length - 1].value;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : MonoBehaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, panStereo, spatialBlend;

		public void Play() => PlayDelayed(0f);

		public void PlayDelayed(float delay) =>
			Debug.Log($"sound {clip.name} " + (spatialBlend > 0f ? $"at {transform.position}" : $"pan {panStereo:F2}") + $" volume {volume:F2} pitch {pitch:F2} delay {delay:F2}");
	}
}
