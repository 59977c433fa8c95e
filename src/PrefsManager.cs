/*
 * Persists app settings and user profile fields in Unity PlayerPrefs through a lazily created
 * singleton that is kept across scene loads. Each public getter and setter maps to a fixed key,
 * mostly a KEY enum name, and goes through four private helpers that wrap PlayerPrefs, log
 * PlayerPrefsException and save to disk after every write. Nickname, item container, search
 * history and speed macros are stored as Base64 of their UTF-8 bytes and decoded on read. Flags
 * are stored inverted, 0 meaning true, so a key never written reads as true. The session id lives
 * only in memory.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

public class PrefsManager : MonoBehaviour {

    private static PrefsManager mInstance = null;
    public static PrefsManager Instance {
        get {
            // Created on first access on a new GameObject, so callers never need one placed in a
            // scene.
            if (mInstance == null) { mInstance = new GameObject("PrefsManager").AddComponent<PrefsManager>(); }
            return mInstance;
        }
    }

    /// <summary>
    /// Enum names become the PlayerPrefs keys through ToString(), so renaming a member orphans the
    /// value already saved under the old name.
    /// </summary>
    enum KEY {
        USER_ID,          //유저ID,
        USER_PASSWORD,    //유저 password
        USER_SN,          //유저 sn
        USER_GENDER,      //유저 GENDER
        USER_NICK,        //유저 nick
        OPTION_CEHCK,     //옵션 auto check on/off
        WALLPAPER,        //wallpaper id
        GCM,              //gcm id
        WALLPAPER_SEQ,    //웰 페이퍼 SEQ
        APNS,             //iOS apns id
        ALRAM,            //알람 저장. 0이면 off 1이면 on
        SEARCH_LIST,      //user 즐겨찾기 
        USER_LEVEL,       //user level
        USER_EXP,         //user exp
        USER_DEN,         //user den
        USER_CASH,        //user cash
        USER_STAR,        //user starrank
        STUDIO_SN,        //studio sn
        BOTTOM_COUNT,     //뷰이동 카운트(최초 앱 클릭시 마지막 뷰 이동시 사용취소 실행시 카운트 만 올림 0때만 실행된다.
        ACTIVE_REVIEW,    //리뷰 내보내기 
        ACTIVE_APPCATION, //광고 동의 보내기임
        CHAT_COLOR,       //필터에서 선택 한 메세지색을 시작시 한번 받아가기 위함 
        FIARY_INFO,       //FIARY sn, sn, sn,
        FIARY_SN,         //fiarySn
        FAM_SN,           //fam sn
        FAM_MEMBER_GRADE,  //fam member type
        SITE              //마캣 퍼블리셔
    }

    private const string COOKIE = "Cookie";
    private string sessionid;

    void Awake()
    {
        // Keeps the singleton's GameObject alive across scene loads so later Instance calls find
        // the same object.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Null and empty session ids both read back as string.Empty, so callers never see null here.
    /// </summary>
    public string Session{
        get{
            if(isSessionCookie()){
                return string.Empty;
            }
            return sessionid ;
        }
        set{
            sessionid = value;
        }
    }

    public void setUpdate( bool isupdate )
    {
        // Inverted encoding: true is stored as 0. Since PlayerPrefs.GetInt returns 0 for a missing
        // key, a fresh install reads as needing an update.
        int isComplete           = (isupdate)?0:1;
        setInt("ResUpdate", isComplete);
    }
    public bool getisUpdate()
    {
        bool isUpdate = (getInt("ResUpdate")==0)?true:false;
        return isUpdate;
    }

    public int getResVersion()
    {
        int resversion = getInt("ResVersion");
        // -100 is the value getInt returns after a PlayerPrefsException, so a failed read is
        // reported as version 0, the same as a key never written.
        if( resversion == -100)
        {
            resversion = 0;
        }
        return resversion;
    }

    public void setResVersion( int version)
    {
        setInt("ResVersion", version);
    }

    public string getRunOS()
    {
        // Returns "0" for Android and for the Windows editor, and "1" for every other platform.
        if( Application.platform.Equals(RuntimePlatform.Android))
        {
            return "0";
        }else if( Application.platform.ToString() == "WindowsEditor")
        {
            return "0";
        }else
        {
            return "1";
        }
    }

    #region COOKIE

    public void clearSessionCookie(){
        sessionid = string.Empty;
    }
    /// <summary>
    /// Returns a one-entry table keyed "Cookie" holding the current Session value, which is empty
    /// when no session id is set.
    /// </summary>
    public Hashtable SessionCookietable(){
        Hashtable temptable = new Hashtable();
        temptable.Add( COOKIE, Session);
        return temptable;
    }

    /// <summary>
    /// True when there is no session id, that is, it is null or empty.
    /// </summary>
    public bool isSessionCookie(){
        return string.IsNullOrEmpty(sessionid);
    }
    #endregion

    #region USER

    //유저등급
    public bool setUserLevel( string level )
    {
        return setString( KEY.USER_LEVEL.ToString(), level);
    }

    public string getUserLevel() 
    {
        return getString( KEY.USER_LEVEL.ToString() );
    }

    //유저den
    public bool setUserDen( string den)
    {
        if( string.IsNullOrEmpty(den))
        {
            // Null or empty den is stored as "0", so clearing user info leaves "0" rather than a
            // blank value.
            den = "0";
        }
        return setString( KEY.USER_DEN.ToString(), den);
    }

    //update저장
    public string getUpdateFileCSV()
    {
        return getString("UpdatefileCSV");
    }

    public bool setUpdateFileCSV( string csv)
    {
        return setString("UpdatefileCSV", csv);
    }
    //user item container base64 저장
    public string getItemContainer()
    {
        // An unset key reads as an empty string, which decodes to an empty result.
        byte[] encode   = System.Convert.FromBase64String(getString("ItemContainer"));
        string decodetext  = System.Text.Encoding.UTF8.GetString(encode);
        return decodetext;
    }

    public bool setItemContainer(string text )
    {
        // Encoded as Base64 of the UTF-8 bytes so that getItemContainer can reverse it exactly.
        byte[] encode = System.Text.Encoding.UTF8.GetBytes(text);
        string encodetext = System.Convert.ToBase64String(encode);

        return setString("ItemContainer", encodetext);
    }

    public string getUserDen(){
        return getString( KEY.USER_DEN.ToString());
    }

    
    //유저 cash
    public bool setUserCash( string cash ) 
    {
        if( string.IsNullOrEmpty(cash))
        {
            // Same defaulting as den: empty input is saved as "0".
            cash = "0";
        }
        return setString( KEY.USER_CASH.ToString(), cash);
    }
    public string getUserCash() 
    {
        return getString( KEY.USER_CASH.ToString());
    }

    //유저 exp
    public bool setUserExp( string exp ) 
    {
        return setString( KEY.USER_EXP.ToString(), exp);
    }

    public string getUserExp() 
    {
        return getString( KEY.USER_EXP.ToString());
    }

    public bool setFiaryInfo( string info)
    {
        return setString( KEY.FIARY_INFO.ToString(), info);
    }

    public string getFiaryInfo()
    {
        return getString( KEY.FIARY_INFO.ToString() );
    }

    //버튼 muenu open 갯수
    public bool setButtomOpneCount() 
    {
        // Read-increment-write: a missing key reads as 0, so the first call stores 1.
        int count = getButtomOpneCount() + 1;

        return setInt( KEY.BOTTOM_COUNT.ToString(), count);
    }
    public int getButtomOpneCount()
    {
        return getInt( KEY.BOTTOM_COUNT.ToString()) ;
    }

    public bool setFristAppcationActvie( bool review )
    {
        // Same inverted flag encoding as setUpdate: true is stored as 0, so
        // getFristAppcationActvie returns true until false has been saved.
        int val = (review) ? 0 : 1;
        return setInt( KEY.ACTIVE_APPCATION.ToString(), val);
    }

    public bool getFristAppcationActvie() 
    {
        int val = getInt( KEY.ACTIVE_APPCATION.ToString());
        if( val== 0)
        {
            return true;
        }
        return false;
    }

    public bool setReviewActive( bool review)
    {
        // true is stored as 0; getReviewActive therefore reports true for a key that was never
        // written.
        int val = (review) ? 0 : 1;
        return setInt( KEY.ACTIVE_REVIEW.ToString(), val);
    }

    public bool getReviewActive()
    {
        int val = getInt( KEY.ACTIVE_REVIEW.ToString());
        if( val== 0)
        {
            return true;
        }
        return false;
    }

    public bool setConnectServer( string value) 
    {
        return setString( "ConntectServer", value );
    }
    public string getConnectServer() 
    {
        return getString( "ConntectServer");
    }

    //유저 아이디
    public bool setUserID( string value ) 
    {
        return setString( KEY.USER_ID.ToString(), value );
    }
    public string getUserID() 
    {
        return getString( KEY.USER_ID.ToString());
    }

    //gcm id
    public bool setGCM( string value ) 
    {
        return setString( KEY.GCM.ToString(), value );
    }
    public string getGCM() 
    {
        string gcm = getString( KEY.GCM.ToString());
        // Normalizes a null read to string.Empty so callers can compare without a null check.
        if( string.IsNullOrEmpty(gcm) )
        {
            gcm = string.Empty;
        }
        return gcm;
    }

    //PUBLISHER
    public bool setPublisher( string value ) 
    {
        return setString( KEY.SITE.ToString(), value );
    }

    public string getPublisher() 
    {
        string publisher = getString( KEY.SITE.ToString());
        if( string.IsNullOrEmpty(publisher) )
        {
            // A publisher that was never saved reads as "0".
            publisher = "0";
        }
        return publisher;
    }

    //apns id
    public bool setAPNs( string value ) 
    {
        return setString( KEY.APNS.ToString(), value );
    }
    public string getAPNs() 
    {
        string apns = getString( KEY.APNS.ToString());
        if( string.IsNullOrEmpty(apns) )
        {
            apns = string.Empty;
        }
        return apns;
    }

    //유저 pass
    public bool setUserPassWord( string value ) 
    {
        return setString( KEY.USER_PASSWORD.ToString(), value );
    }
    public string getUserPass() 
    {
        return getString( KEY.USER_PASSWORD.ToString());
    }

    //유저 sn
    public bool setUserSN( string value ) 
    {
        return setString( KEY.USER_SN.ToString(), value );
    }
    public string getUserSN() 
    {
        return getString( KEY.USER_SN.ToString());
    }

    //유저 gender
    public bool setUserGender( string value ) 
    {
        return setString( KEY.USER_GENDER.ToString(), value );
    }
    public string getUserGender() 
    {
        return getString( KEY.USER_GENDER.ToString());
    }

    //fiarySn
    public bool setFiarySN( string sn) {
        return setString( KEY.FIARY_SN.ToString(), sn);
    }

    public string getFiarySN()
    {
        return getString(KEY.FIARY_SN.ToString());
    }

    public string getUserNick() 
    {
        // Reverses setUserNick: Base64 text back to UTF-8 bytes, then to a string.
        byte[] encode   = System.Convert.FromBase64String(getString(KEY.USER_NICK.ToString()));
        string decodetext  = System.Text.Encoding.UTF8.GetString(encode);
        return decodetext;
    }

    /// <summary>
    /// Moves a nickname to the end of the stored history. Example: stored "a&amp;b&amp;c&amp;" with
    /// value "b" becomes "a&amp;c&amp;b&amp;". When 21 entries remain after removing matches, the
    /// first one is dropped before appending, so the list stays at 21.
    /// </summary>
    public void addSearchHistoryNick( string value ) 
    {
        ArrayList list =  getSearchHistoryNick();
        List<int> delnumber = new List<int>();
        // getSearchHistoryNick always builds a new list, so this return does not occur with the
        // reader shown.
        if( list == null) {
            return;
        }
        if( list.Count > 0)
        {
            for(int i =0 , max = list.Count; i < max; ++i) 
            {
                string nick = list[i].ToString();
                if( string.IsNullOrEmpty(nick) )
                {
                    continue;
                }

                if( nick.Equals(value)) 
                {
                    delnumber.Add( i);
                }
            }
        }
        // Indices are collected during the scan and removed afterwards, because removing inside
        // the loop would shift the entries still to be compared.
        if( delnumber.Count > 0) 
        {
            foreach(int del in delnumber)
            {
                list.RemoveAt( del );
            }
        }
        
        if( list.Count > 20)
        {
            list.RemoveAt(0);
        }

        list.Add( value );



        // Each entry is followed by '&', so the text always ends with a separator that the reader
        // relies on.
        string text = string.Empty;
        foreach(string temp in list)
        {
            text += (temp+ "&");
        }
        byte[] encode = System.Text.Encoding.UTF8.GetBytes(text);
        string encodetext = System.Convert.ToBase64String(encode);
        setString(KEY.SEARCH_LIST.ToString(), encodetext);
    }

    public ArrayList getSearchHistoryNick() 
    {
        byte[] encode = System.Convert.FromBase64String(getString(KEY.SEARCH_LIST.ToString()));
        string decodetext = System.Text.Encoding.UTF8.GetString(encode);

        ArrayList list = new ArrayList();

        // The trailing '&' leaves an empty last element, which the loop bound skips. Example:
        // "a&b&" splits into "a", "b" and "", giving a two-entry list; an unset key yields an
        // empty list.
        string[] textlist= decodetext.Split('&');

        for( int i = 0, max = textlist.Length-1 ; i <max; ++i) 
        {
            list.Add(textlist[i]);
        }
    
        return list;
    }

    public void setUserNick( string value) 
    {
        byte[] encode = System.Text.Encoding.UTF8.GetBytes(value);
        string encodetext = System.Convert.ToBase64String(encode);
        setString(KEY.USER_NICK.ToString(), encodetext);
    }

    public bool setWallPaperSeq( int value ) 
    {
        return setString( KEY.WALLPAPER_SEQ.ToString(), value.ToString());
    }
    public int getWallPaperSeq() 
    {
        string seq = getString(KEY.WALLPAPER_SEQ.ToString());
        if( string.IsNullOrEmpty(seq) )
        {
            // A sequence never saved reads as 3; clearUserLoginInfo stores 0, which is returned as
            // 0 rather than this default.
            return 3;
        }
        return System.Convert.ToInt32(seq);
    }

    //alarm 여부 확인 
    public bool setAlram( int isalram ) 
    {
        // Per the KEY comment, 0 means off and 1 means on; a missing key reads as 0.
        return setInt( KEY.ALRAM.ToString(), isalram );
    }
    public int getAlram() 
    {
        return getInt( KEY.ALRAM.ToString());
    }

    //유저 List Rank
    public bool setUserStarRank( string value) 
    {
        return setString( KEY.USER_STAR.ToString(), value );
    }

    public string getUserStarRank() 
    {
        return getString( KEY.USER_STAR.ToString());
    }

    //유저 studio sn
    public bool setStudioSN( string sn) {
        // Studio SN and fam SN share the FAM_SN key, so writing either one overwrites the other.
        return setFamSN( sn ); 
    }

    public string getStudioSN()
    {
        return getFamSN();
    }

    //팸 sn
    public bool setFamSN( string sn )
    {
        return setString( KEY.FAM_SN.ToString(), sn );
    }

    public string getFamSN()
    {
        return getString( KEY.FAM_SN.ToString());
    }

    //팸 멤버 type
    public bool setFamMemberGrade( string grade )
    {
        return setString( KEY.FAM_MEMBER_GRADE.ToString(), grade );
    }

    public string getFamMemberGrade()
    {
        return getString( KEY.FAM_MEMBER_GRADE.ToString());
    }

    public bool setChatColor( string color)
    {
        return setString( KEY.CHAT_COLOR.ToString(), color);
    }

    public string getChatColor()
    {
        return getString(KEY.CHAT_COLOR.ToString());
    }

    //user info 저장
    public void setUserInfo(string usernick, string usergender, string usersn, string level, string exp, string starrank, string den, string cash, string studiosn, string chatcolor, string famsn)
    {
        this.setUserGender(usergender);
        this.setUserNick( usernick );
        this.setUserSN( usersn );
        this.setUserLevel( level );
        this.setUserExp(exp);
        this.setUserStarRank( starrank );
        this.setUserDen( den);
        this.setUserCash( cash);
        this.setStudioSN(famsn);
        this.setChatColor(chatcolor);
    }

    #endregion

    public void clearPrefs() {
        // Removes every key, including the resource version, update flag, search history and speed
        // macros, not only the KEY entries.
        PlayerPrefs.DeleteAll();
    }

    public void clearAutoLogin() 
    {
        // Blanks only the stored ID and password; the rest of the profile is left as it was.
        setUserID( string.Empty );
        setUserPassWord( string.Empty );
    }

    public void clearUserLoginInfo() 
    {
        // Blanks profile fields; den and cash become "0" through their setters' defaulting, and
        // studio SN clears the shared fam SN key.
        setWallPaperSeq( 0 );
        setUserGender( string.Empty );
        setUserNick( string.Empty );
        setUserSN( string.Empty );
        setUserLevel( string.Empty );
        setUserExp( string.Empty );
        setUserStarRank( string.Empty);
        setUserDen( string.Empty);
        setUserCash( string.Empty);
        setStudioSN(string.Empty);
    }


    string getString( string key ) {
        try {
            // PlayerPrefs.GetString returns an empty string for a missing key.
            string value = PlayerPrefs.GetString( key );
            return value;
        } catch( PlayerPrefsException e) {
            Debug.LogException( e );
            // On failure the literal text "PlayerPrefsException" is returned in place of a stored
            // value.
            return "PlayerPrefsException";
        }
    }
    bool setString( string key, string value ) {
        try {
            PlayerPrefs.SetString( key, value );
            // Saving after every write flushes each change to disk immediately, at the cost of one
            // save per setter call.
            PlayerPrefs.Save();
            return true;
        } catch( PlayerPrefsException e) {
            Debug.LogException( e );
            return false;
        }
    }
 
    int getInt( string key ) {
        try {
            // PlayerPrefs.GetInt returns 0 for a missing key, which is why the boolean flags treat
            // 0 as true.
            int value = PlayerPrefs.GetInt( key );
            return value;
        } catch( PlayerPrefsException e) {
            Debug.LogException( e );
            // -100 marks a failed read; getResVersion maps it to 0.
            return -100;
        }
    }
    bool setInt( string key, int value ) {
        try {
            PlayerPrefs.SetInt( key, value );
            PlayerPrefs.Save();
            return true;
        } catch( PlayerPrefsException e) {
            Debug.LogException( e );
            return false;
        }
    }

    //speed macro
    public System.Collections.IDictionary getSpeedMacroList() 
    {
        // Seven slots keyed "0" to "6"; single-digit string keys make the SortedDictionary order
        // match the numeric order.
        SortedDictionary<string, string> table = new SortedDictionary<string, string>();
        for( int i = 0; i < 7; ++i) 
        {
            string key = i.ToString();
            byte[] encode   = System.Convert.FromBase64String(getString(key));
            string decodetext  = System.Text.Encoding.UTF8.GetString(encode);
            string value = decodetext;
            if( string.IsNullOrEmpty(value)) 
            {
                // An empty or unset slot falls back to the UError.SPEED_MACRO entry at the same
                // index.
                value = UError.SPEED_MACRO[i];
            }
            table.Add(key , value);
        }

        return table;
    }

    /// <summary>
    /// The key is used as given, so only keys "0" to "6" are read back by getSpeedMacroList.
    /// </summary>
    public void setSpeedMacroList( string key, string value)
    {
        byte[] encode = System.Text.Encoding.UTF8.GetBytes(value);
        string encodetext = System.Convert.ToBase64String(encode);

        setString( key, encodetext);
    }
}
