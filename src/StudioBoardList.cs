/*
 * Shows one studio's board as a paged list. init loads the row and next-page prefabs and requests
 * the current page. Each successful response adds one row per post under the grid, moves the
 * next-page bar to the end and repositions the grid. Clicking the bar advances mnPage and requests
 * again, and an empty reply on a later page steps mnPage back. Clicking a row opens the post view
 * with that row's data and the current page, then destroys this list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StudioBoardList : StudioParent{

    GameObject mContentItem;
    GameObject mNextPageBar;
    public UIGrid mGrid;
    public UILabel mlbError;
    GameObject mInstanceNextBar;
    public static Dictionary<int, string> TEXT_COLOR = new Dictionary<int,string>()
    { 
        {0, "[FFFFFF]"},
        {1, "[FE6F6F]"},
        {2, "[FFB751]"},
        {3, "[FFE400]"},
        {4, "[00FF18]"},
        {5, "[00FCFF]"},
        {6, "[61D4FF]"},
        {7, "[FF9DE7]"},
    };

    /// <summary>
    /// Page numbers start at one; setPage can change this value before the request in init.
    /// </summary>
    int mnPage = 1;

    protected override void init()
    {
        mContentItem = Resources.Load("prefab/studio_board_item") as GameObject;
        mNextPageBar = Resources.Load("prefab/StdioBoardNextBar") as GameObject;

        onConnection();
    }

    public void setPage(int page)
    {
        mnPage = page;
    }

    void onConnection()
    {
        mHttpcon.onConnection(
                        mHttpcon.Parser.ReqFamBoardList(PrefsManager.Instance.getFamSN(), mnPage.ToString())
                    );
    }

    protected override void OnClick(GameObject go)
    {
        
        if (go.name.Equals("btnStudioInfo"))
        {
            moveStudioInfo();
        }
        else if (go.name.Equals("btnClose"))
        {
            doClose();
        }
        else if (go.name.Equals("Image Button"))
        {
            // The page advances before the request, and OnResponse undoes the increment when that
            // page comes back empty.
            ++mnPage;
            onConnection();
        }
        else if (go.name.Equals("btnWrite"))
        {
            moveStudioBoardWrite();
        }
        else if (go.tag.Equals("studioitem"))
        {
            StudioView studioView = moveStudioBoardView().GetComponent<StudioView>();
            StudioBoardItem item = go.GetComponent<StudioBoardItem>();
            // The notice state is passed as 1 when the row's notice sprite is enabled and as 0
            // otherwise; mnPage is passed along with the row's fields.
            studioView.setBoardItem(
                    item.Title, 
                    item.Nick, 
                    item.Date, 
                    item.ViewCount, 
                    item.ReplyCount,
                    item.BoardID,
                    item.Seq, 
                    item.mIconSprite.spriteName,
                    item.WriteSN,
                    mnPage, 
                    item.mspNotice.enabled == true ? 1 : 0
                );
            NGUITools.Destroy(this.gameObject);
        }
        else if (go.name.Equals("Reply"))
        {
        }

    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape is ignored while a PopupM1 clone is in the scene; Find returns null, which
            // converts to false.
            if (GameObject.Find("PopupM1(Clone)") == false)
            {
                doClose();
            }
        }
    }

    protected override void OnResponse(WWW www, int errortype)
    {
        if (errortype == UError.NOT_ERROR)
        {
            string strRes = www.text;

            Dictionary<object, object> dic = mHttpcon.Parser.PassingOneNodeXmlReading(strRes);

            UDebug.Log(dic["FamBoardList"]);
            // A null list takes the empty-page branch below.
            List<Dictionary<string, string>> list = mHttpcon.Parser.PassingChildListNodeXmlReading(dic["FamBoardList"]);
            if (null != list)
            {
                foreach (Dictionary<string, string> item in list)
                {
                    GameObject row = NGUITools.AddChild(mGrid.gameObject, mContentItem);
                    // Rows route their clicks to OnClick, which tells them apart from buttons by
                    // their tag.
                    row.GetComponent<UIEventListener>().onClick += OnClick;
                    StudioBoardItem info = row.GetComponent<StudioBoardItem>();

                    info.Title = item["Title"];
                    info.ViewCount = item["ReadCount"];
                    // Keeps the first ten characters and replaces dashes with slashes, so
                    // "yyyy-MM-dd hh:mm" becomes "yyyy/MM/dd". A Time shorter than ten characters
                    // throws.
                    info.Date = item["Time"].Substring(0, 10).Replace("-", "/");
                    info.ReplyCount = item["ReplyCount"];
                    info.WriteSN = item["UserSN"];
                    info.Seq = item["PostNumber"];
                    info.BoardID = item["BoardID"];
                    info.Nick = item["Nickname"];
                    info.mlbNumber.text = item["PostNumber"];

                    if (item["Notice"] == "1")
                    {
                        info.mspNotice.enabled = true;
                        info.mlbNumber.enabled = false;

                        // Notice rows show their hover sprite as the normal sprite. Disabling and
                        // then re-enabling the button makes Unity run its OnEnable again with that
                        // sprite.
                        UIImageButton temp = info.GetComponent<UIImageButton>();
                        temp.normalSprite = temp.hoverSprite;
                        temp.enabled = false;
                        temp.enabled = true;
                    }
                    else
                    {
                        info.mspNotice.enabled = false;
                        info.mlbNumber.enabled = true;
                    }

                    // Ten-digit zero padding makes name order match number order; post 42 becomes
                    // "0000000042".
                    string boardNumber = string.Format("{0:0000000000}", Convert.ToInt32(item["PostNumber"]));
                    info.name = boardNumber;
                    // Icon index 0 maps to sprite "icon_1"; StudioBoardModify reverses this
                    // offset.
                    info.mIconSprite.spriteName = "icon_" + (Convert.ToInt32(item["Icon"]) + 1);
                }

                // Only one next-page bar exists at a time. The old bar is destroyed before a new
                // one is added after the new rows.
                if (mInstanceNextBar != null)
                {
                    NGUITools.Destroy(mInstanceNextBar);
                }
                mInstanceNextBar = NGUITools.AddChild(mGrid.gameObject, mNextPageBar);
                // A name of all zeros sorts before every padded post name.
                mInstanceNextBar.name = "0000000000";

                // The click listener is on the bar's first child, not on the bar itself.
                mInstanceNextBar.transform.GetChild(0).GetComponent<UIEventListener>().onClick += OnClick;
                mGrid.Reposition();
            }
            else
            {
                if (mnPage == 1)
                {
                    OnNotMessageLable(UError.getEMessage(UError.FAM_BOARD_EMPTY));
                }
                else
                {
                    // Undoes the increment from the next-page click, so the counter stays on the
                    // last page that had posts.
                    mnPage--;
                }
            }
        }
        else
        {
            UIPopup.makeOneMessagePopup(errortype);
        }

        // Runs after both success and error: the response is disposed and all progress indicators
        // stop.
        www.Dispose();
        www = null;
        ProgressManager.Instance.StopAllprogress();
    }

    public void OnNotMessageLable(string text)
    {
        mlbError.text = text;
    }

    void doClose()
    {
        OnClose();
        // Unsubscribing stops later responses from reaching this screen once it is destroyed.
        mHttpcon.OnResponse -= OnResponse;
        if (ProgressManager.Instance.isProgress())
        {
            ProgressManager.Instance.StopAllprogress();
        }
        NGUITools.Destroy(this.gameObject);
    }
}
