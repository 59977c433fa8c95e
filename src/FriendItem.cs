/*
 * Represents one friend row. FriendGroup or FriendTable fills it from a server row, and the
 * Location and Gender setters refresh the location label and the gender icon as values arrive. A
 * click opens a single FriendMenu under the object named "Panel" and passes it the user number,
 * nickname and gender. Pressing lights the highlight sprite while the press is held.
 */
using UnityEngine;
using System.Collections.Generic;

/* 친구 목록 항목 클래스
 */
public class FriendItem : MonoBehaviour {

    // 유저 클릭시 발생 리스너
    public UIEventListener mOnClickListener;

    /* 오버레이 하이라이트 스프라이트 */
    public UISprite spClickBar;

    // UserSN
    public string mstrFriendSN;

    /* 멤버 변수 */
    private string mstrNickName;
    private string mstrGender;
    public string mstrMemo;

    /* 그룹 번호 */
    public string mstrGropuNumber;

    /* 별자리 */
    public string mstrStarRank;
    private string mstrLocation;
    public string mstrEmotionIcon;

    public UILabel mlbNickName;
    public UISprite mspGender;
    public UILabel mlbLocation;
    public UISprite mspLastLine;

    public string mFeedCount;

    /* 친구 정보창*/
    private GameObject mInfoMenu;
    private GameObject mPanel;

    /* feed 수 */
    public string FeedCount {
        get { return mFeedCount; }
        set {
            mFeedCount = value;
            // Appends "(count)" to whatever the label already shows, so NickName must be set
            // first; for example, nick with count 3 shows nick(3).
            mlbNickName.text += "(" + FeedCount + ")";
        }
    }

    /* 유저 닉넴 */
    public string NickName {
        get { return mstrNickName; }
        set {
            mlbNickName.text = value;
            mstrNickName = value;
        }
    }

    /* 유저 스타랭크 */
    public string StartRank {
        get { return mstrStarRank; }
        set { mstrStarRank = value; }
    }

    /// <summary>
    /// Group "10069" first gets an off-style gender icon. After that, group "10068" shows the
    /// couple icon. Any other row with a StarRank shows the star icon for a rank of 80 or more, the
    /// male icon for gender "0", and otherwise the female off icon only at Location "255". Each
    /// icon switches to its off variant when Location is "255".
    /// </summary>
    public void setGenderIcon() {
        if (mstrGropuNumber.Equals( FriendGroup.BLACK )) {
            if (mstrGender.Equals( "0" )) {
                mspGender.spriteName = "Icon_Gender_M_Off";
                mspGender.transform.localScale = new Vector3( 13, 20, 0 );
            } else {
                mspGender.spriteName = "Icon_Gender_W_Off";
                mspGender.transform.localScale = new Vector3( 20, 20, 0 );
            }
        }

        if (mstrGropuNumber.Equals( FriendGroup.COUPLE )) {
            if (mstrLocation.Equals( "255" )) {
                mspGender.spriteName = "Icon_Gender_Couple_Off";
                mspGender.transform.localScale = new Vector3( 21f, 18f, 0f );
            } else {
                mspGender.spriteName = "Icon_Gender_Couple";
                mspGender.MakePixelPerfect();
                mspGender.transform.localScale = new Vector3( 21f, 18f, 0f );
            }
        } else if (!string.IsNullOrEmpty( mstrStarRank )) {
            // Convert.ToInt32 throws on a non-numeric rank; "85" takes the star branch and "40"
            // falls through to the gender branches.
            if (System.Convert.ToInt32( mstrStarRank ) >= 80) {
                if (mstrLocation.Equals( "255" )) {
                    mspGender.spriteName = "Icon_Gender_Star_Off";
                    mspGender.transform.localScale = new Vector3( 20, 20, 0 );
                } else {
                    mspGender.spriteName = "Icon_Gender_Star";
                    mspGender.transform.localScale = new Vector3( 20, 20, 0 );
                }

            } else if (mstrGender.Equals( "0" )) {
                if (mstrLocation.Equals( "255" )) {
                    mspGender.spriteName = "Icon_Gender_M_Off";
                    mspGender.transform.localScale = new Vector3( 13, 20, 0 );
                } else {
                    mspGender.spriteName = "Icon_Gender_M";
                    mspGender.transform.localScale = new Vector3( 13, 20, 0 );
                }

            } else if (mstrLocation.Equals( "255" )) {
                mspGender.spriteName = "Icon_Gender_W_Off";
                mspGender.transform.localScale = new Vector3( 20, 20, 0 );
            }
        }
    }

    /* 성별(오프라인일때도 성별 표시) */
    public string Gender {
        get { return mstrGender; }
        set {
            mstrGender = value;
            // The icon is derived only here, so the group number, StarRank and Location must
            // already be set, and later changes to them do not refresh it.
            setGenderIcon();
        }
    }

    /* 로케이션 아이콘 */
    public string Location {
        get { return mstrLocation; }
        set {
            try {
                // UError.LOCATION maps location codes to display text; an unknown code blanks the
                // label, an empty one leaves it untouched, and the raw code is stored either way.
                if (!string.IsNullOrEmpty( value )) {
                    mlbLocation.text = UError.LOCATION[value];
                }
            } catch (System.Collections.Generic.KeyNotFoundException) {
                    mlbLocation.text = string.Empty;
            }
            mstrLocation = value;
        }
    }

    void Start() {
        mOnClickListener.onClick = OnClick;
        mOnClickListener.onPress = OnPress;

        mInfoMenu = (GameObject) Resources.Load("prefab/FriendMenu");
        // The menu attaches to the first object named "Panel" found in the scene.
        mPanel = GameObject.Find( "Panel" );
    }

    /* 클릭 이벤트 */
    void OnClick(GameObject go) {

        // Only one menu can be open at a time: a click while any FriendMenu clone exists does
        // nothing.
        GameObject openMenu  = GameObject.Find("FriendMenu(Clone)");
        if (openMenu == null) {
        FriendMenu friendMenu = NGUITools.AddChild( mPanel, mInfoMenu ).GetComponent<FriendMenu>();
        friendMenu.UserSN = mstrFriendSN;
        friendMenu.UserNick = mstrNickName;

        // 성별은 변경 될 수도 있으므로 마지막 아이템을 넘김.
        friendMenu.UserGender = mstrGender;
        }
    }

    /* 마우스 눌림 이벤트 */
    void OnPress( GameObject go, bool presed ) {
        if (presed) {
            spClickBar.enabled = true;
        } else {
            spClickBar.enabled = false;
        }
    }
}
