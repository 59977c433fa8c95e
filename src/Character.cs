/*
 * Shows the local user's profile picture from the download manager's cache or by fetching it, with
 * a placeholder and a cycling loading message meanwhile. Start builds the image path from the
 * stored user serial; a cache hit is shown at once. On a miss it subscribes to the manager's
 * events, queues a request, runs the queue and starts the DownLoding coroutine. OnFinishCharcter
 * caches and shows the texture or passes the error to OnError, and both paths stop the coroutine.
 */
using UnityEngine;
using System.Collections;

public class Character : MonoBehaviour {

	private DownloadManager mDownLoadmgr;
	public UILabel 	mlbMaintext;
	public UITexture mT2Character;
	public UISprite mspLabelBG, mspNonCha;
	public UIEventListener	OnClickListener;
	private bool isDownLoding = true;
	/// <summary>
	/// Offset 0 to 2 added to UError.DOWNLODING0 to pick the current loading message.
	/// </summary>
	private int		mnidx;
	
	void Start () 
	{
		OnClickListener.onClick = OnClick;
		// Gender "1" switches the placeholder sprite and resizes it to its pixel size.
		if(PrefsManager.Instance.getUserGender().Equals("1")){
			mspNonCha.spriteName = "Nocharacter_W"; mspNonCha.MakePixelPerfect();
		}
		mDownLoadmgr = DownloadManager.instance;
		// Example: serial "25" gives 100000025 and the path PROFILE_IMAGE + "100000025.png";
		// Convert.ToInt32 throws on a non-numeric serial.
		long imageId = 100000000 + System.Convert.ToInt32(PrefsManager.Instance.getUserSN());		
		string path = DownloadManager.PROFILE_IMAGE + imageId + ".png";
		
		if( mDownLoadmgr.ContatinTexture(path))
		{
			Texture2D texture = mDownLoadmgr.getTexture(path);
			// A cache hit may still give null, which is shown as a download failure.
			if( texture != null )
				OnCharacterVIsible(texture);		
			else 
				OnError("Not Texture");	
		}else{		
			mDownLoadmgr.OnError += new DownloadManager.DownloadErrorDelegate(OnError);
			mDownLoadmgr.OnFinish += new DownloadManager.DownloadFinishDelegate(OnAllFinish);
			mDownLoadmgr.Push(new DownloadManager.Request( path, new DownloadManager.DownloadDelegate(OnFinishCharcter)) );		
			mDownLoadmgr.Excute();
			// Started by name so the string form of StopCoroutine in the callbacks can stop it.
			StartCoroutine("DownLoding");		
		}
	}
	
	private void OnCharacterVIsible( Texture2D texture)
	{
		// Showing the texture hides the label, its background and the placeholder.
		mT2Character.enabled = true;		
		mT2Character.material.mainTexture = texture;
		mT2Character.material.mainTexture.filterMode = FilterMode.Trilinear;
		mT2Character.material.mainTexture.anisoLevel = 9;			
		mlbMaintext.enabled	 = false;
		mspLabelBG.enabled	= false;
		mspNonCha.enabled = false;
	}
	
	private void OnFinishCharcter(WWW www)
	{
		if(string.IsNullOrEmpty(www.error))
		{			
			mDownLoadmgr.addCacheTaxture(www.url, www.texture);
			OnCharacterVIsible(www.texture);
		}else{
			OnError(www.error);	
		}
		StopCoroutine("DownLoding");
	}
	
	private void OnError(string error)
	{	
		// A destroyed label tests false in Unity, so a late error callback does nothing.
		if (mlbMaintext) 
		{
			mlbMaintext.text = UError.getEMessage(UError.FAIL_DOWNLOAD);
			StopCoroutine("DownLoding");
		}
	}
	
	private void OnAllFinish()
	{		
			
	}
	
	private void OnClick( GameObject go)
	{		
		animation.wrapMode = WrapMode.Once;
		animation.Play("Button");		
	}
	
	IEnumerator DownLoding()
	{
		while (isDownLoding) 
		{
			mlbMaintext.text = UError.getEMessage(UError.DOWNLODING0 + mnidx);
			mnidx++;
			// mnidx runs 0, 1, 2, 0, ..., so the three messages repeat every three seconds.
			if (mnidx > 2) 
			{
				mnidx = 0;
			}
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	void Update () 
	{
		
	}
}
