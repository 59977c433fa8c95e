/*
 * Composes a new board post with a title, body, optional notice flag and one of 24 icons. init
 * builds the icon grid, and each icon reports its clicks back to OnClick. Confirm checks the
 * input, masks listed slang and sends the write request; a successful reply shows a toast and then
 * returns to list page 1. StudioWriteIcon keeps each icon's zero-based number for the request
 * while showing its one-based sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StudioWrite : StudioParent {

    public GameObject mIcons;
    GameObject mIconPrefab;
    public UITable mTableIcon;
    public UISprite mViewIcon;
    public UIInput miptContent;
    public UIInput miptTitle;
    public UICheckbox mcbNotice;

    /// <summary>
    /// The zero-based icon number sent with the post; "0" matches sprite icon_1 when the user picks
    /// nothing.
    /// </summary>
    string mstrSelectIconNumber = "0";

    protected override void init()
    {
        mIconPrefab = Resources.Load("prefab/StudioWriteIcon") as GameObject;

        // Creates icons 1 to 24; Reposition below lays the new children out in the table.
        for (int i = 1; i < 25; i++)
        {
            GameObject go = NGUITools.AddChild(mTableIcon.gameObject, mIconPrefab);
            go.GetComponent<UIEventListener>().onClick += OnClick;
            go.GetComponent<StudioWriteIcon>().setIcon(i.ToString());
        }
        miptContent.defaultText = UError.getEMessage(UError.FAM_BOARD_WRITE_BODY);
        miptTitle.defaultText = UError.getEMessage(UError.FAM_BOARD_WRITE_TITLE);
        mTableIcon.Reposition();
    }
    protected override void OnClick(GameObject go)
    {
        if (go.name.Equals("btnClose"))
        {
            moveStudioBoardList(1);
        }
        else if (go.name.Equals("btnConfrim"))
        {
            string tempTitle = miptTitle.text;
            string tempCont = miptContent.text;

            // The title is checked before the body, so only the first missing field is reported.
            if (tempTitle.Length <= 0)
            {
                UIPopup.makeOneMessagePopup(UError.getEMessage(UError.FAM_BOARD_WRITE_TITLE));
                return;
            }
            else if (tempCont.Length <= 0)
            {
                UIPopup.makeOneMessagePopup(UError.getEMessage(UError.FAM_BOARD_WRITE_BODY));
                return;
            }
            ArrayList aSlangdata = DataManager.Instance.getSlangList();
            // Each slang entry is trimmed, then replaced in both title and body by one heart per
            // character, so "abc" becomes "♡♡♡".
            foreach (string temp in aSlangdata) {
                string slang = temp.Trim();
                string hearts = string.Empty;
                for (int i = 0, j = slang.Length; i < j; i++) {
                    hearts += "♡";
                }
                tempTitle = tempTitle.Replace(slang, hearts);
                tempCont = tempCont.Replace(slang, hearts);
            }
            // The notice checkbox is sent as "1" or "0".
            mHttpcon.onConnection(mHttpcon.Parser.ReqFamBoardWrite(PrefsManager.Instance.getStudioSN(), PrefsManager.Instance.getUserNick(), tempTitle, tempCont, mstrSelectIconNumber, (mcbNotice.isChecked ? 1 : 0).ToString()));


        }
        else if (go.name.Equals("btnIcon"))
        {
            mIcons.SetActive(!(mIcons.active));
        }
        else if (go.name.Equals("StudioWriteIcon(Clone)"))
        {
            // Example: the fifth icon stores "4", so the preview shows icon_5 and "4" is sent with
            // the post.
            string strNumber = go.GetComponent<StudioWriteIcon>().IconNumber;
            mViewIcon.spriteName = "icon_" + (System.Convert.ToInt32(strNumber) + 1);
            mIcons.SetActive(false);
            mstrSelectIconNumber = strNumber;
        }
        else if (go.name.Equals("btnStudioInfo"))
        {
            moveStudioInfo();
        }

    }
    void ToastFinished(UITweener tweener)
    {
        moveStudioBoardList(1);
    }
    protected override void OnResponse(WWW www, int errortype)
    {
        if (errortype==UError.NOT_ERROR)
        {
            string responseStr = www.text;
            Dictionary<System.Object, System.Object> dic = mHttpcon.Parser.PassingOneNodeXmlReading(responseStr);
            string result = dic["Result"].ToString();
            if (result.Equals("0"))
            {
                Toast toast = new Toast();
                toast.init();
                toast.MakeToast02(mParentPanel.gameObject,UError.getEMessage(UError.FAM_BOARD_WRITE),ToastFinished);
                
            }
            else
            {
                UIPopup.makeOneMessagePopup(System.Convert.ToInt32(result));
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

    private void doClose() {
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
            // Escape is ignored while a popup or toast is showing; otherwise it returns to list
            // page 1.
            if (GameObject.Find("PopupM1(Clone)") || GameObject.Find("Toast_02(Clone)"))
            { // do nothing. GO NGUI POPUP
            }
            else
            {
                moveStudioBoardList(1);
            }
        }
    }

};

public class StudioWriteIcon : MonoBehaviour {
    public UISprite mIcon;
    string mNumber;
    public string IconNumber
    {
        get { return this.mNumber; }
    }
    public void setIcon(string number)
    {
        // number is one-based and mNumber is stored zero-based, so "1" becomes "0" while the
        // sprite stays icon_1.
        mNumber = (System.Convert.ToInt32(number) - 1).ToString();
        mIcon.spriteName = "icon_" + number;
    }
};
