using UnityEngine;

/// <summary>
/// Plays sound effects, each on an audio source of its own that is destroyed once the clip has played.
/// A volume or pitch of -1 keeps the effect's own.
/// </summary>
public static class AudioManager
{
	public static void PlayEffect(SAEffect effect, STTouch touch)
	{
		// Panned by where the finger is across the screen.
		PlayEffect(effect, touch.Position.x / Screen.width * 2f - 1f);
	}

	public static void PlayEffect(SAEffect effect, float pan)
	{
		AudioSource source = CreateSource(effect, null, -1f, -1f, 0f);
		source.panStereo = pan;
		source.Play();
	}

	public static void PlayEffect(SAEffect effect, Vector3 position, float volume = -1f)
	{
		AudioSource source = CreateSource(effect, null, volume, -1f, 0f);
		source.transform.position = position;
		source.spatialBlend = 1f;
		source.Play();
	}

	public static void PlayEffectDelayed(SAEffect effect, Transform follow, float volume, float pitch, float delay)
	{
		AudioSource source = CreateSource(effect, follow, volume, pitch, delay);
		source.spatialBlend = 1f;
		source.PlayDelayed(delay);
	}

	private static AudioSource CreateSource(SAEffect effect, Transform parent, float volume, float pitch, float delay)
	{
		GameObject sourceObject = new GameObject(effect.clip.name);
		sourceObject.transform.parent = parent;
		sourceObject.transform.localPosition = Vector3.zero;

		AudioSource source = sourceObject.AddComponent<AudioSource>();
		source.clip = effect.clip;
		source.volume = volume < 0f ? effect.volume : volume;
		source.pitch = pitch < 0f ? effect.pitch : pitch;

		Object.Destroy(sourceObject, delay + effect.clip.length);

		return source;
	}
}
