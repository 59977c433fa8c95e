/*
 * Builds the whole friends list from one server reply. Start subscribes to the "UPost" web
 * component and requests the list. OnResponse then creates a FriendGroup per server group, adds
 * the fixed family and blocked groups, routes friend, family and blocked rows into groups by
 * number, fills the single couple row, applies feed counts, repositions the table and finishes
 * every group. marGroup maps group numbers to groups and is the shared index for all these steps.
 * Escape, when no popup of this screen is open, opens the bottom menu and destroys the screen.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * 친구 목록 상황판 클래스
 * XML Parsing으로 친구목록 테이블 생성
 */
public class FriendTable : MonoBehaviour {
    /// <summary>
    /// These must match FriendGroup's constants, since both classes compare the same group numbers.
    /// </summary>
    public const string FAM = "10067";
    public const string COUPLE = "10068";
    public const string BLACK = "10069";


    /* 웹 컴포넌트 */
    private WebAdvanced mHttpcon;

    /* 액션 팝업 소환을 위한 GameObject */
    // 소유주
    private GameObject mFriendGroup;
    private GameObject mBottomMenu;

    // 커플
    public GameObject mCouple;

    // 에러메세지
    public UILabel mErrortext;

    // 그룹 목록
    private Dictionary<string, FriendGroup> marGroup = new Dictionary<string, FriendGroup>();

    void Start() {
        mFriendGroup = (GameObject) Resources.Load("prefab/FriendGroup");

        // 서버 연결
        mHttpcon = (WebAdvanced) GetComponent("UPost");
        mHttpcon.OnResponse += this.OnResponse;
        mHttpcon.onConnection( mHttpcon.Parser.ReqFriendList() );

        mBottomMenu = (GameObject) Resources.Load("prefab/BottmMenu");
    }

    void Update() {
        // Escape acts here only when none of the child popups exists, so an open popup handles
        // Escape first.
        if( Input.GetKeyUp ( KeyCode.Escape )
            && GameObject.Find("FriendMenu(Clone)") == false
            && GameObject.Find("Info(Clone)") == false
            && GameObject.Find("FriendSpeedMessage(Clone)") == false
            && GameObject.Find("FeedList(Clone)") == false
            && GameObject.Find("PopupM1(Clone)") == false
        ) {
            // The bottom menu is created before this screen goes, and the response handler is
            // removed so no reply reaches the screen once it is destroyed.
            ButtomMenu bMenu = NGUITools.AddChild( GameObject.Find( "Panel" ), mBottomMenu ).GetComponent<ButtomMenu>();
            bMenu.OnBottomMenu();

            mHttpcon.OnResponse -= OnResponse;

            if (ProgressManager.Instance.isProgress()) {
                ProgressManager.Instance.StopAllprogress();
            }

            // Removes the screen root by name; Destroy takes effect at the end of the frame.
            Destroy( GameObject.Find("Friend(Clone)") );
        }
    }

