/*
 * Shows a studio's info panel, filled in from a single server request. The base class subscribes
 * OnResponse and then calls init, which requests the info for the stored fam SN. OnResponse parses
 * the one-node XML reply, fills every label and stores the member grade for the board screens. It
 * then reuses a cached emblem texture or downloads it. When Result is nonzero or the request
 * fails, the panel closes itself through doClose and shows a message popup instead.
 */
using UnityEngine;
using System.Collections.Generic;



public class StudioInfo : StudioParent
{

    public UILabel mlbName;
    public UILabel mlbDate;
    public UILabel mlbMaster;
    public UILabel mlbLvl;
    public UILabel mlbRank;
    public UILabel mlbEmPoint;
    public UILabel mlbWeekTeam;
    public UILabel mlbAllTeam;
    public UILabel mlbWeekSp;
    public UILabel mlbAllSp;
    public UILabel mlbPercent;
    public UISlider mProgress;
    public UILabel mlbIntro;
    public UITexture mtxTitle;

    protected override void init()
    {

        // The reply arrives in OnResponse, which the base class subscribed before calling init.
        mHttpcon.onConnection(mHttpcon.Parser.ReqFamInfo(PrefsManager.Instance.getFamSN()));
    }

    protected override void OnClick(GameObject go)
    {
        // Buttons are matched by GameObject name, so a renamed button in the prefab no longer
        // reaches its branch.
        if (go.name.Equals("btnStudioBoard"))
        {
            // Opens page 1 of the board list, and moveStudioBoardList also destroys this panel.
            moveStudioBoardList(1);
        }
        else if (go.name.Equals("btnClose")) {
            doClose();
        }

    }
    private void OnDownTitle(string filename)
    {
        string uri;
        // For example, EmblemID 7 gives the filename famEmblem_07, so the URI is FAM_EMBLEM
        // followed by famEmblem_07.png; the same string serves as the cache key.
        uri = DownloadManager.FAM_EMBLEM + filename+".png";

        UDebug.Log(uri);
        // A cached texture is applied at once; otherwise a download is queued and OnFinishDownload
        // applies the texture later.
        if (mDownManager.ContatinTexture(uri))
        {
            Texture2D texture = mDownManager.getTexture(uri);
            if (texture != null)
            {
                mtxTitle.material.mainTexture = texture;
                // Point filtering keeps the emblem's pixels sharp rather than blurred when it is
                // scaled.
                mtxTitle.material.mainTexture.filterMode = FilterMode.Point;
                mtxTitle.enabled = true;
            }
        }
        else {
            mDownManager.OnError += new DownloadManager.DownloadErrorDelegate(OnError);
            mDownManager.Push(new DownloadManager.Request(uri,
                new DownloadManager.DownloadDelegate(OnFinishDownload)));
            mDownManager.Excute();
        }
    }
    private void OnFinishDownload(WWW www) {
        // mtxTitle is checked because the download can finish after this panel is gone. The
        // texture is cached under the request URL, so a later OnDownTitle for the same URI takes
        // the cache branch.
        if (www.texture != null && mtxTitle != null)
        {
            mtxTitle.material.mainTexture = www.texture;
            mtxTitle.material.mainTexture.filterMode = FilterMode.Point;
            mDownManager.addCacheTaxture(www.url, www.texture);
            mtxTitle.enabled = true;
        }
    }

    private void OnError(string error) {
    }

