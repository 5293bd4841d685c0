using System;
using UnityEngine;

/// <summary>
/// A sound effect: a clip with its volume and pitch.
/// </summary>
[Serializable]
public class SAEffect
{
	public AudioClip clip;
	public float volume = 1f;
	public float pitch = 1f;

	public SAEffect(string clipName)
	{
		// The game's sounds are missing: each clip is a blank placeholder of one silent sample.
		clip = AudioClip.Create(clipName, 1, 1, 44100, false);
	}
}
