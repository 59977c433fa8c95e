/*
 * Drives a singleton native web view. Start finds the panel and progress sprite, registers
 * CallBack with WebViewObject, shows the loading bar and loads Url with margins scaled to the
 * screen. The other methods load urls, set fixed or given margins, move through history by
 * JavaScript, or hide the view. The loading bar is shown on each load and hidden when CallBack
 * fires or the view is hidden.
 */
using UnityEngine;
using System;

public class WebView : MonoBehaviour
{
	public const string NOTICE = "http://notice.example/mobile-notification/";
	public const string EVENT = "http://notice.example/mobile-notification/";
	/// <summary>
	/// History treats any value other than HistoryBack as forward.
	/// </summary>
	public enum HistoryType : byte {HistoryBack = 0, HistoryGo = 1}
	private Action<bool> mCallBack;
	private GameObject	mPanel;
	private UISprite mLoadingBar;
	public string Url;
	private string note;
		
	void Start () 
	{
		mPanel = GameObject.Find ("Panel");
		mLoadingBar = GameObject.Find("webProgress").GetComponent<UISprite>();
		mCallBack = CallBack;

		WebViewObject.Instance.Init(mCallBack);
		mLoadingBar.enabled = true;
		ActivateWebView();       
	}

	private void CallBack ( bool loadsync)
	{
		// Hides the bar whatever the bool reports.
		mLoadingBar.enabled = false;
	}

	public void History(HistoryType type)
	{
		if(type == HistoryType.HistoryBack)
		{
			mLoadingBar.enabled = true;
			WebViewObject.Instance.EvaluateJS("history.back()");
		}
		else
		{
			mLoadingBar.enabled = true;
			WebViewObject.Instance.EvaluateJS("history.go(1)");
		}
	}

	public void WebViewInit()
	{
		WebViewObject.Instance.LoadURL(Url);
		mLoadingBar.enabled = true;
	}

	public void ActivateWebView()
	{		
		WebViewObject.Instance.LoadURL(Url);	

		float height = Screen.height;
		float width  = Screen.width;
		float dpi  = Screen.dpi;

		// Example at 1920x1080: top and bottom 21.6 truncate to 21, left 480, right 288.
		float top	= height * 0.04f / 2;
		float bottom = top;
		float left 	 = width	 * 0.5f / 2;
		float right  = width  * 0.3f /2;

		WebViewObject.Instance.SetVisibleWithMargins( (int)top, (int)right, (int)bottom, (int)left);
		mLoadingBar.enabled = true;	
	}
	public void ActivateWebView(int left, int right, int top, int bottom)
	{
		WebViewObject.Instance.LoadURL(Url);	
		WebViewObject.Instance.SetVisibleWithMargins(left, right, top, bottom);
		mLoadingBar.enabled = true;
	}
	public void ActivateWebView(string url,int left, int right, int top, int bottom)
	{
		WebViewObject.Instance.LoadURL(url);	
		WebViewObject.Instance.SetVisibleWithMargins(left, right, top, bottom);	
		mLoadingBar.enabled = true;
	}
	public void ActivateWebView(string url)
	{
		WebViewObject.Instance.LoadURL(url);	
		// Fixed pixel margins, not scaled to the screen.
		WebViewObject.Instance.SetVisibleWithMargins(35, 145, 35, 190);	
		mLoadingBar.enabled = true;
	}
	public void LoadURL(string url)
	{
		mLoadingBar.enabled = true;
		WebViewObject.Instance.LoadURL(url);
	}
	public void DeactivateWebView(int left, int right, int top, int bottom)
	{
		mLoadingBar.enabled = false;
		WebViewObject.Instance.SetInvisible();
		// Hides the view, then loads a blank page so the old content is replaced.
		WebViewObject.Instance.LoadURL("about:blank");	
	}
	public void HideWebView()
	{
		mLoadingBar.enabled = false;
		WebViewObject.Instance.SetInvisible();
	}
	public void VisibleWebView(int left, int right, int top, int bottom)
	{
		WebViewObject.Instance.SetVisibleWithMargins(left, right, top, bottom);
	}
	public void VisibleWebView()
	{
		WebViewObject.Instance.SetVisibleWithMargins(35, 145, 35, 190);
	}

	
}
