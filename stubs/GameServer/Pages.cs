// Stand-in for the game server's XML pages: one handler per page named in src/Parser.cs (except the
// garden), answering the fragment its callers read. The first element is the result code; a list is
// one element holding its rows' fields in a row, as Parser.PassingChildListNodeXmlReading splits them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;
using Microsoft.AspNetCore.Http;
using static GameState;

static class Pages
{
    public class Req
    {
        public HttpContext Ctx;
        public GameState S;
        public User Me;
        public IFormCollection Form;
        public string F(string k) { return Form.TryGetValue(k, out var v) ? v.ToString() : Ctx.Request.Query[k].ToString(); }
        public int I(string k) { return int.TryParse(F(k), out int n) ? n : 0; }
    }

    public static readonly string[] Open = { "WMobileLogin.aspx", "WMobileAppVersion.aspx" };
    const int PAGE = 10;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    static string E(string name, object v) { return "<" + name + ">" + SecurityElement.Escape(Convert.ToString(v, Inv) ?? "") + "</" + name + ">"; }
    static string R(int code) { return E("Result", code); }
    static string Ok(params string[] parts) { return R(0) + string.Concat(parts); }
    static string D(string at) { return When(at).ToString("yyyy-MM-dd HH:mm:ss", Inv); }

    static string L(string name, string fields, IEnumerable<object[]> rows)
    {
        string[] f = fields.Split(' ');
        var sb = new StringBuilder("<" + name + ">");
        foreach (object[] row in rows)
            for (int i = 0; i < f.Length; i++) sb.Append(E(f[i], row[i]));
        return sb.Append("</" + name + ">").ToString();
    }

    static bool OnDay(string at, Req r) { DateTime d = When(at); return d.Year == r.I("Year") && d.Month == r.I("Month") && d.Day == r.I("Day"); }
    static bool InMonth(string at, Req r) { DateTime d = When(at); return d.Year == r.I("Year") && d.Month == r.I("Month"); }
    static int FamOf(Req r) { int sn = r.I("FamSN"); return sn == 0 ? r.Me.Fam : sn; }
    static bool Member(Req r, int fam) { return fam != 0 && r.Me.Fam == fam; }
    static Board PostOf(Req r, int id) { return r.S.Boards.FirstOrDefault(b => b.Id == id && Member(r, b.Fam)); }
    static object[] Person(User u) { return new object[] { u.Location, u.Star, u.Emotion, u.Memo, u.Gender, u.Nick }; }
    static object[] Row(object first, object[] rest) { return new[] { first }.Concat(rest).ToArray(); }

