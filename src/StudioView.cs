/*
 * Displays one board post and lets the user delete, edit, reply to or leave it. The list screen
 * calls setBoardItem with the post's header fields, and Start then runs init, which requests the
 * post body by the stored message ID. OnResponse fills in the body for a view reply and treats any
 * other reply as the finished delete. In that case it shows a toast and returns to the stored list
 * page.
 */
using UnityEngine;
using System.Collections.Generic;

public class StudioView : StudioParent {

    public UILabel mlbContent;
    public UILabel mlbTitle;
    public UILabel mlbNick;
    public UILabel mlbDate;
    public UILabel mlbViewCount;
    public UILabel mlbReplyCount;
    public UISprite mIconSprtie;
    public UIImageButton mBtnModify;
    public UIImageButton mBtnDelete;
    /// <summary>
    /// The post's ID, set by setBoardItem and used by the view, delete, edit and reply actions.
    /// </summary>
    private string mstrMsgID;
    private string mstrLocal;
    private string mstrWriteUser;
    private UIPopup mTempPopup;
    /// <summary>
    /// The list page this post was opened from, used whenever the view returns to the list.
    /// </summary>
    private int mnPage;
    private int mnNotice;

    protected override void OnResponse(WWW www, int errortype)
	{
		if (errortype==UError.NOT_ERROR)
		{
            // The view and delete requests share one connection, so the URL decides which reply
            // this is.
            if (www.url.Contains("Fam/WMobileFamBoardView.aspx"))
            {
                string responseStr = www.text;
                Dictionary<System.Object, System.Object> dic = mHttpcon.Parser.PassingOneNodeXmlReading(responseStr);
                string result = dic["Result"].ToString();
                if (result.Equals("0"))
                {
                    mlbContent.text = dic["Msg"].ToString();
                }
                else
                {
                    UIPopup.makeOneMessagePopup(System.Convert.ToInt32(result));
                }

            }
            else {
                // Any non-view reply lands here and shows the deleted toast; ToastFinished then
                // returns to page mnPage.
                Toast toast = new Toast();
                toast.init();
                toast.MakeToast02(mParentPanel.gameObject, UError.getEMessage(UError.FAM_BOARD_DELETE), ToastFinished);

            }
            
		}
		else
		{
			UIPopup.makeOneMessagePopup(errortype);
		}
		www.Dispose();
		www=null;
		ProgressManager.Instance.StopAllprogress();
	}
	protected override void OnClick (GameObject go){
        if (go.name.Equals("btnDelete"))
        {

            mTempPopup = UIPopup.makeTwoMessagePopup(UError.getEMessage(UError.FAM_BOARD_REPLY_DELETE_CONFIRM));
            mTempPopup.SetClickDelegate(OnPopClick);
        }
        else if (go.name.Equals("btnEdit"))
        {
			// Edit keeps this view alive but hides it with a zero-length alpha tween, and hands
			// itself to the modify screen through setPreGameojbect.
			StudioBoardModify modify = moveStudioBoardModify().GetComponent<StudioBoardModify>();
            modify.setWriteItem(mstrMsgID, mstrWriteUser, mlbTitle.text, mlbContent.text, mIconSprtie.spriteName, mnPage, mnNotice);
            modify.setPreGameojbect(gameObject);
            TweenAlpha.Begin(gameObject, 0, 0);

		}
     
        else if (go.name.Equals("btnClose"))
        {
            moveStudioBoardList(1);
        }
        else if (go.name.Equals("btnStudioInfo"))
        {
            moveStudioInfo();
        }
        else if (go.name.Equals("btnReply")) {
			// The reply screen takes its header values from the labels, so setBoardItem must
			// already have filled them.
			StudioBoardReply reply =moveStudioBoardReply().GetComponent<StudioBoardReply>();
            reply.setReply(mstrMsgID, mIconSprtie.spriteName, mlbTitle.text, mlbNick.text, mlbDate.text, mlbViewCount.text, mlbReplyCount.text);
            NGUITools.Destroy(this.gameObject);
        }
	}
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape is ignored while a popup, toast or modify screen is present; otherwise it
            // returns to the stored page.
            if (GameObject.Find("PopupM1(Clone)") || GameObject.Find("Toast_02(Clone)") || GameObject.Find("StudioBoardModify(Clone)"))
            { // do nothing. GO NGUI POPUP
            }
            else
            {
                moveStudioBoardList(mnPage);
            }
        }
    }
    void ToastFinished(UITweener tweener)
    {

        moveStudioBoardList(mnPage);
    }

    private void OnPopClick(UIPopupState state)
    {
        
        if (state == UIPopupState.SUBMIT)
        {
            mHttpcon.onConnection(mHttpcon.Parser.ReqFamBoardDelete(PrefsManager.Instance.getFamSN(),mstrMsgID));
            
        }

        NGUITools.Destroy(mTempPopup.gameObject);

    }

    public void setBoardItem(string title, string nick, string date, string viewcount, string replycount, string msgid, string localid, string icon, string writesn ,int page ,int notice)
    {
        mlbTitle.text = title;
        mlbNick.text = nick;
        mlbDate.text = date;
        mlbViewCount.text = viewcount;
        mlbReplyCount.text = replycount;
        mstrMsgID = msgid;
        mstrLocal = localid;
        mIconSprtie.spriteName = icon;
        mnPage = page;
        mnNotice = notice;
        mstrWriteUser = writesn;
        // Non-authors lose Modify, and also lose Delete when the member grade parses to 0; the
        // grade must be numeric or Convert.ToInt32 throws.
        if (!PrefsManager.Instance.getUserSN().Equals(writesn))
        {
            mBtnModify.gameObject.SetActive(false);
            if(System.Convert.ToInt32(PrefsManager.Instance.getFamMemberGrade())==0){
                mBtnDelete.gameObject.SetActive(false);
            }
        }
    }
    private void doClose() {
        OnClose();
        mHttpcon.OnResponse -= OnResponse;
        if (ProgressManager.Instance.isProgress())
        {
            ProgressManager.Instance.StopAllprogress();
        }
        NGUITools.Destroy(this.gameObject);
    }

    protected override void init()
    {
        // mstrMsgID must already be set, so setBoardItem has to run in the frame the view is
        // created, before Unity calls Start.
        mHttpcon.onConnection(mHttpcon.Parser.ReqFamBoardView(PrefsManager.Instance.getFamSN(),mstrMsgID));
    }
};
