// Stand-in for the NGUI widget kit's drawing side: widgets keep their state (text, sprite, colour,
// texture) and draw nothing; atlases are sprite-name lists; NGUITools and NGUIMath as src/ calls them.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;


public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;

	public Transform cachedTransform { get { return transform; } }
	public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
	public virtual Texture mainTexture { get; set; }
	public virtual Vector2 relativeSize { get { return new Vector2(1f, 1f); } }
	public virtual void MakePixelPerfect() { }
	/// <summary>What the stand-in's screen shows of this widget.</summary>
	public virtual string Describe() { return GetType().Name; }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public int lineWidth;
	public int maxLineCount;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	/// <summary>The text as drawn: wrapped at lineWidth (a character is half the label's x scale wide,
	/// as relativeSize measures) and cut to maxLineCount lines (0: any).</summary>
	public string processedText
	{
		get
		{
			if (lineWidth <= 0) return mText;
			int perLine = System.Math.Max(1, (int)(lineWidth / (transform.localScale.x * 0.5f)));
			var lines = new List<string>();
			foreach (string l in mText.Split('\n'))
				for (int i = 0; i == 0 || i < l.Length; i += perLine) lines.Add(l.Substring(i, System.Math.Min(perLine, l.Length - i)));
			if (maxLineCount > 0 && lines.Count > maxLineCount) lines.RemoveRange(maxLineCount, lines.Count - maxLineCount);
			return string.Join("\n", lines);
		}
	}
	public override Vector2 relativeSize
	{
		get
		{
			string[] lines = processedText.Split('\n');
			return new Vector2(lines.Max(l => l.Length) * 0.5f + 0.01f, lines.Length);
		}
	}
	public override string Describe() { return "UILabel \"" + mText.Replace("\n", "\\n") + "\"" + (alpha < 1f ? " alpha=" + alpha.ToString("0.##") : ""); }
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }
	public UIAtlas atlas;
	[SerializeField] string mSpriteName = "";
	public virtual Type type { get { return Type.Simple; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public override string Describe() { return "UISprite " + mSpriteName + (enabled ? "" : " (hidden)") + (alpha < 1f ? " alpha=" + alpha.ToString("0.##") : ""); }
}

public class UISlicedSprite : UISprite { }

public class UITexture : UIWidget
{
	public Material material = new Material();
	public override Texture mainTexture { get { return material == null ? null : material.mainTexture; } set { material.mainTexture = value; } }
	public override string Describe() { return "UITexture " + (mainTexture == null ? "none" : mainTexture.width + "x" + mainTexture.height); }
}

/// <summary>An atlas placeholder: the names of its sprites and no pixels.</summary>
public class UIAtlas : MonoBehaviour
{
	public string[] sprites = new string[0];
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("GameObject");
		if (parent != null) Attach(go, parent);
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (parent != null) Attach(go, parent);
		return go;
	}

	static void Attach(GameObject go, GameObject parent)
	{
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		if (obj is GameObject go) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void DestroyImmediate(Object obj)
	{
		if (obj != null) Object.DestroyImmediate(obj);
	}

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	/// <summary>Drops NGUI's colour codes ([rrggbb] and [-]) from a text.</summary>
	public static string StripSymbols(string text)
	{
		return text == null ? null : Regex.Replace(text, @"\[([0-9A-Fa-f]{6}|-)\]", "");
	}
}

public static class NGUIMath
{
	/// <summary>Bounds of the widgets under child, in root's space; a widget is its scale times its relative size, centred.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0), max = new Vector3(float.MinValue, float.MinValue, 0);
		foreach (UIWidget w in widgets)
		{
			Vector3 size = Vector3.Scale(w.transform.lossyScale, w.relativeSize);
			Vector3 c = w.transform.position;
			min = new Vector3(Mathf.Min(min.x, c.x - size.x / 2), Mathf.Min(min.y, c.y - size.y / 2), 0);
			max = new Vector3(Mathf.Max(max.x, c.x + size.x / 2), Mathf.Max(max.y, c.y + size.y / 2), 0);
		}
		Vector3 lmin = root.InverseTransformPoint(min), lmax = root.InverseTransformPoint(max);
		return new Bounds((lmin + lmax) * 0.5f, lmax - lmin);
	}
}