    public static readonly Dictionary<string, Func<Req, string>> All = new Dictionary<string, Func<Req, string>>(StringComparer.OrdinalIgnoreCase)
    {
        ["WMobileAppVersion.aspx"] = r => Ok(E("Version", r.S.AppVersion), E("RVersion", r.S.ResVersion)),
        ["WMobileLogin.aspx"] = Login,
        ["WMobileKeepSession.aspx"] = r => Ok(),
        ["MiniGreeting.aspx"] = r => Ok(E("Nick", r.Me.Nick)),
        ["WMobileUserInfo.aspx"] = r => {
            User u = r.S.U(r.I("OtherSN"));
            if (u == null) return R(5);
            return Ok(L("UserInfo", "UserSN Nick Gender Level Exp StarRank", new[] { new object[] { u.Sn, u.Nick, u.Gender, u.Level, u.Exp, u.Star } }));
        },
        ["WMobileFriendList.aspx"] = FriendList,
        ["WMobileFriendResponse.aspx"] = r => Ok(),
        ["WMobileFeedFriend.aspx"] = r => Ok(L("Feed", "Code A1 A2 A3 Date", r.S.Feeds.Where(f => f.User == r.I("FriendSN"))
            .OrderByDescending(f => When(f.At)).Select(f => new object[] { f.Code, f.Args[0], f.Args[1], f.Args[2], D(f.At) }))),
        ["WMobileSpeedMsgGroupList.aspx"] = SpeedGroups,
        ["WMobileSpeedMsgList.aspx"] = SpeedList,
        ["WMobileSpeedMsgSend.aspx"] = r => {
            User to = r.S.U(r.I("RecvSN"));
            if (to == null) return R(5);
            r.S.Speeds.Add(new Speed { Id = Next(r.S.Speeds, m => m.Id), From = r.Me.Sn, To = to.Sn, Msg = r.F("Msg"), At = Now() });
            return Ok();
        },
        ["WMobileSpeedMsgDelete.aspx"] = r => {
            int n = r.S.Speeds.RemoveAll(m => m.Id == r.I("MsgID") && (m.From == r.Me.Sn || m.To == r.Me.Sn));
            return n == 0 ? R(1) : Ok();
        },
        ["WMobileSpeedMsgMacroList.aspx"] = r => {
            var list = r.S.Macros.Where(m => m.User == r.Me.Sn).OrderBy(m => m.Key).ToList();
            return Ok(E("TotalCount", list.Count), L("SpeedMsg", "Key Macro", list.Select(m => new object[] { m.Key, m.Text })));
        },
        ["WMobileSpeedMsgMacroModify.aspx"] = r => {
            string key = r.F("Key");
            if (!int.TryParse(key, out int k) || k < 0 || k > 6 || r.F("Msg").Length == 0) return R(1);
            Macro m = r.S.Macros.FirstOrDefault(x => x.User == r.Me.Sn && x.Key == key);
            if (m == null) r.S.Macros.Add(m = new Macro { User = r.Me.Sn, Key = key });
            m.Text = r.F("Msg");
            return Ok();
        },
        ["WMobileNoteList.aspx"] = r => {
            var list = r.S.Notes.Where(n => n.To == r.Me.Sn).OrderByDescending(n => n.Id).ToList();
            return Ok(E("TotalCount", list.Count), L("Note", "NoteID UserSN Nick Gender Msg UpdateDate ReadState",
                list.Select(n => { User u = r.S.U(n.From); return new object[] { n.Id, u.Sn, u.Nick, u.Gender, n.Msg, D(n.At), n.Read }; })));
        },
        ["WMobileNoteRead.aspx"] = r => {
            Note n = r.S.Notes.FirstOrDefault(x => x.Id == r.I("NoteID") && x.To == r.Me.Sn);
            if (n == null) return R(1);
            n.Read = 1;
            return Ok(E("Nick", r.S.U(n.From).Nick), E("Msg", n.Msg), E("UpdateDate", D(n.At)));
        },
        ["WMobileNoteRecvAvatar.aspx"] = r => Ok(),
        ["WMobileWipePictureRank.aspx"] = r => {
            var list = r.S.Ranks.OrderBy(x => x.Sec * 1000 + x.Ms).ToList();
            return Ok(E("UserRank", list.FindIndex(x => x.User == r.Me.Sn) + 1), L("RankInfo", "Rank Nick Gender Second MilliSecond UpdateDate",
                list.Take(8).Select((x, i) => { User u = r.S.U(x.User); return new object[] { i + 1, u.Nick, u.Gender, x.Sec, x.Ms, D(x.At) }; })));
        },
        ["WMobileDiaryMonthList.aspx"] = r => Ok(
            L("DiaryPost", "Day Cnt", r.S.Posts.Where(p => p.User == r.Me.Sn && InMonth(p.At, r)).GroupBy(p => When(p.At).Day)
                .OrderBy(g => g.Key).Select(g => new object[] { g.Key, g.Count() })),
            L("Feed", "Day New Cnt", r.S.Feeds.Where(f => f.User == r.Me.Sn && InMonth(f.At, r)).GroupBy(f => When(f.At).Day)
                .OrderBy(g => g.Key).Select(g => new object[] { g.Key, g.Max(f => f.New), g.Count() }))),
        ["WMobileCoupleDate.aspx"] = r => {
            Couple c = r.S.Couples.FirstOrDefault(x => x.A == r.Me.Sn || x.B == r.Me.Sn);
            if (c == null) return Ok();
            return Ok(E("CoupleDate", When(c.Date).ToString("yyyy-MM-dd", Inv)), string.IsNullOrEmpty(c.Wedding) ? "" : E("WeddingDate", When(c.Wedding).ToString("yyyy-MM-dd", Inv)));
        },
        ["WMobileDiaryDayList.aspx"] = r => Ok(L("DiaryPost", "DiaryPostID WriteTime DiaryContent PostEmotionIcon",
            r.S.Posts.Where(p => p.User == r.Me.Sn && OnDay(p.At, r)).OrderBy(p => When(p.At))
                .Select(p => new object[] { p.Id, When(p.At).ToString("yyyy-MM-dd tt hh:mm:ss", Inv), p.Text, p.Icon }))),
        ["WMobileFeedList.aspx"] = r => Ok(L("Feed", "FeedID OwnerSN FeedCode Arg1 Arg2 Arg3 FeedDate",
            r.S.Feeds.Where(f => f.User == r.Me.Sn && OnDay(f.At, r)).OrderByDescending(f => When(f.At))
                .Select(f => new object[] { f.Id, f.Owner, f.Code, f.Args[0], f.Args[1], f.Args[2], D(f.At) }))),
        ["WMobileSetOption.aspx"] = r => { r.Me.Wall = r.I("BackImg"); return Ok(); },
        ["WMobileSetAlram.aspx"] = r => { r.Me.Alram = r.I("Alram"); return Ok(); },
        ["WMobileStudioInfo.aspx"] = FamInfo,
        ["Fam/WMobileFamInfo.aspx"] = FamInfo,
        ["Fam/WMobileFamBoardList.aspx"] = r => {
            int fam = FamOf(r);
            if (!Member(r, fam)) return R(204);
            var page = r.S.Boards.Where(b => b.Fam == fam).OrderByDescending(b => b.Notice).ThenByDescending(b => b.Id)
                .Skip((Math.Max(1, r.I("Page")) - 1) * PAGE).Take(PAGE);
            return Ok(L("FamBoardList", "BoardID PostNumber Title Nickname UserSN Time ReadCount ReplyCount Notice Icon", page.Select(b => new object[] {
                b.Id, r.S.Boards.Count(x => x.Fam == fam && x.Id <= b.Id), b.Title, r.S.U(b.User).Nick, b.User, D(b.At), b.Reads,
                r.S.Replies.Count(x => x.Post == b.Id), b.Notice, b.Icon })));
        },
        ["Fam/WMobileFamBoardView.aspx"] = r => {
            Board b = PostOf(r, r.I("MsgID"));
            if (b == null) return R(1);
            b.Reads++;
            return Ok(E("Title", b.Title), E("Msg", b.Msg), E("ReadCount", b.Reads));
        },
        ["Fam/WMobileFamBoardWrite.aspx"] = r => {
            int fam = FamOf(r);
            if (!Member(r, fam)) return R(204);
            if (r.F("Title").Length == 0 || r.F("Msg").Length == 0) return R(1);
            r.S.Boards.Add(new Board { Id = Next(r.S.Boards, b => b.Id), Fam = fam, User = r.Me.Sn, Title = r.F("Title"), Msg = r.F("Msg"),
                Icon = r.I("Icon"), Notice = r.I("Notice"), At = Now() });
            return Ok();
        },
        ["Fam/WMobileFamBoardModify.aspx"] = r => {
            Board b = PostOf(r, r.I("MsgSN"));
            if (b == null || b.User != r.Me.Sn || r.F("Title").Length == 0 || r.F("Msg").Length == 0) return R(1);
            b.Title = r.F("Title"); b.Msg = r.F("Msg"); b.Icon = r.I("Icon"); b.Notice = r.I("Notice");
            return Ok();
        },
        ["Fam/WMobileFamBoardDel.aspx"] = r => {
            Board b = PostOf(r, r.I("MsgSN"));
            if (b == null || (b.User != r.Me.Sn && r.Me.Grade == 0)) return R(1);
            r.S.Boards.Remove(b);
            r.S.Replies.RemoveAll(x => x.Post == b.Id);
            return Ok();
        },
        ["Fam/WMobileFamBoardReplyList.aspx"] = r => {
            Board b = PostOf(r, r.I("MsgSN"));
            if (b == null) return R(1);
            return Ok(L("FamBoardReplyList", "ReplyID Nick UserSN Msg Time", r.S.Replies.Where(x => x.Post == b.Id && x.Id < r.I("LastMsgSN"))
                .OrderByDescending(x => x.Id).Take(PAGE).Select(x => new object[] { x.Id, r.S.U(x.User).Nick, x.User, x.Msg, D(x.At) })));
        },
        ["Fam/WMobileFamBoardReplyWrite.aspx"] = r => {
            Board b = PostOf(r, r.I("MsgSN"));
            string text = r.F("Reply");
            if (b == null || text.Length == 0) return R(1);
            if (text.Length > 99) return R(102);
            r.S.Replies.Add(new Reply { Id = Next(r.S.Replies, x => x.Id), Post = b.Id, User = r.Me.Sn, Msg = text, At = Now() });
            return Ok();
        },
        ["Fam/WMobileFamBoardReplyModify.aspx"] = r => {
            Reply x = r.S.Replies.FirstOrDefault(y => y.Id == r.I("ReplySN") && y.User == r.Me.Sn);
            string text = r.F("Reply");
            if (x == null || text.Length == 0) return R(1);
            if (text.Length > 99) return R(102);
            x.Msg = text;
            return Ok();
        },
        ["Fam/WMobileFamBoardReplyDel.aspx"] = r => {
            Reply x = r.S.Replies.FirstOrDefault(y => y.Id == r.I("ReplySN"));
            if (x == null || PostOf(r, x.Post) == null || (x.User != r.Me.Sn && r.Me.Grade == 0)) return R(1);
            r.S.Replies.Remove(x);
            return Ok();
        },
        ["WMobileLoginChat.aspx"] = r => Ok(E("Key", r.Ctx.Request.Cookies["SessionId"])),
        ["WMobileChatConnetUserList.aspx"] = r => {
            var list = r.S.Friends.Where(f => f.Owner == r.Me.Sn).Select(f => r.S.U(f.Sn)).Where(u => u.Location != 255).ToList();
            return Ok(E("TotalCount", list.Count), L("User", "UserSN Nick Gender Location", list.Select(u => new object[] { u.Sn, u.Nick, u.Gender, u.Location })));
        },
        ["WMobileReview.aspx"] = r => {
            if (r.Me.Reviewed) return R(1);
            r.Me.Reviewed = true;
            return Ok();
        },
    };

