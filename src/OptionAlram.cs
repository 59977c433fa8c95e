/*
 * Shows the alarm settings as checkboxes named by their numeric value and checks the one matching
 * the stored value; a click sends that value to the server, and it is stored locally only after a
 * reply without error.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class OptionAlram : MonoBehaviour
{
	public UIEventListener[] OnCheckedListener;
	
	WebAdvanced mHttpcon;
	
	public UIEventListener.VoidDelegate OnAlramSelect;
	
	/// <summary>
	/// Value chosen in OnClick, kept until OnResponse stores it on success.
	/// </summary>
	int mnAlram;
	
	void Start()
	{
		mHttpcon = GetComponent("UPost") as WebAdvanced;
		
		mHttpcon.OnResponse+=(OnResponse);
		
		foreach(UIEventListener d in OnCheckedListener)
		{
			d.onClick = OnClick;	    
		}
		
		string alram  = PrefsManager.Instance.getAlram().ToString();
		UICheckbox[] checkboxes = transform.GetComponentsInChildren<UICheckbox>();		
		
		foreach(UICheckbox checkbox in checkboxes)
		{
			if(checkbox.name.Equals(alram))
			{
				checkbox.isChecked = true;
			}else
			{
				checkbox.isChecked = false;
			}
		}
	}
	
	public void OnDestroy()
	{
	}
	
	void OnClick(GameObject go)
	{
		if(go.name.Equals("Sprite (Scene_System)"))
		{
			Destroy(gameObject);
			
		}else
		{
			Transform root = go.transform;
			
			TweenAlpha t = root.FindChild("Checkmark").GetComponent<TweenAlpha>();
			
			// Picking the already stored value closes the panel at once instead of waiting for the
			// checkmark tween.
			if(PrefsManager.Instance.getAlram().ToString().Equals(go.name))
			{
				OnFinished(t);
			}
			
			t.onFinished += new UITweener.OnFinished(OnFinished);	
			
			mnAlram = Convert.ToInt32(go.name);
			
			Dictionary<string, string> param = mHttpcon.Parser.ReqSetAlram(mnAlram);
			
			mHttpcon.onConnection(param);
			
			// Invoked without a null check, so whoever creates the panel has to assign
			// OnAlramSelect.
			OnAlramSelect(gameObject);
		}			
	}
	
	public void OnResponse(WWW www, int errortype)
	{
		if(errortype == UError.NOT_ERROR)
		{
			PrefsManager.Instance.setAlram(mnAlram);
		}else
		UIPopup.makeOneMessagePopup(errortype);
		
		ProgressManager.Instance.StopAllprogress();
		
		www.Dispose();
		www = null;
	}
	
	public void OnFinished(UITweener tweener)
	{
		Destroy(tweener);
		Destroy(gameObject);
	}
	
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			Destroy(gameObject);
		}
	}
}
