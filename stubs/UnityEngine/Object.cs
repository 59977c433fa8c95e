// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): only the members that src/ calls, with Unity's life cycle run by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string mName;
		internal bool destroyed;

		public virtual string name { get { return mName; } set { mName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { Engine.Destroy(o, false); }
		public static void DestroyImmediate(Object o) { Engine.Destroy(o, true); }
		public static void DontDestroyOnLoad(Object o) { Engine.GameObjectOf(o).transform.root.gameObject.keep = true; }

		public static Object Instantiate(Object original)
		{
			if (!(original is GameObject) && !(original is Component)) return original;
			GameObject src = Engine.GameObjectOf(original);
			GameObject copy = Layout.Clone(src);
			copy.name = src.name + "(Clone)";
			if (original is Component) return copy.GetComponent(original.GetType());
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type t)
		{
			foreach (GameObject g in Engine.ActiveObjects())
			{
				if (t.IsAssignableFrom(typeof(GameObject))) return g;
				Component c = g.GetComponent(t);
				if (c != null) return c;
			}
			return null;
		}
	}

	/// <summary>Thrown, as by the engine, when a destroyed object is still used.</summary>
	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string name) : base("The object " + name + " has been destroyed but you are still trying to access it.") { }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keep;
		internal bool isPrefab;
		Transform mTransform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			isPrefab = prefab;
			tag = "Untagged";
			mTransform = new Transform();
			mTransform.gameObjectRef = this;
			components.Add(mTransform);
			if (!prefab) Engine.Register(this);
		}

		public string tag { get; set; }
		public int layer { get; set; }
		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isPrefab) return false;
				for (Transform t = mTransform; t != null; t = t.parent) if (!t.gameObject.activeSelfFlag) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			if (!was && activeInHierarchy) Engine.Activate(this);
			else if (was && !activeInHierarchy) Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }
		public Component AddComponent(Type t)
		{
			if (destroyed) throw new MissingReferenceException(name);
			Component c = (Component)Activator.CreateInstance(t, true);
			c.gameObjectRef = this;
			components.Add(c);
			if (activeInHierarchy) Engine.Awaken(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(string className)
		{
			return components.FirstOrDefault(c => c.GetType().Name == className && !c.destroyed);
		}
		public Component GetComponent(Type t)
		{
			return components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
		}
		public T GetComponentInChildren<T>() where T : class { return mTransform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return mTransform.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return mTransform.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponents<T>() where T : class { return components.OfType<T>().ToArray(); }

		public void SendMessage(string method) { Engine.Send(this, method, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { Engine.Send(this, method, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value, SendMessageOptions options) { Engine.Send(this, method, value, true, options); }
		public void SendMessage(string method, SendMessageOptions options) { Engine.Send(this, method, null, false, options); }

		/// <summary>An active object by name, or by a path whose first step may stand anywhere ("/A/B" starts at a root).</summary>
		public static GameObject Find(string path)
		{
			bool rooted = path.StartsWith("/");
			string[] parts = path.TrimStart('/').Split('/');
			string rest = string.Join("/", parts, 1, parts.Length - 1);
			foreach (GameObject g in Engine.ActiveObjects())
			{
				if (g.name != parts[0] || (rooted && g.transform.parent != null)) continue;
				Transform t = parts.Length == 1 ? g.transform : g.transform.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.ActiveObjects().Where(g => g.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject gameObjectRef;
		internal bool awoken, started;

		public GameObject gameObject { get { return gameObjectRef; } }
		public Transform transform { get { return gameObjectRef.transform; } }
		public override string name { get { return gameObjectRef.name; } set { gameObjectRef.name = value; } }
		public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }
		public Renderer renderer { get { return gameObjectRef.renderer; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() where T : class { return gameObjectRef.GetComponent<T>(); }
		public Component GetComponent(string className) { return gameObjectRef.GetComponent(className); }
		public Component GetComponent(Type t) { return gameObjectRef.GetComponent(t); }
		public T GetComponentInChildren<T>() where T : class { return gameObjectRef.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return gameObjectRef.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponents<T>() where T : class { return gameObjectRef.GetComponents<T>(); }
		public void SendMessage(string method) { gameObjectRef.SendMessage(method); }
		public void SendMessage(string method, object value) { gameObjectRef.SendMessage(method, value); }
		public void SendMessage(string method, object value, SendMessageOptions options) { gameObjectRef.SendMessage(method, value, options); }
		public void SendMessage(string method, SendMessageOptions options) { gameObjectRef.SendMessage(method, options); }
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (gameObjectRef != null && gameObjectRef.activeInHierarchy && awoken) Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : 0) ?? Engine.FindMethod(GetType(), methodName, 1);
			object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
		public void Invoke(string methodName, float time) { StartCoroutine(Engine.InvokeLater(this, methodName, time)); }
	}

	public class Transform : Component, IEnumerable
	{
		readonly List<Transform> children = new List<Transform>();
		Transform mParent;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Vector3 localEulerAngles { get; set; }
		public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
			set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Vector3 lossyScale
		{
			get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
		}
		public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 d = p - position, s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
		}
		public void Translate(Vector3 v) { localPosition += v; }

		public Transform parent
		{
			get { return mParent; }
			set
			{
				if (mParent == value) return;
				bool was = gameObjectRef.activeInHierarchy;
				Vector3 world = position;
				if (mParent != null) mParent.children.Remove(this);
				mParent = value;
				if (value != null) value.children.Add(this);
				position = world;
				if (!was && gameObjectRef.activeInHierarchy) Engine.Activate(gameObjectRef);
				else if (was && !gameObjectRef.activeInHierarchy) Engine.Deactivate(gameObjectRef);
			}
		}
		internal void SetParentLocal(Transform p)
		{
			Vector3 lp = localPosition;
			parent = p;
			localPosition = lp;
		}
		public Transform root { get { return mParent == null ? this : mParent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		internal List<Transform> Children { get { return children; } }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public new T GetComponentInChildren<T>() where T : class
		{
			return All(false).Select(g => g.GetComponent(typeof(T)) as T).FirstOrDefault(c => c != null);
		}
		public new T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
		public new T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
		{
			return All(includeInactive).SelectMany(g => g.components.Where(c => !c.destroyed).OfType<T>()).ToArray();
		}
		internal IEnumerable<GameObject> All(bool includeInactive)
		{
			if (destroyed || (!includeInactive && !gameObjectRef.activeSelfFlag)) yield break;
			yield return gameObjectRef;
			foreach (Transform c in children.ToList())
				foreach (GameObject g in c.All(includeInactive)) yield return g;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	public class ExecuteInEditMode : Attribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	public class SerializeField : Attribute { }
}
