// Stand-in for NGUI's layout and motion parts: UIGrid and UITable reposition their children
// (ordered by name), UIPanel clips, UIDraggablePanel and UICenterOnChild move the panel, and the
// tweens and springs run over Time.deltaTime, then call onFinished / eventReceiver.callWhenFinished.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	void Start() { Reposition(); }

	public void Reposition()
	{
		// This stub always sorts the children by name and always leaves out inactive ones, whereas
		// NGUI's UIGrid sorts only when its sorted flag is set and skips inactive children only
		// when hideInactive is set.
		List<Transform> list = UITable.Children(transform);
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : MonoBehaviour
{
	/// <summary>The active children, ordered by name.</summary>
	internal static List<Transform> Children(Transform parent)
	{
		return parent.Cast<Transform>().Where(t => t.gameObject.activeSelf).OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
	}

	void Start() { Reposition(); }

	/// <summary>Stacks the children one under another, each by its widgets' bounds.</summary>
	public void Reposition()
	{
		float y = 0f;
		foreach (Transform t in Children(transform))
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, t);
			t.localPosition = new Vector3(-b.min.x * t.localScale.x, -y - b.max.y * t.localScale.y, t.localPosition.z);
			y += b.size.y * t.localScale.y;
		}
	}
}

public class UIPanel : MonoBehaviour
{
	/// <summary>
	/// This stub clips nothing: clipRange only feeds the offset and centring maths below, whereas
	/// NGUI's panel hides widgets that fall outside the clip rectangle.
	/// </summary>
	public Vector4 clipRange = new Vector4(0, 0, 480, 800);
	public bool widgetsAreStatic;

	/// <summary>
	/// Refresh does nothing in this stub, whereas NGUI's UIPanel rebuilds its widgets' geometry
	/// when it is called.
	/// </summary>
	public void Refresh() { }

	/// <summary>How far the content must move so that the rect [min, max] lies within the clip area.</summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		return new Vector3(Shift(min.x, max.x, clipRange.x - clipRange.z / 2, clipRange.x + clipRange.z / 2),
			Shift(min.y, max.y, clipRange.y - clipRange.w / 2, clipRange.y + clipRange.w / 2), 0);
	}

	static float Shift(float min, float max, float areaMin, float areaMax)
	{
		if (max - min > areaMax - areaMin) return (areaMin + areaMax) / 2 - (min + max) / 2;
		if (min < areaMin) return areaMin - min;
		if (max > areaMax) return areaMax - max;
		return 0f;
	}

	/// <summary>Moves the content by offset while the clip area stays where it is on screen.</summary>
	public void MoveContent(Vector3 offset)
	{
		transform.localPosition += offset;
		clipRange = new Vector4(clipRange.x - offset.x, clipRange.y - offset.y, clipRange.z, clipRange.w);
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	public Vector3 scale = new Vector3(0, 1, 0);
	Vector3 mStartPos;
	Vector4 mStartClip;

	UIPanel Panel { get { return GetComponent<UIPanel>(); } }
	Bounds Content { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	void Awake() { mStartPos = transform.localPosition; if (Panel != null) mStartClip = Panel.clipRange; }

	public void ResetPosition()
	{
		if (Panel == null) return;
		transform.localPosition = mStartPos;
		Panel.clipRange = mStartClip;
		SetDragAmount(0f, 0f, false);
	}

	/// <summary>Scrolls to a fraction (0 top/left, 1 bottom/right) of the content beyond the clip area.</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		// This stub ignores updateScrollbars because it has no scroll bars, whereas NGUI's
		// UIDraggablePanel moves its scroll bars to match when the flag is true.
		UIPanel p = Panel;
		if (p == null) return;
		Bounds b = Content;
		Vector4 cr = p.clipRange;
		float cx = cr.x, cy = cr.y;
		if (scale.x != 0 && b.size.x > cr.z) cx = b.min.x + cr.z / 2 + Mathf.Clamp01(x) * (b.size.x - cr.z);
		if (scale.y != 0 && b.size.y > cr.w) cy = b.max.y - cr.w / 2 - Mathf.Clamp01(y) * (b.size.y - cr.w);
		p.MoveContent(new Vector3(cr.x - cx, cr.y - cy, 0));
	}

	public void RestrictWithinBounds(bool instant)
	{
		UIPanel p = Panel;
		if (p == null) return;
		Bounds b = Content;
		if (b.size == Vector3.zero) return;
		Vector3 offset = p.CalculateConstrainOffset(b.min, b.max);
		if (offset.magnitude < 0.001f) return;
		if (instant) p.MoveContent(offset);
		else SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
	}

}

public class UICenterOnChild : MonoBehaviour
{
	public SpringPanel.OnFinished onFinished;
	public GameObject centeredObject;

	void OnEnable() { Recenter(); }

