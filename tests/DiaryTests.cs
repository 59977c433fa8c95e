// Job 8: my feed (MyFeedList) and the diary (Diary, DiaryTable, DiaryItem, DiaryList).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Harness;

/// <summary>
/// Each test starts the app with Harness, drives it with Do and Escape, waits with Until for what
/// takes frames to appear, and finds UI objects by path.
/// </summary>
public class DiaryTests
{
	/// <summary>Escape goes up the frame after it goes down.</summary>
	static void Escape() { Do("key Escape"); Engine.Frame(); }

	/// <summary>
	/// Returns the named object's direct children that carry a T, in transform order; children
	/// without one are skipped.
	/// </summary>
	static List<T> Rows<T>(string grid) where T : Component
	{
		return GameObject.Find(grid).transform.Cast<Transform>().Select(t => t.GetComponent<T>()).Where(c => c != null).ToList();
	}

	/// <summary>The calendar's 42 cells in order.</summary>
	static List<DiaryItem> Cells() { return Rows<DiaryItem>("Diary(Clone)/Table").OrderBy(c => c.name, StringComparer.Ordinal).ToList(); }

	/// <summary>
	/// The index is the weekday of the month's 1st (Sunday is 0) plus the day minus one, so a month
	/// starting on Wednesday (3) puts the 10th in cell 12.
	/// </summary>
	static DiaryItem Day(DateTime d) { return Cells()[(int)new DateTime(d.Year, d.Month, 1).DayOfWeek + d.Day - 1]; }

	[Fact]
	public void MyFeedShowsTodaysFeedsFromTheTemplatesOrTheEmptyLabel()
	{
		ToMainScreen("tester", DataManager.NEXT_EVENT.FEED);
		// Waits until both of the tester's rows exist; they come newest first, as the dates below
		// show.
		Until(() => Rows<FeedItem>("MyFeedList(Clone)/Grid").Count == 2);
		Engine.Frame();
		List<FeedItem> rows = Rows<FeedItem>("MyFeedList(Clone)/Grid");
		string today = DateTime.Today.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
		Assert.Equal(new[] { "You reached level 5", "Friendly got a new item: Star Shoes" }, rows.Select(r => r.mlbText.text));
		Assert.Equal(new[] { today + "\n09:10:00", today + "\n08:00:00" }, rows.Select(r => r.mlbDate.text));
		Assert.Equal("Tester", GameObject.Find("MyFeedList(Clone)/Nick").GetComponent<UILabel>().text);
		Assert.False(GameObject.Find("MyFeedList(Clone)/NotFeed").GetComponent<UILabel>().enabled);
		Escape();
		Assert.Null(GameObject.Find("MyFeedList(Clone)"));
		Assert.NotNull(GameObject.Find("Panel/BottmMenu(Clone)"));

		// The friend has no feeds, so the test waits for the empty label instead and leaves by
		// Close rather than Escape.
		ToMainScreen("friend", DataManager.NEXT_EVENT.FEED);
		UILabel empty = GameObject.Find("MyFeedList(Clone)/NotFeed").GetComponent<UILabel>();
		Until(() => empty.enabled);
		Assert.Empty(Rows<FeedItem>("MyFeedList(Clone)/Grid"));
		Do("click MyFeedList(Clone)/Close");
		Assert.Null(GameObject.Find("MyFeedList(Clone)"));
		Assert.NotNull(GameObject.Find("Panel/BottmMenu(Clone)"));
	}

