// Stand-in for the game server's fairy-garden pages (FairyGarden/*.aspx) and the update files under
// Data/Update/ (the update list and the asset bundles it names), written from what src/ calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;

public static class GardenPages
{
    // Result codes: '0' ok, '1' bad parameters or the cell/flower does not allow it, '2' not logged
    // in, '4' no item left, '9' the user has no garden (the client shows its PC-login popup).
    const char OK = '0', BAD = '1', NOT_LOGIN = '2', NO_ITEM = '4', NO_GARDEN = '9';
    const int CELLS = 30, MAX_STEP = 3, CARES_PER_STEP = 3, MAX_BUGS = 5, EVENT_STEP = 3;
    // Item ids as ActionState.ItemIDToActionState reads them: 0 seed, 1 water, 2 red clay, 3 mineral, 4 iron.
    const int SEED = 0, WATER = 1, ITEM_KINDS = 5;
    const int CARE_POINT = 5, GROW_STEP = 10;
    const int NEED_WATER = 0, NEED_COMPOST = 1, NEED_WATCH = 2, RIPE = 3, NONE = 255;
    static readonly TimeSpan NeedDelay = TimeSpan.FromSeconds(60), DecayEvery = TimeSpan.FromMinutes(10), BugEvery = TimeSpan.FromMinutes(5);

    // Seed: flower kinds (a flower's ItemID is kind * 100 + step, one item-CSV row per step),
    // every new garden's items, bugs, points and flowers, and the users without a garden.
    static readonly (string File, string Name, int Type, int Color, int ColorCode, int Tendency)[] Kinds =
    {
        ("Rose", "Red Rose", 1, 1, 16711680, 1),
        ("Tulip", "Yellow Tulip", 1, 2, 16776960, 2),
    };
    const string ATLAS = "FlowerAtlas";
    static readonly int[] SeedItems = { 3, 5, 2, 1, 0 };
    const int SEED_BUGS = 3, SEED_POINT = 1200, GARDEN_SN_BASE = 70000;
    // cell, kind, cares, grow point, need (255 = none yet)
    static readonly (int Cell, int Kind, int Cares, int Grow, int Need)[] SeedFlowers =
    {
        (0, 1, 0, 50, NEED_WATER), (1, 2, 1, 60, NEED_COMPOST), (5, 1, 2, 40, NEED_WATCH),
        (7, 2, 6, 90, NONE), (12, 1, 3, 70, NONE),
    };
    static readonly HashSet<int> NoGardenUsers = new HashSet<int> { 4 };

    class Flower { public int SN, Cell, Kind, Cares, Grow, Need = NONE; public DateTime NeedAt, NeedSince; }
    class Garden { public int SN, Point, Bugs; public DateTime BugAt; public int[] Items; public Flower[] Cells = new Flower[CELLS]; }

    static readonly object Gate = new object();
    static readonly Dictionary<int, Garden> Gardens = new Dictionary<int, Garden>();
    static int _nextFlowerSN = 1;

