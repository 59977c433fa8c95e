/*
 * Edits the text of one reply under a post header. setReplyModify fills in the header and post id,
 * and setReplyItem loads the reply's id and text into the input and selects it. Saving rejects
 * empty text, masks slang words and sends the modify request. A "0" result shows a toast whose
 * finish rebuilds the reply list with the same header and destroys this screen. Cancel and Escape
 * go straight back to the reply list.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class StudioBoardReplyModify : StudioParent{

    public UILabel mlbTitle;
    public UILabel mlbNick;
    public UILabel mlbDate;
    public UILabel mlbRecount;
    public UILabel mlbViewcount;
    public UIInput miptContent;
    public UISprite mspIcon;

    string mstrReplySN;
    string mstrReplyContent;
    string mstrReplyWriteSN;
    string mstrMsgSN;

    protected override void init()
    {
    }

    public void setReplyModify(string icon, string title, string nick, string date, string viewcount, string recount, string msgsn)
    {
        mstrMsgSN = msgsn;
        mlbTitle.text = title;
        mlbNick.text = nick;
        mlbDate.text = date;
        mlbRecount.text = recount;
        mlbViewcount.text = viewcount;
        mspIcon.spriteName = icon;
    }

    public void setReplyItem(string content, string writesn, string replyid)
    {
        mstrReplyContent    = content;
        mstrReplySN         = replyid;
        mstrReplyWriteSN    = writesn;

        miptContent.text = mstrReplyContent;
        // Selecting the input gives it focus with the old text already in place.
        miptContent.selected = true;
    }

    void ToastFinished(UITweener tweener)
    {
        goToReplyList();
    }

    void ToastFinished2(UITweener tweener)
    {
        moveStudioBoardList(1);
        NGUITools.Destroy(this.gameObject);
    }

    protected override void OnResponse(WWW www, int errortype)
    {
        if (errortype == UError.NOT_ERROR)
        {
            string strRes = www.text;
            Dictionary<object, object> dic = mHttpcon.Parser.PassingOneNodeXmlReading(strRes);
            string result = dic["Result"].ToString();

            // Only "0" counts as success; any other value is shown as a numeric error popup.
            if (result.Equals("0"))
            {
                Toast toast = new Toast();
                toast.init();
                toast.MakeToast02(mParentPanel.gameObject, UError.getEMessage(UError.FAM_BOARD_REPLY_MODIFY), this.ToastFinished);
            }
            else
            {
                UIPopup.makeOneMessagePopup(Convert.ToInt32(result));
            }
        }
        else
        {
            UIPopup.makeOneMessagePopup(errortype);
        }

        www.Dispose();
        www = null;
        ProgressManager.Instance.StopAllprogress();
    }

    void goToReplyList()
    {
        StudioBoardReply replyList = moveStudioBoardReply().GetComponent<StudioBoardReply>();
        // Passes the header back so the rebuilt reply list shows the same post, then destroys this
        // screen.
        replyList.setReply(mstrMsgSN, mspIcon.spriteName, mlbTitle.text, mlbNick.text, mlbDate.text, mlbViewcount.text, mlbRecount.text);
        NGUITools.Destroy(this.gameObject);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (GameObject.Find("PopupM1(Clone)") == false)
            {
                // Escape is ignored while a popup or toast is on screen, because the toast's
                // finish handles the navigation.
                if (GameObject.Find("Toast_02(Clone)") == false)
                {
                    goToReplyList();
                }
            }
        }
    }

    protected override void OnClick(GameObject go)
    {
        if (go.name.Equals("btnCancel"))
        {
            goToReplyList();
        }
        else if (go.name.Equals("btnSave"))
        {
            string cotent = miptContent.text;

            if (cotent.Length <= 0)
            {
                UIPopup.makeOneMessagePopup(UError.getEMessage(UError.FAM_BOARD_WRITE_BODY));
                return;

            }

            ArrayList list = DataManager.Instance.getSlangList();
            foreach (string item in list)
            {
                string slangWord = item.Trim();
                string temp = string.Empty;

                // One heart per character of the trimmed word keeps the length the same: "abc"
                // becomes "♡♡♡".
                for (int i = 0, nMax = slangWord.Length; i < nMax; i++)
                {
                    temp += "♡";
                }

                cotent = cotent.Replace(slangWord, temp);
            }

            // Sends the reply id, the filtered text and the studio serial from preferences.
            mHttpcon.onConnection(
                                mHttpcon.Parser.ReqFamBoardReplyModify(mstrReplySN, cotent, PrefsManager.Instance.getFamSN())
                            );
        }
        else if (go.name.Equals("btnStudioInfo"))
        {
            moveStudioInfo();
            NGUITools.Destroy(this.gameObject);
        }
    }
}