    private void OnResponse(WWW www, int errortype) {

        if( errortype == UError.NOT_ERROR ) {
            // The result must hold every key read below (Group, Friend, Studio, Black, Couple,
            // Feed); the Dictionary indexer throws KeyNotFoundException on a missing one.
            Dictionary<object, object> result = mHttpcon.Parser.PassingOneNodeXmlReading(www.text);

            // XML 에서 각각 그룹 파싱
            List<Dictionary<string, string>> al = mHttpcon.Parser.PassingChildListNodeXmlReading(result["Group"]);

            // When there is no group list at all, only the error label is shown and nothing is
            // built.
            if(al != null) {
                foreach (Dictionary<string,string> ht in al) {
                    // 아이템 추가
                    FriendGroup fg = NGUITools.AddChild(this.gameObject, mFriendGroup).GetComponent<FriendGroup>();

                    fg.mstrGroupMemo = ht["GroupMemo"];

                    string groupNumber = ht["GroupNum"];

                    // The group number is set before GroupName because that setter picks the
                    // colour from it.
                    fg.mstrGroupNumber = groupNumber;
                    fg.GroupName = ht["GroupName"];

                    // A duplicate group number from the server makes Add throw here.
                    marGroup.Add( groupNumber, fg );
                }

                // STUDIO, BLACK LIST
                setEctGroup();

                // 친구 파싱
                al = mHttpcon.Parser.PassingChildListNodeXmlReading(result["Friend"]);

                if(al != null) {
                    foreach (Dictionary<string,string> ht in al) {
                        string strGroupNum = ht["GroupNum"];
                        // A friend whose group is unknown gets a new group titled with the error
                        // message, registered under the friend's own group number, so later
                        // friends with that number join it without raising again; "15787" only
                        // selects its colour.
                        try {
                            marGroup[strGroupNum].addFriendItem(ht);
                        } catch ( KeyNotFoundException ) {
                            // NOT EXISTS GROUP, ERROR MESSAGE OCCURED
                            FriendGroup errGroup =
                                NGUITools.AddChild(gameObject, mFriendGroup).GetComponent<FriendGroup>();
                            errGroup.mstrGroupNumber = "15787";
                            errGroup.GroupName = UError.getEMessage( UError.MSN_INVALID_GROUP );
                            marGroup.Add( strGroupNum, errGroup );

                            // 오류 그룹에 추가를 시작
                            marGroup[strGroupNum].addFriendItem(ht);
                        }
                    }
                }

                // 패밀리
                al = mHttpcon.Parser.PassingChildListNodeXmlReading(result["Studio"]);

                if (al != null) {
                    foreach (Dictionary<string,string> ht in al) {
                        // Family rows carry no GroupNum, so the fixed FAM number is added before
                        // routing; Add throws if the row already has that key.
                        ht.Add( "GroupNum", FAM );

                        marGroup[FAM].addFriendItem( ht );
                    }
                } else {
                    // With no family rows the empty group is hidden and dropped from marGroup, so
                    // feed updates and OnLastLine skip it.
                    marGroup[FAM].gameObject.SetActive( false );
                    marGroup.Remove(FAM);
                }

                // 블랙
                al = mHttpcon.Parser.PassingChildListNodeXmlReading(result["Black"]);

                if (al != null) {
                    foreach (Dictionary<string,string> ht in al) {
                        ht.Add( "GroupNum", BLACK );
                        marGroup[BLACK].addFriendItem( ht );
                    }
                } else {
                    marGroup[BLACK].gameObject.SetActive( false );
                    marGroup.Remove(BLACK);
                }

                // 커플
                al = mHttpcon.Parser.PassingChildListNodeXmlReading(result["Couple"]);

                // Couple is one fixed row in the scene, not a group: every row overwrites the same
                // FriendItem, so only the last one is shown.
                if(al != null) {
                    mCouple.gameObject.SetActive( true );
                    foreach (Dictionary<string,string> ht in al) {
                        FriendItem friendItem = mCouple.GetComponent<FriendItem>();

                        string strFriendSN = ht["UserSN"];

                        // The group number and Location are set before Gender so the Gender setter
                        // picks the couple icon.
                        friendItem.mstrGropuNumber = COUPLE;
                        friendItem.Location = ht["Location"];
                        friendItem.mstrStarRank = ht["StarRank"];
                        friendItem.mstrEmotionIcon = ht["EmotionIcon"];
                        friendItem.mstrMemo = ht["Memo"];
                        friendItem.Gender = ht["Gender"];
                        friendItem.NickName = ht["Nickname"];
                        friendItem.mstrFriendSN = strFriendSN;
                    }
                } else {
                    mCouple.gameObject.SetActive( false );
                }

                // Each feed entry is offered to every group, and only the group holding that user
                // applies it.
                al = mHttpcon.Parser.PassingChildListNodeXmlReading(result["Feed"]);
                if (al != null) {
                    foreach (Dictionary<string,string> ht in al) {
                        string strUserSN = ht["UserSN"];
                        string strFeedCount = ht["FeedCount"];

                        foreach (KeyValuePair<string, FriendGroup> fListItem in marGroup) {
                            FriendGroup fGroup = fListItem.Value;

                            fGroup.UpdateFeedCount( strUserSN, strFeedCount );
                        }
                    }
                }

                // The table lays out all groups before each group hides its last divider and sizes
                // its background.
                gameObject.GetComponent<UITable>().Reposition();

                foreach (KeyValuePair<string, FriendGroup> fListItem in marGroup) {
                    FriendGroup fGroup = fListItem.Value;
                    fGroup.OnLastLine();
                }
            } else {
                mErrortext.enabled = true;
            }
        }

        else {
            // errortype is passed straight to the popup as a message code.
            UIPopup.makeOneMessagePopup( errortype );
        }

        // The reply is disposed and progress stopped whatever the outcome.
        www.Dispose();
        www = null;

        ProgressManager.Instance.StopAllprogress();
    }

    /// <summary>
    /// Called after the server groups are added; a server group already numbered FAM or BLACK would
    /// make Add throw, and both groups must exist before family and blocked rows are routed.
    /// </summary>
    private void setEctGroup() {
        // 패밀리
        FriendGroup fg = NGUITools.AddChild(this.gameObject, mFriendGroup).GetComponent<FriendGroup>();

        fg.mstrGroupNumber = FAM;
        fg.GroupName = UError.getEMessage( UError.FAM );
        marGroup.Add( FAM, fg );

        // 블랙
        fg = NGUITools.AddChild(this.gameObject, mFriendGroup).GetComponent<FriendGroup>();

        fg.mstrGroupNumber = BLACK;
        fg.GroupName = UError.getEMessage( UError.MSN_BLOCK_GROUP );
        marGroup.Add( BLACK, fg );
    }
}
