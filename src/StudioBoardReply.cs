/*
 * Lists the replies under one post, with a header copied from the post. setReply stores the post
 * id and header text; init loads the prefabs and, if the id is set, requests the first page. Each
 * response appends one row per reply, records the last reply id and moves the next-page bar to the
 * end. Clicking the bar requests the next page along with that id. Close and Escape return to page
 * 1 of the board list, and writing a reply opens the write screen with the same header.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StudioBoardReply : StudioParent{

    string mstrMsgid;

    public UITable mTable;
    public UILabel mlbError;
    public UILabel mlbTitle;
    public UILabel mlbNick;
    public UILabel mlbDate;
    public UILabel mlbViewcount;
    public UILabel mlbRecount;
    public UISprite mspIcon;

    /// <summary>
    /// Page numbers start at one; the page steps back when a later page comes back empty.
    /// </summary>
    int mnCurrentPage = 1;
    /// <summary>
    /// Starts at int.MaxValue and then holds the id of the last reply received. It is sent with
    /// every page request.
    /// </summary>
    int mnLastReplySN = int.MaxValue;
    GameObject mInstanceNextBar;

    GameObject mContentItem;
    GameObject mNextPageBar;

    protected override void OnResponse(WWW www, int errortype)
    {
        if (errortype == UError.NOT_ERROR)
        {
            
            string strRes = www.text;

            Dictionary<object, object> dic = mHttpcon.Parser.PassingOneNodeXmlReading(strRes);

            List<Dictionary<string, string>> list = mHttpcon.Parser.PassingChildListNodeXmlReading(dic["FamBoardReplyList"]);
            if (null != list)
            {
                foreach (Dictionary<string, string> item in list)
                {
                    GameObject row = NGUITools.AddChild(mTable.gameObject, mContentItem);
                    StudioReplyBoardReplyitem info = row.GetComponent<StudioReplyBoardReplyitem>();
                    // Each row receives the reply's fields along with the post header and this
                    // screen's object.
                    info.setReplyItem(item["Nick"], item["Time"], item["Msg"], item["UserSN"], item["ReplyID"], mstrMsgid,
                                        mlbRecount.text, mlbTitle.text, mspIcon.spriteName, mlbDate.text, mlbViewcount.text, 
                                        mlbNick.text, this.gameObject
                        );
                    // Ten-digit padding keeps name order equal to id order; reply 7 becomes
                    // "0000000007".
                    string boardNumber = string.Format("{0:0000000000}", Convert.ToInt32(item["ReplyID"]));
                    info.name = boardNumber;
                    // After the loop this holds the last row's id, which the next request uses as
                    // its anchor.
                    mnLastReplySN = Convert.ToInt32(item["ReplyID"]);
                }

                if (mInstanceNextBar != null)
                {
                    NGUITools.Destroy(mInstanceNextBar);
                }
                mInstanceNextBar = NGUITools.AddChild(mTable.gameObject, mNextPageBar);
                mInstanceNextBar.name = "NextBar";
                mInstanceNextBar.transform.GetChild(0).GetComponent<UIEventListener>().onClick += OnClick;
                mTable.Reposition();
            }
            else
            {
                if (mnCurrentPage == 1)
                {
                    OnNotMessageLable(UError.getEMessage(UError.FAM_BOARD_REPLY_PLZ));
                }
                else
                {
                    // Undoes the page increment and leaves mnLastReplySN at the last id received.
                    mnCurrentPage--;
                }
            }
        }
        else
        {
            UIPopup.makeOneMessagePopup(errortype);
        }

        www.Dispose();
        www = null;
        // Runs on every path: the response is disposed and all progress indicators stop.
        ProgressManager.Instance.StopAllprogress();
    }

    protected override void OnClick(GameObject go)
    {
        if (go.name.Equals("btnClose"))
        {
            moveStudioBoardList(1);
            NGUITools.Destroy(this.gameObject);
        }
        else if (go.name.Equals("btnStudioInfo"))
        {
            moveStudioInfo();
            NGUITools.Destroy(this.gameObject);
        }
        else if (go.name.Equals("btnReplyWrite"))
        {
            // The header and post id carry over to the write screen, and this list is destroyed
            // right after.
            StudioBoardReplyWrite replyWrite = moveStudioBoardReplyWrite().GetComponent<StudioBoardReplyWrite>();
            replyWrite.setReplyWrite(mspIcon.spriteName, mlbTitle.text, mlbNick.text, 
                                        mlbDate.text, mlbViewcount.text, mlbRecount.text, mstrMsgid);
            NGUITools.Destroy(this.gameObject);
        }
        else if (go.name.Equals("Image Button"))
        {
            // The page advances before the request, and an empty reply undoes the increment.
            ++mnCurrentPage;

            mHttpcon.onConnection(
                            mHttpcon.Parser.ReqFamBoardReplyList(mstrMsgid, mnCurrentPage.ToString(), mnLastReplySN.ToString())
                        );
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (GameObject.Find("PopupM1(Clone)") == false)
            {
                moveStudioBoardList(1);
                NGUITools.Destroy(this.gameObject);
            }
        }
    }

    public void OnNotMessageLable(string text)
    {
        mlbError.text = text;
    }

    protected override void init()
    {
        mContentItem = Resources.Load("prefab/StudioBoardReplyItem") as GameObject;
        mNextPageBar = Resources.Load("prefab/StdioBoardNextBar") as GameObject;

        // Requests only when setReply has already set the post id; an empty or null id sends
        // nothing.
        if(false == string.IsNullOrEmpty(mstrMsgid))
        {
            mHttpcon.onConnection(
                                mHttpcon.Parser.ReqFamBoardReplyList(mstrMsgid, mnCurrentPage.ToString(), mnLastReplySN.ToString())
                                );
        }
    }

    public void setReply(string msgid, string icon, string title, string nick, string date, string viewcount, string recount)
    {
        mstrMsgid               = msgid;
        mlbDate.text            = date;
        mlbNick.text            = nick;
        mlbTitle.text           = title;
        mlbRecount.text         = recount;
        mlbViewcount.text       = viewcount;
        mspIcon.spriteName      = icon;
    }
}