	/// <summary>The shown month: cells from its first weekday, weekend colours, today, the 5- or 6-line background.</summary>
	static void AssertMonth(DateTime month)
	{
		Assert.Equal(month.Year.ToString(), GameObject.Find("Diary(Clone)/Year").GetComponent<UILabel>().text);
		Assert.Equal(month.Month.ToString(), GameObject.Find("Diary(Clone)/Month").GetComponent<UILabel>().text);
		int start = (int)new DateTime(month.Year, month.Month, 1).DayOfWeek, days = DateTime.DaysInMonth(month.Year, month.Month);
		List<DiaryItem> cells = Cells();
		// Exactly the cells from start to start + days − 1 are active, and the rest of the 42 are
		// hidden.
		Assert.Equal(Enumerable.Range(start, days), cells.Where(c => c.gameObject.activeSelf).Select(c => cells.IndexOf(c)));
		for (int i = start; i < start + days; i++)
		{
			// DayOfWeek counts from Sunday, so column 6 is Saturday and column 0 is Sunday, each
			// with its own colour prefix; weekdays have none.
			string colour = i % 7 == 6 ? "[1e620b]" : i % 7 == 0 ? "[b41917]" : "";
			Assert.Equal(colour + (i - start + 1), cells[i].mlbDay.text);
			// Comparing the month alone is enough, since the test never moves more than five
			// months from now.
			bool today = month.Month == DateTime.Now.Month && i - start + 1 == DateTime.Now.Day;
			Assert.Equal(today, cells[i].mspColum.enabled && cells[i].mspColum.spriteName == "Diary_Monthly_Today");
		}
		// More than 35 cells needs a sixth row: a month starting on Saturday (6) with 31 days uses
		// 37 cells.
		Assert.Equal(start + days > 35 ? "Diary_Monthly" : "Diary_Monthly_5line", GameObject.Find("Diary(Clone)/Background").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void DiaryLaysOutTheMonthWithMarksAnniversariesAndSteps()
	{
		DateTime now = DateTime.Now, first = new DateTime(now.Year, now.Month, 1);
		Start();
		GameState.Couple couple = State.Couples[0];
		string date = couple.Date, wedding = couple.Wedding;
		// Couple day 100 falls on the 1st, the first wedding anniversary on the 15th.
		couple.Date = (DateTime.Today - first.AddDays(-100)).Days + " 00:00:00";
		couple.Wedding = (DateTime.Today - first.AddDays(14).AddYears(-1)).Days + " 00:00:00";
		// The couple's dates are restored in finally, so a failed assertion doesn't carry them
		// into other tests.
		try
		{
			ToMainScreen("tester");
			Do("click BottmMenu/Diary");
			AssertMonth(now);
			Until(() => Day(now).isFeed && Day(first).mspAnni.gameObject.activeSelf);
			DiaryItem today = Day(now);
			Assert.True(today.isPost && today.mspPostIcon.gameObject.activeSelf && today.mspNewIcon.gameObject.activeSelf);
			Assert.Equal("2", today.mlbFeedCount.text);
			DateTime threeAgo = now.AddDays(-3);
			// This is checked only when three days back is still in the shown month; such a day is
			// marked but shows no count or new icon.
			if (threeAgo.Month == now.Month)
			{
				Assert.True(Day(threeAgo).isFeed);
				Assert.False(Day(threeAgo).mlbFeedCount.gameObject.activeSelf || Day(threeAgo).mspNewIcon.gameObject.activeSelf);
			}
			Until(() => Day(first.AddDays(14)).mspAnni.gameObject.activeSelf);
			Assert.Equal(new[] { 1, 15 }, Cells().Where(c => c.mspAnni.gameObject.activeSelf).Select(c => c.mDay));
			Assert.Equal("Diary_Icon_2", Day(first).mspAnni.spriteName);
			Assert.Equal("Diary_Icon_3", Day(first.AddDays(14)).mspAnni.spriteName);

			// Five left clicks: the month stops at four back, so the fifth click leaves it
			// unchanged.
			for (int step = 1; step <= 5; step++)
			{
				Do("click Diary(Clone)/left");
				AssertMonth(now.AddMonths(-Math.Min(step, 4)));
			}
			// The bound is compared with the page's opening time, so the right arrow goes a month past its fourth.
			for (int step = -3; step <= 5; step++)
			{
				// Over the nine passes from four back, the month steps through −3 to +4, and the
				// ninth pass stays at +4.
				Do("click Diary(Clone)/right");
				AssertMonth(now.AddMonths(Math.Min(step, 4)));
			}
			Escape();
			Assert.Null(GameObject.Find("Diary(Clone)"));
			Assert.NotNull(GameObject.Find("Panel/BottmMenu(Clone)"));
		}
		finally
		{
			couple.Date = date;
			couple.Wedding = wedding;
		}
	}

	[Fact]
	public void AMarkedDayListsItsPostsInTwentyFourHoursAndItsFeeds()
	{
		// With day 0, like the couple dates above, both posts land today and fall between the
		// existing posts by time.
		var added = new[]
		{
			new GameState.Post { Id = 90, User = 1, Icon = 1, At = "0 00:15:00", Text = "Midnight snack." },
			new GameState.Post { Id = 91, User = 1, Icon = 3, At = "0 12:40:00", Text = "Lunch." },
		};
		Start();
		State.Posts.AddRange(added);
		try
		{
			ToMainScreen("tester");
			Do("click BottmMenu/Diary");
			DateTime now = DateTime.Now;
			Until(() => Day(now).isPost && Day(now).isFeed);
			Do("click " + Day(now).name);
			Assert.Equal(now.Year + " " + now.Month + " " + now.Day + " " + now.DayOfWeek.ToString().ToUpperInvariant(),
				GameObject.Find("DiaryList(Clone)/Date").GetComponent<UILabel>().text);
			// Six rows: four posts, two of them added here, and the two feeds.
			Until(() => Rows<DayListItem>("DiaryList(Clone)/Grid").Count == 6);
			List<DayListItem> rows = Rows<DayListItem>("DiaryList(Clone)/Grid");
			string day = now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + " ";
			// Post rows have an icon sprite and feed rows don't; posts are listed by time of day,
			// feeds newest first.
			List<DayListItem> posts = rows.Where(r => r.mspIcon != null).ToList();
			Assert.Equal(new[] { day + "00:15", day + "10:30", day + "12:40", day + "21:05" }, posts.Select(r => r.mlbTime.text));
			Assert.Equal(new[] { "Midnight snack.", "Practised the new routine.", "Lunch.", "Great night!" }, posts.Select(r => r.mlbText.text));
			Assert.Equal(new[] { "icon_2", "icon_3", "icon_4", "icon_1" }, posts.Select(r => r.mspIcon.spriteName));
			List<DayListItem> feeds = rows.Where(r => r.mspIcon == null).ToList();
			Assert.Equal(new[] { "09:10:00", "08:00:00" }, feeds.Select(r => r.mlbTime.text));
			Assert.Equal(new[] { "You reached level 5", "Friendly got a new item: Star Shoes" }, feeds.Select(r => r.mlbText.text));

			Escape();
			Assert.Null(GameObject.Find("DiaryList(Clone)"));
			Assert.NotNull(GameObject.Find("Diary(Clone)"));
		}
		finally
		{
			// Takes the added posts out again so State.Posts is as it was before this test.
			foreach (GameState.Post p in added) State.Posts.Remove(p);
		}
	}
}
