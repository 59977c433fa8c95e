// Stand-in for the Unity engine's services that src/ calls: Application, Time, Input, Screen, Debug,
// Resources, PlayerPrefs, assets (TextAsset, Texture2D, Material), Camera, Renderer, colliders and
// the Android bridge (which throws here, as off a device).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>
		/// Fixed to Android and a local-area connection in this stub, whereas Unity reports the
		/// actual platform and the live network state.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin");
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }
		/// <summary>Called by Quit; the host ends itself here.</summary>
		public static Action OnQuit;
		/// <summary>Where OpenURL goes: printed unless a test listens.</summary>
		public static Action<string> OnOpenURL = url => Console.WriteLine("OpenURL: " + url);

		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		public static void LoadLevel(int index) { Engine.RequestLevel(Engine.LevelName(index)); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLevelAsync(name); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLevelAsync(Engine.LevelName(index)); }
		public static void OpenURL(string url) { OnOpenURL(url); }
		public static void Quit()
		{
			Engine.Broadcast("OnApplicationQuit", null);
			if (OnQuit != null) OnQuit();
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1f;
	}

	/// <summary>Keys and the pointer as the host sets them for one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static int touchCount;
		static bool mouseDown, mouseHeld;

		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		/// <summary>By name: "mouse 0" is the first mouse button.</summary>
		public static bool GetKeyDown(string name) { return name == "mouse 0" ? mouseDown : Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k); }
		public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
		public static bool GetKey(KeyCode k) { return held.Contains(k) || down.Contains(k); }
		/// <summary>
		/// An unknown key name gives false here and in GetKeyDown(string), unlike Unity, which
		/// throws an ArgumentException for it.
		/// </summary>
		public static bool GetKey(string name) { return name == "mouse 0" ? mouseHeld || mouseDown : Enum.TryParse(name, true, out KeyCode k) && GetKey(k); }

		/// <summary>A key pressed and released: down this frame, up the next.</summary>
		public static void PressKey(KeyCode k) { down.Add(k); }
		public static void SetMouse(Vector3 position, bool pressed)
		{
			mousePosition = position;
			if (pressed && !mouseHeld) mouseDown = true;
			mouseHeld = pressed;
			touchCount = pressed ? 1 : 0;
		}

		internal static void EndFrame()
		{
			up.Clear();
			foreach (KeyCode k in down) up.Add(k);
			down.Clear();
			mouseDown = false;
		}
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 800;
		public static float dpi = 160f;
		public static int sleepTimeout;
		/// <summary>
		/// The fullscreen flag is ignored here, while Unity also applies it to the window.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Debug
	{
		public static bool isDebugBuild = true;
		public static void Log(object m) { Console.WriteLine(m); }
		public static void LogWarning(object m) { Console.WriteLine("Warning: " + m); }
		public static void LogError(object m) { Console.WriteLine("Error: " + m); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
	}

	/// <summary>Unity's Resources folder: src/Resources, copied beside the build.</summary>
	public static class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			Object asset = LoadAsset(path);
			return asset == null ? null : AssetAs(asset, type);
		}

		internal static Object AssetAs(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset)) return asset;
			if (asset is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			return null;
		}

		static Object LoadAsset(string path)
		{
			if (cache.TryGetValue(path, out Object cached) && cached != null) return cached;
			string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Root, path)))
				? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Root, path)), Path.GetFileName(path) + ".*").FirstOrDefault()
				: null;
			if (file == null) return null;
			Object asset = FromFile(Path.GetFileName(path), Path.GetExtension(file), File.ReadAllBytes(file));
			cache[path] = asset;
			return asset;
		}

		/// <summary>An asset from a file's bytes: a layout gives a prefab, a picture a texture, else text.</summary>
		internal static Object FromFile(string name, string ext, byte[] bytes)
		{
			if (ext == ".prefab") return Layout.Load(System.Text.Encoding.UTF8.GetString(bytes), true)[0];
			if (ext == ".png" || ext == ".jpg") { Texture2D t = new Texture2D(0, 0); t.LoadImage(bytes); t.name = name; return t; }
			return new TextAsset(bytes) { name = name };
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(File_))
					foreach (string line in File.ReadAllLines(File_))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				return values;
			}
		}
		/// <summary>Drops what is in memory so the next read comes from the file (a new start).</summary>
		public static void Reload() { values = null; }

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string def) { return Values.TryGetValue(key, out string v) ? v : def; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : def; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(File_, Values.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(byte[] data) { this.data = data; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32 }
	public enum RenderTextureFormat { ARGB32, Default }
	public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode { get; set; }
		public int anisoLevel { get; set; }
	}

	/// <summary>A picture's size read from its PNG header; its pixels start blank and keep what is set.</summary>
	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { Resize(width, height); }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }
		/// <summary>
		/// A JPEG or any other non-PNG data returns false and leaves the size unchanged in this
		/// stub, whereas Unity decodes both PNG and JPEG into real pixels.
		/// </summary>
		public bool LoadImage(byte[] png)
		{
			if (png == null || png.Length < 24 || png[1] != 'P' || png[2] != 'N' || png[3] != 'G') return false;
			Resize((png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19], (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
			return true;
		}
		Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int w, int h, int miplevel)
		{
			Color[] block = new Color[w * h];
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) block[j * w + i] = GetPixel(x + i, y + j);
			return block;
		}
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
		public void SetPixels(int x, int y, int w, int h, Color[] colors, int miplevel)
		{
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]);
		}
		/// <summary>
		/// Empty here, while Unity copies pixels from the active render target in ReadPixels and
		/// uploads the texture's pixels in Apply.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture active { get; set; }
		public static RenderTexture GetTemporary(int width, int height, int depth, RenderTextureFormat format) { return new RenderTexture(width, height, depth); }
		public static void ReleaseTemporary(RenderTexture temp) { }
		public void Release() { }
	}

	public static class LayerMask
	{
		static readonly List<string> names = new List<string> { "Default" };
		/// <summary>
		/// An undefined name is appended and given the next index here, so the first new name gets
		/// 1 and -1 never comes back, unlike Unity, which returns -1 for a layer that is not
		/// defined.
		/// </summary>
		public static int NameToLayer(string name)
		{
			if (!names.Contains(name)) names.Add(name);
			return names.IndexOf(name);
		}
	}

	public class PlayerPrefsException : Exception { public PlayerPrefsException(string message) : base(message) { } }

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>Plays named clips: no frames are drawn, a clip is only marked as playing.</summary>
	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		public string clip { get; private set; }
		public bool isPlaying { get { return clip != null; } }
		/// <summary>
		/// Any name gives true here, while Unity returns false when the Animation has no clip by
		/// that name.
		/// </summary>
		public bool Play(string name) { clip = name; return true; }
		public void Stop() { clip = null; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Texture mainTexture { get; set; }
		public void SetTexture(string property, Texture t) { textures[property] = t; }
		public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture t) ? t : null; }
	}

	/// <summary>The low-level drawing matrices: nothing is drawn, so these keep no state.</summary>
	public static class GL
	{
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
	}

	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void Blit(Texture source, RenderTexture dest) { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material { get; set; } = new Material();
	}

	public class Collider : Component { public bool enabled = true; }
	public class CapsuleCollider : Collider { }
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		public bool orthographic = true;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), new Vector3(0, 0, 1)); }
		/// <summary>
		/// Any camera counts as main here, while Unity picks the first enabled camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main { get { return FindObjectOfType<Camera>(); } }
		/// <summary>
		/// A flat orthographic mapping facing +z that ignores rotation, rect, perspective and the
		/// point's z, all of which Unity uses; at 480×800 with orthographicSize 1, one pixel is
		/// 2/800 = 0.0025 units.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) { return transform.position + new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, 0) * (orthographicSize * 2f / Screen.height); }
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 d = (p - transform.position) * (Screen.height / (orthographicSize * 2f)); return new Vector3(d.x + Screen.width / 2f, d.y + Screen.height / 2f, 0); }
	}

	public class ParticleAnimator : Component { public bool autodestruct; }

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { throw new Exception("no Java VM: " + className); }
		public T GetStatic<T>(string field) { throw new Exception("no Java VM"); }
		public T CallStatic<T>(string method, params object[] args) { throw new Exception("no Java VM"); }
		public void Call(string method, params object[] args) { throw new Exception("no Java VM"); }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
