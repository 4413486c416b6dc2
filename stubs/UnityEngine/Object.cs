// Engine stand-in: UnityEngine.Object, the base of everything the scene holds (Unity is not on these machines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId = 1;
		readonly int m_InstanceId = s_NextId++;
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		public int GetInstanceID() { return m_InstanceId; }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// A destroyed object compares equal to null, as in Unity.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && !this); }
		public override int GetHashCode() { return m_InstanceId; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// Unity honours DontDestroyOnLoad only for a root GameObject and warns otherwise; here
			// a component or child marks the root of its hierarchy instead.
			if (go) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null); }

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.s_Objects.ToArray())
			{
				if (!go || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_Components)
					if (c && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public class MissingReferenceException : Exception
	{
		/// <summary>
		/// The message always names GameObject, whereas Unity's names the type of the destroyed
		/// object.
		/// </summary>
		public MissingReferenceException() : base("The object of type 'GameObject' has been destroyed but you are still trying to access it.") { }
	}
}
