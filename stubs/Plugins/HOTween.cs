// Stand-in for the HOTween tween plug-in: HOTween.To with TweenParms (Prop, Ease) and Play.
// A tween moves the named property of its target in a straight line over its duration, frame by frame.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseInOutQuad }

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType ease;
		public TweenParms Prop(string property, object endValue) { props.Add(new KeyValuePair<string, object>(property, endValue)); return this; }
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
	}

	public static class HOTween
	{
		class Runner : MonoBehaviour { }
		static Runner runner;

		public static void To(object target, float duration, TweenParms parms)
		{
			if (runner == null)
			{
				GameObject go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			foreach (var p in parms.props) runner.StartCoroutine(Run(target, duration, p.Key, (Vector3)p.Value));
		}

		public static void Play() { }

		static IEnumerator Run(object target, float duration, string name, Vector3 end)
		{
			PropertyInfo prop = target.GetType().GetProperty(name);
			Vector3 start = (Vector3)prop.GetValue(target);
			for (float t = 0; t < duration; t += Time.deltaTime)
			{
				if (target is Object o && o == null) yield break;
				prop.SetValue(target, Vector3.Lerp(start, end, t / duration));
				yield return null;
			}
			if (!(target is Object ob) || ob != null) prop.SetValue(target, end);
		}
	}
}
