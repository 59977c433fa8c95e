// The host: plays Unity's part for the game's scripts. It points the code's address fields at the
// given server and chat agent, builds the levels from host/levels (standing in for the engine's
// scenes), runs frames and carries out the typed commands of the README.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class GameHost
{
	public static readonly string[] Levels = { "intro", "login", "notice", "message", "FairyLoad", "FairyGarden" };
	public static bool Quit;

	/// <summary>Assigns the code's own address fields (DESIGN.md, "Settings instead of fixed addresses").</summary>
	public static void Configure(string server, string agent, string dataDir)
	{
		string root = server.TrimEnd('/');
		Parser.WEB_URL = root + "/";
		DownloadManager.WEB_URL = root;
		DownloadManager.NOTICE_IMAGE = root + "/Data/Image/MobileNotice/MobileNotice.png";
		DownloadManager.XML = root + "/Data/Image/XML/FeedList.txt";
		DownloadManager.FAM_EMBLEM = root + "/Data/Image/FamEmblem/";
		DownloadManager.UPDATE = root + "/Data/Update/";
		DownloadManager.PROFILE_IMAGE = root + "/Data/Image/Profile/";
		DownloadManager.PORTRAIT_IMAGE = root + "/Data/Image/Portrait/";
		AssetUpdateManager.WEB_URL = root;
		AssetUpdateManager.UPDATE = root + "/Data/Update/";
		if (agent != null)
		{
			AgentClient._Host = agent.Substring(0, agent.LastIndexOf(':'));
			AgentClient._Port = int.Parse(agent.Substring(agent.LastIndexOf(':') + 1));
		}
		if (dataDir != null) Application.persistentDataPath = Path.GetFullPath(dataDir);
		PlayerPrefs.Reload();
		Engine.LevelDirectory = Path.Combine(AppContext.BaseDirectory, "levels");
		Engine.LevelNames = Levels;
		Application.OnQuit = () => Quit = true;
	}

	/// <summary>Starts the game at level 0, as the engine does.</summary>
	public static void Boot()
	{
		Quit = false;
		Engine.Reset();
		Engine.LoadNow(Levels[0]);
		Engine.Frame();
	}

	/// <summary>Runs frames for the given seconds of the engine's clock.</summary>
	public static void Wait(double seconds)
	{
		double end = Engine.Clock() + seconds;
		do { Engine.Frame(); Thread.Sleep(10); } while (Engine.Clock() < end && !Quit);
	}

	public static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null) throw new ArgumentException("no active object " + path);
		return go;
	}

	/// <summary>Carries out one typed command; what it shows goes to output.</summary>
	public static void Execute(string line, TextWriter output)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		string rest = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : "";
		switch (w[0])
		{
			case "click": UICamera.Click(Find(rest)); break;
			case "press": UICamera.Press(Find(rest)); break;
			case "release": UICamera.Release(Find(rest)); break;
			case "type":
				int cut = rest.IndexOf(' ');
				UICamera.Type(Find(cut < 0 ? rest : rest.Substring(0, cut)), cut < 0 ? "" : rest.Substring(cut + 1));
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
				Input.PressKey(key);
				// NGUI hands a typed backspace to the selected input as text.
				if (key == KeyCode.Backspace && UICamera.selectedObject != null) UICamera.Type(UICamera.selectedObject, "\b");
				break;
			case "touch": EasyTouch.Touch(Find(rest)); break;
			case "drag":
				if (w.Length > 3) UICamera.Drag(Find(w[1]), float.Parse(w[2]), float.Parse(w[3]));
				else EasyTouch.Drag(float.Parse(w[1]), float.Parse(w[2]));
				break;
			case "pinch": EasyTouch.Pinch(float.Parse(w[1])); break;
			case "send":
				if (w.Length > 3) Find(w[1]).SendMessage(w[2], Argument(string.Join(" ", w.Skip(3))), SendMessageOptions.DontRequireReceiver);
				else Find(w[1]).SendMessage(w[2], SendMessageOptions.DontRequireReceiver);
				break;
			case "wait": Wait(double.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); return;
			case "show": output.Write(Show(rest.Length == 0 ? null : rest)); return;
			case "quit": Quit = true; return;
			default: output.WriteLine("unknown command: " + w[0]); return;
		}
		Engine.Frame();
	}

	/// <summary>A message's argument as typed: a boolean, a whole number, or text.</summary>
	static object Argument(string text)
	{
		if (bool.TryParse(text, out bool b)) return b;
		if (int.TryParse(text, out int i)) return i;
		return text;
	}

	/// <summary>The stand-in's screen: the active objects, indented, with each widget's state.</summary>
	public static string Show(string path)
	{
		var sb = new StringBuilder();
		sb.AppendLine("[level " + Application.loadedLevelName + "]");
		var roots = path == null ? Engine.Roots().Where(g => g.activeInHierarchy) : new[] { Find(path) };
		foreach (GameObject g in roots) Show(g, 0, sb);
		return sb.ToString();
	}

	static void Show(GameObject g, int depth, StringBuilder sb)
	{
		var parts = g.GetComponents<Component>().Select(Describe).Where(d => d != null);
		sb.Append(new string(' ', depth * 2)).Append(g.name);
		foreach (string d in parts) sb.Append(" | ").Append(d);
		sb.AppendLine();
		foreach (Transform t in g.transform)
			if (t.gameObject.activeSelf) Show(t.gameObject, depth + 1, sb);
	}

	static string Describe(Component c)
	{
		switch (c)
		{
			case UIWidget w: return w.enabled ? w.Describe() : w.Describe() + " (off)";
			case UIInput i: return "UIInput \"" + (i.isPassword ? new string('*', i.text.Length) : i.text) + "\"" + (i.selected ? " (selected)" : "");
			case UICheckbox cb: return "UICheckbox " + (cb.isChecked ? "checked" : "unchecked");
			case UIPopupList p: return "UIPopupList \"" + p.selection + "\" of " + string.Join(",", p.items);
			case UISlider s: return "UISlider " + s.sliderValue.ToString("0.##");
			case UIImageButton b: return "UIImageButton " + (b.enabled ? "enabled" : "disabled");
			default: return null;
		}
	}
}