    static string Login(Req r)
    {
        User u = r.S.Users.FirstOrDefault(x => x.Id == r.F("WIAID"));
        if (u == null) return R(101);
        if (u.Pw != r.F("WIAPW")) return R(102);
        string sid = Guid.NewGuid().ToString("N");
        r.S.Sessions[sid] = u.Sn;
        r.Ctx.Response.Cookies.Append("SessionId", sid);
        var msgs = r.S.Speeds.Where(m => m.To == u.Sn).OrderByDescending(m => m.Id).Take(PAGE);
        return Ok(E("UserSN", u.Sn), E("Nick", u.Nick), E("Gender", u.Gender), E("Level", u.Level), E("Exp", u.Exp),
            E("StarRank", u.Star), E("DEN", u.Den), E("Cash", u.Cash), E("StudioSN", u.Fam), E("FamSN", u.Fam),
            E("ChatColor", u.Color), E("BackImg", u.Wall), E("Alram", u.Alram), E("Version", r.S.AppVersion), E("RVersion", r.S.ResVersion),
            E("FeedCount", r.S.Feeds.Count(f => f.User == u.Sn && f.New == 1)), E("NoteCount", r.S.Notes.Count(n => n.To == u.Sn && n.Read == 0)),
            L("SpeedMsg", "MsgID Nick Msg UpdateDate", msgs.Select(m => new object[] { m.Id, r.S.U(m.From).Nick, m.Msg, D(m.At) })));
    }

