/*
 * Toggles a user-info panel from a button and spins the button background every five seconds while
 * no panel is open. Start hooks the click, loads the panel prefab and starts an endless coroutine;
 * that coroutine reads mIsTogle, which OnClick flips, so spinning pauses while the panel is open.
 * Opening disposes any existing UserInfo clone found by name, swaps the sprite and adds a fresh
 * panel under the button's parent; closing swaps the sprite back and asks the stored instance to
 * dispose itself.
 */
using UnityEngine;
using System.Collections;

public class BtnUserInfo : MonoBehaviour {

	public UIEventListener 	mEventListener;		
	
	/// <summary>
	/// True while the panel opened here is showing; shared by OnClick and WaitRotationAngle.
	/// </summary>
	private bool	mIsTogle = false;
	private bool	animationToogle = false;
	public UISprite		mBtnBackGround;
	
	private GameObject	mUserInfoPrefab;
	/// <summary>
	/// Set only when the panel opens; the close branch relies on a prior open having filled it.
	/// </summary>
	private GameObject	minsUserinfo;
	
	void Start () 
	{
		mEventListener.onClick += OnClick;				
		mUserInfoPrefab = Resources.Load("prefab/UserInfo") as GameObject;
		StartCoroutine( WaitRotationAngle());	
	}
	
	IEnumerator WaitRotationAngle()
	{
		while(true)
		{
			if(!mIsTogle)
			{
				// The first pass adds the tween, turning z from 361 to 0; later passes Reset and
				// replay the same component so tweens don't pile up.
				if( mBtnBackGround.GetComponent<TweenRotationAngle>() == null)
				{				
					TweenRotationAngle angle = mBtnBackGround.gameObject.AddComponent<TweenRotationAngle>();
					angle.from = new Vector3(0f, 0f, 361f);
					angle.to = new Vector3(0f, 0f, 0f);
					angle.Play (true);
				}else{
					mBtnBackGround.GetComponent<TweenRotationAngle>().Reset();
					mBtnBackGround.GetComponent<TweenRotationAngle>().Play (true);
				}
				animationToogle = !animationToogle;
			}
			// The flag is checked once per 5 seconds, so opening the panel stops later spins but
			// not one already playing.
			yield return new WaitForSeconds(5f);
		}
	}
	
	private void OnClick( GameObject go )
	{		
		mIsTogle = !mIsTogle;
		if(!mIsTogle)
		{	
			mBtnBackGround.spriteName = "Btn_AvartarInfo";
			minsUserinfo.GetComponent<UserInfo>().OnDestory();	
			
		}else{
			// Matched by clone name, so a panel opened elsewhere is disposed before the new one is
			// added.
			GameObject oldUserInfo = GameObject.Find("UserInfo(Clone)");
			if(oldUserInfo != null)
			{
				oldUserInfo.GetComponent<UserInfo>().OnDestory();
			}
			mBtnBackGround.spriteName = "Btn_AvartarInfo.png_Click";
			minsUserinfo = NGUITools.AddChild( mBtnBackGround.transform.parent.gameObject, mUserInfoPrefab);
		}
	}
	

	void Update () 
	{		
		
	}
}
