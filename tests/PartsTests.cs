// Job 17: the helper classes callers use, each run from a short example where nothing in src/
// calls it yet, or as its callers use it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using HTMLEngine;
using UnityEngine;
using Xunit;
using static Harness;

/// <summary>
/// Records, in order, which ORTimer messages reach its GameObject: the three standard ones and
/// "Done", which is used as a custom completion message.
/// </summary>
public class TimerListener : MonoBehaviour
{
	public readonly List<string> Heard = new List<string>();
	void OnTimerTick(ORTimer t) { Heard.Add("tick"); }
	void OnTimerPatternComplete(ORTimer t) { Heard.Add("pattern"); }
	void OnTimerComplete(ORTimer t) { Heard.Add("complete"); }
	void Done(ORTimer t) { Heard.Add("done"); }
}

public class PartsTests
{
	[Fact]
	public void EveryExecuteFormTicksAndCompletesThenDestroysItsTimer()
	{
		Start();
		GameObject g = new GameObject("Listener");
		var heard = g.AddComponent<TimerListener>().Heard;
		GameObject[] all = { g };
		var timers = new List<ORTimer> {
			ORTimer.Execute(g), ORTimer.Execute(g, "Done"), ORTimer.Execute(g, 0.05f, "Done"), ORTimer.Execute(g, 0.05f, 2, "Done"),
			ORTimer.Execute("T", g), ORTimer.Execute("T", g, "Done"), ORTimer.Execute("T", g, 0.05f, "Done"), ORTimer.Execute("T", g, 0.05f, 2, "Done"),
			ORTimer.Execute(all), ORTimer.Execute(all, "Done"), ORTimer.Execute(all, 0.05f, "Done"), ORTimer.Execute(all, 0.05f, 2, "Done"),
			ORTimer.Execute("T", all), ORTimer.Execute("T", all, "Done"), ORTimer.Execute("T", all, 0.05f, "Done"), ORTimer.Execute("T", all, 0.05f, 2, "Done") };
		Assert.Equal(8, timers.Count(t => t.name == "T"));
		// A destroyed timer compares equal to null under Unity's ==, so this waits until every
		// timer has been destroyed.
		Until(() => timers.All(t => t == null));
		// The 20 ticks fit one per timer plus a second for each of the four count-2 timers. The
		// four forms without a message name send OnTimerComplete, and the other twelve send
		// "Done".
		Assert.Equal((20, 4, 12), (heard.Count(h => h == "tick"), heard.Count(h => h == "complete"), heard.Count(h => h == "done")));

		// Pattern mode: a tick per step, the pattern message and one count per pass.
		heard.Clear();
		// Two intervals with a count of 2 give two passes of two ticks. Each pass ends with the
		// pattern message, and the second pass is followed by completion.
		ORTimer pattern = ORTimer.CreateInstance("Pattern");
		pattern.mode = ORTimerMode.PatternEvent;
		pattern.intervals = new[] { 0.05f, 0.1f };
		pattern.listeners = all;
		pattern.count = 2;
		pattern.StartTimer();
		Until(() => pattern == null);
		Assert.Equal("tick tick pattern tick tick pattern complete", string.Join(" ", heard));

		// Stop keeps the count, Reset clears it, and a kept timer stays after completing.
		heard.Clear();
		ORTimer kept = ORTimer.Execute(g, 0.05f, 2, "Done");
		// With destroyOnComplete off, the timer object stays after it finishes.
		kept.destroyOnComplete = false;
		Until(() => kept.currentCount == 1);
		// Stopped after its first tick, the timer keeps count 1 and does not run on during the 0.2
		// wait.
		kept.StopTimer();
		GameHost.Wait(0.2);
		Assert.Equal((1f, false), (kept.currentCount, kept.isRunning));
		// ResetTimer clears the count, so the restart runs both counts again. The heard list is
		// therefore the first tick, two more ticks and "Done".
		kept.ResetTimer();
		kept.StartTimer();
		Until(() => !kept.isRunning);
		GameHost.Wait(0.1);
		// currentCount is a float, and the timer still exists after completing.
		Assert.Equal((2f, true), (kept.currentCount, kept != null));
		Assert.Equal("tick tick tick done", string.Join(" ", heard));
	}

