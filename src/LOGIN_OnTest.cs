/*
 * Creates its own "UPost" GameObject in Awake, adds a WebAdvanced named UPost to it, and
 * subscribes OnResponse, which only stops all progress indicators. Every other handler, covering
 * scene loads, clicks and selections with various signatures, only writes a debug log line.
 */
using System;
using UnityEngine;

public class LOGIN_OnTest : MonoBehaviour
{
	public GameObject test;

	protected WebAdvanced mHttpcon;

	private void Awake()
	{
		GameObject postObject = new GameObject("UPost");
		// Adds the component by name; if it is not a WebAdvanced, the cast yields null and the
		// subscription throws.
		this.mHttpcon = (postObject.AddComponent("UPost") as WebAdvanced);
		this.mHttpcon.OnResponse += new WebAdvanced.OnResponseListener(this.OnResponse);
	}

	public void OnResponse(WWW www, int errortype)
	{
		ProgressManager.Instance.StopAllprogress();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnLevelWasLoaded(int level)
	{
		UDebug.Log("test" + level);
	}

	private void OnClick()
	{
		UDebug.Log("testclick");
	}

	private void OnClick(GameObject ischeck, bool isissi)
	{
		UDebug.Log("testclick");
	}

	private void OnClick(GameObject ischeck)
	{
		UDebug.Log("testclick");
	}

	public void OnSelect(bool ischeck)
	{
		UDebug.Log("OnSelect");
	}

	public void OnSelect(UnityEngine.Object ischeck)
	{
		UDebug.Log("!!");
	}

	public void OnSelect(GameObject ischeck)
	{
		UDebug.Log("!!");
	}

	public void OnSelect(GameObject ischeck, bool isissi)
	{
		UDebug.Log("!!");
	}

	public void OnSelect(bool isissiGameObject, GameObject ischeck)
	{
		UDebug.Log("!!");
	}
}
