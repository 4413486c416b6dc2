// Engine stand-in: legacy Animation, AnimationState, AnimationClip, AnimationEvent and AnimationCurve (Unity is not on these machines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
	}

	// Evaluated piecewise linearly between keys.
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public WrapMode preWrapMode { get; set; }
		public WrapMode postWrapMode { get; set; }

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		/// <summary>
		/// Key tangents are never read and PingPong wrap is handled as clamping in this stub,
		/// whereas Unity interpolates with the tangents and ping-pongs past the ends.
		/// </summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			float start = keys[0].time, end = keys[keys.Length - 1].time, span = end - start;
			if (span > 0f && (time > end && postWrapMode == WrapMode.Loop || time < start && preWrapMode == WrapMode.Loop))
				time = start + Mathf.Repeat(time - start, span);
			if (time <= start) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
				}
			return keys[keys.Length - 1].value;
		}
	}

	// A clip made in code: new AnimationClip { name = "run", length = 1f }, then AddEvent as needed.
	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		internal readonly List<(Type type, string property, AnimationCurve curve)> m_Curves = new List<(Type, string, AnimationCurve)>();

		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }

		public AnimationEvent[] events
		{
			get { return m_Events.ToArray(); }
			set { m_Events.Clear(); foreach (AnimationEvent e in value) AddEvent(e); }
		}
		public void AddEvent(AnimationEvent evt)
		{
			int i = m_Events.Count;
			while (i > 0 && m_Events[i - 1].time > evt.time) i--;
			m_Events.Insert(i, evt);
		}

		// Only Material texture offsets ("_MainTex.offset.x"/".y") are applied to the object's renderer.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			m_Curves.Add((type, propertyName, curve));
			if (curve.keys.Length > 0) length = Mathf.Max(length, curve.keys[curve.keys.Length - 1].time);
		}

		internal AnimationClip Copy(string newName)
		{
			var c = new AnimationClip { name = newName, length = length, frameRate = frameRate, wrapMode = wrapMode };
			c.m_Events.AddRange(m_Events);
			c.m_Curves.AddRange(m_Curves);
			return c;
		}
	}

	public class AnimationState
	{
		internal Animation m_Owner;
		internal WrapMode? m_WrapMode;
		internal bool m_Enabled, m_Inclusive, m_Queued;
		internal QueueMode m_QueueMode;
		internal PlayMode m_QueuePlayMode;
		internal float m_Time, m_FadeTarget = 1f, m_FadeSpeed;
		internal int m_Version;
		internal string m_BaseName;

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public float weight { get; set; }
		public float length { get { return clip.length; } }
		public WrapMode wrapMode { get { return m_WrapMode ?? clip.wrapMode; } set { m_WrapMode = value; } }
		public float time { get { return m_Time; } set { m_Time = value; m_Inclusive = true; m_Version++; } }
		public float normalizedTime { get { return length > 0f ? m_Time / length : 0f; } set { time = value * length; } }
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled != value) { m_Enabled = value; m_Inclusive = value; m_Version++; } }
		}

		/// <summary>
		/// Both overloads do nothing, so a state keeps affecting the whole object; in Unity a
		/// mixing transform limits the state to that transform and, by default, its children.
		/// </summary>
		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }

		internal WrapMode EffectiveWrap()
		{
			WrapMode w = wrapMode;
			if (w == WrapMode.Default) w = clip.wrapMode;
			return w == WrapMode.Default ? WrapMode.Once : w;
		}

		internal void Start()
		{
			if (!m_Enabled) m_Time = 0f;
			m_Enabled = true;
			m_Inclusive = true;
			m_Version++;
		}

		internal void Halt(bool rewind)
		{
			m_Enabled = false;
			m_FadeSpeed = 0f;
			if (rewind) m_Time = 0f;
			m_Version++;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		AnimationClip m_Clip;
		WrapMode m_WrapMode;
		bool m_AutoPlayPending;

		public bool playAutomatically { get; set; } = true;
		/// <summary>
		/// This value is only stored: states still advance with Time.deltaTime in the frame step,
		/// not in the physics step Unity uses when it is on.
		/// </summary>
		public bool animatePhysics { get; set; }

		// The default clip; setting it also adds it by its name, as the inspector's list would hold it.
		public AnimationClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
		}

		// Sets the wrap mode of every state, and of the states added later.
		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; foreach (AnimationState s in m_States) s.wrapMode = value; }
		}

		public bool isPlaying { get { return m_States.Exists(s => s.m_Enabled); } }

		public AnimationState this[string name] { get { return m_States.Find(s => s.name == name); } }

		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
		public int GetClipCount() { return m_States.FindAll(s => !s.m_Queued).Count; }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			if (clip.name != newName) clip = clip.Copy(newName);
			RemoveClip(newName);
			var s = new AnimationState { m_Owner = this, name = newName, clip = clip };
			if (clip.wrapMode == WrapMode.Default) s.m_WrapMode = m_WrapMode;
			m_States.Add(s);
		}
		public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }
		public AnimationClip GetClip(string name) { return this[name]?.clip; }

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return m_Clip != null && Play(m_Clip.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			m_AutoPlayPending = false;
			AnimationState state = this[animation];
			if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			StopOthers(state, mode, 0f);
			state.Start();
			state.weight = 1f;
			state.m_FadeSpeed = 0f;
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			m_AutoPlayPending = false;
			AnimationState state = this[animation];
			if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return; }
			StartFaded(state, fadeLength, mode);
		}

		public AnimationState PlayQueued(string animation) { return Queue(animation, 0f, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return Queue(animation, 0f, queue, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode) { return Queue(animation, 0f, queue, mode); }
		public AnimationState CrossFadeQueued(string animation) { return Queue(animation, 0.3f, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return Queue(animation, fadeLength, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return Queue(animation, fadeLength, queue, PlayMode.StopSameLayer); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) { return Queue(animation, fadeLength, queue, mode); }

		// A queued clip plays as its own copy of the state, removed again when it stops.
		AnimationState Queue(string animation, float fadeLength, QueueMode queue, PlayMode mode)
		{
			m_AutoPlayPending = false;
			AnimationState src = this[animation];
			if (src == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return null; }
			var s = new AnimationState
			{
				m_Owner = this, name = animation + " - Queued Clone", m_BaseName = animation, clip = src.clip, m_WrapMode = src.m_WrapMode,
				speed = src.speed, layer = src.layer, m_Queued = true, m_QueueMode = queue, m_FadeSpeed = fadeLength
			};
			m_States.Add(s);
			s.m_QueuePlayMode = mode;
			if (queue == QueueMode.PlayNow) StartQueued(s);
			return s;
		}

		void StartQueued(AnimationState s)
		{
			float fade = s.m_FadeSpeed;
			s.m_Queued = false;
			s.m_FadeSpeed = 0f;
			StartFaded(s, fade, s.m_QueuePlayMode);
		}

		void StartFaded(AnimationState state, float fadeLength, PlayMode mode)
		{
			bool wasOn = state.m_Enabled;
			StopOthers(state, mode, fadeLength);
			state.Start();
			if (fadeLength <= 0f) { state.weight = 1f; state.m_FadeSpeed = 0f; return; }
			if (!wasOn) state.weight = 0f;
			state.m_FadeTarget = 1f;
			state.m_FadeSpeed = 1f / fadeLength;
		}

		void StopOthers(AnimationState keep, PlayMode mode, float fadeLength)
		{
			foreach (AnimationState s in m_States.ToArray())
			{
				if (s == keep || !s.m_Enabled || (mode == PlayMode.StopSameLayer && s.layer != keep.layer)) continue;
				if (fadeLength <= 0f) Halt(s);
				else { s.m_FadeTarget = 0f; s.m_FadeSpeed = 1f / fadeLength; }
			}
		}

		void Halt(AnimationState s)
		{
			s.Halt(true);
			if (s.m_BaseName != null) m_States.Remove(s);
		}

		public void Stop()
		{
			m_AutoPlayPending = false;
			foreach (AnimationState s in m_States.ToArray()) Halt(s);
		}
		public void Stop(string name)
		{
			m_AutoPlayPending = false;
			foreach (AnimationState s in m_States.ToArray())
				if (s.name == name || s.m_BaseName == name) Halt(s);
		}

		public bool IsPlaying(string name) { return m_States.Exists(s => s.m_Enabled && (s.name == name || s.m_BaseName == name)); }

		public void Rewind() { foreach (AnimationState s in m_States) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
		public void Sample() { foreach (AnimationState s in m_States) if (s.m_Enabled) ApplyCurves(s); }

		internal override void EngineActivated()
		{
			if (playAutomatically && m_Clip != null && enabled) Play();
			else m_AutoPlayPending = true;
		}

		internal override void CopyFrom(Component source, Func<object, object> remap)
		{
			var from = (Animation)source;
			m_Clip = from.m_Clip;
			m_WrapMode = from.m_WrapMode;
			playAutomatically = from.playAutomatically;
			animatePhysics = from.animatePhysics;
			m_States = new List<AnimationState>();
			foreach (AnimationState s in from.m_States)
				if (s.m_BaseName == null)
					m_States.Add(new AnimationState { m_Owner = this, name = s.name, clip = s.clip, m_WrapMode = s.m_WrapMode, speed = s.speed, layer = s.layer });
		}

		// ---- the frame's advance ----

		void Tick(float dt)
		{
			if (m_AutoPlayPending)
			{
				m_AutoPlayPending = false;
				if (playAutomatically && m_Clip != null) Play();
			}
			foreach (AnimationState s in m_States.ToArray())
			{
				if (!s.m_Queued || !m_States.Contains(s)) continue;
				if (s.m_QueueMode == QueueMode.CompleteOthers && m_States.Exists(o => o.m_Enabled && o != s && o.layer == s.layer)) continue;
				StartQueued(s);
			}
			foreach (AnimationState s in m_States.ToArray())
			{
				if (!s.m_Enabled || !m_States.Contains(s)) continue;
				Advance(s, dt * s.speed);
				if (!this || !isActiveAndEnabled) return;
				if (!s.m_Enabled || s.m_FadeSpeed == 0f) continue;
				s.weight = Mathf.MoveTowards(s.weight, s.m_FadeTarget, s.m_FadeSpeed * dt);
				if (s.weight == s.m_FadeTarget)
				{
					s.m_FadeSpeed = 0f;
					if (s.m_FadeTarget == 0f) Halt(s);
				}
			}
		}

		void Advance(AnimationState s, float delta)
		{
			float len = s.length, from = s.m_Time, to = from + delta;
			WrapMode wrap = s.EffectiveWrap();
			// Only Once and ClampForever stop at the clip's end. PingPong is advanced like Loop,
			// with time only growing and events fired forward on each cycle, whereas Unity plays
			// the clip back and forth.
			bool clamp = wrap == WrapMode.Once || wrap == WrapMode.ClampForever;
			if (clamp) to = Mathf.Min(to, len);
			bool inclusive = s.m_Inclusive;
			s.m_Inclusive = false;
			s.m_Time = to;
			int version = s.m_Version;
			if (!FireEvents(s, from, to, inclusive, clamp, len, version)) return;
			if (s.m_Version != version) return;
			ApplyCurves(s);
			if (wrap == WrapMode.Once && to >= len) Halt(s);
		}

		// Sends the events whose time lies in (from, to]; false when a receiver changed the state or ended this component.
		bool FireEvents(AnimationState s, float from, float to, bool inclusive, bool clamp, float len, int version)
		{
			List<AnimationEvent> events = s.clip.m_Events;
			if (events.Count == 0 || to < from) return true;
			int first = 0, last = 0;
			if (!clamp && len > 0f) { first = Mathf.FloorToInt(from / len); last = Mathf.FloorToInt(to / len); }
			for (int k = first; k <= last; k++)
				foreach (AnimationEvent e in events.ToArray())
				{
					float t = k * len + e.time;
					if (t > to || t < from || (t == from && !inclusive)) continue;
					if (clamp && e.time > len) continue;
					Send(e);
					if (!this || s.m_Version != version || !s.m_Enabled) return false;
				}
			return true;
		}

		void Send(AnimationEvent e)
		{
			object arg = e.floatParameter;
			foreach (Component c in gameObject.m_Components)
			{
				if (!(c is MonoBehaviour b)) continue;
				var m = Engine.FindMethod(b.GetType(), e.functionName, true);
				if (m == null) continue;
				var ps = m.GetParameters();
				if (ps.Length == 1)
				{
					Type t = ps[0].ParameterType;
					if (t == typeof(int)) arg = e.intParameter;
					else if (t == typeof(string)) arg = e.stringParameter;
					else if (t == typeof(AnimationEvent)) arg = e;
					else if (typeof(Object).IsAssignableFrom(t)) arg = e.objectReferenceParameter;
				}
				break;
			}
			if (!Engine.Deliver(gameObject, e.functionName, arg, true))
				Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver! Are you missing a component?");
		}

		/// <summary>
		/// Each state writes its curve values at full strength whatever its weight, unlike Unity,
		/// which blends the enabled states by weight.
		/// </summary>
		void ApplyCurves(AnimationState s)
		{
			foreach (var c in s.clip.m_Curves)
			{
				if (c.type != typeof(Material) || renderer == null) continue;
				float v = c.curve.Evaluate(s.m_Time);
				Vector2 o = renderer.material.mainTextureOffset;
				if (c.property == "_MainTex.offset.x") o.x = v;
				else if (c.property == "_MainTex.offset.y") o.y = v;
				else continue;
				renderer.material.mainTextureOffset = o;
			}
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register()
		{
			Engine.s_OnBeforeLateUpdate += () =>
			{
				foreach (GameObject go in Engine.s_Objects.ToArray())
				{
					if (go.m_Destroyed || !go.activeInHierarchy) continue;
					foreach (Component c in go.m_Components.ToArray())
						if (c is Animation a && !a.m_Destroyed && a.enabled) a.Tick(Time.deltaTime);
				}
			};
		}
	}
}
