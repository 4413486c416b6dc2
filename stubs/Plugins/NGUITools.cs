// Plug-in stand-in: NGUITools, NGUI's helpers the scripts call: PlaySound (on an AudioSource beside the listener), the project's stop(), RandomRange.
using UnityEngine;

public static class NGUITools
{
	static AudioSource s_Source;

	public static AudioSource PlaySound(AudioClip clip) { return PlaySound(clip, 1f); }

	// Plays the clip once.
	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		if (clip == null || volume <= 0.01f) return null;
		if (!s_Source)
		{
			var listener = (AudioListener)Object.FindObjectOfType(typeof(AudioListener));
			GameObject go = listener != null ? listener.gameObject : Camera.main != null ? Camera.main.gameObject : null;
			if (go == null)
			{
				go = new GameObject("NGUITools Sound");
				Object.DontDestroyOnLoad(go);
			}
			s_Source = go.AddComponent<AudioSource>();
		}
		s_Source.PlayOneShot(clip, volume);
		return s_Source;
	}

	// Stops the sounds PlaySound started.
	public static void stop()
	{
		if (s_Source) s_Source.Stop();
	}

	// Both bounds included.
	public static int RandomRange(int min, int max)
	{
		return min == max ? min : Random.Range(min, max + 1);
	}
}
