/*
 * Shows the notice page in a WebView added to this object during Start. Buttons named Close, Home,
 * Pre and Next close the screen, reload the notice start page, go back in history, or go forward
 * in history. Close, and Escape when no "PopupM1(Clone)" exists, hide the WebView, restore the
 * bottom menu under the parent and destroy this object.
 */
using System;
using UnityEngine;

public class NoticeMain : MonoBehaviour
{
	public UIEventListener[] OnClickListener;

	private GameObject mButtomMenu;

	private WebView mWebView;

	private void Start()
	{
		this.mButtomMenu = (Resources.Load("prefab/BottmMenu") as GameObject);
		UIEventListener[] listeners = this.OnClickListener;
		for (int i = 0; i < listeners.Length; i++)
		{
			listeners[i].onClick += new UIEventListener.VoidDelegate(this.OnClick);
		}
		if (this.mWebView == null)
		{
			// The WebView is added by component name and pointed at the notice start page.
			this.mWebView = (base.gameObject.AddComponent("WebView") as WebView);
			this.mWebView.Url = "http://notice.example/mobile-notification/";
		}
		else
		{
			this.mWebView.VisibleWebView();
		}
	}

	private void OnClick(GameObject go)
	{
		// Names are matched exactly; any other button name does nothing.
		if (go.name.Equals("Close"))
		{
			if (this.mWebView != null)
			{
				this.mWebView.HideWebView();
			}
			ButtomMenu bottomMenu = NGUITools.AddChild(base.transform.parent.gameObject, this.mButtomMenu).GetComponent<ButtomMenu>();
			bottomMenu.OnBottomMenu();
			NGUITools.Destroy(base.gameObject);
		}
		else if (go.name.Equals("Home"))
		{
			if (this.mWebView != null)
			{
				this.mWebView.LoadURL("http://notice.example/mobile-notification/");
			}
		}
		else if (go.name.Equals("Pre"))
		{
			if (this.mWebView != null)
			{
				this.mWebView.History(WebView.HistoryType.HistoryBack);
			}
		}
		else if (go.name.Equals("Next") && this.mWebView != null)
		{
			this.mWebView.History(WebView.HistoryType.HistoryGo);
		}
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape) && !GameObject.Find("PopupM1(Clone)"))
		{
			if (this.mWebView != null)
			{
				this.mWebView.HideWebView();
			}
			ButtomMenu bottomMenu = NGUITools.AddChild(base.transform.parent.gameObject, this.mButtomMenu).GetComponent<ButtomMenu>();
			bottomMenu.OnBottomMenu();
			NGUITools.Destroy(base.gameObject);
		}
	}
}
