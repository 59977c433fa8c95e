/*
 * Action popup for one friend, filled by FriendItem through UserSN, UserNick and UserGender. Any
 * button opens the matching window under "Panel" (post list, profile or quick message), hands it
 * the same user data, then destroys this menu. The Escape key also destroys it.
 */
using UnityEngine;

/**
 * 아이템 클릭시 액션팝업 윈도우 클래스
 */
public class FriendMenu : MonoBehaviour {

    // 메뉴 이벤트 리스너들
    public UIEventListener[] OnEventListener;

    // 유저 UserSN
    private string mstrSN;

    // 메뉴 부모 컴포넌트 Panel
    private GameObject mPanel;

    // 유저 성별
    private string mstrGender;

    private string mstrNickName;

    // 유저 성별
    public UISprite mspGender;

    // 유저 닉
    public UILabel mlbNickName;

    /* 친구 정보창*/
    private GameObject mInformation;
    private GameObject mSpeedMessage;
    private GameObject mFeedList;

    /* Property: 유저 SN */
    public string UserSN {
        get { return mstrSN; }
        set { mstrSN = value; }
    }

    /* Property: 유저 닉 */
    public string UserNick {
        get { return mstrNickName; }
        set { mlbNickName.text = value; mstrNickName = value; }
    }

    /* Property: 유저 성별 */
    public string UserGender {
        get { return mstrGender; }
        set {
            // Only gender "0" changes the sprite; any other value keeps the prefab's sprite.
            if( value.Equals("0")) {
                mspGender.spriteName = "Icon_Gender_M";
                mspGender.transform.localScale = new Vector3( 14, 20, 0 );
            }

            mstrGender = value;
        }
    }

    void Start() {
        // All buttons share one click handler and one press handler, and the handlers tell them
        // apart by GameObject name.
        foreach( UIEventListener listener in OnEventListener ) {
            listener.onClick = OnClick;
            listener.onPress = OnPress;
        }

        mPanel = GameObject.Find( "Panel" );
        mInformation = (GameObject) Resources.Load("prefab/Info");
        mSpeedMessage = (GameObject) Resources.Load("prefab/FriendSpeedMessage");
        mFeedList = (GameObject) Resources.Load("prefab/FeedList");
    }

    /* 클릭 이벤트 리스너 */
    void OnClick( GameObject go ) {
        // 닫기
        if (go.name.Equals("BtnClose")) {

        } else if (go.name.Equals("BtnFeed"))  {
            // 수다방 리스트 출력
            FeedList fl = NGUITools.AddChild(mPanel, mFeedList).GetComponent<FeedList>();
            fl.UserSN = UserSN;
            fl.UserGender = UserGender;
            fl.UserNick = UserNick;
        } else if (go.name.Equals("BtnInfo"))  {
            // 프로필 윈도우 호출
            Info infoPopup = NGUITools.AddChild(mPanel, mInformation).GetComponent<Info>();
            infoPopup.UserSN = UserSN;
            infoPopup.UserGender = UserGender;
            infoPopup.UserNick = UserNick;
        } else {
            // 스피드 메세지
            FriendSpeedMessage smsgPopup = NGUITools.AddChild(mPanel, mSpeedMessage).GetComponent<FriendSpeedMessage>();
            // Any button not named BtnClose, BtnFeed or BtnInfo opens the quick-message popup,
            // which receives the nickname through MessageNick.
            smsgPopup.UserSN = mstrSN;
            smsgPopup.MessageNick = mstrNickName;
        }

        // Runs for every button, so BtnClose simply closes the menu; DestroyImmediate removes the
        // menu at once, so FriendItem's next lookup by name finds nothing and can open a new menu.
        DestroyImmediate( gameObject );
    }

    /* escap키 핸들러 */
    void Update() {
        if( Input.GetKeyUp ( KeyCode.Escape ) ) {
            DestroyImmediate( gameObject );
        }
    }

    /* 누름 이벤트 리스너 */
    void OnPress( GameObject go, bool presed ) {
        if (presed) {
            // Each button needs a child named "Checkmark" with a UISprite, which is shown only
            // while the button is pressed.
            go.transform.FindChild( "Checkmark" ).GetComponent<UISprite>().enabled = true;
        } else {
            go.transform.FindChild( "Checkmark" ).GetComponent<UISprite>().enabled = false;
        }
    }
}