    protected override void OnResponse(WWW www, int errortype)
    {
        if (errortype == UError.NOT_ERROR)
        {
            string strRes = www.text;
            UDebug.Log(www.text);
            Dictionary<System.Object, System.Object> dic = mHttpcon.Parser.PassingOneNodeXmlReading(strRes);
            // Result 0 means success; any other value is passed to the popup as a message code.
            int httpres = System.Convert.ToInt32(dic["Result"]);

            if (httpres == 0)
            {
                mlbName.text = dic["FamName"].ToString();
                mlbMaster.text = dic["MasterName"].ToString();


                // Only the first 10 characters of the formatted date are kept, so FormatDate must
                // return at least that many or Substring throws.
                string tempdate = Utils.FormatDate(dic["CreateTime"].ToString()).Substring(0, 10);

                mlbDate.text = tempdate;
                mlbEmPoint.text = dic["MemberCount"].ToString() + " / " + dic["MemberCountLimit"].ToString();
                mlbIntro.text = dic["Intro"].ToString();
                mlbLvl.text = dic["FamLevel"].ToString();
                // The "#,#" format adds group separators, so 1234567 becomes 1,234,567. It formats
                // 0 as an empty string, which is why the checks below put "0" back.
                mlbWeekTeam.text = System.Convert.ToInt32(dic["TeamWeekPoint"].ToString()).ToString("#,#");
                mlbAllTeam.text = System.Convert.ToInt32(dic["TeamDayPoint"].ToString()).ToString("#,#");
                mlbWeekSp.text = System.Convert.ToInt32(dic["WeekPoint"].ToString()).ToString("#,#");
                mlbAllSp.text = System.Convert.ToInt32(dic["DayPoint"].ToString()).ToString("#,#");

                if (mlbWeekTeam.text == string.Empty)
                {
                    mlbWeekTeam.text = "0";
                }
                if (mlbAllTeam.text == string.Empty)
                {
                    mlbAllTeam.text = "0";
                }
                if (mlbWeekSp.text == string.Empty)
                {
                    mlbWeekSp.text = "0";
                }
                if (mlbAllSp.text == string.Empty)
                {
                    mlbAllSp.text = "0";
                }
                // The grade is kept in prefs because the post view and reply rows read it to
                // decide whether a non-author may delete.
                PrefsManager.Instance.setFamMemberGrade(dic["MemberGrade"].ToString());
                                                             
                if (mlbIntro.text == string.Empty)
                {
                    mlbIntro.text = UError.getEMessage(UError.FAM_INTRO_EMPTY);
                }
                string ranking = dic["FamRank"].ToString();
                // An empty or "0" rank shows a dash; otherwise 1500, for example, becomes
                // (Ranking1,500).
                if (string.IsNullOrEmpty(ranking) || ranking == "0")
                {
                    mlbRank.text = "(Ranking -)";
                }
                else
                {
                    mlbRank.text = "(Ranking" + System.Convert.ToInt32(ranking).ToString("#,#") + ")";
                }

                // The same "#,#" rule applies here, so zero experience is shown as "0".
                string tempfamexp = System.Convert.ToInt32(dic["FamExp"]).ToString("#,#");
                if (tempfamexp == string.Empty)
                {
                    tempfamexp = "0";
                }
                // Example: FamExp 250 and ReqExp 1000 give 25 percent, which the slider receives
                // as 0.25 while the label reads 250/1,000.
                float percentage = (float)(System.Convert.ToDouble(dic["FamExp"]) / System.Convert.ToDouble(dic["ReqExp"])) * 100;

                mlbPercent.text = tempfamexp + "/" + System.Convert.ToInt32(dic["ReqExp"]).ToString("#,#");
               
                mProgress.sliderValue = percentage / 100f;

                string strEmblemID = dic["EmblemID"].ToString();
                // EmblemID 255 selects a name built from PARAM_NUMBER plus the fam SN; any other
                // ID picks a numbered emblem file padded to two digits.
                if (System.Convert.ToInt32(strEmblemID) == 255)
                {
                    strEmblemID = (DownloadManager.PARAM_NUMBER + System.Convert.ToInt32(PrefsManager.Instance.getFamSN())).ToString();
                }
                else {
                    strEmblemID = "famEmblem_" + System.Convert.ToInt32(strEmblemID).ToString("00");
                }
                OnDownTitle(strEmblemID);
            }
            else
            {
                // On failure the panel closes and the popup shows the server's Result code as its
                // message.
                doClose();
                UIPopup.makeOneMessagePopup(httpres);
            }
        }
        else
        {
            doClose();
            UIPopup.makeOneMessagePopup(errortype);
        }
        // This runs after every branch, so the request is released and the progress indicator
        // stopped whatever the outcome.
        www.Dispose();
        www = null;
        ProgressManager.Instance.StopAllprogress();
    }

    /// <summary>
    /// Closing brings back the bottom menu and unsubscribes from the shared connection so later
    /// replies don't reach this panel. It then stops any progress indicator and destroys the panel.
    /// </summary>
    private void doClose() {
        OnClose();
        mHttpcon.OnResponse -= OnResponse;
        if (ProgressManager.Instance.isProgress())
        {
            ProgressManager.Instance.StopAllprogress();
        }
        NGUITools.Destroy(this.gameObject);
    }
    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // While a one-button popup is open, Escape leaves this panel alone.
            if (GameObject.Find("PopupM1(Clone)"))
            { // do nothing. GO NGUI POPUP
            }
            else
            {
                doClose();
            }
        }
    }
};