	[Fact]
	public void TimersFeedThePerformanceCounters()
	{
		PerformanceMonitor.Clear();
		using (new Timer("load")) Thread.Sleep(20);
		using (new Timer("load")) Thread.Sleep(5);
		using (new Timer("another")) { }
		var counters = PerformanceMonitor.Counters;
		// Counters come back ordered by name, "another" before "load".
		Assert.Equal(new[] { "another", "load" }, counters.Select(c => c.Name));
		PerformanceMonitor.Counter load = counters[1];
		Assert.Equal(2, load.Count);
		// Max comes from the 20 ms sleep and Last from the 5 ms one. Time, the running total, is
		// at least their sum, less 1 to allow for rounding.
		Assert.True(load.Max >= 20000 && load.Last >= 5000 && load.Time >= load.Max + load.Last - 1);
		// Average is Time divided by the count of 2.
		Assert.Equal(load.Time / 2f, load.Average);
		PerformanceMonitor.Clear();
		Assert.Empty(PerformanceMonitor.Counters);
	}

	[Fact]
	public void CsvRowsAreKeyedByTheHeaderRow()
	{
		// The header row gives the keys, and the space after its comma is not part of the "kind"
		// key. The last line, "unfinished", is not returned as a row, which leaves 2.
		ArrayList rows = CSVReader.parsingCSV("name, kind\nrose,1\nlily,2\nunfinished");
		Assert.Equal(2, rows.Count);
		Assert.Equal("lily", ((IDictionary)rows[1])["name"]);
		Assert.Equal("2", ((IDictionary)rows[1])["kind"]);
		// A separator can be passed in. A third field has no header, so y still reads 2.
		Assert.Equal("b", ((IDictionary)CSVReader.parsingCSV("x;y\na;b\n", ';')[0])["y"]);
		Assert.Equal("2", ((IDictionary)CSVReader.parsingCSV("x,y\n1,2,3\n")[0])["y"]);

		// readerCSV loads a named file from RESOURCES_DIR under Resources.Root. The root points at
		// a fresh temp folder for the read and is restored in finally, and non-ASCII text comes
		// through intact.
		string root = Resources.Root, dir = Path.Combine(Path.GetTempPath(), "csv-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, FairyContext.RESOURCES_DIR));
		File.WriteAllText(Path.Combine(dir, FairyContext.RESOURCES_DIR, "list.csv"), "id,name\n7,꽃\n");
		Resources.Root = dir;
		try { Assert.Equal("꽃", ((IDictionary)CSVReader.parsingCSV(CSVReader.readerCSV("list"))[0])["name"]); }
		finally { Resources.Root = root; }

		// FormatDate keeps only the date part, and DecTOHex(255) gives upper-case "FF".
		Assert.Equal("2013-01-05", Utils.FormatDate("2013-01-05 10:00:00"));
		Assert.Equal("FF", Utils.DecTOHex(255));
	}

	[Fact]
	public void ExpPercentagesViewHistoryAndTheHandOffBuffer()
	{
		Start();
		// Level and experience are both passed as strings, and the percentages come back as
		// floats.
		Assert.Equal(24f, DataManager.Instance.getExpLevelData("5", "120"));
		Assert.Equal(13f, DataManager.Instance.getExpLevelData("3", "40"));
		Assert.Equal(10f, DataManager.Instance.getStudioExpLevelData("3", "2500"));

		// The hand-off buffer gives back "first" once and then null; "second" never comes back.
		DataManager.Instance.addCashData("first");
		DataManager.Instance.addCashData("second");
		Assert.Equal("first", DataManager.Instance.getCashData());
		Assert.Null(DataManager.Instance.getCashData());

		GameObject a = new GameObject("A"), b = new GameObject("B");
		// Pushing a again while it is already on the stack adds nothing: peek shows b, the pops
		// give b then a, and an empty stack pops null.
		GameManager.Instance.PushViewObject(a);
		GameManager.Instance.PushViewObject(b);
		GameManager.Instance.PushViewObject(a);
		Assert.Same(b, GameManager.Instance.PeekViewObject());
		Assert.Equal(new[] { b, a, null }, new[] { GameManager.Instance.PopViewObject(), GameManager.Instance.PopViewObject(), GameManager.Instance.PopViewObject() });
	}

	[Fact]
	public void PrefsKeepEachSettingTheSearchHistoryAndTheSpeedMacros()
	{
		Start();
		PrefsManager prefs = PrefsManager.Instance;
		// Without saved values, the macro list holds the SPEED_MACRO defaults. Setting key "2"
		// changes only that entry.
		Assert.Equal(UError.SPEED_MACRO.Values.ToArray(), prefs.getSpeedMacroList().Values.Cast<string>().ToArray());
		prefs.setSpeedMacroList("2", "맛집 가자");
		Assert.Equal("맛집 가자", prefs.getSpeedMacroList()["2"]);
		Assert.Equal(UError.SPEED_MACRO[3], prefs.getSpeedMacroList()["3"]);

		// After 25 names, only n4 to n24 remain, 21 in all. Adding n10 again moves it to index 20
		// with no second copy.
		for (int i = 0; i < 25; i++) prefs.addSearchHistoryNick("n" + i);
		prefs.addSearchHistoryNick("n10");
		ArrayList history = prefs.getSearchHistoryNick();
		// The oldest name goes once more than 20 are kept, and a repeated name moves to the end.
		Assert.Equal((21, "n4", "n10", 1), (history.Count, history[0], history[20], history.Cast<string>().Count(n => n == "n10")));

		prefs.setUserNick("별빛");
		prefs.setItemContainer("a,b\n1,2\n");
		// An empty den reads back as "0".
		prefs.setUserDen("");
		prefs.setReviewActive(false);
		prefs.setUpdate(true);
		Assert.Equal(("별빛", "a,b\n1,2\n", "0", false, true), (prefs.getUserNick(), prefs.getItemContainer(), prefs.getUserDen(), prefs.getReviewActive(), prefs.getisUpdate()));
		Assert.Equal((3, "0", ""), (prefs.getWallPaperSeq(), prefs.getPublisher(), prefs.getGCM()));
	}

	[Fact]
	public void ToastsPopupsAndProgressComeAndGo()
	{
		ToLogin();
		GameObject panel = GameObject.Find("Panel");
		Toast toast = new Toast();
		toast.init();
		toast.MakeToast(panel, Toast.TYPE.SPEED);
		// The SPEED toast shows the TOAST_SPEED_MSG_COME text.
		Assert.Equal(UError.getEMessage(UError.TOAST_SPEED_MSG_COME), GameObject.Find("Toast(Clone)/Content").GetComponent<UILabel>().text);
		bool faded = false;
		toast.MakeToast02(panel, "saved", t => faded = true);
		Assert.Equal("saved", GameObject.Find("Toast_02(Clone)/Content").GetComponent<UILabel>().text);
		// The callback passed to MakeToast02 must have run, and both toasts must be gone.
		Until(() => faded && GameObject.Find("Toast_02(Clone)") == null && GameObject.Find("Toast(Clone)") == null);

		var answers = new List<UIPopupState>();
		// Hooks the popup's click delegate to record the answer, lets a frame pass, runs the
		// command with % replaced by the clone name, then waits for the popup to go.
		void Answer(UIPopup popup, string name, string command)
		{
			popup.SetClickDelegate(answers.Add);
			Engine.Frame();
			Do(command.Replace("%", name));
			Until(() => GameObject.Find(name) == null);
		}
		// A UError code opens PopupM2 and a plain string opens Popup2Button. Submit gives SUBMIT;
		// Cancel, the cover and Escape on a two-button popup give CANCEL; Escape on the one-button
		// popup gives SUBMIT.
		Answer(UIPopup.makeTwoMessagePopup(UError.NOT_IPT_PASS), "PopupM2(Clone)", "click %/Submit");
		Answer(UIPopup.makeTwoMessagePopup(UError.NOT_IPT_PASS), "PopupM2(Clone)", "click %/Cancel");
		Answer(UIPopup.makeTwoMessagePopup("leave?"), "Popup2Button(Clone)", "click %/Cover");
		Answer(UIPopup.makeTwoMessagePopup("leave?"), "Popup2Button(Clone)", "key Escape");
		Answer(UIPopup.makeOneMessagePopup(UError.NOT_IPT_PASS), "PopupM1(Clone)", "key Escape");
		Assert.Equal(new[] { UIPopupState.SUBMIT, UIPopupState.CANCEL, UIPopupState.CANCEL, UIPopupState.CANCEL, UIPopupState.SUBMIT }, answers);

		ProgressManager progress = ProgressManager.Instance;
		// Stopping everything first clears progress left by earlier steps, so the ids start at 0
		// and rise by 1 per call.
		progress.StopAllprogress();
		Assert.Equal((0, 1, 2), (progress.MakeProgress(panel), progress.MakeProgress(panel), progress.MakeProgress(panel)));
		progress.StopProgress(1);
		// Each StopProgress removes only the progress with that id, over later frames, and
		// isProgress stays true while any is left.
		Until(() => panel.GetComponentsInChildren<UIProgress>().Length == 2);
		progress.StopProgress(2);
		Until(() => panel.GetComponentsInChildren<UIProgress>().Length == 1);
		Assert.True(progress.isProgress());
		progress.StopAllprogress();
		Until(() => panel.GetComponentsInChildren<UIProgress>().Length == 0);
		Assert.False(progress.isProgress());
	}

	[Fact]
	public void PooledCollectionsComeBackEmpty()
	{
		// Dispose gives the list back to the pool, and the next Acquire returns the same instance,
		// emptied.
		PList<string> list = OP<PList<string>>.Acquire();
		list.Add("a");
		list.Add(null);
		list.Add("b");
		// ToString wraps each item in brackets, writes null as [null] and joins the items with
		// commas.
		Assert.Equal("[a],[null],[b]", list.ToString());
		list.Dispose();
		PList<string> again = OP<PList<string>>.Acquire();
		Assert.Same(list, again);
		Assert.Equal(0, again.Count);
		again.Dispose();

		// The ignore-case dictionary finds "WIDTH" under "Width" and gives 0 for a missing key,
		// while PDictionary gives null for a missing key. The using blocks dispose both.
		using (PIgnoreCaseDictionary<int> sizes = OP<PIgnoreCaseDictionary<int>>.Acquire())
		using (PDictionary<string, string> names = OP<PDictionary<string, string>>.Acquire())
		{
			sizes["Width"] = 3;
			names["a"] = "b";
			Assert.Equal((3, 0, "b", null), (sizes["WIDTH"], sizes["height"], names["a"], names["c"]));
		}
	}

	[Fact]
	public void SmallWidgetsDoTheirPart()
	{
		Start();
		GameObject source = new GameObject("Source");
		Camera sourceCamera = source.AddComponent<Camera>();
		GameObject view = new GameObject("View");
		UIViewport viewport = view.AddComponent<Camera>().gameObject.AddComponent<UIViewport>();
		viewport.sourceCamera = sourceCamera;
		viewport.topLeft = new GameObject("TL").transform;
		viewport.topLeft.position = new Vector3(-0.6f, 0.5f, 0);
		viewport.bottomRight = new GameObject("BR").transform;
		viewport.bottomRight.position = new Vector3(0.6f, -0.5f, 0);
		// After one frame, the viewport's camera rect is set from topLeft and bottomRight as seen
		// by sourceCamera. x and width are rounded to three places before comparing.
		Engine.Frame();
		Rect rect = view.GetComponent<Camera>().rect;
		Assert.Equal((0.0f, 0.25f, 1.0f, 0.5f, 0.5f), ((float)Math.Round(rect.x, 3), rect.y, (float)Math.Round(rect.width, 3), rect.height, view.GetComponent<Camera>().orthographicSize));

		GameObject pad = new GameObject("Pad");
		onClickTest test = pad.AddComponent<onClickTest>();
		(test.obj, test.br, test.lable) = (pad.AddComponent<UITexture>(), new GameObject("Brush").AddComponent<UITexture>(), new GameObject("X").AddComponent<UILabel>());
		test.br.mainTexture = new Texture2D(100, 100);
		Engine.Frame();
		// Clicking the pad writes the mouse x into the label and leaves obj with a texture 960
		// wide.
		Do("click Pad");
		Assert.Equal((Input.mousePosition.x.ToString(), 960), (test.lable.text, test.obj.mainTexture.width));

		GameObject popup = new GameObject("Popup");
		new GameObject("Close").AddComponent<OnClose>().mPopUp = popup;
		// OnClose destroys mPopUp on click, and a destroyed object compares equal to null.
		Do("click Close");
		Assert.True(popup == null);

		EntryItem entry = new GameObject("Entry").AddComponent<EntryItem>();
		(entry.mspGender, entry.mlbNick, entry.mlbLocation) = (entry.gameObject.AddComponent<UISprite>(), new GameObject("Nick").AddComponent<UILabel>(), new GameObject("Where").AddComponent<UILabel>());
		(entry.Gender, entry.Nick, entry.Location) = ("0", "Tester", "1");
		// Gender "0" reads back as Icon_Gender_M and sizes the sprite to 13 by 20, and Location
		// "1" reads back as "Broadcast".
		Assert.Equal(("Icon_Gender_M", new Vector3(13, 20, 0), "Tester", "Broadcast"), (entry.Gender, entry.mspGender.transform.localScale, entry.mlbNick.text, entry.Location));

		SearchHistoryItem item = new GameObject("History").AddComponent<SearchHistoryItem>();
		item.mlbNick = new GameObject("HistoryNick").AddComponent<UILabel>();
		item.mlbNick.text = "Friendly";
		item.mEvent = item.gameObject.AddComponent<UIEventListener>();
		string picked = null;
		// A click calls the callback with the item's GameObject and the nick from its label.
		item.mCallBackListener = (go, nick) => picked = go.name + " " + nick;
		Engine.Frame();
		Do("click History");
		Assert.Equal("History Friendly", picked);

		Assert.Equal(UISprite.Type.Tiled, new GameObject("Tiles").AddComponent<UITiledSprite>().type);
		UILabel fps = new GameObject("Fps").AddComponent<UILabel>();
		fps.gameObject.AddComponent<FramesPerSecond>();
		// FramesPerSecond writes a positive rate into the label on its own object once it has
		// measured one.
		Until(() => fps.text != "" && float.Parse(fps.text) > 0);
	}
}
