// Engine stand-in: AudioSource, AudioClip and AudioListener; nothing is heard (Unity is not on these machines).
namespace UnityEngine
{
	// A silent clip: new AudioClip { name = "x", length = 1f }.
	public class AudioClip : Object
	{
		/// <summary>
		/// Settable here so a test can build a silent clip, while in Unity length is read-only and
		/// comes from the clip's audio data.
		/// </summary>
		public float length { get; set; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class AudioSource : Behaviour
	{
		bool m_Playing, m_Paused, m_WasOff;
		float m_Delay, m_OneShotLeft;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }

		// Playing from Play until the clip's length has passed (a looping clip keeps playing).
		public bool isPlaying { get { return (m_Playing || m_OneShotLeft > 0f) && isActiveAndEnabled; } }

		public void Play() { Play(0UL); }
		public void Play(ulong delay)
		{
			if (!isActiveAndEnabled || clip == null) return;
			if (!m_Paused) time = 0f;
			m_Paused = false;
			m_Delay = delay / 44100f;
			m_Playing = clip.length > 0f || loop;
		}
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		/// <summary>
		/// volumeScale is ignored and nothing is heard; only the clip's length is kept, so
		/// isPlaying stays true until that time runs out.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (isActiveAndEnabled && clip != null) m_OneShotLeft = Mathf.Max(m_OneShotLeft, clip.length);
		}
		public void Stop() { m_Playing = m_Paused = false; m_OneShotLeft = 0f; time = 0f; }
		public void Pause()
		{
			if (!m_Playing) return;
			m_Playing = false;
			m_Paused = true;
		}

		internal override void EngineActivated() { if (enabled && playOnAwake) Play(); }

		void Tick(float dt)
		{
			if (!isActiveAndEnabled)
			{
				if (m_Playing || m_OneShotLeft > 0f) Stop();
				m_WasOff = true;
				return;
			}
			if (m_WasOff)
			{
				m_WasOff = false;
				if (playOnAwake) Play();
			}
			if (AudioListener.pause) return;
			dt *= Mathf.Abs(pitch);
			m_OneShotLeft = Mathf.Max(0f, m_OneShotLeft - dt);
			if (!m_Playing) return;
			if (m_Delay > 0f) { m_Delay -= dt; return; }
			time += dt;
			float length = clip != null ? clip.length : 0f;
			if (time < length) return;
			if (loop && length > 0f) time %= length;
			else if (!loop) { m_Playing = false; time = 0f; }
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register()
		{
			Engine.s_OnAfterLateUpdate += () =>
			{
				foreach (GameObject go in Engine.s_Objects.ToArray())
					foreach (Component c in go.m_Components.ToArray())
						if (c is AudioSource a && !a.m_Destroyed) a.Tick(Time.unscaledDeltaTime);
			};
			Engine.s_OnReset += () => { AudioListener.volume = 1f; AudioListener.pause = false; };
		}
	}
}
