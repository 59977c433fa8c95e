/*
 * Shows the list of quick speed messages. Start wires the buttons, subscribes to the UPost
 * component's response and requests the server's list. OnResponse stores each returned key and
 * macro through PrefsManager, then builds one row for each stored entry. Navigation buttons and
 * Escape replace this screen with another prefab under the same parent and destroy it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OptionSpeedMessage : MonoBehaviour {

	public UIEventListener[] OnClickListener;

	WebAdvanced mHttpcon;
    public UIGrid   mGrid;

    public Dictionary<string, string>       MacroDictionary;

    GameObject SettingMessageItem;
    GameObject OptionRank;
    GameObject Option;
    GameObject mBottomMenu;
 	// Use this for initialization
	void Start () {
        
        foreach(UIEventListener listener in OnClickListener)
        {
            listener.onClick = OnClick;
        }

	    mHttpcon = (GetComponent("UPost") as WebAdvanced);
	    mHttpcon.OnResponse += OnResponse;

	    SettingMessageItem = Resources.Load("prefab/OptionSpeedMsgItem") as GameObject;
	    Option = Resources.Load("prefab/Option") as GameObject;
        OptionRank = Resources.Load("prefab/OptionRank") as GameObject;
        mBottomMenu = Resources.Load("prefab/BottmMenu") as GameObject;

	    mHttpcon.onConnection( mHttpcon.Parser.ReqSpeedMesageOptionList() );
	}

	void OnResponse( WWW www, int errortype){
	    if(errortype == UError.NOT_ERROR){
            Dictionary<object,object> tDic = mHttpcon.Parser.PassingOneNodeXmlReading(www.text);

            int TotalCount = Convert.ToInt32 (tDic["TotalCount"].ToString());
            
            // With TotalCount 0 the SpeedMsg node is not parsed, and the rows come only from what
            // PrefsManager already holds.
            if(TotalCount > 0){
	            List<Dictionary<string,string>> MacroStringList = mHttpcon.Parser.PassingChildListNodeXmlReading(tDic["SpeedMsg"]);
	            foreach (Dictionary<string, string> memberDic in MacroStringList) {
                    string Key = memberDic["Key"]; 
                    string Macro = memberDic["Macro"];
                    // Entries go into PrefsManager first; the rows below are built from there and
                    // not from the response.
                    PrefsManager.Instance.setSpeedMacroList(Key, Macro);
	            }
	        }

            // The stored list is read back as a SortedDictionary, so the rows follow its key
            // order.
            SortedDictionary<string,string> SortedLocalDic = PrefsManager.Instance.getSpeedMacroList() as SortedDictionary<string, string>;
            foreach(KeyValuePair<string, string> pair in SortedLocalDic)
            {
                GameObject SettingMessageGo = NGUITools.AddChild(mGrid.gameObject, SettingMessageItem);
                OptionSpeedMessageItem SettingMessageComp = SettingMessageGo.GetComponent<OptionSpeedMessageItem>();
                SettingMessageComp.mstrMessage = pair.Value;
                // Each row gets its text and key before its own Start runs, which copies the text
                // into its label.
                SettingMessageComp.mstrkey = pair.Key;
            }
            mGrid.Reposition();            

        }else{
            UIPopup.makeOneMessagePopup(errortype);
        }
        www.Dispose();
        www = null;
        ProgressManager.Instance.StopAllprogress();

	}



    void Update () {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape is ignored while a one-button popup or the message edit popup is open, so
            // Escape does not close this screen underneath them.
            if (
                !GameObject.Find("PopupM1(Clone)")
                && !GameObject.Find("OptionSpeedMsgWrite(Clone)"))
            {
                ButtomMenu mButtonMenu = NGUITools.AddChild(transform.parent.gameObject, mBottomMenu).GetComponent<ButtomMenu>();
                mButtonMenu.OnBottomMenu();
                if( ProgressManager.Instance.isProgress()){
                    ProgressManager.Instance.StopAllprogress();
                }
                mHttpcon.OnResponse -= OnResponse;
                DestroyImmediate(gameObject);
            }
        } 

    }

    /// <summary>
    /// BtnConfirm opens the bottom menu, BtnOptions the options screen and BtnRank the rank screen,
    /// each replacing this one; other button names are ignored.
    /// </summary>
    void OnClick(GameObject go)
    {
        if(go.name.Equals("BtnConfirm"))
        {
            ButtomMenu mButtonMenu = NGUITools.AddChild(transform.parent.gameObject, mBottomMenu).GetComponent<ButtomMenu>();
            mButtonMenu.OnBottomMenu();
            DestroyImmediate(gameObject);
        }else if(go.name.Equals("BtnOptions")){
            NGUITools.AddChild(transform.parent.gameObject, Option);
            DestroyImmediate(gameObject);
        }else if(go.name.Equals("BtnRank")){
            NGUITools.AddChild(transform.parent.gameObject, OptionRank);
            DestroyImmediate (gameObject);
        }else{
        }
    }
}
