// Stand-in for the web-view plug-in: no browser is drawn; it keeps the page it was told to show,
// its history and visibility, prints each load, and calls back when a load is done.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class WebViewObject
{
	static WebViewObject instance;
	public static WebViewObject Instance { get { return instance ?? (instance = new WebViewObject()); } }

	Action<bool> callback;
	readonly List<string> history = new List<string>();
	int current = -1;
	public bool Visible { get; private set; }
	public string CurrentUrl { get { return current < 0 ? null : history[current]; } }

	public void Init(Action<bool> cb) { callback = cb; }

	public void LoadURL(string url)
	{
		history.RemoveRange(current + 1, history.Count - current - 1);
		history.Add(url);
		current = history.Count - 1;
		Show();
	}

	public void EvaluateJS(string js)
	{
		// history.back() steps one page back; history.go(n) steps n pages, and with no step reloads.
		Match m = Regex.Match(js, @"^history\.(back|go)\((-?\d*)\)$");
		if (!m.Success) return;
		int to = current + (m.Groups[1].Value == "back" ? -1 : m.Groups[2].Value.Length == 0 ? 0 : int.Parse(m.Groups[2].Value));
		if (current < 0 || to < 0 || to >= history.Count) return;
		current = to;
		Show();
	}

	/// <summary>Prints the page; its load is reported on the next frame, as a browser's comes after the call.</summary>
	void Show()
	{
		Debug.Log("WebView: " + CurrentUrl);
		new GameObject("WebViewLoad").AddComponent<LoadReport>().callback = callback;
	}

	class LoadReport : MonoBehaviour
	{
		public Action<bool> callback;
		void Update() { Destroy(gameObject); if (callback != null) callback(true); }
	}

	public void SetVisibleWithMargins(int left, int top, int right, int bottom) { Visible = true; }
	public void SetInvisible() { Visible = false; }
}