    public static void Map(WebApplication app)
    {
        Page(app, "WMobileGardenInfo.aspx", (g, f, now) => Answer(OK, GardenInfo(g, now)));
        Page(app, "WMobileFlowerInfo.aspx", (g, f, now) => Answer(OK, new Dictionary<string, object> {
            ["FlowerInfo"] = g.Cells.Where(c => c != null && (!f.ContainsKey("FlowerSN") || f["FlowerSN"] == c.SN.ToString()))
                .Select(c => FlowerJson(c, now)).ToList() }));
        Page(app, "WMobileGardenItemList.aspx", (g, f, now) => !SameGarden(g, f) ? Code(BAD) : Answer(OK, new Dictionary<string, object> {
            ["Item"] = Enumerable.Range(0, ITEM_KINDS).Select(i => new Dictionary<string, object> { ["ItemID"] = i, ["RemainCount"] = g.Items[i] }).ToList() }));
        Page(app, "WMobileGardenBugKill.aspx", (g, f, now) => {
            if (!SameGarden(g, f) || g.Bugs == 0) return Code(BAD);
            g.Bugs--;
            return Answer(OK, new Dictionary<string, object> { ["BugCount"] = g.Bugs });
        });
        Page(app, "WMobileFlowerSeed.aspx", Seed);
        Page(app, "WMobileFlowerWater.aspx", (g, f, now) => Care(g, f, now, NEED_WATER, WATER));
        Page(app, "WMobileFlowerFertilizer.aspx", (g, f, now) => {
            int item = Int(f, "ItemID");
            return item < 2 || item >= ITEM_KINDS ? Code(BAD) : Care(g, f, now, NEED_COMPOST, item);
        });
        Page(app, "WMobileFlowerWatch.aspx", (g, f, now) => Care(g, f, now, NEED_WATCH, -1));
        Page(app, "WMobileFlowerHarvest.aspx", Harvest);

        app.MapGet("/Data/Update/{**path}", (string path) => {
            string name = path.Split('/').Last();
            if (name == "asset_res_update.txt") return Results.Text(UpdateList(), "text/plain", Encoding.UTF8);
            foreach (var b in Bundles)
                if (name == b.Name + "_android." + b.Ext) return Results.Bytes(Zip(b.Entries()), "application/octet-stream");
            return Results.NotFound();
        });
    }

    static void Page(WebApplication app, string page, Func<Garden, Dictionary<string, string>, DateTime, string> handler)
    {
        app.MapPost("/FairyGarden/" + page, async (HttpContext ctx) => {
            int? user = GameServerApp.UserOf(ctx);
            if (user == null) return Results.Text(NOT_LOGIN.ToString(), "text/plain", Encoding.UTF8);
            var form = await ReadForm(ctx);
            lock (Gate)
            {
                if (NoGardenUsers.Contains(user.Value)) return Results.Text(NO_GARDEN.ToString(), "text/plain", Encoding.UTF8);
                DateTime now = DateTime.UtcNow;
                Garden g = GardenOf(user.Value, now);
                Tick(g, now);
                return Results.Text(handler(g, form, now), "text/plain", Encoding.UTF8);
            }
        });
    }

    // The client posts a urlencoded form, or the text "0" when it has no fields.
    static async Task<Dictionary<string, string>> ReadForm(HttpContext ctx)
    {
        IEnumerable<KeyValuePair<string, StringValues>> pairs = ctx.Request.HasFormContentType
            ? await ctx.Request.ReadFormAsync()
            : QueryHelpers.ParseQuery(await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync());
        var form = new Dictionary<string, string>();
        foreach (var kv in pairs)
            if (kv.Key.Trim().Length > 0) form[kv.Key.Trim()] = kv.Value.ToString().Trim();
        return form;
    }

    static Garden GardenOf(int user, DateTime now)
    {
        if (Gardens.TryGetValue(user, out Garden g)) return g;
        g = new Garden { SN = GARDEN_SN_BASE + user, Point = SEED_POINT, Bugs = SEED_BUGS, BugAt = now, Items = (int[])SeedItems.Clone() };
        foreach (var s in SeedFlowers)
            g.Cells[s.Cell] = new Flower { SN = _nextFlowerSN++, Cell = s.Cell, Kind = s.Kind, Cares = s.Cares, Grow = s.Grow,
                Need = s.Need, NeedSince = now, NeedAt = s.Need == NONE ? now + NeedDelay : now };
        Gardens[user] = g;
        return g;
    }

    // Time passes lazily: bugs come back one per BugEvery up to MAX_BUGS, and a cared flower
    // asks for its next care (water, compost, watch in turn) NeedDelay after the last one.
    static void Tick(Garden g, DateTime now)
    {
        if (g.Bugs >= MAX_BUGS) g.BugAt = now;
        while (g.Bugs < MAX_BUGS && now - g.BugAt >= BugEvery) { g.Bugs++; g.BugAt += BugEvery; }
        foreach (var f in g.Cells)
            if (f != null && f.Need == NONE && Step(f) < MAX_STEP && now >= f.NeedAt) { f.Need = f.Cares % 3; f.NeedSince = f.NeedAt; }
    }

