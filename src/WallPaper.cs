/*
 * Lets the player apply a wallpaper, then swaps itself for another menu. Start subscribes
 * OnResponse to the UPost component, points every listener in OnClickListener at OnClick and loads
 * the option and bottom-menu prefabs, so clicks only work after Start. BtnClose or Escape opens
 * the option prefab under the parent. Any other click sets the background sprite, stores
 * mTable.seq in prefs, sends a set-wallpaper request and opens the bottom menu. Both paths then
 * destroy this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class WallPaper : MonoBehaviour {
	
	public WallPaperTable mTable;
	
	private MainBackGround mBackGround;
	
	public UIEventListener[] OnClickListener;
	
	private GameObject mBottomMenu;
	
	private GameObject mOption;
    
    private WebAdvanced mHttpcon;
	
	
	// Use this for initialization
	void Start () 
	{
        mHttpcon = gameObject.GetComponent("UPost") as WebAdvanced;
		mHttpcon.OnResponse += OnResponse;

        mBackGround = GameObject.Find("Scene_BackGround").GetComponent<MainBackGround>();
		
		foreach (UIEventListener each in OnClickListener)
		{
			each.onClick = OnClick;
		}
		
		mBottomMenu = Resources.Load("prefab/BottmMenu") as GameObject;
		mOption = Resources.Load("prefab/Option") as GameObject;
	}
	
    public void OnResponse(WWW www, int errortype)
    {
        if(errortype == UError.NOT_ERROR)
        {

        }
        else
        {
            UIPopup.makeOneMessagePopup(errortype);
        }
		// Runs for success and error alike, so any progress indicator stops either way.
		ProgressManager.Instance.StopAllprogress();
        www.Dispose();
        www = null;
    }
    
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			NGUITools.AddChild(transform.parent.gameObject, mOption);
			DestroyImmediate(this.gameObject);
		}
	}
	
	
	private void OnClick(GameObject go)
	{
		if (go.name.Equals("BtnClose"))
		{
            NGUITools.AddChild(transform.parent.gameObject, mOption);
			DestroyImmediate(this.gameObject);
		}
		else
		{
            // Replace removes every lowercase s in the sprite name, not only a prefix or suffix.
            string spriteName = mTable.getSpriteName().Replace("s", string.Empty);
            mBackGround.setWallPaperSprite(spriteName);
			
            PrefsManager.Instance.setWallPaperSeq(mTable.seq);
			
            Dictionary<string, string> request = mHttpcon.Parser.ReqSetWallPaper(mTable.seq);
            mHttpcon.onConnection(request);
			
			ButtomMenu bottom = NGUITools.AddChild(transform.parent.gameObject, mBottomMenu).GetComponent<ButtomMenu>();
			bottom.OnBottomMenu();
			
			DestroyImmediate(this.gameObject);
		}
		
	}
}
