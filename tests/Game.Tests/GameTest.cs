using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Each test starts from a clean stand-in: no objects, time 0, no input, a fresh persistent folder, and the
/// scripts' static state as a new run has it.
/// </summary>
public abstract class GameTest : IDisposable
{
	static List<(FieldInfo field, object value)> s_Initial;
	readonly string m_Folder;

	protected GameTest()
	{
		m_Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_Folder);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", m_Folder);
		Engine.Reset();
		RestoreStatics();
	}

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(m_Folder, true); } catch (IOException) { }
		// Scripts that join paths with a backslash off the phone leave files beside the folder.
		foreach (string file in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(m_Folder) + "\\*")) File.Delete(file);
	}

	protected string PersistentFolder { get { return m_Folder; } }

	static void RestoreStatics()
	{
		if (s_Initial == null)
		{
			s_Initial = new List<(FieldInfo, object)>();
			foreach (Assembly a in new[] { typeof(GameCollection).Assembly, typeof(iTween).Assembly })
				foreach (Type t in a.GetTypes())
				{
					if (t.IsGenericTypeDefinition) continue;
					RuntimeHelpers.RunClassConstructor(t.TypeHandle);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) s_Initial.Add((f, Copy(f.GetValue(null))));
				}
		}
		foreach ((FieldInfo f, object v) in s_Initial) f.SetValue(null, Copy(v));
	}

	static object Copy(object value)
	{
		if (value is Array a) return a.Clone();
		if (value is System.Collections.IList list && value.GetType().IsGenericType)
		{
			var copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
			foreach (object o in list) copy.Add(o);
			return copy;
		}
		if (value is System.Collections.IDictionary dict && value.GetType().IsGenericType)
		{
			var copy = (System.Collections.IDictionary)Activator.CreateInstance(value.GetType());
			foreach (System.Collections.DictionaryEntry e in dict) copy.Add(e.Key, e.Value);
			return copy;
		}
		return value;
	}

	/// <summary>Builds an object as a scene holds it: components added and set up while inactive, then switched on.</summary>
	protected static GameObject Build(string name, Action<GameObject> setup, Transform parent = null)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		setup?.Invoke(go);
		go.SetActive(true);
		return go;
	}

	protected static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Step(); }
	protected static void Seconds(float seconds) { Engine.Run(seconds); }

	/// <summary>A GUI click at GUI coordinates (top left): pressed one frame, released the next.</summary>
	protected static void Click(float x, float y)
	{
		Input.SetMousePosition(new Vector3(x, Screen.height - y, 0f));
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.SetMouseButton(0, false);
		Engine.Step();
	}

	protected static void Key(KeyCode key)
	{
		Input.SetKey(key, true);
		Engine.Step();
		Input.SetKey(key, false);
		Engine.Step();
	}
}
