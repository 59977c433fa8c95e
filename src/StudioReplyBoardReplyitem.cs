/*
 * Represents one reply row inside a reply list and handles editing and deleting that reply.
 * setReplyItem acts as the initializer: it loads prefabs, hooks up clicks and the connection,
 * fills the labels, sizes the separator line and hides buttons by permission. Start only finds the
 * shared Panel. Deleting runs through a confirm popup, a delete request and a toast, then reopens
 * the reply list with one fewer reply, or shows the board list when none remain. The row also
 * keeps the parent post's details so the screens it opens can show that post again.
 */
using UnityEngine;
using System.Collections.Generic;

public class StudioReplyBoardReplyitem : MonoBehaviour {

    public UILabel mlbNick;
    public UILabel mlbDate;
    public UILabel mlbContent;
    public UIImageButton mbtnEdit;
    public UIImageButton mbtnDelete;
    public UISprite mspriteLine;
    protected WebAdvanced mHttpcon;

    /// <summary>
    /// These fields hold the parent post's details and this reply's IDs, which are passed on to the
    /// reply list and modify screens.
    /// </summary>
    private string mstrRecount;
    private string mstrWriteSN;
    private string mstrReplyID;
    private string mstrMessageID;
    private string mstrIcon;
    private string mstrContentdate;
    private string mstrContentNick;
    private string mstrTitle;
    private string mstrViewCount;

    private GameObject mPrefabStudioReply;
    private GameObject mPrefabStudioBoardList;
    public UIEventListener[] mEventListener;
    private GameObject mParentPanel;
    /// <summary>
    /// The reply list object given to setReplyItem; it is destroyed whenever this row navigates
    /// away.
    /// </summary>
    private GameObject mInsReplyBoardReply;
    private GameObject mPrefabReplyBoardReplyModify;

    private UIPopup mTempPopup;
    public string WriteSN
    {
        get { return mstrWriteSN; }
    }
    public string ReplyID
    {
        get { return mstrReplyID; }
    }
    public string Date
    {
        set { mlbDate.text = value; }
        get { return mlbDate.text; }
    }
    public string Content
    {
        set { mlbContent.text = value; }
        get { return mlbContent.text; }
    }
    public string Nick
    {
        set { mlbNick.text = value; }
        get { return mlbNick.text; }
    }

    private void OnPopClick(UIPopupState state)
    {

        if (state == UIPopupState.SUBMIT)
        {
            // Only SUBMIT sends the delete request; the popup is destroyed for either choice.
            mHttpcon.onConnection(mHttpcon.Parser.ReqFamBoardReplyDelete(PrefsManager.Instance.getStudioSN(), ReplyID));			
        }

        NGUITools.Destroy(mTempPopup.gameObject);

    }
    void OnClick()
    {

    }
    void OnClick(GameObject go)
    {
        if (go.name.Equals("btnDelete"))
        {
            mTempPopup = UIPopup.makeTwoMessagePopup(UError.getEMessage(UError.FAM_BOARD_REPLY_DELETE_CONFIRM));
            mTempPopup.SetClickDelegate(OnPopClick);
        }
        else if (go.name.Equals("btnEdit"))
        {
            // Edit opens the modify screen with the post's details plus this reply's text and IDs,
            // then removes the whole reply list.
            StudioBoardReplyModify replyModify = NGUITools.AddChild(mParentPanel, mPrefabReplyBoardReplyModify).GetComponent<StudioBoardReplyModify>();
            replyModify.setReplyModify(mstrIcon, mstrTitle, mstrContentNick, mstrContentdate, mstrViewCount, mstrRecount, mstrMessageID);
            replyModify.setReplyItem(mlbContent.text, mstrWriteSN, mstrReplyID);
            NGUITools.Destroy(mInsReplyBoardReply);
        }
    }
    void Start()
    {
        // Found by name, so navigation needs a GameObject called Panel in the scene.
        mParentPanel = GameObject.Find("Panel");
    }

