// Engine stand-in: UnityEngine.GameObject, with components, tags, layers, activation and lookup (Unity is not on these machines).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		internal bool m_WasActive;
		string m_Tag = "Untagged";
		Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_Transform = new Transform();
			AttachComponent(m_Transform);
			Engine.s_Objects.Add(this);
			m_WasActive = true;
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted here, and null becomes Untagged. Unity accepts only tags defined
		/// in the project's tag list and throws for others, and its CompareTag and
		/// FindGameObjectsWithTag also reject undefined tags instead of simply matching nothing.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		public int layer { get; set; }
		public bool isStatic { get; set; }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.gameObject.m_ActiveSelf) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			var before = Engine.ActiveSnapshot(this);
			m_ActiveSelf = value;
			Engine.ApplyActivation(before);
		}

		public void SetActiveRecursively(bool state)
		{
			var before = Engine.ActiveSnapshot(this);
			SetSelfRecursively(m_Transform, state);
			Engine.ApplyActivation(before);
		}
		static void SetSelfRecursively(Transform t, bool state)
		{
			t.gameObject.m_ActiveSelf = state;
			foreach (Transform c in t.m_Children.ToArray()) SetSelfRecursively(c, state);
		}

		public bool CompareTag(string tag) { return m_Tag == tag; }

		internal void AttachComponent(Component c)
		{
			c.m_GameObject = this;
			c.name = name;
			m_Components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			var c = (Component)Activator.CreateInstance(type, true);
			AttachComponent(c);
			Engine.OnComponentAdded(c);
			return c;
		}
		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

		public Component GetComponent(Type type)
		{
			if (m_Destroyed) throw new MissingReferenceException();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		/// <summary>
		/// Unlike the Type overload above, this lookup and the others below return normally on a
		/// destroyed GameObject. Unity throws MissingReferenceException for any call on one.
		/// </summary>
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && Engine.TypeNamed(c.GetType(), type)) return c;
			return null;
		}
		public Component[] GetComponents(Type type)
		{
			var list = new List<Component>();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}
		public T[] GetComponents<T>() where T : class { return Array.ConvertAll(GetComponents(typeof(T)), c => c as T); }

		public Component GetComponentInChildren(Type type)
		{
			foreach (Component c in GetComponentsInChildren(type, false)) return c;
			return null;
		}
		public T GetComponentInChildren<T>() where T : class { return GetComponentInChildren(typeof(T)) as T; }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			Collect(m_Transform, type, includeInactive, list);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => c as T); }
		static void Collect(Transform t, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			list.AddRange(t.gameObject.GetComponents(type));
			foreach (Transform c in t.m_Children) Collect(c, type, includeInactive, list);
		}
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() where T : class { return GetComponentInParent(typeof(T)) as T; }

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options); }
		public void SendMessageUpwards(string methodName) { Engine.SendMessageUpwards(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { Engine.SendMessageUpwards(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Engine.SendMessageUpwards(this, methodName, null, false, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Engine.SendMessageUpwards(this, methodName, value, true, options); }
		public void BroadcastMessage(string methodName) { Engine.BroadcastMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { Engine.BroadcastMessage(this, methodName, parameter, true, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.BroadcastMessage(this, methodName, null, false, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Engine.BroadcastMessage(this, methodName, parameter, true, options); }

		// Legacy shortcuts.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }

		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.s_Objects)
			{
				if (!go || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.m_Parent;
					ok = t != null && t.name == parts[i];
				}
				if (ok && (!name.StartsWith("/") || t.m_Parent == null)) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.s_Objects.FindAll(go => go && go.activeInHierarchy && go.m_Tag == tag).ToArray();
		}
	}
}
