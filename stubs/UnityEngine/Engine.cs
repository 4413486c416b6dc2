// Engine stand-in: the frame loop Unity runs (lifecycle, coroutines, Invoke, messages, Instantiate and Destroy, level loads).
// The host and the tests drive it: Step() runs one frame, Run() runs frames for a while, Reset() starts a clean world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<string> s_Errors = new List<string>();
		internal static readonly List<string> s_LevelsLoaded = new List<string>();
		internal static string s_PendingLevel;
		internal static int s_PendingLevelIndex;
		internal static AsyncOperation s_PendingOperation;
		internal static float s_LevelLoadTime;
		static readonly List<(Object obj, float time)> s_ToDestroy = new List<(Object, float)>();
		static bool s_Cloning;

		// Parts of the stand-in that act at fixed points of the frame register here.
		internal static Action s_OnFixedStep, s_OnBeforeLateUpdate, s_OnAfterLateUpdate, s_OnGUIBegin, s_OnGUIEnd, s_OnReset;
		internal static MonoBehaviour s_CurrentGUI;

		public static float FrameTime = 1f / 30f;
		public static IReadOnlyList<string> Errors { get { return s_Errors; } }
		public static IReadOnlyList<string> LevelsLoaded { get { return s_LevelsLoaded; } }
		public static bool QuitRequested { get { return Application.s_Quit; } }
		public static IReadOnlyList<GameObject> Objects { get { return s_Objects; } }

		/// <summary>Runs one frame of FrameTime seconds.</summary>
		public static void Step()
		{
			float dt = FrameTime;
			Time.s_FrameCount++;
			Time.s_UnscaledDeltaTime = dt;
			Time.s_Realtime += dt;
			Time.s_DeltaTime = dt * Time.s_TimeScale;
			Time.s_Time += Time.s_DeltaTime;

			CallStarts();
			// Fixed steps catch up with Time.time without Unity's Time.maximumDeltaTime cap, so a
			// large FrameTime runs as many FixedUpdate passes as fit: with 0.02 s steps, a time
			// scale of 1 and FrameTime 0.5, one Step runs twenty-five of them.
			while (Time.s_TimeScale > 0f && Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time + 1e-5f)
			{
				Time.s_FixedTime += Time.s_FixedDeltaTime;
				Time.s_InFixedStep = true;
				try
				{
					foreach (MonoBehaviour b in Running()) Call(b, "FixedUpdate");
					s_OnFixedStep?.Invoke();
					ResumeCoroutines(typeof(WaitForFixedUpdate));
				}
				finally { Time.s_InFixedStep = false; }
			}
			foreach (MonoBehaviour b in Running()) Call(b, "Update");
			ResumeCoroutines(null);
			RunInvokes();
			s_OnBeforeLateUpdate?.Invoke();
			foreach (MonoBehaviour b in Running()) Call(b, "LateUpdate");
			s_OnAfterLateUpdate?.Invoke();

			s_OnGUIBegin?.Invoke();
			// OnGUI runs once per frame here, while Unity calls it once for each GUI event, at
			// least a layout and a repaint pass, so code that depends on repeated OnGUI calls in a
			// frame behaves differently.
			foreach (MonoBehaviour b in Running().Where(b => FindMethod(b.GetType(), "OnGUI", false) != null).OrderBy(b => b.m_GUIDepth).ToList())
			{
				if (!b || !b.isActiveAndEnabled) continue;
				s_CurrentGUI = b;
				Call(b, "OnGUI");
			}
			s_CurrentGUI = null;
			s_OnGUIEnd?.Invoke();
			ResumeCoroutines(typeof(WaitForEndOfFrame));

			ProcessDestroys();
			ProcessLevelLoad();
			Input.EndFrame();
		}

		/// <summary>Runs frames until the given seconds of unscaled time have passed.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
			for (int i = 0; i < frames && !Application.s_Quit; i++) Step();
		}

		/// <summary>A clean world: no objects, time 0, no input, prefs read again from the current persistent path.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray()) MarkDestroyed(go);
			s_Objects.Clear();
			s_ToDestroy.Clear();
			s_Errors.Clear();
			s_LevelsLoaded.Clear();
			s_PendingLevel = null;
			s_PendingOperation = null;
			s_LevelLoadTime = 0f;
			Time.s_Time = Time.s_DeltaTime = Time.s_UnscaledDeltaTime = Time.s_FixedTime = Time.s_Realtime = 0f;
			Time.s_TimeScale = 1f; Time.s_FixedDeltaTime = 0.02f; Time.s_FrameCount = 0;
			Application.s_Quit = false;
			Application.s_LoadedLevelName = ""; Application.s_LoadedLevel = 0;
			Application.platform = RuntimePlatform.LinuxPlayer;
			Screen.SetResolution(800, 480, false);
			Input.Reset();
			PlayerPrefs.Reset();
			s_OnReset?.Invoke();
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components) c.m_Destroyed = true;
		}

		// ---- lifecycle ----

		static List<MonoBehaviour> Running()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour b && !b.m_Destroyed && b.enabled && b.m_Awoken) list.Add(b);
			}
			return list;
		}

		static void CallStarts()
		{
			foreach (MonoBehaviour b in Running())
				if (!b.m_Started && b.isActiveAndEnabled)
				{
					b.m_Started = true;
					Call(b, "Start");
				}
		}

		internal static void Call(MonoBehaviour b, string method)
		{
			if (!b) return;
			if (method == "Update" || method == "FixedUpdate" || method == "LateUpdate")
			{
				if (!b.isActiveAndEnabled) return;
				if (!b.m_Started) { b.m_Started = true; Call(b, "Start"); if (!b || !b.isActiveAndEnabled) return; }
			}
			MethodInfo m = FindMethod(b.GetType(), method, false);
			if (m != null) Invoke(b, m, null, false);
		}

		internal static object Invoke(MonoBehaviour b, MethodInfo m, object arg, bool hasArg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				if (!hasArg && !ps[0].HasDefaultValue)
				{
					Debug.LogError("Failed to call function " + m.Name + " of class " + b.GetType().Name + ": it requires one parameter");
					return null;
				}
				args = new[] { hasArg ? Convert(arg, ps[0].ParameterType) : ps[0].DefaultValue };
			}
			else if (ps.Length > 1) return null;
			try
			{
				object result = m.Invoke(b, args);
				if (result is IEnumerator e) return StartCoroutine(b, e, m.Name);
				return result;
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException);
				return null;
			}
		}

		static object Convert(object arg, Type to)
		{
			if (arg == null || to.IsInstanceOfType(arg)) return arg;
			try { return System.Convert.ChangeType(arg, to); } catch { return arg; }
		}

		static readonly Dictionary<(Type, string, bool), MethodInfo> s_MethodCache = new Dictionary<(Type, string, bool), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			if (s_MethodCache.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
			MethodInfo zero = null, one = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethod) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && zero == null) zero = m;
					if (n == 1 && one == null) one = m;
				}
			found = withArg ? (one ?? zero) : (zero ?? one);
			s_MethodCache[(type, name, withArg)] = found;
			return found;
		}

		internal static void OnComponentAdded(Component c)
		{
			if (s_Cloning) return;
			if (c.gameObject.activeInHierarchy) Activate(c);
		}

		static void Activate(Component c)
		{
			if (c is MonoBehaviour b)
			{
				if (!b.m_Awoken) { b.m_Awoken = true; Call(b, "Awake"); }
				if (b && b.enabled && b.gameObject.activeInHierarchy && !b.m_OnEnableCalled) { b.m_OnEnableCalled = true; Call(b, "OnEnable"); }
			}
			else c.EngineActivated();
		}

		static void Deactivate(Component c)
		{
			if (c is MonoBehaviour b)
			{
				foreach (Coroutine co in b.m_Coroutines) co.m_Done = true;
				b.m_Coroutines.Clear();
				if (b.m_OnEnableCalled) { b.m_OnEnableCalled = false; Call(b, "OnDisable"); }
			}
		}

		internal static void OnEnabledChanged(Behaviour be)
		{
			if (!(be is MonoBehaviour b) || !b.m_Awoken || !b.gameObject.activeInHierarchy) return;
			if (b.enabled && !b.m_OnEnableCalled) { b.m_OnEnableCalled = true; Call(b, "OnEnable"); }
			else if (!b.enabled && b.m_OnEnableCalled) { b.m_OnEnableCalled = false; Call(b, "OnDisable"); }
		}

		internal static List<(GameObject, bool)> ActiveSnapshot(GameObject root)
		{
			var list = new List<(GameObject, bool)>();
			void Walk(Transform t)
			{
				list.Add((t.gameObject, t.gameObject.activeInHierarchy));
				foreach (Transform c in t.m_Children) Walk(c);
			}
			Walk(root.transform);
			return list;
		}

		internal static void ApplyActivation(List<(GameObject, bool)> before)
		{
			if (s_Cloning) return;
			foreach ((GameObject go, bool was) in before)
			{
				if (go.m_Destroyed) continue;
				bool now = go.activeInHierarchy;
				if (now == was) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					if (c.m_Destroyed) continue;
					if (now) Activate(c); else Deactivate(c);
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_MethodName = name, m_Root = routine };
			co.m_Stack.Push(routine);
			owner.m_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			co.m_Waiting = null;
			while (!co.m_Done && co.m_Stack.Count > 0)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); co.m_Done = true; break; }
				if (co.m_Done) break;
				if (!more) { co.m_Stack.Pop(); continue; }
				object cur = top.Current;
				if (cur is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
				co.m_Waiting = cur;
				co.m_ResumeTime = cur is WaitForSeconds w ? Time.time + w.m_Seconds : 0f;
				co.m_ResumeFrame = Time.s_FrameCount;
				return;
			}
			co.m_Done = true;
			co.m_Owner.m_Coroutines.Remove(co);
		}

		static void ResumeCoroutines(Type phase)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!(c is MonoBehaviour b) || b.m_Destroyed) continue;
					foreach (Coroutine co in b.m_Coroutines.ToArray())
					{
						if (co.m_Done) { b.m_Coroutines.Remove(co); continue; }
						if (Ready(co, phase)) Advance(co);
					}
				}
			}
		}

		static bool Ready(Coroutine co, Type phase)
		{
			object w = co.m_Waiting;
			if (phase != null) return w != null && w.GetType() == phase;
			if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) return false;
			if (co.m_ResumeFrame >= Time.s_FrameCount) return false;
			if (w is WaitForSeconds) return Time.time >= co.m_ResumeTime - 1e-5f;
			if (w is Coroutine other) return other.m_Done;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		// ---- Invoke ----

		internal sealed class InvokeEntry
		{
			public string m_Method;
			public float m_Time, m_Repeat;
		}

		internal static void AddInvoke(MonoBehaviour b, string method, float delay, float repeat)
		{
			b.m_Invokes.Add(new InvokeEntry { m_Method = method, m_Time = Time.time + delay, m_Repeat = repeat });
		}

		static void RunInvokes()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!(c is MonoBehaviour b) || b.m_Destroyed) continue;
					foreach (InvokeEntry e in b.m_Invokes.ToArray())
					{
						if (Time.time + 1e-5f < e.m_Time || !b.m_Invokes.Contains(e)) continue;
						if (e.m_Repeat > 0f) e.m_Time += e.m_Repeat;
						else b.m_Invokes.Remove(e);
						MethodInfo m = FindMethod(b.GetType(), e.m_Method, false);
						if (m == null) { Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + e.m_Method + " couldn't be called."); continue; }
						Invoke(b, m, null, false);
					}
				}
			}
		}

		// ---- messages ----

		internal static bool Deliver(GameObject go, string method, object arg, bool hasArg)
		{
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.m_Destroyed) continue;
				MethodInfo m = FindMethod(b.GetType(), method, hasArg);
				if (m == null) continue;
				received = true;
				Invoke(b, m, arg, hasArg);
			}
			return received;
		}

		internal static void SendMessage(GameObject go, string method, object arg, bool hasArg, SendMessageOptions options)
		{
			if (go.m_Destroyed) throw new MissingReferenceException();
			if (!(go.activeInHierarchy && Deliver(go, method, arg, hasArg)) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		internal static void SendMessageUpwards(GameObject go, string method, object arg, bool hasArg, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = go.transform; t != null; t = t.m_Parent) received |= Deliver(t.gameObject, method, arg, hasArg);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		internal static void BroadcastMessage(GameObject go, string method, object arg, bool hasArg, SendMessageOptions options)
		{
			bool received = false;
			void Walk(Transform t)
			{
				if (!t.gameObject.activeInHierarchy) return;
				received |= Deliver(t.gameObject, method, arg, hasArg);
				foreach (Transform c in t.m_Children.ToArray()) Walk(c);
			}
			Walk(go.transform);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + method + " has no receiver!");
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_ToDestroy.Add((obj, Time.time + delay));
		}

		static void ProcessDestroys()
		{
			foreach (var entry in s_ToDestroy.ToArray())
			{
				if (entry.time > Time.time + 1e-5f) continue;
				s_ToDestroy.Remove(entry);
				if (entry.obj) DestroyNow(entry.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
				DestroyTree(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c.gameObject.activeInHierarchy) Deactivate(c);
				if (c is MonoBehaviour b && b.m_Awoken) Call(b, "OnDestroy");
				c.m_Destroyed = true;
				c.gameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			bool active = go.activeInHierarchy;
			foreach (Transform child in go.transform.m_Children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.m_Components.ToArray())
			{
				if (active) Deactivate(c);
				if (c is MonoBehaviour b && b.m_Awoken) Call(b, "OnDestroy");
			}
			MarkDestroyed(go);
			s_Objects.Remove(go);
		}

		// ---- levels ----

		internal static AsyncOperation RequestLevel(string name, int index)
		{
			// A load by index records the number as text for the level name, where Unity gives the
			// scene's real name, and no level is checked for existence, while Unity logs an error
			// for a level that is not in the build settings.
			s_PendingLevel = name ?? index.ToString();
			s_PendingLevelIndex = index;
			s_PendingOperation = new AsyncOperation();
			return s_PendingOperation;
		}

		static void ProcessLevelLoad()
		{
			if (s_PendingLevel == null) return;
			string name = s_PendingLevel;
			s_PendingLevel = null;
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
			Application.s_LoadedLevelName = name;
			Application.s_LoadedLevel = s_PendingLevelIndex;
			s_LevelLoadTime = Time.s_Time;
			s_LevelsLoaded.Add(name);
			// An asynchronous load is done at the end of the frame that asked for it, so a
			// coroutine that waits on it and survives the load resumes in the next frame's Update
			// pass, while Unity may take several frames.
			s_PendingOperation.m_IsDone = true;
			Console.WriteLine("Loaded level: " + name);
			foreach (GameObject go in s_Objects.ToArray()) Deliver(go, "OnLevelWasLoaded", s_PendingLevelIndex, true);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			// Only GameObjects and components can be cloned here: any other Object, such as an
			// AudioClip, fails this cast with InvalidCastException, while Unity's Instantiate
			// copies such objects.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			GameObject copy;
			s_Cloning = true;
			try
			{
				copy = CloneTree(source, map);
				copy.name = source.name + "(Clone)";
				object Remap(object o) => o != null && map.TryGetValue(o, out object to) ? to : o;
				foreach (var pair in map.ToArray())
					if (pair.Key is Component from) ((Component)pair.Value).CopyFrom(from, Remap);
			}
			finally { s_Cloning = false; }
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			var before = ActiveSnapshot(copy);
			for (int i = 0; i < before.Count; i++) before[i] = (before[i].Item1, false);
			ApplyActivation(before);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.m_ActiveSelf = source.m_ActiveSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.AttachComponent(cc);
				if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
				map[c] = cc;
			}
			foreach (Transform child in source.transform.m_Children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.m_Parent = copy.transform;
				copy.transform.m_Children.Add(cc.transform);
			}
			return copy;
		}

		static readonly Type[] s_BaseTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

		/// <summary>Copies the fields a scene would keep: all of the stand-in's own, and the public or [SerializeField] ones of scripts.</summary>
		internal static void CopyFields(object source, object target, Func<object, object> remap)
		{
			bool allFields = source.GetType().Assembly == typeof(Engine).Assembly;
			for (Type t = source.GetType(); t != null && Array.IndexOf(s_BaseTypes, t) < 0; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly && !allFields) continue;
					if (!allFields && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 && !allFields) continue;
					f.SetValue(target, CopyValue(f.GetValue(source), remap));
				}
		}

		/// <summary>
		/// Arrays and List&lt;T&gt; get new containers with references to cloned objects remapped,
		/// but any other reference value, such as an instance of a [Serializable] class, is shared
		/// with the source, whereas Unity's Instantiate gives the copy its own instance of a
		/// serializable class.
		/// </summary>
		static object CopyValue(object value, Func<object, object> remap)
		{
			if (value is Array arr)
			{
				var copy = (Array)arr.Clone();
				if (!arr.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(remap(copy.GetValue(i)), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object o in list) copy.Add(remap(o));
				return copy;
			}
			return remap(value);
		}

		// ---- types by name ----

		internal static bool TypeNamed(Type t, string name)
		{
			for (; t != null; t = t.BaseType) if (t.Name == name) return true;
			return false;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			throw new ArgumentException("Can't add component because class '" + name + "' doesn't exist!");
		}
	}
}