    static string FriendList(Req r)
    {
        int me = r.Me.Sn;
        Couple c = r.S.Couples.FirstOrDefault(x => x.A == me || x.B == me);
        var friends = r.S.Friends.Where(f => f.Owner == me).ToList();
        return Ok(
            L("Group", "GroupNum GroupName GroupMemo", r.S.Groups.Where(g => g.Owner == me).Select(g => new object[] { g.Num, g.Name, g.Memo })),
            L("Friend", "FriendSN GroupNum Location StarRank EmotionIcon Memo Gender Nickname",
                friends.Select(f => new object[] { f.Sn, f.Group }.Concat(Person(r.S.U(f.Sn))).ToArray())),
            L("Studio", "UserSN Location StarRank EmotionIcon Memo Gender Nickname",
                r.S.Users.Where(u => u.Fam != 0 && u.Fam == r.Me.Fam && u.Sn != me).Select(u => Row(u.Sn, Person(u)))),
            L("Black", "BlackUserSN EmotionIcon Memo Gender Nickname", r.S.Blocked.Where(b => b.Owner == me).Select(b => r.S.U(b.Sn))
                .Select(u => new object[] { u.Sn, u.Emotion, u.Memo, u.Gender, u.Nick })),
            L("Couple", "UserSN Location StarRank EmotionIcon Memo Gender Nickname",
                c == null ? new object[0][] : new[] { Row(c.A == me ? c.B : c.A, Person(r.S.U(c.A == me ? c.B : c.A))) }),
            L("Feed", "UserSN FeedCount", friends.Select(f => new object[] { f.Sn, r.S.Feeds.Count(x => x.User == f.Sn) })));
    }

