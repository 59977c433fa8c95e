/*
 * Shows a notice's text and icon, waits mfDeTime seconds, fades alpha to zero over half a second,
 * then runs the optional listener and destroys itself. Content and SpriteName write straight to
 * the label and sprite, so both fields must be assigned in the prefab.
 */
using UnityEngine;
using System.Collections;


public class ToastElement : MonoBehaviour {
	
	private string _strContent;
	private string _strSprtieName;
	
	public UILabel _lbContent;
	public UISprite _spIcon;
	private UITweener.OnFinished mOnFiniShedListener;
	
	public float mfDeTime = 1.0f;

	public string Content{
		get{
			return _strContent;
		}
		set{
			_strContent = value;		
			_lbContent.text = value;
		}
	}
	
	public string SpriteName{
		get{
			return _strSprtieName;
		}
		set{
			_strSprtieName = value;
			_spIcon.spriteName = value;
			// Resizes the sprite to the new image's native pixel size.
			_spIcon.MakePixelPerfect();
		}
	}

	///終わりにタスク
	///<param name="listener">設定したタスク</param>
	public void setListener(UITweener.OnFinished listener)
	{
		mOnFiniShedListener = listener;		
	}
	
	///オープン 
	public void OnStart()
	{		
		StartCoroutine(WaitAlphaBegin( mfDeTime ));
	}
	
	///Alpha
	///<param name="time">表示する時間</param>
	private IEnumerator WaitAlphaBegin(float time)
	{
		yield return new WaitForSeconds (time);
		TweenAlpha alpha = TweenAlpha.Begin (gameObject, 0.5f, 0f);
		alpha.onFinished += OnAlphaFinished;
	}
	
	/// Alpha終わり
	private void OnAlphaFinished(UITweener tweener)
	{
		if (mOnFiniShedListener != null)
		{
			// Runs before the destroy, so the listener can still reach the tweener's object.
			mOnFiniShedListener (tweener);
		}
		NGUITools.Destroy (gameObject);
	}
	
	// Use this for initialization
	void Start () {	
	}
}