    static int Step(Flower f) => Math.Min(MAX_STEP, 1 + f.Cares / CARES_PER_STEP);
    static int ItemOf(Flower f) => f.Kind * 100 + Step(f);
    static int ActionState(Flower f) => Step(f) == MAX_STEP ? RIPE : f.Need;
    // A flower waiting for care loses 5 grow points for every DecayEvery it waits.
    static int GrowPoint(Flower f, DateTime now) =>
        f.Need == NONE ? f.Grow : Math.Max(0, f.Grow - 5 * (int)((now - f.NeedSince).Ticks / DecayEvery.Ticks));

    static Dictionary<string, object> GardenInfo(Garden g, DateTime now) => new Dictionary<string, object> {
        ["GardenInfo"] = new Dictionary<string, object> {
            ["GardenSN"] = g.SN, ["GardenPoint"] = g.Point, ["EventStep"] = EVENT_STEP, ["BugCount"] = g.Bugs,
            ["Rank"] = g.Point == 0 ? -1 : 1 + Gardens.Values.Count(o => o.Point > g.Point) },
        ["FlowerInfo"] = g.Cells.Where(c => c != null).Select(c => FlowerJson(c, now)).ToList(),
    };

    static Dictionary<string, object> FlowerJson(Flower f, DateTime now) => new Dictionary<string, object> {
        ["CellIndex"] = f.Cell, ["ItemID"] = ItemOf(f), ["FlowerSN"] = f.SN, ["Grade"] = Step(f),
        ["GrowPoint"] = GrowPoint(f, now), ["ActionState"] = ActionState(f),
    };

    static string Seed(Garden g, Dictionary<string, string> f, DateTime now)
    {
        int cell = Int(f, "Cell");
        if (!SameGarden(g, f) || cell < 0 || cell >= CELLS || g.Cells[cell] != null) return Code(BAD);
        if (g.Items[SEED] <= 0) return Code(NO_ITEM);
        g.Items[SEED]--;
        var fl = new Flower { SN = _nextFlowerSN++, Cell = cell, Grow = 50, NeedAt = now + NeedDelay };
        fl.Kind = (fl.SN - 1) % Kinds.Length + 1;
        g.Cells[cell] = fl;
        return Answer(OK, new Dictionary<string, object> { ["Action"] = new Dictionary<string, object> {
            ["CellIndex"] = cell, ["FlowerItemID"] = ItemOf(fl), ["FlowerSN"] = fl.SN, ["Grade"] = Step(fl),
            ["GrowPoint"] = fl.Grow, ["ItemID"] = SEED, ["RemainCount"] = g.Items[SEED] } });
    }

    // Water, compost and watch: the flower must be asking for that care; water and compost use up
    // the item. Watch answers the flower's ItemID (the client shows it), the others the item used.
    static string Care(Garden g, Dictionary<string, string> f, DateTime now, int need, int item)
    {
        Flower fl = FlowerOf(g, f);
        if (fl == null || ActionState(fl) != need) return Code(BAD);
        if (item >= 0 && g.Items[item] <= 0) return Code(NO_ITEM);
        if (item >= 0) g.Items[item]--;
        fl.Grow = Math.Min(100, GrowPoint(fl, now) + GROW_STEP);
        fl.Cares++;
        fl.Need = NONE;
        fl.NeedAt = now + NeedDelay;
        g.Point += CARE_POINT;
        var action = new Dictionary<string, object> {
            ["CellIndex"] = fl.Cell, ["FlowerSN"] = fl.SN, ["Grade"] = Step(fl), ["GrowPoint"] = fl.Grow,
            ["ItemID"] = item >= 0 ? item : ItemOf(fl), ["GetGardenPoint"] = CARE_POINT };
        if (item >= 0) action["RemainCount"] = g.Items[item];
        return Answer(OK, new Dictionary<string, object> { ["Action"] = action });
    }

