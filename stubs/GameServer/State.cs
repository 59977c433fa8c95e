// Stand-in for the game server's data: the state kept in memory, loaded from seed.json.
// Times are written "DAYS_AGO HH:mm:ss" (days before today), so seeded items fall on today's calendar.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

public class GameState
{
    public class User { public int Sn, Gender, Level = 1, Exp, Star, Den, Cash, Fam, Grade, Wall = 3, Alram, Location = 88, Emotion; public string Id, Pw, Nick, Color = "FFFFFF", Memo = ""; public bool Photo, Reviewed; }
    public class Group { public int Owner, Num; public string Name, Memo = ""; }
    public class Link { public int Owner, Sn, Group; }
    public class Couple { public int A, B; public string Date, Wedding; }
    public class Feed { public int Id, User, Owner, New; public string Code, At; public string[] Args = { "", "", "" }; }
    public class Post { public int Id, User, Icon; public string At, Text; }
    public class Speed { public int Id, From, To, Read; public string At, Msg; }
    public class Macro { public int User; public string Key, Text; }
    public class Note { public int Id, From, To, Read; public string At, Msg; }
    public class Fam { public int Sn, Master, Limit, Level, TeamWeek, TeamDay, WeekPoint, DayPoint, Rank, Exp, ReqExp, Emblem; public string Name, Created, Intro = ""; }
    public class Board { public int Id, Fam, User, Icon, Notice, Reads; public string At, Title, Msg; }
    public class Reply { public int Id, Post, User; public string At, Msg; }
    public class Rank { public int User, Sec, Ms; public string At; }

    public string AppVersion = "1.1.8";
    public int ResVersion;
    public List<User> Users = new List<User>();
    public List<Group> Groups = new List<Group>();
    public List<Link> Friends = new List<Link>(), Blocked = new List<Link>();
    public List<Couple> Couples = new List<Couple>();
    public List<Feed> Feeds = new List<Feed>();
    public List<Post> Posts = new List<Post>();
    public List<Speed> Speeds = new List<Speed>();
    public List<Macro> Macros = new List<Macro>();
    public List<Note> Notes = new List<Note>();
    public List<Fam> Fams = new List<Fam>();
    public List<Board> Boards = new List<Board>();
    public List<Reply> Replies = new List<Reply>();
    public List<Rank> Ranks = new List<Rank>();
    public Dictionary<string, int> Sessions = new Dictionary<string, int>();

    public static GameState Load(string path)
    {
        var opt = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, IncludeFields = true };
        return JsonSerializer.Deserialize<GameState>(File.ReadAllText(path), opt);
    }

    public User U(int sn) { return Users.FirstOrDefault(u => u.Sn == sn); }

    public static DateTime When(string at)
    {
        string[] p = at.Split(' ');
        return DateTime.Today.AddDays(-int.Parse(p[0])) + TimeSpan.Parse(p[1], CultureInfo.InvariantCulture);
    }

    public static string Now() { return "0 " + DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture); }

    public static int Next<T>(List<T> list, Func<T, int> id) { return list.Count == 0 ? 1 : list.Max(id) + 1; }
}
