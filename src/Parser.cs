/*
 * Builds request descriptions for the web server and turns its XML replies into dictionaries. Most
 * Req methods return a new Dictionary whose "URL" entry is WEB_URL joined to a page path and whose
 * other entries are form fields; UPost.onConnection turns the URL entry into the address and posts
 * every other pair. The Passing methods work the other way. PassingOneNodeXmlReading wraps a reply
 * fragment in a Document root and maps each top-level element to its text or to its child node
 * list. The other two flatten such node lists into a color-tagged string or into a list of
 * per-record dictionaries. The class holds no state besides the static WEB_URL.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds no instance state; WebAdvanced.Parser creates one lazily, and any instance builds the same
/// requests.
/// </summary>
public class Parser {
	
	public const string AM = "&";
	public const string UID = "WIAID";
	/// <summary>
	/// UPost logs this field's value as four asterisks in its query string.
	/// </summary>
	public const string UPW = "WIAPW";
	public const string PID = "PRODUCTID";
	public const string OSTYPE = "OSTYPE";
	public const string SITE = "SITE";
	public const string RECIVESN = "RecvSN";
	public const string MSG = "Msg";
	public const string _TYPE = "Type";
	public const string USERSN = "OtherSN";
	public const string KEY = "Key";
	public const string YEAR = "Year";
	public const string MONTH = "Month";
	public const string DAY = "Day";
	public const string FSN = "FriendSN";
	public const string STUDIO_SN = "StudioSN";
	public const string FAM_SN = "FamSN";
	//페이지
	public const string PAGE = "Page";
	/// <summary>
	/// BroadCastResponse recognises a login reply by searching the request URL for this whole
	/// string, including the trailing question mark, so editing it changes that check as well.
	/// </summary>
	public const string PAGE_LOGIN = "WMobileLogin.aspx?";
	public const string PAGE_NOTIFI = "MiniGreeting.aspx?";
	public const string PAGE_VERSION = "WMobileAppVersion.aspx";
	/// <summary>
	/// BroadCastResponse looks for this name in the URL, so a not-logged-in code from this page is
	/// passed to listeners instead of opening the return-to-login popup.
	/// </summary>
	public const string PAGE_SESSION = "WMobileKeepSession.aspx"; 
	public const string PAGE_SMSG_SEND = "WMobileSpeedMsgSend.aspx";
	public const string PAGE_RECV_MESSAGE = "WMobileNoteList.aspx";
	/// <summary>
	/// Same page as PAGE_SPEED_MESSAGE_CHAT; requests to it are told apart by the GroupID, Page or
	/// Type fields sent with them.
	/// </summary>
	public const string PAGE_SPEED_MESSAGE = "WMobileSpeedMsgList.aspx"; //속닥이
	public const string PAGE_MESSAGE_READ = "WMobileNoteRead.aspx";
	public const string PAGE_USER_INFO = "WMobileUserInfo.aspx";
	public const string PAGE_RANK = "WMobileWipePictureRank.aspx";
	public const string PAGE_SPEED_MESSAGE_OPTION_LIST = "WMobileSpeedMsgMacroList.aspx";
	public const string PAGE_SPEED_MESSAGE_OPTION_MODIFY = "WMobileSpeedMsgMacroModify.aspx";
	//내다이어리
	public const string PAGE_DIARY_MONTH_LIST = "WMobileDiaryMonthList.aspx"; // 달력
	public const string PAGE_DIARY_COUPLE_DATE = "WMobileCoupleDate.aspx"; //커플일기자 날짜
	public const string PAGE_DIARY_DAY_LIST = "WMobileDiaryDayList.aspx"; // 내 달력의 글 목록
	public const string PAGE_DIARY_FEED_LIST = "WMobileFeedList.aspx"; // 내 달력의 피드 목록
	
	public const string PAGE_NOTE_RECV_AVATAR = "WMobileNoteRecvAvatar.aspx"; 
	
	public const string PAGE_FRIND_RESPONSE = "WMobileFriendResponse.aspx"; // 친구신청의 수락 / 거절

	//친구
	public const string PAGE_FRIEND_LIST = "WMobileFriendList.aspx"; //친구 목록

	public const string PAGE_FEED_LIST = "WMobileFeedFriend.aspx"; //친구 피드 
	public const string PAGE_SPEED_MESSAGE_GROUP = "WMobileSpeedMsgGroupList.aspx"; //속삭임 리스트
	public const string PAGE_SPEED_MESSAGE_CHAT = "WMobileSpeedMsgList.aspx"; //속삭임	채팅	
	public const string PAGE_SPEED_MESSAGE_DELETE = "WMobileSpeedMsgDelete.aspx"; //속삭임 삭제

	public const string PAGE_SET_WALLPAPER = "WMobileSetOption.aspx"; // 월페이퍼 설정
	public const string PAGE_STUDIO_INFO = "WMobileStudioInfo.aspx";
	/// <summary>
	/// Paths under Fam/ and FairyGarden/ are subfolder paths appended directly to WEB_URL.
	/// </summary>
	public const string PAGE_FAM_INFO = "Fam/WMobileFamInfo.aspx"; //단체채팅방정보
	// 게시판
	public const string PAGE_FAM_BOARD_LIST = "Fam/WMobileFamBoardList.aspx";
	
	public const string PAGE_GET_CHAT_KEY = "WMobileLoginChat.aspx";
	
	
	public const string PAGE_CHAT_USER_LIST = "WMobileChatConnetUserList.aspx";
	//리스트, 글쓰기, 상세보기, 댓글달기/보기/쓰기
	public const string PAGE_FAM_WRITE = "Fam/WMobileFamBoardWrite.aspx";
	public const string PAGE_FAM_BOARD_MODIFY = "Fam/WMobileFamBoardModify.aspx";
	public const string PAGE_FAM_BOARD_VIEW = "Fam/WMobileFamBoardView.aspx";
	public const string PAGE_FAM_BOARD_REPLY_LIST = "Fam/WMobileFamBoardReplyList.aspx";
	public const string PAGE_FAM_BOARD_REPLY_WRITE = "Fam/WMobileFamBoardReplyWrite.aspx";
	public const string PAGE_FAM_BOARD_DELETE = "Fam/WMobileFamBoardDel.aspx";
	//알람설정
	public const string PAGE_SET_ALRAM = "WMobileSetAlram.aspx";
	//삭제,수정 추가
	public const string PAGE_FAM_BOARD_REPLY_DELETE = "Fam/WMobileFamBoardReplyDel.aspx";
	public const string PAGE_FAM_BOARD_REPLY_MODIFY = "Fam/WMobileFamBoardReplyModify.aspx";


	//요정정원 메인
	public const string PAGE_FAIRY_INFO = "FairyGarden/WMobileGardenInfo.aspx";

	//가지고 있는 아이템 보기
	public const string PAGE_FAIRY_HAVE_ITEM = "FairyGarden/WMobileGardenItemList.aspx";

	//벌레잡기
	public const string PAGE_FAIRY_BUG = "FairyGarden/WMobileGardenBugKill.aspx";
	
	//요정정원관련
	public const string PAGE_FAIRY_FLOWER_INFO = "FairyGarden/WMobileFlowerInfo.aspx";//꽃 정보
	public const string PAGE_FLOWER_SEED = "FairyGarden/WMobileFlowerSeed.aspx";//꽃 심기
	public const string PAGE_FLOWER_FERTILIZER = "FairyGarden/WMobileFlowerFertilizer.aspx";//비료주기
	public const string PAGE_FLOWER_WATER = "FairyGarden/WMobileFlowerWater.aspx";//물주기
	public const string PAGE_FLOWER_WATCH = "FairyGarden/WMobileFlowerWatch.aspx";//감상하기
	public const string PAGE_FLOWER_HARVEST = "FairyGarden/WMobileFlowerHarvest.aspx"; // 수확하기
	public const string PAGE_REVIEW = "WMobileReview.aspx";

	public const string COOKIE = "Cookie";
	/// <summary>
	/// Unlike the other base addresses, this one is not readonly. Every Req method reads it at call
	/// time, so a change affects only dictionaries built afterwards, not ones already made.
	/// </summary>
	public static string WEB_URL = "http://203.0.113.14:53510/" ; 
	public static readonly string WEB_URL_IDC = "203.0.113.11:53510/" ;
	public static readonly string WEB_URL_INTERNAL = "http://203.0.113.214:900/" ; //서브쪽 개발서버 
	public static readonly string WEB_URL_INTERNAL_213 = "http://203.0.113.214:9789/" ; //서브쪽 개발서버 
	public static readonly string WEB_URL_INTERNAL_4 = "http://203.0.113.214:1435/" ; //서브쪽 개발서버 
	
	
	/*
	 * 로그인
	 * */
	public Dictionary<string,string> ReqLogin(string userid, string userpass, string os, string pid, string publisher ) 
	{
		// Key names come from the constants above. The "URL" entry is not sent as a field; UPost
		// turns it into the address. The password goes under UPW, which UPost masks in its log.
		return new Dictionary<string,string>(){
			{"URL", WEB_URL + PAGE_LOGIN},
			{UID, userid},
			{UPW, userpass},
			{PID, pid},
			{OSTYPE, os},
			{SITE, publisher}
		};
	}

	/*
	 * 사용자 정보
	 * */
	public Dictionary<string,string> ReqUserInfo(string usersn) 
	{
		return new Dictionary<string,string>(){
			{"URL", WEB_URL + PAGE_USER_INFO},
			{USERSN, usersn}
		};
	}

	/*
	 * 친구 피드
	 * */
	public Dictionary<string,string> ReqFeedList(string usersn) 
	{
		// usersn is sent as FriendSN here, not as OtherSN as in ReqUserInfo.
		return new Dictionary<string,string>(){
			{"URL", WEB_URL + PAGE_FEED_LIST},
			{FSN, usersn}
		};
	}

	/*
	 * 속삭임 리스트
	 * */
	public Dictionary<string,string> ReqSpeedMsgGroupList() 
	{
		// With only a URL entry, UPost adds a single blank form field so the body is not empty.
		return new Dictionary<string,string>(){
			{"URL", WEB_URL + PAGE_SPEED_MESSAGE_GROUP}
		};
	}
	/*
	 * reqFriendList
	 * */
	public Dictionary<string,string> ReqFriendList() 
	{
		return new Dictionary<string,string>(){
			{"URL", WEB_URL + PAGE_FRIEND_LIST}
		};
	}

	/*
	 * 속삭임 상세
	 * */
	public Dictionary<string,string>  ReqSpeedChatList(string groupid, string page)
	{
		// groupid and page pass through unchanged; page goes under the Page key.
		return new Dictionary<string,string>(){
			{"URL", WEB_URL + PAGE_SPEED_MESSAGE},
			{"GroupID", groupid },
			{PAGE, page }
		};
	}

	/*
	 * 속삭임 삭제
	 * */
	public Dictionary<string,string>  ReqSpeedChatDelete(string groupid, string index )
	{
		return new Dictionary<string,string>(){
			{"URL", WEB_URL + PAGE_SPEED_MESSAGE_DELETE},
			{"MsgGroupID", groupid },
			{"MsgID", index }
		};
	}

	/*
	 * 월별리스트
	 * */
	public Dictionary<string,string> ReqDiaryMonthList(string year, string month )
	{
		// year and month are sent exactly as given, with no padding or range check.
		return new Dictionary<string,string>(){
			{"URL",WEB_URL + PAGE_DIARY_MONTH_LIST},
			{YEAR, year },
			{MONTH, month}
		};
	}
	/*
	 * 커플데이트
	 * */
	public Dictionary<string,string> ReqDiaryCoupleDate()
	{
		return new Dictionary<string,string>(){
			{"URL",WEB_URL + PAGE_DIARY_COUPLE_DATE}
		};
	}
	/*
	 * 달력에서 선택한 날의 글 목록
	 * */
	public Dictionary<string,string> ReqDiaryDayPostList (string year, string month, string day)
	{
		return new Dictionary<string,string>(){
			{"URL",WEB_URL + PAGE_DIARY_DAY_LIST},
			{YEAR, year },
			{MONTH, month},
			{DAY, day}
		};
	}
	/*
	 * 달력에서 선택한 날의 피드 목록
	 * */
	public Dictionary<string,string> ReqDiaryDayFeedList (string year, string month, string day)
	{
		return new Dictionary<string,string>(){
			{"URL",WEB_URL + PAGE_DIARY_FEED_LIST},
			{YEAR, year },
			{MONTH, month},
			{DAY, day}
		};
	}

	
	/*
	 *  벌 잡기 리스트
	 * */
	public Dictionary<string,string> ReqFairyBugKill(string gardensn)
	{
		// This and the following garden requests hold only form fields and have no URL entry; no
		// FairyGarden page constant is joined in anywhere in this class.
		return new Dictionary<string,string>
		{
			{"GardenSN", gardensn},
		};
	}

	/*
	 *  가자고 있는 아이템 리스트
	 * */
	public Dictionary<string,string> ReqFairyHaveItem(string gardensn)
	{
		return new Dictionary<string,string>
		{
			{"GardenSN", gardensn},
			{"Parts", "18"}// 18은 비료용
		};
	}
	
	/*
	 * 화분 요청
	 * */
	public Dictionary<string,string> ReqFlowerInfo(string gardensn, int flowersn)
	{
		// flowersn is converted with ToString, so 7 is sent as "7".
		return new Dictionary<string,string>
		{
			{"GardenSN", gardensn},
			{"FlowerSN", flowersn.ToString()}
		};
	} 

	/*
	 * 씨앗 주기
	 * */ 
	public Dictionary<string,string> ReqSeed(string gardensn, int cell) 
	{
		// Targets a Cell index rather than a FlowerSN, and ItemID is always the string 0.
		return new Dictionary<string,string>
		{
			{"GardenSN", gardensn},
			{"Cell", cell.ToString()},
			{"ItemID", "0"}
		};
	} 
	/*
	 * 비료 주기
	 * */ 
	public Dictionary<string,string> ReqFertilizer(string gardensn, int fsn, int itemid) 
	{
		// Here the caller chooses ItemID, whereas ReqWater always sends 1.
		return new Dictionary<string,string>
		{
			{"GardenSN", gardensn},
			{"FlowerSN", fsn.ToString()},
			{"ItemID", itemid.ToString()}
		};
	}
	/*
	 * 물 주기
	 * */ 
	public Dictionary<string,string> ReqWater(string gardensn, int fsn)
	{
		return new Dictionary<string,string>
		{
			{"GardenSN", gardensn},
			{"FlowerSN", fsn.ToString()},
			{"ItemID", "1"}
		};
	}

	/*
	 * 감상하기
	 * */ 
	public Dictionary<string,string> ReqWatch(string gardensn, int fsn)
	{
		// Sends the same two fields as ReqHarvest.
		return new Dictionary<string,string>
		{
			{"GardenSN", gardensn}, 
			{"FlowerSN", fsn.ToString()}
		}; 
	} 
	/*
	 * 수확하기
	 * */
	public Dictionary<string,string> ReqHarvest(string gardensn, int fsn)
	{
		return new Dictionary<string,string>
		{
			{"GardenSN", gardensn},
			{"FlowerSN", fsn.ToString()}
		};
	}
	/*
	 * 친구수락/거절
	 * */
	public Dictionary<string,string> ReqFriendResponse(string recvsn, string type)
	{
		// recvsn and type pass through unchanged as RecvSN and Type.
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_FRIND_RESPONSE},
			{RECIVESN, recvsn},
			{_TYPE, type} 
		};
	}
	
	//쪽지 수락 조회
	public Dictionary<string,string> ReqNoteRecvAvatar(string note_num)
	{
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_NOTE_RECV_AVATAR},
			{"NoteNum", note_num}
		};
	}
	
	/*
	 * 속삭이 답장리스트
	 * */
	public Dictionary<string,string> ReqSpeedMesageOptionList()
	{
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_SPEED_MESSAGE_OPTION_LIST}
		};
			
	} 
	/*
	 * 속삭임 수정
	 * */
	public Dictionary<string,string> ReqSpeedMesageOptionModify(string key, string value)
	{
		// key goes under Key and value under Msg.
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_SPEED_MESSAGE_OPTION_MODIFY},
			{KEY, key} ,
			{MSG, value}
		}; 
	}

	/*
	 * 속삭임 받은메세지리스트(Type: 0:받은 답장 리스트 1:답장 요청 리스트)
	 * */
	public Dictionary<string,string> ReqSpeedMesageResList()
	{
		// Same page as ReqSpeedMesageReqList; only the Type value differs, 0 here against 1 there.
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_SPEED_MESSAGE},
			{_TYPE, "0"} 
		};
	}
	/*
	 * 사진정리 순위
	 * */
	public Dictionary<string,string> ReqPictureRank()
	{
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_RANK}
		};
	}
	/*
	 * 쪽지 읽기
	 * */
	public Dictionary<string,string> ReqMessageRead(string index) // index 쪽지의 고유번호
	{
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_MESSAGE_READ},
			{"NoteID", index}
		};
	}

	/*
	 * 속삭임 보낸메세지리스트(Type: 0:받은 답장 리스트 1:답장 요청 리스트)
	 * */
	public Dictionary<string,string> ReqSpeedMesageReqList()
	{
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_SPEED_MESSAGE},
			{_TYPE, "1"} 
		};
	}
		
	/* 
	 * 새버전 체크
	 * */
	public Dictionary<string,string> ReqVersionCheck(string os)
	{
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_VERSION},
			{OSTYPE, os}
		};
	}
	
	/*
	 * 알람 설정
	 * */
	public Dictionary<string,string> ReqSetAlram(int seq) {
		// seq becomes its decimal string under Alram, so 3 is sent as "3".
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_SET_ALRAM},
			{"Alram",seq.ToString()}
		};
	}

	public Dictionary<string,string> ReqSetWallPaper(int seq) {
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_SET_WALLPAPER},
			{"BackImg",seq.ToString()}
		};
	}

	public Dictionary<string,string> ReqFamInfo(string famsn) {
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_FAM_INFO},
			{FAM_SN,famsn} 
		};
	}

	public Dictionary<string,string> ReqFamBoardList(string sn, string page)
	{
		return new Dictionary<string,string>() {
			{"URL", 	WEB_URL + PAGE_FAM_BOARD_LIST},
				{FAM_SN,sn},
				{PAGE,page}
		};
	}
	
	public Dictionary<string,string> ReqGetChatKey() {
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_GET_CHAT_KEY},
		};
	}
	
	public Dictionary<string,string> ReqChatConnectUserList() {
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_CHAT_USER_LIST},
		};
	}

	public Dictionary<string,string> ReqFamBoardView(string sn, string msgid) {
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_FAM_BOARD_VIEW},
			{FAM_SN,sn},
			{"MsgID",msgid} 
		};
	}

	public Dictionary<string,string> ReqFamBoardReplyList(string sn, string page, string lastMsgSN){
			// Here sn is the post serial and is sent as MsgSN, not as FamSN as in the other board
			// requests; LastMsgSN passes through as given.
			return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_FAM_BOARD_REPLY_LIST},
				{PAGE,page},
				{"MsgSN",sn},		
				{"LastMsgSN", lastMsgSN}
		};
	}
	
	//삭제
	public Dictionary<string,string> ReqFamBoardDelete(string sn, string msgsn){
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_FAM_BOARD_DELETE},
				{FAM_SN,sn},
				{"MsgSN",msgsn}
		};
	}	
	//댓글 삭제
	public Dictionary<string,string> ReqFamBoardReplyDelete(string sn, string replysn){
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_FAM_BOARD_REPLY_DELETE},
				{FAM_SN,sn},
				{"ReplySN",replysn}
		};
	}

	public Dictionary<string,string> ReqFamBoardWrite(string sn, string nick, string title, string content, string icon, string notice) {
		// content is sent under Msg, the same key the speed-message requests use.
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_FAM_WRITE},
				{FAM_SN,sn},
				{"Nick",nick},
				{"Notice",notice},
				{"Title",title},
				{MSG,content},
				{"Icon",icon} 
		};
	}
	
	public Dictionary<string,string> ReqFamBoardReplyModify(string replysn, string content, string sn) {
		// Mind the argument order: sn comes last but is sent as FamSN.
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_FAM_BOARD_REPLY_MODIFY},
				{FAM_SN,sn},
				{"ReplySN",replysn},
				{"Reply",content}
		};
	}
	
	public Dictionary<string,string> ReqFamBoardReplyWrite(string nick, string content, string sn, string famsn) {
		// sn is the post serial and famsn the group serial; swapping the arguments sends each one
		// under the wrong key.
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_FAM_BOARD_REPLY_WRITE},
				{FAM_SN,famsn},
				{"MsgSN",sn},			//게시글고유번호
				{"Nick",nick},
				{"Reply",content}
		};
	}
	
	public Dictionary<string,string> ReqFamBoardModify(string msgsn, string title, string content, string icon, string notice) {
		// Unlike ReqFamBoardWrite, no FamSN is sent; only MsgSN identifies the post.
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_FAM_BOARD_MODIFY},
				{"MsgSN",msgsn},
				{"Title",title},
				{MSG,content},
				{"Icon",icon},
				{"Notice",notice}
		};
	}
	
	/*
	 * 받은 쪽지
	 * */
	public Dictionary<string, string> ReqRecevieMessage() {
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_RECV_MESSAGE}
		};
	}
	
	public Dictionary<string,string> ReqSession() {
			return new Dictionary<string,string>() {
				{"URL", WEB_URL + PAGE_SESSION}
		};
	}

	public Dictionary<string,string> ReqSendReviewItem() {
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_REVIEW}
		};
	}


	/*
	 * 메신저 : 전송
	 * */ 
	public Dictionary<string,string> ReqSendSpeedMsg(string usersn, string msg) {
		// usersn is sent under RecvSN, the key ReqFriendResponse also uses.
		return new Dictionary<string,string>() {
			{"URL", WEB_URL + PAGE_SMSG_SEND},
			{RECIVESN, usersn},
			{MSG, msg}
		}; 
	}
	
	/// <summary>
	/// Concatenates the text of every node in order. A font element becomes a colored run written
	/// as the hex color in square brackets, then its text, then [-]; all other nodes add plain
	/// text.
	/// </summary>
	public string PassingHtml(System.Object nodelist)
	{
		XmlNodeList arr = nodelist as XmlNodeList;
		
		if(null == arr)
		{
			// Any input that is not an XmlNodeList stops all progress indicators and yields an
			// empty string.
			ProgressManager.Instance.StopAllprogress();
			return string.Empty;
		}
		
		string getlist = string.Empty;
		
		foreach(XmlNode node in arr)
		{
			if(node.Name.Equals("font"))
			{
				string hex = node.OuterXml;
				// The color is cut from the element's outer XML, from just after the first '#' up
				// to the next double quote; for example <font color="#ff0000">Hi</font> gives
				// [ff0000]Hi[-].
				int colorStart = hex.IndexOf('#')+1;
				int colorLength = hex.IndexOf('"', colorStart)-colorStart;
				hex = hex.Substring(colorStart, colorLength);
				hex = "[" + hex + "]";
				getlist  += hex + node.InnerText + "[-]";
			}
			else
			{
				// Other nodes contribute only InnerText, so any other markup inside them is
				// dropped.
				getlist  +=  node.InnerText;
			}
		} 
		
		return getlist ;
	}
	
	
	/*
	 * Read multi node
	 * */
	public List<Dictionary<string,string>> PassingChildListNodeXmlReading(System.Object nodelist)
	{
		// Splits a flat run of sibling elements that repeat in fixed-size records into one
		// dictionary per record. Each element is written as its name, the separator ㆎ, and its
		// first child's value, and elements are joined by ㆌ. The record length is the position at
		// which the first element's name appears again. For example, nodes A,B,A,B give a record
		// length of 2 and two dictionaries holding A and B.
		List<Dictionary<string,string>> param = new List<Dictionary<string,string>>() ;
		
		XmlNodeList arr = nodelist as XmlNodeList;
		if(null == arr)
		{
			// A non-list input returns null, not an empty list.
			return null ;
		}
		StringBuilder buf = new StringBuilder() ;

		// check child node
		string first = arr[0].Name;
		int lastchildnode = 0;
		int childnode = 0;
		foreach(XmlElement node in arr)
		{
			// The first time the first name appears again after index 0, that index becomes the
			// record length; later repeats leave it unchanged. For example, names A,B,C,A,B,C set
			// childnode to 3 at index 3.
			if(lastchildnode!=0 && childnode==0 && first.Equals(node.Name))
			{
				childnode = lastchildnode;
			}
			buf.Append(node.Name).Append('ㆎ');
			// The last element gets no trailing ㆌ, so Split returns exactly arr.Count pieces.
			if(lastchildnode == (arr.Count-1))
			{
				if(null==node.FirstChild)
				{
					buf.Append(string.Empty);
				}
				else
				{
					buf.Append(node.FirstChild.Value);
				}
			}
			else
			{
				if(null==node.FirstChild)
				{
					buf.Append(string.Empty).Append('ㆌ');
				}
				else
				{
					// Both separator characters are removed from the value so they cannot split a
					// field. The removal is written back into the source node itself, so the
					// caller's document changes too.
					node.FirstChild.Value = node.FirstChild.Value.Replace("ㆎ", string.Empty);	
					node.FirstChild.Value = node.FirstChild.Value.Replace("ㆌ", string.Empty);	
					buf.Append(node.FirstChild.Value).Append('ㆌ');
				}
			}
			lastchildnode++;
		}
		// If the first name never appears again, all elements form a single record.
		if(childnode==0)
		{
			childnode = lastchildnode;
		}

		string[] buflist = buf.ToString().Split('ㆌ');
		ArrayList entries = new ArrayList() ;
		entries.AddRange(buflist);
		
		int j = 0;
		// Integer division drops elements that do not fill a whole record; for example, 7 pieces
		// with a record length of 3 give 2 dictionaries.
		int endViewerCount = buflist.Length / childnode;
		for(int i=0; i< endViewerCount; i++)
		{
			Dictionary<string,string> childdic = new Dictionary<string, string>();
			for(j=0; j<childnode; j++)
			{
				// Always reads indexes 0 to childnode-1, because RemoveRange at the end of each
				// pass shifts the next record to the front. Add throws if a name occurs twice
				// within one record.
				string key = entries[j].ToString().Split('ㆎ')[0];
				string val =  entries[j].ToString().Split('ㆎ')[1];
				childdic.Add(key, val); 
			}
			param.Add(childdic);
			entries.RemoveRange(0, childnode);
		}
		
		return param ;
	}
	
	/*
	 * Read just one node
	 * */
	public Dictionary<object,object> PassingOneNodeXmlReading(string value)
	{
		// Wraps the fragment in a Document root so that several top-level elements parse as one
		// document, as BroadCastResponse also does.
		StringBuilder buf = new StringBuilder() ;
		buf.Append("<Document>") ;
		buf.Append(value) ;
		buf.Append("</Document>");
		
		Dictionary<object,object> dic = new Dictionary<object,object>();
		XmlDocument xml = new XmlDocument();
		// With a null resolver, the loader does not fetch external resources referenced by the
		// document.
		xml.XmlResolver = null;

		// Only the exact forms <br> and <BR> are turned into newlines, because an unclosed tag
		// would stop the fragment from parsing as XML. Load throws on malformed input, and the
		// exception is not caught here.
		using(StringReader sr = new StringReader(buf.ToString().Replace("<br>", "\n").Replace("<BR>", "\n")))
		{
			xml.Load(sr);
		}
		
		if(null!=xml)
		{
			XmlElement root = xml.DocumentElement;
			XmlNodeList rootlist = root.ChildNodes;
			// Every top-level child is cast to XmlElement, so text placed directly under the root
			// would fail the cast.
			foreach(XmlElement node in rootlist)
			{
				// An element with several children, or with an element as its first child, maps to
				// its XmlNodeList, which PassingHtml or PassingChildListNodeXmlReading can read.
				// Any other element maps to its text, or to an empty string if it has none. For
				// example, <Count>3</Count> gives Count→"3". Duplicate top-level names make Add
				// throw.
				if(node.ChildNodes.Count>1 || node.FirstChild is XmlElement)
				{
					dic.Add(node.Name, node.ChildNodes);
				}
				else
				{
					if(null == node.FirstChild)
					{
						dic.Add(node.LocalName, string.Empty);
					}
					else
					{
						dic.Add(node.LocalName, node.FirstChild.Value) ;
					}
				}
			}

		}
		
		return dic ;
	}
	
}
