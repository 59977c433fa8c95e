/*
 * Maps integer codes to display text for popups, labels and chat messages. The int constants name
 * the codes, and the private KOR_ERROR table holds a string for most of them. getEMessage looks a
 * code up there and falls back to the NON_DEFINE_ERROR entry when the code has no entry.
 * getGardenLoadWord reads the KOR_GARDEN tips in the same way. The public tables ALRAM_TEXT,
 * LOCATION, OPTION_ALRAM_TEXT, SOCKET_AGENT_ERROR, SPEED_MACRO and WALL_NAME have no accessor here
 * and are read directly through their own keys. Everything is static and is filled when the type
 * initializes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UError
{
    /// <summary>
    /// Server and login result codes. The values are not contiguous and the groups mix ranges, so
    /// each constant is matched by its exact value. If two constants shared a value and both were
    /// listed in KOR_ERROR, its collection initializer would throw on the duplicate key while the
    /// type initializes. Every later use of UError would then fail with
    /// TypeInitializationException.
    /// </summary>
    public static readonly int POST_PARMS_ERROR 			= 1;	// 파라미터 전송 오류
    public static readonly int NOT_LOGIN_ERROR  			= 2;	// 로그인이 필요함
    public static readonly int SERVER_DB_ERROR              = 3;    // DB 서버 오류
    public static readonly int CONNECTION_ID  			    = 4;	// 현재 케릭터가 다른 유저의 세션에 붙어 있다.
    public static readonly int NOT_EXISTS_CHAR              = 5;    // 캐릭터가 존재하지 않음
    public static readonly int FAIL_LOGIN_COUNT_OUT_BOUND    = 11;    // 패스워드 실패횟수 초과
    /// <summary>
    /// REPONSE_NULL_ERROR and TIME_OUT share the same slow-connection text in KOR_ERROR, so the
    /// player cannot tell them apart from the popup alone.
    /// </summary>
    public static readonly int REPONSE_NULL_ERROR           = 51;   // 응다없어 
    /// <summary>
    /// NOT_ERROR, zero, is the success value that response handlers compare against. KOR_ERROR has
    /// no entry for it, so getEMessage(0) returns the NON_DEFINE_ERROR text rather than an empty
    /// string.
    /// </summary>
    public static readonly int NOT_ERROR                    = 0;    // 에러없음

    // 에러없이 Session이 없을때 
    public static readonly int LOGIN_NOT_SESSION            = 52;   // 로그인할때 세션없이 들어옴
    /// <summary>
    /// LOGIN_NOT_SESSION, LOGIN_NOT_SESSION_A_ID and AREADY_CONNECT also have no KOR_ERROR entry.
    /// If they are passed to getEMessage, each resolves to the generic NON_DEFINE_ERROR text.
    /// </summary>
    public static readonly int LOGIN_NOT_SESSION_A_ID       = 53;   // 로그인할때 idx="A"로 들어왓을경우엔 리줌으로 넘기자
    public static readonly int TIME_OUT                     = 54;   // 식소캣에서 타임 아웃날때
    public static readonly int AREADY_CONNECT               = 55;   // 이미 창 열음
    public static readonly int NON_NETWORK_CONNECT          = 56;   // 넷체크가 불량일때
    public static readonly int HTTP_PAGE_ERROR              = 57;   // 503/404...
    public static readonly int DESTORY_OBJECT               = 58;   // 오브젝트가 파괴될때 원인 불명으로 
    

    /// <summary>
    /// APP_UPDATE and LOGIN_TIMEOUT sit in their own 300 range, apart from the 100-range login
    /// failures. Both have KOR_ERROR text that tells the player to update from the store or to log
    /// in again.
    /// </summary>
    public static readonly int APP_UPDATE                   = 301;  // APP 업데이트
    public static readonly int LOGIN_TIMEOUT                = 302;  // 2.0 새로로그인하도록 하자

    public static readonly int SYSTEM_ERROR                 = 100;  // 시스템 오류 (ID 또는 비밀번호 오류시)
    public static readonly int NOT_JOIN_ID                  = 101;  // 미가입 ID(DB에 데이터가 없으면)
    public static readonly int PASS_WORD_ERROR              = 102;  // 비밀번호 오류
    public static readonly int BLOCK_USER_ERROR             = 103;  // 블록된 유저
    /// <summary>
    /// BLOCK_IP_ERROR is 19 and BREAK_TIME is 99, even though they are grouped with the 100-range
    /// codes. Only the numeric value matters for lookup, so the grouping here carries no meaning.
    /// </summary>
    public static readonly int BLOCK_IP_ERROR              = 19;  // 블록된 아이피
    public static readonly int BREAK_TIME                   = 99;  // 점검 시간으로 접속 차단
    /// <summary>
    /// NON_DEFINE_ERROR is the fallback key of getEMessage, so its KOR_ERROR entry has to stay.
    /// Without it, every code that has no text would throw KeyNotFoundException inside getEMessage.
    /// </summary>
    public static readonly int NON_DEFINE_ERROR             = 199;  // redefine 예외처리
     public static readonly int NOT_JOIN_STUDIO              = 204;  // 스튜디오 미가입

    /// <summary>
    /// Codes 1001 to 1003 cover empty login input: a missing ID, a missing password, or both
    /// missing at once for NOT_IPT.
    /// </summary>
    public static readonly int NOT_INPT_ID                   = 1001;  // 아이디를 입력하지 않음
    public static readonly int NOT_IPT_PASS                  = 1002;  // 패스워드를 입력하지 않음
    public static readonly int NOT_IPT                       = 1003;  // 아이디 와 패스워드를 입력하지 않음


    /// <summary>
    /// FAIIRY_INFO_PC_LOGIN is 200 and so lives in the low range, unlike the other garden codes at
    /// 38000. From 10000 on, most values are not errors but keys for ordinary UI text, such as
    /// toasts, weekday and AM/PM labels, group names, and board and note prompts. All of them are
    /// read through getEMessage.
    /// </summary>
    public static readonly int FAIIRY_INFO_PC_LOGIN       = 200;  // FAIIRY 화원 PC 사용유저, MSN창에 들어가 있는 유저
    public static readonly int TOAST_SPEED_MSG_COME       = 10000;  // 새로운 Speed메세지
    public static readonly int TOAST_NOTE_COME            = 10001;  // 새로운 받은 쪽지 아이템
    public static readonly int TOAST_TOURNAMENT_TIME      = 10002;  // 토너먼트 시작
    public static readonly int CHAT_NOT_COUPLE            = 10003;  // 커플이 없습니다.
    public static readonly int CHAT_NOT_FAM               = 10004;  // FAM에 가입되어 있지 않습니다.
    public static readonly int CHAT_CONNECTION_ERROR      = 10005;  // 소켓 예외 처리
    public static readonly int CURRENT_CLOSE_WIPLE        = 10006;  // 현재 WIA 종료
    /// <summary>
    /// The seven weekday codes run from 10007 for Sunday to 10013 for Saturday, in the same order
    /// as System.DayOfWeek, where Sunday is 0. So DAY_OF_WEEK_SUNDAY plus a DayOfWeek value gives
    /// the matching code; for example, Wednesday (3) gives 10010.
    /// </summary>
    public static readonly int DAY_OF_WEEK_SUNDAY         = 10007;  // 일요일
    public static readonly int DAY_OF_WEEK_MONDAY         = 10008;  // 월요일
    public static readonly int DAY_OF_WEEK_TUESDAY        = 10009;  // 화요일
    public static readonly int DAY_OF_WEEK_WENDSDAY       = 10010;  // 수요일
    public static readonly int DAY_OF_WEEK_THURSDAY       = 10011;  // 목요일
    public static readonly int DAY_OF_WEEK_FRIDAY         = 10012;  // 금요일
    public static readonly int DAY_OF_WEEK_SATURDAY       = 10013;  // 토요일
    public static readonly int BEFORE_NOON                = 10014;  // 오전
    public static readonly int AFTER_NOON                 = 10015;  // 오후
    public static readonly int ERROR_DIARY_RESOURCE       = 10016;  // 다이어리 리소스 데이터 오류
    /// <summary>
    /// COUPLE, FAM and FRIEND are group labels. In KOR_ERROR, FAM shows as CLUB, and so do the
    /// CHAT_NOT_FAM and NOT_JOIN_STUDIO texts.
    /// </summary>
    public static readonly int COUPLE                     = 10017;  // 커플
    public static readonly int FAM                        = 10018;  // fam
    public static readonly int FRIEND                     = 10019;  // 친구
    public static readonly int NOT_EXISTS_TYPED_MSG       = 10020;  // 칠통에 메세지가 없을 때
    public static readonly int SENDED_SPEED_MSG           = 10021;  // 스피드 메세지 전송완료
    /// <summary>
    /// MSN_INVALID_GROUP and MSN_BLOCK_GROUP label the free and the blocked friend groups.
    /// </summary>
    public static readonly int MSN_INVALID_GROUP          = 10022;  // 프리 그룹
    public static readonly int MSN_BLOCK_GROUP            = 10023;  // 블록 그룹
    public static readonly int FAIL_DOWNLOAD              = 10024;  //프로파일 포토
    /// <summary>
    /// The three DOWNLODING texts are identical except for their trailing dots: two, three and
    /// four.
    /// </summary>
    public static readonly int	DOWNLODING0 = 10025;  //다운로드 중   
    public static readonly int	DOWNLODING1 = 10026;  //다운로드 중   
    public static readonly int	DOWNLODING2 = 10027;  //다운로드 중   
    public static readonly int EVENT_THANKS = 10028;  //보은 이벤트 감사
    public static readonly int EVENT_ALREADY_THANKS = 10029;  //보은 이벤트 기감사
    public static readonly int EVENT_REVIEW = 10030;  //보은 이벤트 시작
    public static readonly int SPEED_MESSAGE_NO_MESSAGE = 10031;
    public static readonly int ALRAM_OPTION = 10032;
    public static readonly int ALRAM_OPTION_NOT_AUTO_LOGIN = 10033;
    public static readonly int ALRAM_OPTION_DISABLE_AUTO_LOGIN = 10034;
    public static readonly int RANK_NOT_EXIST = 10035;
    public static readonly int RANK = 10036;
    public static readonly int SPEED_MSG_MSG_SIZE_ERROR = 10037;
    public static readonly int SPEED_MSG_MODIFY = 10038;
    
     // 한FAM 보드
    public static readonly int FAM_BOARD_EMPTY = 10039;  // 게시물 엠다
    public static readonly int FAM_BOARD_WRITE_TITLE = 10040;  // 보드 글쓰기 타이틀
    public static readonly int FAM_BOARD_WRITE_BODY = 10041;  // 보드 글쓰기 바디
    public static readonly int FAM_BOARD_MODIFY = 10042;  // 보드 글쓰기 수정
    public static readonly int FAM_BOARD_REPLY_PLZ = 10043;  // 리플라이 parent 타이틀
    public static readonly int FAM_BOARD_REPLY_MODIFY = 10044;  // 리플라이 수정 타이틀
    public static readonly int FAM_BOARD_REPLY_WRITE = 10045;
    public static readonly int FAM_BOARD_REPLY_LIMIT = 10046;
    public static readonly int FAM_INTRO_EMPTY = 10047;  // 게시물 엠다
    public static readonly int FAM_BOARD_REPLY_DELETE_CONFIRM = 10048;
    public static readonly int FAM_BOARD_REPLY_DELETE = 10049;  // 보드에서 delete
    public static readonly int FAM_BOARD_REPLY_EMPTY = 10050;
    public static readonly int FAM_BOARD_DELETE = 10051;
    public static readonly int FAM_BOARD_WRITE = 10052;
    
    public static readonly int NOTE_EMPTY = 10053;  //Note 없음
    public static readonly int SPEED_MSG_ERROR = 10054;
    public static readonly int SPEED_MSG_EMPTY = 10055;
    public static readonly int NOTE_ITEM_RECV = 10056;
    public static readonly int NOTE_FRIEND_RES_OK = 10057;
    public static readonly int NOTE_FRIEND_RES_NO = 10058;
    public static readonly int NOTE_ITEM_RECV_CASH_TICKET_ERROR = 10059;
    public static readonly int NOTE_ITEM_RECV_ALREADY_ERROR = 10060;
    public static readonly int OPTION_SET_COMPLETE = 10061;
    
    /// <summary>
    /// The 20000 range marks format templates. Their KOR_ERROR strings carry {0}-style placeholders
    /// meant for string.Format; FORMAT_MSG_DATE takes four arguments and the others take up to
    /// three. getEMessage returns the templates unfilled, so the caller supplies the arguments.
    /// </summary>
    public static readonly int FORMAT_MSG_MSG_COME = 20000;  // 메세지 포멧
    public static readonly int FORMAT_MSG_DATE = 20001;  // 메세지 포멧
    public static readonly int FORMAT_MSG_ENTER_CHAT_ROOM = 20002;  // 채팅방 입장
    public static readonly int FORMAT_MSG_SELECT_WHISPER = 20003;  // 화이스퍼 선택
    public static readonly int FORMAT_MSG_START_WHISPER = 20004;  // 화이스퍼 스타트
    public static readonly int FORMAT_MSG_REFRESH_TIME = 20005;
    public static readonly int FORMAT_MSG_SPEED_MSG_START = 20006;
    public static readonly int FORMAT_MSG_SPEED_MSG_EMPTY = 20007;
    
    
    
    /// <summary>
    /// The 38000 range holds garden screen texts: a failure to load information, the exit
    /// confirmation and the no-items notice.
    /// </summary>
    public static readonly int FAIIRY_INFO_ERROR          = 38001;  // 정보 가져오기실패
    public static readonly int FAIIRY_GARDEN_EXIT         = 38002;  // 화원 종료
    public static readonly int FAIIRY_GARDEN_HAVE_NOT_ITEM = 38003;  // 보유한 물건 없음

    /// <summary>
    /// The constructor is private and throws, so no instance can be made, and every member is
    /// reached through the type name.
    /// </summary>
    UError()
    {
        throw new NullReferenceException();
    }
    
    /// <summary>
    /// Language ids 0 to 3. getEMessage and getGardenLoadWord take no language argument and always
    /// read the KOR_ tables.
    /// </summary>
    public enum LANG 
    {
        ENGLISH = 0,
        KOREAN = 1,
        JAPAN = 2,
        CHINA = 3
    }
    
    /// <summary>
    /// MSG_0 to MSG_5 line up with the keys 0 to 5 of KOR_GARDEN and EN_GARDEN. MSG_MAX equals
    /// their count of six, so it can serve as an exclusive upper bound when picking a tip index.
    /// </summary>
    public enum GARDEN_MSG
    {
        MSG_0 = 0,
        MSG_1 = 1,
        MSG_2 = 2,
        MSG_3 = 3,
        MSG_4 = 4,
        MSG_5 = 5,
        MSG_MAX = 6
    }
    
    /// <summary>
    /// Display text per code, read through getEMessage. Every key is a constant above, so changing
    /// a constant's value moves its text with it. Entries that contain a bracketed six-digit hex
    /// code open an NGUI color that [-] closes, and \n breaks lines inside the popup text. Codes
    /// listed above without an entry here fall back to the NON_DEFINE_ERROR text.
    /// </summary>
    private static Dictionary<int,string> KOR_ERROR = new Dictionary<int, string>
    {
        { POST_PARMS_ERROR 	              , "Login Gagal." },
        { NOT_LOGIN_ERROR                 , "Silakan login kembali."},

        { SERVER_DB_ERROR                 , "Koneksi lambat terdeteksi." },
        { CONNECTION_ID                   , "Account telah digunakan di tempat lain.\nSilakan laporkan ke email\n gamemaster@support.example." },
		
        { SYSTEM_ERROR                    , "System Error terdeteksi.\nSilakan laporkan ke email\n gamemaster@support.example." },
        { BREAK_TIME                      , "Sedang dalam maintenance.\nSilakan coba kembali nanti."},
        { NOT_JOIN_ID                     , "ID tidak ada." },
        { PASS_WORD_ERROR                 , "Password salah" },
        { BLOCK_USER_ERROR                , "ID tidak ada.\nSilakan laporkan ke email\n gamemaster@support.example."},
        { BLOCK_IP_ERROR                  , "IP tidak terdeteksi.\nSilakan laporkan ke email\n gamemaster@support.example."},

        { REPONSE_NULL_ERROR              , "Koneksi lambat terdeteksi" },
        { TIME_OUT                        , "Koneksi lambat terdeteksi" },
        { NON_NETWORK_CONNECT             , "Tidak ada koneksi." },
        { HTTP_PAGE_ERROR                 , "Tidak dapat memasuki applikasi.\nSilakan coba kembali lagi nanti." },
        { DESTORY_OBJECT                  , "Object death" },
        { APP_UPDATE                      , "Tersedia versi terbaru.\nTutup applikasi terlebih dahulu\ndan update file di store."},
        
        { NOT_INPT_ID                     , "Tuliskan ID."},
        { NOT_IPT_PASS                    , "Tulis password."},
        { NOT_IPT                         , "Masukkan ID dan password"},
        
        { LOGIN_TIMEOUT                   , "Login terdeteksi error.\nSilakan coba login kembali."},
        { NON_DEFINE_ERROR                , "Error terdeteksi\n Silakan laporkan ke email\n gamemaster@support.example." },
        { FAIL_LOGIN_COUNT_OUT_BOUND      , "Jumlah login salah melewati batas limit." },

        { NOT_JOIN_STUDIO                 , "Belum bergabung di CLUB."},
        { FAIIRY_INFO_ERROR               , "Tidak ada informasi garden." },
        { FAIIRY_INFO_PC_LOGIN            , "Bila login ke fairy garden melalui PC\nproses tidak dapat selesai.\nKeluarlah terlebih dahulu dari PC \n dan coba kembali."},
        { NOT_EXISTS_CHAR                 , "Buat karakter terlebih dahulu"},
        { FAIIRY_GARDEN_EXIT              , "Keluar dari Fairy Garden?"},
        { FAIIRY_GARDEN_HAVE_NOT_ITEM     , "Tidak memiliki item\nSilakan beli terlebih\n dahulu menggunakan PC"},
        { TOAST_SPEED_MSG_COME            , "Dapat pesan Quick Message"},
        { TOAST_NOTE_COME                 , "Dapat pesan baru"},
        { TOAST_TOURNAMENT_TIME           , "Tournament segera dibuka"},
        { CHAT_NOT_COUPLE                 , "Belum memiliki couple"},
        { CHAT_NOT_FAM                    , "Belum bergabung di CLUB"},
        { CHAT_CONNECTION_ERROR           , "Koneksi lambat terdeteksi,\n chatting terputus."},
        { CURRENT_CLOSE_WIPLE             , "Keluar dari World In AyoDance?"},
        { DAY_OF_WEEK_SUNDAY              , "SUNDAY"},
        { DAY_OF_WEEK_MONDAY              , "MONDAY"},
        { DAY_OF_WEEK_TUESDAY             , "TUESDAY"},
        { DAY_OF_WEEK_WENDSDAY            , "WEDNESDAY"},
        { DAY_OF_WEEK_THURSDAY            , "THURSDAY"},
        { DAY_OF_WEEK_FRIDAY              , "FRIDAY"},
        { DAY_OF_WEEK_SATURDAY            , "SATURDAY"},
        { BEFORE_NOON                     , "AM"},
        { AFTER_NOON                      , "PM"},
        { ERROR_DIARY_RESOURCE            , "[D40101]Game menginstall update terbaru.\n Akan diapply setelah applikasi ditutup.[-]"},
        { COUPLE                          , "Couple"},
        { FAM                             , "CLUB"},
        { FRIEND                          , "Friend"},
        { NOT_EXISTS_TYPED_MSG            , "Tuliskan pesan"},
        { SENDED_SPEED_MSG                , "Kirim Quick Message"},
        { MSN_INVALID_GROUP               , "Free Group"},
        { MSN_BLOCK_GROUP                 , "Block Group"},
        { FAIL_DOWNLOAD                   , "Tidak ada profile photo\n atau system gagal update profile.\n[ff5b5b]Ambil photo di'agency'\n di dalam game"},
        { DOWNLODING0                     , "Download profile photo.\n[ff5b5b]Silakan tunggu beberapa saat.."},
        { DOWNLODING1                     , "Download profile photo.\n[ff5b5b]Silakan tunggu beberapa saat..."},
        { DOWNLODING2                     , "Download profile photo.\n[ff5b5b]Silakan tunggu beberapa saat...."},
        { EVENT_THANKS                    , "Terima kasih\n[FF9DE7]@ ticket avatar coupon (7 hari) @[-] telah dikirimkan"},
        { EVENT_ALREADY_THANKS            , "Hadiah berhasil didapatkan"},
        { EVENT_REVIEW                    , "Yuk tulis review tentang\nWorld In AyoDance?\nAda hadiah untuk yang\nmenulis review untukmu\n[FF9DE7]@ticket avatar coupon (7 hari)@[-]\n[d42323](berlaku untuk 1 ID)[-]"},
        { SPEED_MESSAGE_NO_MESSAGE        , "Tidak ada pesan baru di Quick Message"},
        { ALRAM_OPTION                    , "Set notif"},
        { ALRAM_OPTION_NOT_AUTO_LOGIN     , "Tidak menggunakan auto login"},
        { ALRAM_OPTION_DISABLE_AUTO_LOGIN , "Membatalkan auto login.\n Keluar dari halaman ini?" },
        { RANK_NOT_EXIST                  , "Tidak ada Rank"},
        { RANK                            , "Rank"},
        { SPEED_MSG_MSG_SIZE_ERROR        , "Tidak ada pesan.\nSilakan tulis pesan"},
        { SPEED_MSG_MODIFY                , "Quick message berhasil diedit."},
        { FAM_BOARD_EMPTY                 , "Tidak ada post baru di CLUB Board"},
        { FAM_BOARD_WRITE_TITLE           , "Tulis title"},
        { FAM_BOARD_WRITE_BODY            , "Tulis isi post"},
        { FAM_BOARD_MODIFY                , "Post berhasil diedit"},
        { FAM_BOARD_REPLY_PLZ             , "Tulis reply"}, 
        { FAM_BOARD_REPLY_MODIFY          , "Post reply"},
        { FAM_BOARD_REPLY_WRITE           , "Reply berhasil dipost"},
        { FAM_BOARD_REPLY_LIMIT           , "Tulis max 99 karakter untuk reply"},
        { FAM_INTRO_EMPTY                 , "Tidak ada intro"},
        { FAM_BOARD_REPLY_DELETE_CONFIRM  , "Lanjutkan untuk menghapus?"},
        { FAM_BOARD_REPLY_DELETE          , "Reply berhasil dihapus"},
        { FAM_BOARD_REPLY_EMPTY           , "Tidak ada reply"}, 
        { FAM_BOARD_DELETE                , "Pesan dihapus"},
        { FAM_BOARD_WRITE                 , "Post berhasil"},
        { NOTE_EMPTY                      , "Tidak ada pesan baru"},
        { SPEED_MSG_ERROR                 , "Error terdeteksi!\n Silakan coba kembali lagi nanti"},
        { SPEED_MSG_EMPTY                 , "Tidak ada pesan masuk\n atau keluar di quick message"},
        { NOTE_ITEM_RECV                  , "Berhasil menerima item"},
        { NOTE_FRIEND_RES_OK              , "Terima teman"},
        { NOTE_FRIEND_RES_NO              , "Tolak teman"},
        { NOTE_ITEM_RECV_CASH_TICKET_ERROR, "Ticket hanya dapat digunakan\n di dalam game menggunakan PC"},
        { NOTE_ITEM_RECV_ALREADY_ERROR    , "Hadiah telah dikirimkan"},
        { OPTION_SET_COMPLETE             , "Set notif berhasil diubah"},
        { FORMAT_MSG_MSG_COME             , "{0} kirim {1}"},
        { FORMAT_MSG_DATE                 , "{0} {1} {2} {3}"},
        { FORMAT_MSG_ENTER_CHAT_ROOM      , "{0} memasuki chat room"},
        { FORMAT_MSG_SELECT_WHISPER       , "{0} pilih teman whisper"},
        { FORMAT_MSG_START_WHISPER        , "Whisper dengan {0}{1}[-]{2}  dimulai"},
        { FORMAT_MSG_REFRESH_TIME         , "Dalam proses refresh.\nSilakan coba kembali setelah {0} detik"},  
        { FORMAT_MSG_SPEED_MSG_START      , "Quick message dengan [b8ff23]{0}[-] "},
        { FORMAT_MSG_SPEED_MSG_EMPTY      , "Tidak ada quick message dengan [b8ff23]{0}[-] \n"},
    }; 
    
    /// <summary>
    /// Holds text for 13 codes only. getEMessage selects KOR_ERROR, not this table.
    /// </summary>
    private static Dictionary<int,string>  EN_ERROR = new Dictionary<int, string>
    {
        { POST_PARMS_ERROR 	              , "request paramter error" },
        { NOT_LOGIN_ERROR                 , "you're not logged in"    },
        { SERVER_DB_ERROR                 , "server db error"         },
        { CONNECTION_ID                   , "already logged in"       },
        
        { NOT_JOIN_ID                     , "ID does not exist"       },
        { PASS_WORD_ERROR                 , "ID is wrong"             },
        { BLOCK_USER_ERROR                , "you're block user"       },
        
        { REPONSE_NULL_ERROR              , "response not value"      },
        { TIME_OUT                        , "response time out"       },
        { NON_NETWORK_CONNECT             , "NON_NETWORK_CONNECT"     },
        { HTTP_PAGE_ERROR                 , "503/404.... "            },
        { DESTORY_OBJECT                  , "destroy object??"        },
        { NON_DEFINE_ERROR                , "define error code"       },
        
    };
    
    /// <summary>
    /// Six garden tips keyed 0 to 5, matching GARDEN_MSG.MSG_0 to MSG_5. getGardenLoadWord reads
    /// from this table.
    /// </summary>
    private static Dictionary<int,string>  KOR_GARDEN = new Dictionary<int, string>
    {
        { 0 ,  "Bunga perlu dirawat dengan \n penuh kasih!" },
        { 1 , "Bahan perawatan garden \n dapat dibeli menggunakan PC."},
        { 2 , "Penggunaan pupuk yang berbeda \n menghasilkan tipe bunga yang berbeda!"},
        { 3 , "Basmi hama yang mengganggu di garden \n dan tangkap dengan hammer!"},
        { 4 , "Walau menggunakan seed yang sama \n  warna bunga yang dihasilkan berbeda! "},
        { 5 , "Temuilah si misterius \n pedagang keliling di dalam WIA melalui PC!"},
    }; 
    
    /// <summary>
    /// Uses the same keys 0 to 5 as KOR_GARDEN. getGardenLoadWord reads KOR_GARDEN, not this table.
    /// </summary>
    private static Dictionary<int,string>  EN_GARDEN = new Dictionary<int, string>
    {
        { 0 ,  "꽃은 물과 비료를 필요로 하니 \n 관심을 갖고 지켜봐주세요!" },
        { 1 , "화원을 가꾸기 위한 재료들은 \n 위아에 접속하여 구매할 수 있습니다."},
        { 2 , "사용한 비료에 따라서 \n 성장하는 꽃의 종류가 달라집니다!"},
        { 3 , "꽃의 성장을 방해하는 벌레가 나타나면 \n 망치를 사용하여 잡아주세요!"},
        { 4 , "같은 꽃이라도 사용한 비료의 양에 \n 따라서 색이 달라진다는 사실! "},
        { 5 , "신출귀몰한 떠돌이 상인은 위아에 \n 접속해야만 등장한다는 사실!"},
    }; 
    
    /// <summary>
    /// Three notification texts keyed 0 to 2. There is no accessor and no bounds check, so a caller
    /// indexing directly must stay within these keys.
    /// </summary>
    public static Dictionary<int, string> ALRAM_TEXT = new Dictionary<int, string>
    {
        { 0 , "Selamat datang di World In AyoDance. Tiap hari makin seru dengan World In AyoDance." },
        { 1 , "Dengan World In AyoDance kamu dapat chatting dimana saja kapan saja dengan teman-teman WIA kamu~!"},
        { 2 , "Makin mesra dengan couple kamu menggunakan World In AyoDance Couple Chat"}
    };
    
    /// <summary>
    /// Keys are strings, so a numeric location id has to go through ToString before lookup; for
    /// example, 9 is looked up as "9" and gives "Fairy Garden". Only 0 to 11, 88 and 255 exist. The
    /// indexer throws KeyNotFoundException for any other id, so TryGetValue or ContainsKey avoids
    /// that.
    /// </summary>
    public static Dictionary<string, string> LOCATION = new Dictionary<string, string>
    {
       { "0", "World" }, 
       { "1", "Broadcast" }, 
       { "2", "Broadcast-Gameroom" }, 
       { "3", "Shoping Mall" }, 
       { "4", "CLUB" }, 
       { "5", "CLUB Center" }, 
       { "6", "Agency" }, 
       { "7", "Music Mall" }, 
       { "8", "Workshop" }, 
       { "9", "Fairy Garden" }, 
       { "10", "Tournament" }, 
       { "11", "Ranking Center" }, 
       { "88", "World In AyoDance" }, 
       { "255", "Offline" }, 
    };
    
    /// <summary>
    /// Two labels for the notification option, keyed 0 and 1.
    /// </summary>
    public static Dictionary<int, string> OPTION_ALRAM_TEXT = new Dictionary<int, string>
    {
        { 0 , "Pasang notif" },
        { 1 , "No notif"}
    };
    
    /// <summary>
    /// Texts for socket agent result codes, which form a key space separate from the constants
    /// above. Keys 100 and 101 here are unrelated to SYSTEM_ERROR and NOT_JOIN_ID. The keys come in
    /// groups 0 to 4, 11 to 17, 21 to 25 and 31 to 35, plus 100 and 101, so any other code is
    /// absent and the indexer throws for it.
    /// </summary>
    public static Dictionary<int, string> SOCKET_AGENT_ERROR = new Dictionary<int, string>
    {
        { 0 , "Masuk ke chat room." },
        { 1 , "Permintaan ditolak"},
        { 2 , "Nickname tidak ada."},
        { 3 , "Nickname error"},
        { 4 , "Key error"},
        { 100 , "System error"},
        { 101 , "ID telah login.\n Lanjutkan dengan restart applikasi."},
        { 11 , "Offline."},
        { 12 , "Whisper diblock."},
        { 13 , "Tidak dapat whisper ke diri sendiri. "},
        { 14 , "Berhasil diblock."},
        { 15 , "Diblock oleh pemain."},
        { 16 , "Permintaan ditolak."},
        { 17 , "Tidak tersedia untuk chatting."},
        { 21 , "Permintaan ditolak."},
        { 22 , "Pengaturan chat salah."},
        { 23 , "Panjang chat error"},
        { 24 , "Tidak dapat memasuki channel."},
        { 25 , "Tidak memiliki item Studio walkie-talkie."},
        { 31 , "Permintaan ditolak."},
        { 32 , "Tidak ada couple."},
        { 33 , "Chat error"},
        { 34 , "Offline."},
        { 35 , "Pemain tidak tersedia untuk chat."}
    };
    
    /// <summary>
    /// Seven preset quick-message texts keyed 0 to 6.
    /// </summary>
    public static Dictionary<int, string> SPEED_MACRO = new Dictionary<int, string>
    {
        { 0 , "Main bareng WIA yuk."},
        { 1 , "Sedang login"},
        { 2 , "Lagi didalam game WIA"},
        { 3 , "Mau ikutan main WIA?"},
        { 4 , "Kabarin kalau udah login di WIA"},
        { 5 , "Aku akan login di rumah"},
        { 6 , "Aku akan login di warnet"}
    };
    
    /// <summary>
    /// Wallpaper display names keyed 0 to 5.
    /// </summary>
    public static Dictionary<int, string> WALL_NAME = new Dictionary<int, string>
    {
        { 0 , "Purple Heart Love!" },
        { 1 , "Rainbow Ribbon"},
        { 2 , "Lovely Pink House"},
        { 3 , "Coco Beach"},
        { 4 , "Music Show"},
        { 5 , "Agency"}
    };
    
    /// <summary>
    /// Ignores LANG and reads KOR_ERROR. A code with an entry returns its own text; any other code
    /// returns the NON_DEFINE_ERROR text, for example 0 (NOT_ERROR) or 52 (LOGIN_NOT_SESSION).
    /// Format templates come back with their placeholders unfilled.
    /// </summary>
    public static string getEMessage(int type)
    {
        Dictionary<int,string> dic = KOR_ERROR;
        
        // The ContainsKey check before the indexer keeps an unknown code from throwing
        // KeyNotFoundException, at the cost of a second hash lookup.
        if (!dic.ContainsKey(type))
        {
            return dic[NON_DEFINE_ERROR];
        }
        return dic[type];
    }
    
    /// <summary>
    /// Looks idx up in KOR_GARDEN, whose keys 0 to 5 match GARDEN_MSG.MSG_0 to MSG_5.
    /// </summary>
    public static string getGardenLoadWord(int idx)
    {
        Dictionary<int,string> dic = KOR_GARDEN;
        
        if (!dic.ContainsKey(idx))
        {
            return dic[NON_DEFINE_ERROR];
        }
        return dic[idx];
    }
   
}
