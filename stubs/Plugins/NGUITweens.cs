// Plug-in stand-in: NGUI's tweeners (TweenPosition, TweenScale, TweenRotation, TweenColor, TweenTransform): Begin changes the value linearly over the duration, in unscaled time.
using UnityEngine;

/// <summary>
/// Every tweener in this stub runs the same way: Prepare reuses or adds the component and restarts
/// its clock, Begin sets from and to, Launch finishes a zero duration at once, and Update samples
/// the value linearly on unscaled time until it reaches the end. Unlike NGUI's UITweener, this stub
/// has no easing curve, no looping or ping-pong style, no start delay and no finish callback.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	float m_Elapsed;

	// The tweener of that type on the object, added if missing, restarted.
	protected static T Prepare<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.m_Elapsed = 0f;
		tween.enabled = true;
		return tween;
	}

	// Called once from and to are set: a zero duration applies the end at once.
	protected void Launch()
	{
		if (duration > 0f) return;
		Sample(1f);
		enabled = false;
	}

	void Update()
	{
		m_Elapsed += Time.unscaledDeltaTime;
		float factor = duration <= 0f || m_Elapsed >= duration - 1e-4f ? 1f : m_Elapsed / duration;
		Sample(factor);
		if (factor >= 1f) enabled = false;
	}

	protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void Sample(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = Prepare<TweenPosition>(go, duration);
		tween.from = go.transform.localPosition;
		tween.to = pos;
		tween.Launch();
		return tween;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void Sample(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Prepare<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		tween.Launch();
		return tween;
	}
}

public class TweenRotation : UITweener
{
	public Quaternion from = Quaternion.identity, to = Quaternion.identity;

	protected override void Sample(float factor) { transform.localRotation = Quaternion.Slerp(from, to, factor); }

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation tween = Prepare<TweenRotation>(go, duration);
		tween.from = go.transform.localRotation;
		tween.to = rot;
		tween.Launch();
		return tween;
	}
}

// Colours the object's widget, or else its renderer's material.
public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	public Color color
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null) return widget.color;
			Renderer r = GetComponent<Renderer>();
			return r != null ? r.material.color : Color.white;
		}
		set
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null) { widget.color = value; return; }
			Renderer r = GetComponent<Renderer>();
			if (r != null) r.material.color = value;
		}
	}

	protected override void Sample(float factor) { color = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tween = Prepare<TweenColor>(go, duration);
		tween.from = tween.color;
		tween.to = color;
		tween.Launch();
		return tween;
	}
}

// Moves, turns and scales the object from where "from" was at Begin (the object itself when none) to where "to" is.
public class TweenTransform : UITweener
{
	public Transform from, to;
	Vector3 m_Position, m_Scale;
	Quaternion m_Rotation;

	protected override void Sample(float factor)
	{
		if (to == null) return;
		transform.position = Vector3.Lerp(m_Position, to.position, factor);
		transform.rotation = Quaternion.Slerp(m_Rotation, to.rotation, factor);
		transform.localScale = Vector3.Lerp(m_Scale, to.localScale, factor);
	}

	public static TweenTransform Begin(GameObject go, float duration, Transform to) { return Begin(go, duration, null, to); }

	public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
	{
		TweenTransform tween = Prepare<TweenTransform>(go, duration);
		tween.from = from;
		tween.to = to;
		Transform start = from != null ? from : go.transform;
		tween.m_Position = start.position;
		tween.m_Rotation = start.rotation;
		tween.m_Scale = start.localScale;
		tween.Launch();
		return tween;
	}
}
