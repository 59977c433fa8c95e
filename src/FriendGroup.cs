/*
 * Holds one collapsible group of friend rows. FriendTable sets mstrGroupNumber before GroupName,
 * then passes one server row per friend to addFriendItem. addFriendItem spawns a FriendItem under
 * the table and indexes it by user number in marFriend. After all rows and feed counts are
 * applied, OnLastLine hides the last row's divider, stretches the background to the row count and
 * writes the online/total label. UpdateFeedCount is called on every group for every feed entry, so
 * it ignores users it does not hold.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * 지정된 친구 목록 그룹, 패밀리, 커플 그룹 객체
 */
public class FriendGroup : MonoBehaviour {

    /// <summary>
    /// Fixed group numbers for the family, couple and blocked groups, shared with FriendTable and
    /// FriendItem and always compared as strings.
    /// </summary>
    public const string FAM = "10067";
    public const string COUPLE = "10068";
    public const string BLACK = "10069";

    /* 그룹 명 */
    public UILabel mlbGroupName;
    public UILabel mlbOfflineCount;
    public UISprite mspItemBackGround;
    private string mstrGroupName;

    /* 그룹 번호 */
    public string mstrGroupNumber;

    /* 그룹 대화명 */
    public string mstrGroupMemo;

    /* 아이템 목록 테이블 */
    public UITablePositioned mFriendItemTable;
    public BoxCollider mPlusMinnerCollider;

    private int mnTotalFeedCount;
    private int mnOfflineCount;

    /* 친구 목록 아이템 객체 */
    private GameObject mFriendItem;

    private Dictionary<string, FriendItem> marFriend = new Dictionary<string, FriendItem>();


    /* Property: 그룹 명 설정 */
    public string GroupName {
        get { return mstrGroupName; }
        // mstrGroupNumber must be set before this setter runs, because the colour prefix is chosen
        // from it; "15787" is the number FriendTable gives the group it builds for friends whose
        // group is unknown.
        set {
            string bracket = string.Empty;
            if (mstrGroupNumber.Equals(FAM)) {
                bracket = "[922a60]";
            } else if (mstrGroupNumber.Equals(BLACK)) {

                bracket = "[6e2f31]";
            } else if (mstrGroupNumber.Equals("11")) {
                bracket = "[076372]";
            } else if (mstrGroupNumber.Equals("15787")) {
                bracket = "[ff0000]";
            } else {
                bracket = "[816504]";
            }
            // The prefix is an NGUI colour tag, so the label shows value in that colour while
            // mstrGroupName keeps the plain text.
            mlbGroupName.text = bracket + value;

            mstrGroupName = value;
        }
    }

    void Start() {

    }

    public void addFriendItem(Dictionary<string, string> dic) {
        // 프리팹 호출
        mFriendItem = (GameObject)Resources.Load("prefab/FriendItem");

        // 아이템 추가후 추가 아이템 캐시
        FriendItem friendItem = NGUITools.AddChild(mFriendItemTable.gameObject, mFriendItem).GetComponent<FriendItem>();

        string strGroupNum = dic["GroupNum"];
        string strFriendSN = string.Empty;

        // Each group kind takes the user number from a different key: BlackUserSN for blocked
        // rows, UserSN for family and FriendSN otherwise; blocked rows get an empty Location and
        // no StarRank.
        if (strGroupNum.Equals(BLACK)) {
            strFriendSN = dic["BlackUserSN"];
            friendItem.mstrGropuNumber = strGroupNum;
            friendItem.Location = string.Empty;

        } else if (strGroupNum.Equals(FAM) ) {
            strFriendSN = dic["UserSN"];
            friendItem.mstrGropuNumber = strGroupNum;
            friendItem.Location = dic["Location"];
            friendItem.mstrStarRank = dic["StarRank"];

        } else {
            strFriendSN = dic["FriendSN"];
            friendItem.mstrGropuNumber = strGroupNum;
            friendItem.Location = dic["Location"];
            friendItem.mstrStarRank = dic["StarRank"];
        }

        // Gender is assigned after Location, StarRank and the group number because its setter
        // picks the icon from those values.
        friendItem.mstrEmotionIcon = dic["EmotionIcon"];
        friendItem.mstrMemo = dic["Memo"];
        friendItem.Gender = dic["Gender"];
        friendItem.NickName = dic["Nickname"];
        friendItem.mstrFriendSN = strFriendSN;

        // Dictionary.Add throws if this group gets a second row with the same user number.
        marFriend.Add( strFriendSN, friendItem );
    }

    public void OnLastLine() {
        // Index of the last child row, or -1 when the group has no rows.
        int lastIndex = mFriendItemTable.transform.childCount - 1;

        if (lastIndex >= 0) {
        FriendItem friendItem = mFriendItemTable.transform.GetChild( lastIndex ).GetComponent<FriendItem>();
        friendItem.mspLastLine.gameObject.SetActive( false );
        friendItem.mspLastLine.enabled = false;

            if (lastIndex != 0) {
                // Each row is 40 units tall and 20 units are added for padding; for 3 rows
                // lastIndex is 2, giving a height of 40*3+20 = 140, while a single row keeps the
                // prefab's size.
                mspItemBackGround.transform.localScale = new Vector3( 440.0f, 40.0f * ( lastIndex + 1 ) + 20.0f, 0.0f );
            }
        } else {
            // 친구 항목이 0개 일경우
            mPlusMinnerCollider.enabled = false;
        }

        if (mnTotalFeedCount > 0) {
            mlbGroupName.text = mlbGroupName.text;
        }

        // 오프라인 카운트 계산
        foreach( KeyValuePair<string, FriendItem> entry in marFriend ) {
            FriendItem fItem = entry.Value;

            // A Location of "255" counts as offline; empty locations, such as every blocked row,
            // count as online.
            if (!string.IsNullOrEmpty( fItem.Location ) && fItem.Location.Equals("255")) {
                ++mnOfflineCount;
            }
        }

        // Shows online/total; for example, 5 friends with 2 at "255" gives (3/5).
        mlbOfflineCount.text = "(" + (marFriend.Count - mnOfflineCount) + "/" + marFriend.Count + ")";
    }

    public void UpdateFeedCount( string userSN, string count ) {
        if (marFriend.ContainsKey( userSN )) {
            FriendItem friendItem = marFriend[userSN];
            friendItem.FeedCount = count;
            // Convert.ToInt32 throws FormatException on a non-numeric count; the field sums the
            // counts of the group's users.
            mnTotalFeedCount += System.Convert.ToInt32( count );
        }
    }
}
