// Plug-in stand-in: iTween, the tween library; each tween is a component that changes its object over its time (linear easing for every ease type).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, spring, easeInSine, easeOutSine, easeOutCirc, easeOutBounce }

	// "move", "rotate", "look", "scale", "color", "value", "shakeposition" or "shakerotation"; isRunning once the delay has passed.
	public string type;
	public bool isRunning;
	string m_Method;
	Hashtable m_Args;
	float m_Delay, m_Time, m_Elapsed;
	bool m_Stopped;
	Action<float> m_Apply;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		// An odd argument count gives an empty table in this stub, whereas iTween itself logs this
		// error and returns null.
		if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return hash; }
		for (int i = 0; i < args.Length; i += 2) hash[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveBy(GameObject target, Vector3 amount, float time) { MoveBy(target, Hash("amount", amount, "time", time)); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void RotateBy(GameObject target, Vector3 amount, float time) { RotateBy(target, Hash("amount", amount, "time", time)); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", "by"); }
	public static void LookTo(GameObject target, Vector3 looktarget, float time) { LookTo(target, Hash("looktarget", looktarget, "time", time)); }
	public static void LookTo(GameObject target, Hashtable args) { Launch(target, args, "look", "to"); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, "color", "fade"); }
	public static void ColorTo(GameObject target, Color color, float time) { ColorTo(target, Hash("color", color, "time", time)); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, "color", "to"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }
	public static void ShakePosition(GameObject target, Vector3 amount, float time) { ShakePosition(target, Hash("amount", amount, "time", time)); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shakeposition", "shake"); }
	public static void ShakeRotation(GameObject target, Vector3 amount, float time) { ShakeRotation(target, Hash("amount", amount, "time", time)); }
	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, "shakerotation", "shake"); }

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Kill();
	}

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.m_Method = method;
		tween.m_Args = args;
		tween.m_Delay = args.Contains("delay") ? ToFloat(args["delay"]) : 0f;
		tween.m_Time = args.Contains("time") ? ToFloat(args["time"]) : 1f;
	}

	void Update()
	{
		if (m_Stopped) return;
		if (m_Args == null) { Kill(); return; }
		m_Elapsed += Time.deltaTime;
		if (!isRunning)
		{
			if (m_Elapsed + 1e-4f < m_Delay) return;
			Begin();
		}
		float run = m_Elapsed - m_Delay;
		// Progress is linear and the easetype argument is never read; iTween eases by the named
		// curve, with easeOutExpo when none is given.
		float p = m_Time <= 0f || run >= m_Time - 1e-4f ? 1f : Mathf.Clamp01(run / m_Time);
		m_Apply(p);
		if (p < 1f || m_Stopped) return;
		// Every tween ends after one pass here because looptype is not read, unlike iTween, where
		// loop and pingPong keep the tween repeating.
		Kill();
		// Only oncomplete is sent on this path; iTween also sends onstart when a tween begins and
		// onupdate each frame for every tween type, while this stub sends onupdate only from
		// ValueTo.
		if (m_Args["oncomplete"] is string callback)
		{
			GameObject receiver = m_Args["oncompletetarget"] as GameObject ?? gameObject;
			if (receiver) receiver.SendMessage(callback, m_Args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}

	void Kill()
	{
		m_Stopped = true;
		isRunning = false;
		Destroy(this);
	}

	// After the delay: the running tween of the same kind on this object gives way, and the start values are read.
	void Begin()
	{
		isRunning = true;
		if (type != "value")
			foreach (iTween other in GetComponents<iTween>())
				if (other != this && other.isRunning && other.type == type) other.Kill();
		bool local = ToBool(m_Args["islocal"]);
		Transform t = transform;
		switch (type)
		{
			case "move": BeginMove(t, local); break;
			case "rotate":
			case "look":
			{
				Vector3 from = local ? t.localEulerAngles : t.eulerAngles;
				Vector3 to;
				if (type == "look")
				{
					Vector3 dir = ToPoint(m_Args["looktarget"]) - t.position;
					to = dir.sqrMagnitude > 0f ? Quaternion.LookRotation(dir).eulerAngles : from;
				}
				else if (m_Method == "by") to = from + Target("amount", Vector3.zero, null) * 360f;
				else to = Target("rotation", from, tr => local ? tr.localEulerAngles : tr.eulerAngles);
				bool by = m_Method == "by";
				m_Apply = p =>
				{
					Vector3 e = by ? Vector3.Lerp(from, to, p) : new Vector3(Mathf.LerpAngle(from.x, to.x, p), Mathf.LerpAngle(from.y, to.y, p), Mathf.LerpAngle(from.z, to.z, p));
					if (local) t.localEulerAngles = e; else t.eulerAngles = e;
				};
				break;
			}
			case "scale":
			{
				Vector3 from = t.localScale;
				Vector3 to = Target("scale", from, tr => tr.localScale);
				m_Apply = p => t.localScale = Vector3.Lerp(from, to, p);
				break;
			}
			case "color": BeginColor(); break;
			case "value": BeginValue(); break;
			case "shakeposition":
			{
				Vector3 origin = local ? t.localPosition : t.position;
				Vector3 amount = Target("amount", Vector3.zero, null);
				m_Apply = p =>
				{
					// The offset is drawn from the full amount until the end here, whereas iTween
					// shrinks the shake as the tween nears completion.
					Vector3 pos = p < 1f ? origin + RandomOffset(amount) : origin;
					if (local) t.localPosition = pos; else t.position = pos;
				};
				break;
			}
			case "shakerotation":
			{
				Vector3 origin = t.localEulerAngles;
				Vector3 amount = Target("amount", Vector3.zero, null);
				m_Apply = p => t.localEulerAngles = p < 1f ? origin + RandomOffset(amount) : origin;
				break;
			}
		}
	}

	void BeginMove(Transform t, bool local)
	{
		Vector3 current = local ? t.localPosition : t.position;
		var points = new List<Vector3>();
		if (m_Args.Contains("path"))
		{
			if (m_Args["path"] is Transform[] nodes) foreach (Transform n in nodes) points.Add(local ? n.localPosition : n.position);
			else points.AddRange((Vector3[])m_Args["path"]);
			if (!m_Args.Contains("movetopath") || ToBool(m_Args["movetopath"])) points.Insert(0, current);
		}
		else
		{
			points.Add(current);
			if (m_Method == "by") points.Add(current + (local ? t.localRotation : t.rotation) * Target("amount", Vector3.zero, null));
			else points.Add(Target("position", current, tr => local ? tr.localPosition : tr.position));
		}
		var lengths = new float[points.Count];
		for (int i = 1; i < points.Count; i++) lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
		float total = lengths[lengths.Length - 1];
		if (m_Args.Contains("speed")) m_Time = total / ToFloat(m_Args["speed"]);
		object look = m_Args["looktarget"];
		m_Apply = p =>
		{
			Vector3 pos = points[points.Count - 1];
			float d = p * total;
			// The position moves along straight segments between nodes, unlike iTween, which
			// curves through them on a spline; orienttopath is not read either.
			for (int i = 1; i < points.Count && p < 1f; i++)
				if (d <= lengths[i])
				{
					float seg = lengths[i] - lengths[i - 1];
					pos = Vector3.Lerp(points[i - 1], points[i], seg > 0f ? (d - lengths[i - 1]) / seg : 1f);
					break;
				}
			if (local) t.localPosition = pos; else t.position = pos;
			if (look != null) t.LookAt(ToPoint(look));
		};
	}

	// FadeTo and ColorTo change the GUITexture, GUIText and renderer colours of the object and its children.
	void BeginColor()
	{
		m_Apply = null;
		foreach (Transform child in GetComponentsInChildren<Transform>(true))
		{
			GameObject go = child.gameObject;
			GUITexture texture = go.GetComponent<GUITexture>();
			if (texture != null) AddColor(texture.color, c => texture.color = c);
			GUIText text = go.GetComponent<GUIText>();
			if (text != null) AddColor(text.material.color, c => text.material.color = c);
			Renderer renderer = go.GetComponent<Renderer>();
			if (renderer != null) AddColor(renderer.material.color, c => renderer.material.color = c);
		}
		if (m_Apply == null) m_Apply = p => { };
	}

	void AddColor(Color from, Action<Color> set)
	{
		Color to = from;
		if (m_Method == "fade") to.a = ToFloat(m_Args["alpha"]);
		else to = (Color)m_Args["color"];
		m_Apply += p => set(Color.Lerp(from, to, p));
	}

	// ValueTo sends onupdate every frame with the value between from and to, of their type.
	void BeginValue()
	{
		object from = m_Args["from"], to = m_Args["to"];
		Func<float, object> value;
		if (from is Vector2 || to is Vector2) value = p => Vector2.Lerp(ToVector2(from), ToVector2(to), p);
		else if (from is Vector3 || to is Vector3) value = p => Vector3.Lerp((Vector3)from, (Vector3)to, p);
		else if (from is Color || to is Color) value = p => Color.Lerp((Color)from, (Color)to, p);
		else if (from is Rect a && to is Rect b) value = p => new Rect(Mathf.Lerp(a.x, b.x, p), Mathf.Lerp(a.y, b.y, p), Mathf.Lerp(a.width, b.width, p), Mathf.Lerp(a.height, b.height, p));
		else value = p => Mathf.Lerp(ToFloat(from), ToFloat(to), p);
		string callback = m_Args["onupdate"] as string;
		GameObject receiver = m_Args["onupdatetarget"] as GameObject ?? gameObject;
		m_Apply = p =>
		{
			if (callback != null && receiver) receiver.SendMessage(callback, value(p), SendMessageOptions.DontRequireReceiver);
		};
	}

	// The vector under key (a Transform gives its value through fromTransform), with "x", "y" and "z" overriding single axes.
	Vector3 Target(string key, Vector3 value, Func<Transform, Vector3> fromTransform)
	{
		object o = m_Args[key];
		if (o is Transform tr) value = fromTransform != null ? fromTransform(tr) : tr.position;
		else if (o is Vector3 v3) value = v3;
		else if (o is Vector2 v2) value = v2;
		if (m_Args.Contains("x")) value.x = ToFloat(m_Args["x"]);
		if (m_Args.Contains("y")) value.y = ToFloat(m_Args["y"]);
		if (m_Args.Contains("z")) value.z = ToFloat(m_Args["z"]);
		return value;
	}

	static Vector3 ToPoint(object o) { return o is Transform tr ? tr.position : o is Vector2 v2 ? (Vector3)v2 : (Vector3)o; }
	static Vector2 ToVector2(object o) { return o is Vector3 v3 ? (Vector2)v3 : (Vector2)o; }
	static float ToFloat(object o) { return Convert.ToSingle(o); }
	static bool ToBool(object o) { return o != null && Convert.ToBoolean(o); }
	static Vector3 RandomOffset(Vector3 a) { return new Vector3(UnityEngine.Random.Range(-a.x, a.x), UnityEngine.Random.Range(-a.y, a.y), UnityEngine.Random.Range(-a.z, a.z)); }
}
