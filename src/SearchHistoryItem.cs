/*
 * Forwards clicks on a search-history row to an assigned callback, passing this object and the
 * row's nickname text.
 */
using UnityEngine;

public class SearchHistoryItem : MonoBehaviour {

	public UILabel mlbNick;
	public UIEventListener.StringDelegate mCallBackListener;
	public UIEventListener mEvent;
	
	void Start () {
		mEvent.onClick += OnClick;
	}

	void OnClick(GameObject go)
	{
		// A click is ignored when no callback is assigned.
		if (mCallBackListener != null)
			mCallBackListener( gameObject, mlbNick.text );
	}
	
	void Update () {
	
	}
}