	/// <summary>Springs the panel so that the child nearest the clip centre sits in the centre.</summary>
	public void Recenter()
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null || transform.childCount == 0) return;
		Vector3 centre = panel.transform.TransformPoint(new Vector3(panel.clipRange.x, panel.clipRange.y, 0));
		Transform closest = transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
			.OrderBy(t => Vector3.Distance(t.position, centre)).FirstOrDefault();
		if (closest == null) return;
		centeredObject = closest.gameObject;
		Vector3 offset = panel.transform.InverseTransformPoint(centre) - panel.transform.InverseTransformPoint(closest.position);
		SpringPanel.Begin(panel.gameObject, panel.transform.localPosition + offset, 8f).onFinished = onFinished;
	}
}

public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;
	float mFactor;
	float mDirection = 1f;

	void Update()
	{
		mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mDirection;
		if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}
		bool done = style == Style.Once && (mFactor >= 1f || mFactor <= 0f);
		mFactor = Mathf.Clamp01(mFactor);
		Sample(mFactor, done);
		if (!done) return;
		if (onFinished != null) onFinished(this);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		if (mFactor == (mDirection > 0f ? 1f : 0f)) enabled = false; // a Reset or Play in those calls keeps it going
	}

	public void Sample(float f, bool isFinished)
	{
		// EaseInOut falls through to linear in this stub, whereas NGUI eases the curve at both
		// ends.
		float v = method == Method.EaseIn ? f * f : method == Method.EaseOut ? 1f - (1f - f) * (1f - f) : f;
		OnUpdate(v, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}
	/// <summary>Plays back when played forward (or at the end), else forward.</summary>
	public void Toggle() { Play(mDirection < 0f || mFactor <= 0f); }
	public float direction { get { return mDirection; } }
	public void Reset() { mFactor = mDirection > 0f ? 0f : 1f; Sample(mFactor, false); }

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}

	protected static T Finish<T>(T comp) where T : UITweener
	{
		if (comp.duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float alpha
	{
		get { UIWidget w = GetComponentInChildren<UIWidget>(); return w != null ? w.alpha : 1f; }
		set { foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) w.alpha = value; }
	}
	protected override void OnUpdate(float f, bool finished) { alpha = Mathf.Lerp(from, to, f); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		return Finish(comp);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }
	protected override void OnUpdate(float f, bool finished) { position = Vector3.Lerp(from, to, f); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.position;
		comp.to = pos;
		return Finish(comp);
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	public Color color
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : Color.white; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}
	protected override void OnUpdate(float f, bool finished) { color = Color.Lerp(from, to, f); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		return Finish(comp);
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;
	/// <summary>
	/// This stub interpolates the Euler angles directly, whereas NGUI's TweenRotation slerps
	/// between the two rotations as quaternions, which can follow a different path for large turns.
	/// </summary>
	protected override void OnUpdate(float f, bool finished) { transform.localEulerAngles = Vector3.Lerp(from, to, f); }
}

/// <summary>Moves an object towards target, quickly at first, then calls onFinished.</summary>
public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;
	public GameObject eventReceiver;
	public string callWhenFinished;

	void Update()
	{
		bool done;
		transform.localPosition = Step(transform.localPosition, target, strength, out done);
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>One frame of a spring: most of the way at first, snapping to the target once close.</summary>
	internal static Vector3 Step(Vector3 current, Vector3 target, float strength, out bool done)
	{
		Vector3 next = Vector3.Lerp(current, target, 1f - Mathf.Pow(2.718f, -strength * Time.deltaTime));
		done = Vector3.Distance(next, target) < 0.5f;
		return done ? target : next;
	}

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>() ?? go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

/// <summary>Springs a clipped panel's content to target, keeping the clip area in place.</summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		UIPanel panel = GetComponent<UIPanel>();
		Vector3 current = transform.localPosition;
		bool done;
		Vector3 next = SpringPosition.Step(current, target, strength, out done);
		if (panel != null) panel.MoveContent(next - current); else transform.localPosition = next;
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

/// <summary>Plays the tweens of its target (else its object) and children forward, back or toggled;
/// it may enable the target first and disable it after playing back.</summary>
public class UIButtonTween : MonoBehaviour
{
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
	public enum EnableCondition { DoNothing, EnableThenPlay }
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }

	public GameObject tweenTarget;
	public Direction playDirection = Direction.Forward;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeInHierarchy)
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			NGUITools.SetActive(go, true);
		}
		if (playDirection == Direction.Reverse) forward = !forward;
		foreach (UITweener tw in go.GetComponentsInChildren<UITweener>(true))
		{
			if (playDirection == Direction.Toggle) tw.Toggle(); else tw.Play(forward);
			tw.onFinished = t => { if ((int)disableWhenFinished == (t.direction > 0f ? 1 : -1)) NGUITools.SetActive(go, false); };
		}
	}
}
