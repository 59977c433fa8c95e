// Stand-in for the Unity engine's player loop: the scene's objects, life-cycle messages, frames,
// coroutines, deferred destruction and level loading. The host (or a test) drives it with Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly Stopwatch watch = Stopwatch.StartNew();
		static double lastClock;
		static string pendingLevel;
		static AsyncOperation pendingOperation;

		/// <summary>Seconds of the clock that drives Time; the real clock unless a test sets another.</summary>
		public static Func<double> Clock = () => watch.Elapsed.TotalSeconds;
		/// <summary>Folder of the level layouts (name.txt) and the level names by index.</summary>
		public static string LevelDirectory;
		public static string[] LevelNames = new string[0];
		/// <summary>Exceptions thrown by scripts, logged as Unity logs them and kept for tests.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		public static int FrameCount { get; private set; }

		internal static void Register(GameObject g) { objects.Add(g); }
		public static IEnumerable<GameObject> ActiveObjects()
		{
			return objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList();
		}
		public static IEnumerable<GameObject> Roots()
		{
			return objects.Where(g => !g.destroyed && g.transform.parent == null).ToList();
		}
		internal static GameObject GameObjectOf(Object o) { return o as GameObject ?? ((Component)o).gameObject; }

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type found)) return found;
			for (int pass = 0; pass < 2 && found == null; pass++)
			{
				if (pass == 1)
				{
					var seen = new HashSet<string>();
					foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) LoadReferences(a, seen);
				}
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type t = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
					if (t != null && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				}
			}
			if (found == null) throw new ArgumentException("no component type " + name);
			return types[name] = found;
		}

		static void LoadReferences(Assembly a, HashSet<string> seen)
		{
			if (a == null) return;
			foreach (AssemblyName n in a.GetReferencedAssemblies())
				if (seen.Add(n.FullName))
					try { LoadReferences(Assembly.Load(n), seen); } catch (Exception) { }
		}

		internal static void Awaken(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			Call(c, "Awake");
			if (c is Behaviour b && b.enabled && !c.destroyed) Call(c, "OnEnable");
		}

		internal static void Activate(GameObject g)
		{
			foreach (GameObject o in g.transform.All(false).ToList())
				foreach (Component c in o.components.ToList())
				{
					if (!o.activeInHierarchy) break;
					if (!c.awoken) Awaken(c);
					else if (c is Behaviour b && b.enabled) Call(c, "OnEnable");
				}
		}

		internal static void Deactivate(GameObject g)
		{
			foreach (GameObject o in Subtree(g, true))
				foreach (Component c in o.components.ToList())
				{
					if (c.awoken && c is Behaviour b && b.enabled) Call(c, "OnDisable");
					if (c is MonoBehaviour m) StopCoroutines(m, null);
				}
		}

		static IEnumerable<GameObject> Subtree(GameObject g, bool first)
		{
			if (!first && !g.activeSelfFlag) yield break;
			yield return g;
			foreach (Transform t in g.transform.Children.ToList())
				foreach (GameObject o in Subtree(t.gameObject, false)) yield return o;
		}

		internal static void Destroy(Object o, bool immediate)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (immediate) DoDestroy(o);
			else if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
		}

		static void DoDestroy(Object o)
		{
			if (o.destroyed) return;
			if (o is Component c)
			{
				if (c.awoken && c.gameObject.activeInHierarchy && c is Behaviour b && b.enabled) Call(c, "OnDisable");
				if (c.awoken) Call(c, "OnDestroy");
				if (c is MonoBehaviour m) StopCoroutines(m, null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject g = o as GameObject;
			if (g == null) { o.destroyed = true; return; }
			bool active = g.activeInHierarchy;
			foreach (Transform t in g.transform.Children.ToList()) DoDestroy(t.gameObject);
			foreach (Component k in g.components.ToList())
			{
				if (k.awoken && active && k is Behaviour b && b.enabled) Call(k, "OnDisable");
				if (k.awoken) Call(k, "OnDestroy");
				if (k is MonoBehaviour m) StopCoroutines(m, null);
				k.destroyed = true;
			}
			if (g.transform.parent != null) g.transform.parent.Children.Remove(g.transform);
			g.destroyed = true;
			objects.Remove(g);
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			string key = type.FullName + "." + name + "/" + argc;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			MethodInfo any = null;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == argc) { found = m; break; }
					if (n == 0 && argc == 1 && any == null) any = m;
				}
				if (found != null) break;
			}
			found = found ?? any;
			methods[key] = found;
			return found;
		}

		internal static object Call(Component c, string method)
		{
			MethodInfo m = FindMethod(c.GetType(), method, 0);
			if (m == null) return null;
			return Invoke(c, m, null, false);
		}

		static object Invoke(Component c, MethodInfo m, object value, bool hasValue)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				object v = value;
				if (v == null && ps[0].ParameterType.IsValueType) v = Activator.CreateInstance(ps[0].ParameterType);
				if (v != null && !ps[0].ParameterType.IsInstanceOfType(v)) return null;
				args = new[] { v };
			}
			try
			{
				object r = m.Invoke(c, args);
				if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
				return r;
			}
			catch (TargetInvocationException ex)
			{
				Report(ex.InnerException);
				return null;
			}
		}

		public static void Report(Exception ex)
		{
			Errors.Add(ex);
			Console.Error.WriteLine("Exception: " + ex);
		}

		internal static void Send(GameObject g, string method, object value, bool hasValue, SendMessageOptions options)
		{
			if (g == null || !g.activeInHierarchy) return;
			bool received = false;
			foreach (Component c in g.components.ToList())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = FindMethod(c.GetType(), method, hasValue ? 1 : 0);
				if (m == null) continue;
				received = true;
				Invoke(c, m, value, hasValue);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		// ---- coroutines ----

		class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object wait;
			public double until;
			public Coroutine handle = new Coroutine();
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e, string name)
		{
			// This stub refuses only a destroyed owner, whereas Unity also refuses, with an error,
			// to start a coroutine on an inactive game object.
			if (owner.destroyed) throw new MissingReferenceException(owner.GetType().Name);
			Routine r = new Routine { owner = owner, name = name };
			r.stack.Push(e);
			Advance(r);
			if (!r.handle.done) routines.Add(r);
			return r.handle;
		}

		internal static IEnumerator InvokeLater(MonoBehaviour owner, string method, float time)
		{
			yield return new WaitForSeconds(time);
			Call(owner, method);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Routine r in routines.Where(r => r.owner == (object)owner && (name == null || r.name == name)).ToList())
			{
				r.handle.done = true;
				routines.Remove(r);
			}
		}

		static bool Ready(Routine r)
		{
			object w = r.wait;
			if (w is WaitForSeconds) return Time.time >= r.until;
			if (w is WWW www) return www.isDone;
			if (w is AsyncOperation op) return op.isDone;
			if (w is Coroutine co) return co.done;
			return true;
		}

		static void Advance(Routine r)
		{
			while (r.stack.Count > 0)
			{
				IEnumerator top = r.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Report(ex); r.stack.Clear(); break; }
				if (!more) { r.stack.Pop(); continue; }
				object cur = top.Current;
				if (cur is IEnumerator nested) { r.stack.Push(nested); continue; }
				r.wait = cur;
				if (cur is WaitForSeconds ws) r.until = Time.time + ws.seconds;
				return;
			}
			r.handle.done = true;
		}

		// ---- frames ----

		/// <summary>Runs one frame: Start for new components, FixedUpdate, Update, coroutines,
		/// LateUpdate, then deferred destruction and a pending level load.</summary>
		public static void Frame()
		{
			double now = Clock();
			// Nothing caps a long gap between frames here, whereas Unity limits Time.deltaTime to
			// Time.maximumDeltaTime.
			Time.deltaTime = (float)(now - lastClock) * Time.timeScale;
			if (FrameCount == 0) Time.deltaTime = 0f;
			lastClock = now;
			Time.time += Time.deltaTime;
			FrameCount++;

			List<Behaviour> live = LiveBehaviours();
			List<Routine> due = routines.ToList(); // a coroutine started during this frame first resumes in the next
			foreach (Behaviour b in live)
				if (!b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) { b.started = true; Call(b, "Start"); }
			// FixedUpdate runs exactly once per frame here, whereas Unity runs it on a fixed time
			// step, zero or more times per frame.
			foreach (string step in new[] { "FixedUpdate", "Update" })
				foreach (Behaviour b in live)
					if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, step);
			foreach (Routine r in due)
			{
				if (r.handle.done || !routines.Contains(r)) continue;
				if (r.owner.destroyed) { routines.Remove(r); continue; }
				if (!Ready(r)) continue;
				Advance(r);
				if (r.handle.done) routines.Remove(r);
			}
			foreach (Behaviour b in live)
				if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, "LateUpdate");

			EndOfFrame();
			Input.EndFrame();
		}

		static List<Behaviour> LiveBehaviours()
		{
			return objects.Where(g => !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<Behaviour>()).Where(c => c.awoken).ToList();
		}

		static void EndOfFrame()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DoDestroy(o);
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadNow(level);
				// Progress jumps straight from 0 to 1 when the level loads, whereas Unity's
				// AsyncOperation reports intermediate progress while the level loads.
				if (pendingOperation != null) { pendingOperation.isDone = true; pendingOperation.progress = 1f; pendingOperation = null; }
			}
		}

		/// <summary>Sends every object the message (as the host's `send` command and Application.Quit do).</summary>
		public static void Broadcast(string method, object value)
		{
			foreach (GameObject g in ActiveObjects()) Send(g, method, value, value != null, SendMessageOptions.DontRequireReceiver);
		}

		// ---- levels ----

		internal static void RequestLevel(string name) { pendingLevel = name; }
		internal static AsyncOperation RequestLevelAsync(string name)
		{
			pendingLevel = name;
			return pendingOperation = new AsyncOperation();
		}
		internal static string LevelName(int index) { return LevelNames[index]; }

		/// <summary>Destroys every root not kept by DontDestroyOnLoad and builds the level's layout.</summary>
		public static void LoadNow(string level)
		{
			foreach (GameObject g in Roots()) if (!g.keep) DoDestroy(g);
			Application.loadedLevelName = level;
			Application.loadedLevel = Array.IndexOf(LevelNames, level);
			string path = System.IO.Path.Combine(LevelDirectory, level + ".txt");
			GameObject[] roots = Layout.Load(System.IO.File.ReadAllText(path), false);
			foreach (GameObject r in roots) if (r.activeSelf) Activate(r);
			Broadcast("OnLevelWasLoaded", Application.loadedLevel);
		}

		/// <summary>Clears the whole scene (tests start each case afresh).</summary>
		public static void Reset()
		{
			foreach (GameObject g in Roots()) DoDestroy(g);
			objects.Clear();
			routines.Clear();
			destroyQueue.Clear();
			pendingLevel = null;
			Errors.Clear();
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { internal bool done; }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}