    void goToReplyList()
    {
        // The stored count still includes the deleted reply, so one is subtracted. For example,
        // "3" reopens the list with 2, while "1" gives 0 and shows the empty toast instead.
        int count = System.Convert.ToInt32(mstrRecount) - 1;
        if (count > 0)
        {
            StudioBoardReply replyList=NGUITools.AddChild(mParentPanel, mPrefabStudioReply).GetComponent<StudioBoardReply>();
            replyList.setReply(mstrMessageID, mstrIcon, mstrTitle, mstrContentNick, mstrContentdate, mstrViewCount, count.ToString());
            NGUITools.Destroy(mInsReplyBoardReply);
        }
        else
        {
            Toast toast = new Toast();
            toast.init();
            toast.MakeToast02(mParentPanel.gameObject, UError.getEMessage(UError.FAM_BOARD_REPLY_EMPTY), ToastFinished2);
        }
    }
    void ToastFinished(UITweener tweener)
    {
        goToReplyList();
    }
    void ToastFinished2(UITweener tweener)
    {
        // With no replies left, the board list is shown and the reply list removed.
        NGUITools.AddChild(mParentPanel, mPrefabStudioBoardList).GetComponent<StudioBoardReply>();
        NGUITools.Destroy(mInsReplyBoardReply);
    }
    protected void OnResponse(WWW www, int errortype)
    {
        if (errortype==UError.NOT_ERROR)
        {
            // Only replies to the delete request are handled; any other URL on this connection
            // gets just the cleanup below.
            if (www.url.Contains("Fam/WMobileFamBoardReplyDel.aspx"))
            {
                string strRes = www.text;
                Dictionary<System.Object, System.Object> dic = mHttpcon.Parser.PassingOneNodeXmlReading(strRes);
                string result = dic["Result"].ToString();
                if (result.Equals("0"))
                {
                    Toast toast = new Toast();
                    toast.init();
                    toast.MakeToast02(mParentPanel.gameObject, UError.getEMessage(UError.FAM_BOARD_REPLY_DELETE), ToastFinished);
                }
                else
                {
                    UIPopup.makeOneMessagePopup(System.Convert.ToInt32(result));
                }
            }
            else
            { }
        }
        else
        {
            UIPopup.makeOneMessagePopup(errortype);
        }
        // This runs after every branch, releasing the request and stopping progress.
        www.Dispose();
        www = null;
        ProgressManager.Instance.StopAllprogress();
    }


    public void setReplyItem(string nick, string date, string content, string writesn, string replyid, string msgid, string replycount, string title, string icon, string contentdate, string viewcount, string contentnick,GameObject parent)
    {
        mPrefabStudioReply = Resources.Load("prefab/StudioBoardReply") as GameObject;
        mPrefabStudioBoardList = Resources.Load("prefab/StudioBoardList") as GameObject;
        mPrefabReplyBoardReplyModify = Resources.Load("prefab/StudioBoardReplyModify") as GameObject;
        mInsReplyBoardReply=parent;
        foreach (UIEventListener evt in mEventListener)
        {
            evt.onClick += OnClick;
        }
        mHttpcon = GetComponent("UPost") as WebAdvanced;
        mHttpcon.OnResponse += OnResponse;
        mlbNick.text = nick;
        mlbDate.text = date;

        mlbContent.text = content;

        int relativeSize = (int)mlbContent.relativeSize.y;
        if (relativeSize > 2)
        {
            relativeSize -= 1;
        }
        if (relativeSize > 4)
        {
            relativeSize -= 1;
        }
        if (relativeSize == 5)
        {
            relativeSize -= 1;
        }
        mspriteLine.transform.localScale = new Vector3(mspriteLine.transform.localScale.x, relativeSize * 35, -3);
        // A non-author never gets Edit and also loses Delete when the stored member grade is "0";
        // the author keeps both.
        if (!writesn.Equals(PrefsManager.Instance.getUserSN()))
        {
            mbtnEdit.gameObject.SetActive(false);
            if (PrefsManager.Instance.getFamMemberGrade() == "0")
            {
                mbtnDelete.gameObject.SetActive(false);
            }
        }

        this.mstrWriteSN = writesn;
        this.mstrReplyID = replyid;
        this.mstrMessageID = msgid;
        this.mstrRecount = replycount;
        this.mstrContentdate = contentdate;
        this.mstrContentNick = contentnick;
        this.mstrViewCount = viewcount;
        this.mstrIcon = icon;
        this.mstrTitle = title;
    }
};