    static string SpeedGroups(Req r)
    {
        int me = r.Me.Sn;
        var last = r.S.Speeds.Where(m => m.From == me || m.To == me).GroupBy(m => m.From == me ? m.To : m.From)
            .Select(g => g.OrderByDescending(m => m.Id).First()).OrderByDescending(m => m.Id).ToList();
        return Ok(E("TotalCount", last.Count), L("MsgGroup", "GroupID UserSN Nick Gender Type Msg UpdateTime ReadState", last.Select(m => {
            User o = r.S.U(m.From == me ? m.To : m.From);
            return new object[] { o.Sn, o.Sn, o.Nick, o.Gender, m.From == me ? 0 : 1, m.Msg, D(m.At), m.Read };
        })));
    }

    // With GroupID (the other user's SN): one conversation, ten a page, newest page first, Type 0 = sent
    // by me. Without: Type 1 = messages to me, Type 0 = messages I sent.
    static string SpeedList(Req r)
    {
        int me = r.Me.Sn;
        if (r.F("GroupID").Length > 0)
        {
            int other = r.I("GroupID");
            var all = r.S.Speeds.Where(m => (m.From == me && m.To == other) || (m.From == other && m.To == me)).OrderByDescending(m => m.Id).ToList();
            var page = all.Skip((Math.Max(1, r.I("Page")) - 1) * PAGE).Take(PAGE).ToList();
            string body = Ok(E("TotalCount", all.Count), L("SpeedMsg", "MsgID Type UserSN Nick Gender Msg UpdateDate ReadState", page.Select(m => {
                User u = r.S.U(m.From);
                return new object[] { m.Id, m.From == me ? 0 : 1, u.Sn, u.Nick, u.Gender, m.Msg, D(m.At), m.Read };
            })));
            foreach (Speed m in page) if (m.To == me) m.Read = 1;
            return body;
        }
        bool toMe = r.F("Type") != "0";
        var list = r.S.Speeds.Where(m => toMe ? m.To == me : m.From == me).OrderByDescending(m => m.Id).ToList();
        return Ok(E("TotalCount", list.Count), L("SpeedMsg", "MsgID UserSN Nick Gender Msg UpdateDate ReadState", list.Select(m => {
            User u = r.S.U(toMe ? m.From : m.To);
            return new object[] { m.Id, u.Sn, u.Nick, u.Gender, m.Msg, D(m.At), m.Read };
        })));
    }

    static string FamInfo(Req r)
    {
        Fam f = r.S.Fams.FirstOrDefault(x => x.Sn == FamOf(r));
        if (f == null || !Member(r, f.Sn)) return R(204);
        return Ok(E("FamName", f.Name), E("MasterName", r.S.U(f.Master).Nick), E("CreateTime", f.Created),
            E("MemberCount", r.S.Users.Count(u => u.Fam == f.Sn)), E("MemberCountLimit", f.Limit), E("Intro", f.Intro), E("FamLevel", f.Level),
            E("TeamWeekPoint", f.TeamWeek), E("TeamDayPoint", f.TeamDay), E("WeekPoint", f.WeekPoint), E("DayPoint", f.DayPoint),
            E("MemberGrade", r.Me.Grade), E("FamRank", f.Rank), E("FamExp", f.Exp), E("ReqExp", f.ReqExp), E("EmblemID", f.Emblem));
    }
}
