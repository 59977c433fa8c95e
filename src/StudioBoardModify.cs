/*
 * Edits an existing board post. init fills the icon table with 24 selectable icons. setWriteItem
 * loads the post's id, text, icon and notice flag, and setPreGameojbect records the screen this
 * editor covers. Confirming checks that the title and body are not empty, masks slang words and
 * sends the modify request. A "0" result shows a toast whose finish returns to the board list on
 * the saved page; closing or Escape fades the covered screen back in and destroys only this
 * editor.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class StudioBoardModify : StudioParent{

    public GameObject mIcons;

    GameObject mIconPrefab;
    public UITable mTableIcon;
    public UISprite mViewIcon;

    GameObject mStudioWrite;

    public UIInput miptContent;
    public UIInput miptTitle;

    public UICheckbox mcbNotice;

    int mnPage;

    string mstrMsgSN;
    string mstrUserSN;
    string mstrTitle;
    string mstrContent;
    string mstrIcon;
    string mstrSelectIconNumber = "0";

    protected override void init()
    {
        mIconPrefab = Resources.Load("prefab/StudioWriteIcon") as GameObject;
        // Indexes 1 through 24 create 24 icon buttons, and each one routes its clicks to OnClick.
        for (int i = 1; i < 25; ++i)
        {
            GameObject temp = NGUITools.AddChild(mTableIcon.gameObject, mIconPrefab);
            temp.GetComponent<UIEventListener>().onClick += OnClick;
            temp.GetComponent<StudioWriteIcon>().setIcon(i.ToString());
        }
        mTableIcon.Reposition();
    }

    public void setPreGameojbect(GameObject go)
    {
        mStudioWrite = go;
    }

    public void setWriteItem(string msgid, string usersn, string title, string cotent, string icon, int page, int notice)
    {
        mstrMsgSN = msgid;
        mstrUserSN = usersn;
        miptTitle.text = title;
        miptContent.text = cotent;
        mViewIcon.spriteName = icon;
        // Reverses the list's icon naming: "icon_5" yields index "4". Throws if the sprite name
        // has no number after "icon_".
        mstrSelectIconNumber = (Convert.ToInt32(icon.Substring("icon_".Length)) - 1).ToString();
        mnPage = page;

        if (notice > 0)
        {
            // Only the checkbox's starting state is set, and only for notice posts; a zero flag
            // leaves the checkbox as it is.
            mcbNotice.startsChecked = true;
        }
    }

    protected override void OnClick(GameObject go)
    {
        if (go.name.Equals("btnClose"))
        {
            // Fades the covered screen's alpha toward 255 over 0.1 seconds, and this editor is
            // then destroyed.
            TweenAlpha.Begin(mStudioWrite, 0.1f, 255);
            NGUITools.Destroy(this.gameObject);
        }
        else if (go.name.Equals("btnConfrim"))
        {
            string title = miptTitle.text;
            string cotent = miptContent.text;

            if (title.Length <= 0)
            {
                UIPopup.makeOneMessagePopup(UError.getEMessage(UError.FAM_BOARD_WRITE_TITLE));
                return;
            }
            if (cotent.Length <= 0)
            {
                UIPopup.makeOneMessagePopup(UError.getEMessage(UError.FAM_BOARD_WRITE_BODY));
                return;

            }

            ArrayList list = DataManager.Instance.getSlangList();
            // Each trimmed slang word is replaced in both title and body by one heart per
            // character, so a three-letter word becomes "♡♡♡" and text length does not change.
            foreach (string item in list)
            {
                string slangWord = item.Trim();
                string temp = string.Empty;

                for (int i = 0, nMax = slangWord.Length; i < nMax; i++)
                {
                    temp += "♡";
                }

                title = title.Replace(slangWord, temp);
                cotent = cotent.Replace(slangWord, temp);
            }

            string bNotice = "0";
            if (mcbNotice.isChecked)
            {
                bNotice = "1";
            }

            // Sends the stored post id and the selected icon index, not the sprite name.
            mHttpcon.onConnection(
                            mHttpcon.Parser.ReqFamBoardModify( mstrMsgSN, title, cotent, mstrSelectIconNumber, bNotice)

                        );
        }
        else if (go.name.Equals("btnIcon"))
        {
            mIcons.SetActive(!mIcons.active);
        }
        else if (go.name.Equals("StudioWriteIcon(Clone)"))
        {
            string index = go.GetComponent<StudioWriteIcon>().IconNumber;
            // Shows the picked icon using the same plus-one offset and stores the raw index for
            // the request.
            mViewIcon.spriteName = "icon_" + (Convert.ToInt32(index) + 1);
            mIcons.SetActive(false);
            mstrSelectIconNumber = index;
        }
        else if (go.name.Equals("btnStudioInfo"))
        {
            moveStudioInfo();
            NGUITools.Destroy(mStudioWrite);
        }
    }

    void ToastFinished(UITweener tweener)
    {
        // Returns the board list to the page it was on when the post was opened, and destroys the
        // covered screen.
        moveStudioBoardList(mnPage);
        NGUITools.Destroy(mStudioWrite);
    }

    protected override void OnResponse(WWW www, int errortype)
    {
        if (errortype == UError.NOT_ERROR)
        {
            string strRes = www.text;

            Dictionary<object, object> dic = mHttpcon.Parser.PassingOneNodeXmlReading(strRes);
            string result = dic["Result"].ToString();

            if (result.Equals("0"))
            {
                Toast toast = new Toast();
                toast.init();
                toast.MakeToast02(mParentPanel.gameObject, UError.getEMessage(UError.FAM_BOARD_MODIFY), ToastFinished);
            }
            else
            {
                // A nonzero result is shown as a popup for that numeric error code.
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

    void doClose()
    {
        OnClose();
        mHttpcon.OnResponse -= OnResponse;
        if (ProgressManager.Instance.isProgress())
        {
            ProgressManager.Instance.StopAllprogress();
        }
        NGUITools.Destroy(this.gameObject);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (GameObject.Find("PopupM1(Clone)") == false)
            {
                // Escape also waits while a toast is showing, because the toast's finish callback
                // does its own navigation.
                if (GameObject.Find("Toast_02(Clone)") == false)
                {
                    TweenAlpha.Begin(mStudioWrite, 0.1f, 255);
                    NGUITools.Destroy(this.gameObject);
                }
            }
        }
    }
}