    // FlowerState as Emoticon shows it: 0 lost (dead or not ripe), 1 medium, 2 perfect.
    static string Harvest(Garden g, Dictionary<string, string> f, DateTime now)
    {
        Flower fl = FlowerOf(g, f);
        if (fl == null) return Code(BAD);
        int grow = GrowPoint(fl, now);
        int state = grow == 0 || Step(fl) < MAX_STEP ? 0 : grow >= 70 ? 2 : 1;
        int point = state * 50;
        g.Cells[fl.Cell] = null;
        g.Point += point;
        var action = new Dictionary<string, object> { ["CellIndex"] = fl.Cell, ["FlowerSN"] = fl.SN, ["FlowerState"] = state };
        if (point > 0) action["GetGardenPoint"] = point;
        return Answer(OK, new Dictionary<string, object> { ["Action"] = action });
    }

    static bool SameGarden(Garden g, Dictionary<string, string> f) => Int(f, "GardenSN") == g.SN;
    static Flower FlowerOf(Garden g, Dictionary<string, string> f)
    {
        if (!SameGarden(g, f)) return null;
        int sn = Int(f, "FlowerSN");
        return g.Cells.FirstOrDefault(c => c != null && c.SN == sn);
    }
    static int Int(Dictionary<string, string> f, string key) => f.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : -1;
    static string Code(char code) => code.ToString();
    static string Answer(char code, object json) => code + JsonSerializer.Serialize(json);

    // Update list as FairyLoading/FlowerContoler parse it: header row, "\n" line ends, a final
    // newline (CSVReader drops the last split piece). The client builds each bundle's URL as
    // UPDATE + filename + "_android." + ext and does not use dir.
    static readonly (string Name, string Dir, int Index, string Ext, Func<Dictionary<string, string>> Entries)[] Bundles =
    {
        ("ItemContainer", "Item", 1, "unity3d", () => new Dictionary<string, string> { ["fairy_garden_Item_mobile"] = ItemCsv() }),
        ("Flower", "Flower", 2, "unity3d", () => new Dictionary<string, string> { [ATLAS] = AtlasSprites() }),
    };

    static string UpdateList()
    {
        var sb = new StringBuilder("filename,dir,index,ext\n");
        foreach (var b in Bundles) sb.Append(b.Name).Append(',').Append(b.Dir).Append(',').Append(b.Index).Append(',').Append(b.Ext).Append('\n');
        return sb.ToString();
    }

    // Item rows as ItemContainer reads them; Flower finds a row by pcno (the flower's ItemID) and
    // draws sprite filename_step_type_color_state from the atlas named in the last column.
    static string ItemCsv()
    {
        var sb = new StringBuilder("mobileno,pcno,name,filename,step,type,color,defaultstep,colorcode,tendency,atlas\n");
        int row = 0;
        for (int k = 1; k <= Kinds.Length; k++)
            for (int step = 1; step <= MAX_STEP; step++)
            {
                var kind = Kinds[k - 1];
                sb.Append(string.Join(",", row++, k * 100 + step, kind.Name, kind.File, step, kind.Type, kind.Color, 1, kind.ColorCode, kind.Tendency, ATLAS)).Append('\n');
            }
        return sb.ToString();
    }

    // The Flower bundle's atlas: one sprite name a line, every step and grow state (1 to 6).
    // The atlas as a one-line layout (the engine stand-in's prefab form): a UIAtlas with its sprite names.
    static string AtlasSprites()
    {
        var names = new List<string>();
        foreach (var kind in Kinds)
            for (int step = 1; step <= MAX_STEP; step++)
                for (int state = 1; state <= 6; state++)
                    names.Add(kind.File + "_" + step + "_" + kind.Type + "_" + kind.Color + "_" + state);
        return ATLAS + " : UIAtlas sprites=" + string.Join(",", names) + "\n";
    }

    static byte[] Zip(Dictionary<string, string> entries)
    {
        var ms = new MemoryStream();
        using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            foreach (var e in entries)
                using (var w = new StreamWriter(zip.CreateEntry(e.Key).Open(), new UTF8Encoding(false)))
                    w.Write(e.Value);
        return ms.ToArray();
    }
}
