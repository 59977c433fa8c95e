/*
 * Loads three notice prefabs once, then spawns them as children of a caller-given parent, fills
 * each with text and starts its timed fade. init must be called before any Make method, because
 * the prefab fields stay null until then. The first kind takes a fixed message chosen by type. The
 * other two take caller text and a callback that runs when the fade ends.
 */
using System;
using UnityEngine;


public class Toast  {
	
	public enum TYPE :  byte {
		SPEED ,
		MESSAGE,
		TOURNAMENT ,
	}
	
	private GameObject _ToastPrefab;
	private GameObject _Toast02Prefab;
	private GameObject _Toast03Prefab;
	
	public Toast()
	{
		
	}

	///全てのプレハブの初期化する
	public void init()
	{
		// Each null check makes repeated init calls load a prefab only once.
		if (_ToastPrefab == null)
		{	
			_ToastPrefab = Resources.Load("prefab/Toast") as GameObject;
		}	
		if (_Toast02Prefab == null )
		{
			_Toast02Prefab = Resources.Load("prefab/Toast_02") as GameObject;
		}
		if (_Toast03Prefab == null )
		{
			_Toast03Prefab = Resources.Load("prefab/Toast_03") as GameObject;
		}
	}

	///Toastの内容取得してToast表示処理
	///<param name="parent">Toastのパレント</param>
	///<param name="type">Toastの内容取得</param>
	public void MakeToast(UnityEngine.GameObject parent, TYPE type){		
		
		GameObject go = NGUITools.AddChild(parent,_ToastPrefab);
		go.transform.localPosition= new Vector3(109f, -159f, -50f);
		
		ToastElement ts = go.GetComponent<ToastElement>();
		// If the type matches no branch, the notice shows an empty string.
		String text= string.Empty;
		if (type.Equals(TYPE.SPEED))
		{
			text = UError.getEMessage(UError.TOAST_SPEED_MSG_COME);
		} 
		else if (type.Equals(TYPE.MESSAGE))
		{
			text = UError.getEMessage(UError.TOAST_NOTE_COME);
		}
		else if (type.Equals(TYPE.TOURNAMENT))
		{
			text = UError.getEMessage(UError.TOAST_TOURNAMENT_TIME);
		}
		ts.Content =  text;
		ts.OnStart();
	}

	///Toast02の内容取得してToast表示処理
	///<param name="parent">Toastのパレント</param>
	///<param name="text">Toastの内容取得</param>
	///<param name="listener">Toast02のアニメタスク</param>
	public void MakeToast02(UnityEngine.GameObject parent, string text, UITweener.OnFinished listener)
	{
		GameObject go = NGUITools.AddChild(parent,_Toast02Prefab);
		go.transform.localPosition= new Vector3(0f, 0f, -50f);
		
		ToastElement ts =  go.GetComponent<ToastElement>();
		// The listener is stored before OnStart begins the countdown, so it is in place when the
		// fade ends.
		ts.setListener(listener);
		ts.Content =  text;
		ts.OnStart();
	}

	///Toast03の内容取得して内容表示処理
	///<param name="parent">Toastのパレント</param>
	///<param name="text">Toastの内容取得</param>
	///<param name="listener">Toast03のアニメタスク</param>
	public void MakeToast03(UnityEngine.GameObject parent, string text, UITweener.OnFinished listener)
	{
		GameObject go = NGUITools.AddChild(parent,_Toast03Prefab);
		// Only this kind moves its root object onto the ExUI layer.
		go.layer = LayerMask.NameToLayer("ExUI") ;
		go.transform.localPosition= new Vector3(0f, 0f, -50f);
		
		ToastElement ts =  go.GetComponent<ToastElement>();
		ts.setListener(listener);
		ts.Content =  text;
		ts.OnStart();
	}
}
