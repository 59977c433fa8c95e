// Stand-in for the web-view plug-in: no browser is drawn; it keeps the page it was told to show,
// its history and visibility, prints each load, and calls back when a load is done.
using System;
using System.Collections.Generic;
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
		// history.go() with no step reloads the current page, as in a browser.
		if (js == "history.back()" && current > 0) current--;
		else if (js != "history.go()" || current < 0) return;
		Show();
	}

	void Show()
	{
		Debug.Log("WebView: " + CurrentUrl);
		if (callback != null) callback(true);
	}

	public void SetVisibleWithMargins(int left, int top, int right, int bottom) { Visible = true; }
	public void SetInvisible() { Visible = false; }
}
