/*
 * Shows the picture ranking screen. Start wires each listed button to OnClick, subscribes to the
 * response event of the UPost component on the same object, loads the prefabs it may switch to and
 * sends the rank request. OnResponse then fills the user's rank label and up to eight rows in the
 * grid. Navigation replaces this screen with another prefab added under the same parent and
 * destroys this object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OptionRank : MonoBehaviour {
    GameObject mRankItem;
    public UIEventListener[] OnClickListener;
    WebAdvanced mHttpcon;
    public UILabel	lbUrank;
    public UIGrid   mGrid;

    GameObject Option;
    GameObject OptionMessage;
    GameObject mBottomMenu;
    public UILabel  mErrorText;

    void Start () {

        foreach(UIEventListener listener in OnClickListener)
        {
            listener.onClick = OnClick;
        }

	    // The component is found by type name and cast; OnResponse is attached before the request
	    // goes out, so the handler is in place when the reply arrives.
	    mHttpcon = (GetComponent("UPost") as WebAdvanced);
	    mHttpcon.OnResponse += OnResponse;
	    mRankItem = Resources.Load ("prefab/OptionRankItem") as GameObject;

	    Option = Resources.Load("prefab/Option") as GameObject;
	    OptionMessage = Resources.Load("prefab/OptionSpeedMsg") as GameObject;
	    mBottomMenu = Resources.Load("prefab/BottmMenu") as GameObject;

	    mHttpcon.onConnection(mHttpcon.Parser.ReqPictureRank());

	}

    void OnResponse( WWW www, int errortype){
        if(errortype == UError.NOT_ERROR){
            Dictionary<object,object> tDic = mHttpcon.Parser.PassingOneNodeXmlReading(www.text);

            string rank = tDic["UserRank"].ToString();
            int irank = Convert.ToInt32(rank);
            // A rank of 0 or above 5000 shows the not-ranked message; otherwise the rank suffix
            // text is added to the number, so 120 becomes "120" followed by that text.
            if(irank > 5000 || irank == 0) {
                rank = UError.getEMessage(UError.RANK_NOT_EXIST);
            }else{
                rank += UError.getEMessage(UError.RANK);
            }
            lbUrank.text = rank;

            List<Dictionary<string,string>> rankInfo = mHttpcon.Parser.PassingChildListNodeXmlReading(tDic["RankInfo"]);

            // A null list shows the error label instead of rows.
            if(rankInfo != null){
                int idx = 0;
                foreach (Dictionary<string, string> rankDic in rankInfo) {
                    // idx counts the rows added, so rows 0 through 7 are built, eight in all.
                    if(idx> 7) break;
                    OptionRankItem itemData = NGUITools.AddChild(mGrid.gameObject, mRankItem).GetComponent<OptionRankItem>();
                    itemData.mstrNick = rankDic["Nick"];
                    itemData.mstrSecond = rankDic["Second"];
                    itemData.mstrMillisecond = rankDic["MilliSecond"];

                    string updateDate = rankDic["UpdateDate"];
                    // Dashes become slashes and the first two and last three characters are cut,
                    // so a value shaped like YYYY-MM-DD hh:mm:ss becomes YY/MM/DD hh:mm.
                    updateDate = updateDate.Replace("-","/").Remove(0,2);
                    updateDate = updateDate.Remove(updateDate.Length-3 , 3);
                    itemData.mstrUpdate = updateDate;
                    itemData.mstrRank = rankDic["Rank"];
                    itemData.mstrGender = rankDic["Gender"];
                    ++idx;
                }
                mGrid.Reposition();
            }else{
                mErrorText.enabled = true;
            }
        }else{
            UIPopup.makeOneMessagePopup(errortype);
        }
        // Runs on both paths: the request is disposed and the progress indicators are stopped.
        www.Dispose();
        www = null;
        ProgressManager.Instance.StopAllprogress();
    }

    void OnClick(GameObject go){
        if(go.name.Equals("BtnConfirm")){
            ButtomMenu mButtonMenu = NGUITools.AddChild(transform.parent.gameObject, mBottomMenu).GetComponent<ButtomMenu>();
            mButtonMenu.OnBottomMenu();
            DestroyImmediate(gameObject);
        }
        else if(go.name.Equals("BtnOptions")){
            NGUITools.AddChild(transform.parent.gameObject, Option);
            DestroyImmediate(gameObject);
        }else if(go.name.Equals("BtnRank")){
        }else{
            // Reached for any button other than BtnConfirm, BtnOptions and BtnRank; BtnRank itself
            // does nothing on this screen.
            NGUITools.AddChild(transform.parent.gameObject, OptionMessage);
            DestroyImmediate(gameObject);
        }
    }

    // Update is called once per frame
    void Update () {
        
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape is ignored while a one-button popup is open, which leaves UIPopup's own
            // Escape handling to close it.
            if(!GameObject.Find("PopupM1(Clone)"))
            {
                ButtomMenu mButtonMenu = NGUITools.AddChild(transform.parent.gameObject, mBottomMenu).GetComponent<ButtomMenu>();
                mButtonMenu.OnBottomMenu();
                if( ProgressManager.Instance.isProgress()){
                    ProgressManager.Instance.StopAllprogress();
                }
                // Detaches OnResponse from the UPost component before this object is destroyed.
                mHttpcon.OnResponse -= OnResponse;
                DestroyImmediate(gameObject);
            }
        } 
    }
}
