// Engine stand-in: UnityEngine.Component, Behaviour and MonoBehaviour (Unity is not on these machines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject != null ? m_GameObject.name : base.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() where T : class { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
		public T[] GetComponents<T>() where T : class { return m_GameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() where T : class { return m_GameObject.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return m_GameObject.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() where T : class { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return m_GameObject.GetComponentInParent(type); }
		public T GetComponentInParent<T>() where T : class { return m_GameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { m_GameObject.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { m_GameObject.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { m_GameObject.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { m_GameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }

		// Legacy shortcuts.
		public Animation animation { get { return m_GameObject.animation; } }
		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
		public Collider collider { get { return m_GameObject.collider; } }
		public AudioSource audio { get { return m_GameObject.audio; } }
		public GUIText guiText { get { return m_GameObject.guiText; } }
		public GUITexture guiTexture { get { return m_GameObject.guiTexture; } }
		public ParticleEmitter particleEmitter { get { return m_GameObject.particleEmitter; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public Light light { get { return m_GameObject.light; } }

		// Called when a stand-in component (not a script) first becomes active.
		internal virtual void EngineActivated() { }

		// Stand-in components that hold per-instance containers copy them here when instantiated.
		internal virtual void CopyFrom(Component source, Func<object, object> remap) { Engine.CopyFields(source, this, remap); }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.OnEnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_OnEnableCalled;
		internal int m_GUIDepth;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
		internal readonly List<Engine.InvokeEntry> m_Invokes = new List<Engine.InvokeEntry>();

		/// <summary>
		/// Stored but never read here, so setting it false does not skip the layout pass as it does
		/// in Unity.
		/// </summary>
		public bool useGUILayout { get; set; } = true;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return Engine.StartCoroutine(this, routine, methodName);
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in m_Coroutines) if (c.m_MethodName == methodName) c.m_Done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in m_Coroutines) if (c.m_Root == routine) c.m_Done = true; }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in m_Coroutines) c.m_Done = true; }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { m_Invokes.Clear(); }
		public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.m_Method == methodName); }
		public bool IsInvoking() { return m_Invokes.Count > 0; }
		public bool IsInvoking(string methodName) { return m_Invokes.Exists(i => i.m_Method == methodName); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_MethodName;
		internal IEnumerator m_Root;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Waiting;
		internal float m_ResumeTime;
		internal int m_ResumeFrame;
		internal bool m_Done;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		public bool isDone { get { return m_IsDone; } }
		/// <summary>
		/// Jumps from 0 to 1, while Unity reports values in between during an asynchronous load.
		/// </summary>
		public float progress { get { return m_IsDone ? 1f : 0f; } }
		/// <summary>
		/// Kept but never used to order loads here, unlike Unity.
		/// </summary>
		public int priority { get; set; }
		/// <summary>
		/// Nothing here reads this, so a load still completes when it is false, while in Unity a
		/// false value holds the load at 0.9 progress without activating the scene.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
	}
}
