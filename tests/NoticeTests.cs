// Job 3: the home screen (notice level) after logging in, through the level layout and the game's scripts.
using System.Globalization;
using UnityEngine;
using Xunit;
using static Harness;

public class NoticeTests
{
	/// <summary>
	/// Both helpers throw when the path finds nothing, since GameObject.Find then returns null.
	/// </summary>
	static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
	static float Alpha(string path) { return GameObject.Find(path).GetComponent<UISprite>().alpha; }

	/// <summary>
	/// Clicks a side button and waits until the page label shows counter and the Alram strip's
	/// SpringPanel has stopped, so later reads of positions and arrow alphas see where the move
	/// ended. The counters carry a trailing space, as in "2 ".
	/// </summary>
	static void Page(string button, string counter)
	{
		Do("click " + button);
		Until(() => Text("Quick/Page") == counter && !GameObject.Find("Alram").GetComponent<SpringPanel>().enabled);
	}

	[Fact]
	public void HomeShowsTheUserPagesTheMessagesAndGoesOnWithItsEvent()
	{
		ToLogin();
		LogIn("tester");
		// The list fills after login, so this waits until the first row's message text is
		// non-empty.
		Until(() => GameObject.Find("Grid/AlramItem(Clone)00/Message") != null && Text("Grid/AlramItem(Clone)00/Message") != "");
		Assert.Equal("Tester", Text("TopBar/Nick"));
		// The clock is 12-hour: an AM or PM prefix, a two-digit hour, then the minutes.
		Assert.Matches("^(AM|PM) [01][0-9]:[0-5][0-9]$", Text("TopBar/Clock"));
		Assert.Equal("2", Text("BtnFeed/Count"));
		Assert.Equal("1", Text("BtnMessage/Count"));
		Assert.Equal("1", Text("Quick/Page"));
		Assert.Equal("3", Text("Quick/Pages"));
		GameObject first = GameObject.Find("Grid/AlramItem(Clone)00");
		Assert.Equal("Friendly", Text("Grid/AlramItem(Clone)00/Nick"));
		Assert.Equal("Join the Friday practice!", Text("Grid/AlramItem(Clone)00/Message"));
		// The row date is today in yy/MM/dd with the invariant culture, followed by the time
		// 08:30.
		Assert.Equal(System.DateTime.Today.ToString("yy/MM/dd", CultureInfo.InvariantCulture) + " 08:30", Text("Grid/AlramItem(Clone)00/Date"));

		// The side buttons move one row; past either end they do nothing, and the arrow there fades.
		Page("btnright", "2 ");
		Assert.Equal(1f, Alpha("btnleft/Arrow"));
		Page("btnright", "3 ");
		// The arrow fade is animated, so its alpha is polled instead of being read once.
		Until(() => Alpha("btnright/Arrow") < 0.31f);
		// A third click on the last page leaves the strip where it was.
		Vector3 last = GameObject.Find("Alram").transform.localPosition;
		Page("btnright", "3 ");
		Assert.Equal(last, GameObject.Find("Alram").transform.localPosition);
		Page("btnleft", "2 ");
		Assert.Equal(1f, Alpha("btnright/Arrow"));
		Page("btnleft", "1 ");
		Until(() => Alpha("btnleft/Arrow") < 0.31f);
		Transform strip = GameObject.Find("Alram").transform;
		// Back on page 1, the first row's world x matches the strip's x plus its clip range x, to
		// one decimal place.
		Assert.Equal(first.transform.position.x, strip.position.x + strip.GetComponent<UIPanel>().clipRange.x, 1);

		Do("click BtnFeed");
		// TopBar is gone as soon as the button is clicked, before the message level finishes
		// loading.
		Assert.Null(GameObject.Find("TopBar"));
		Until(() => Application.loadedLevelName == "message");
		Assert.Equal(DataManager.NEXT_EVENT.FEED, DataManager.Instance.OnNextPageEvent);
		// OnNextPageEvent lives on the DataManager singleton, so it is set back to GENERAL for the
		// tests that follow.
		DataManager.Instance.OnNextPageEvent = DataManager.NEXT_EVENT.GENERAL;
	}

	[Fact]
	public void WithoutMessagesOneRowSaysSoAndTheMiniGameScratchesOrGoesOn()
	{
		ToLogin();
		LogIn("sweet");
		// "sweet" has no messages, so the grid holds only the NotMessage row, with its date icon
		// hidden and a page count of 0.
		Until(() => GameObject.Find("Grid/NotMessage/Message") != null && Text("Grid/NotMessage/Message") != "");
		Assert.Equal(UError.getEMessage(UError.SPEED_MESSAGE_NO_MESSAGE), Text("Grid/NotMessage/Message"));
		Assert.False(GameObject.Find("Grid/NotMessage/DateIcon").GetComponent<UISprite>().enabled);
		Assert.Equal("0", Text("Quick/Pages"));

		// OnMiniGame opens a timer choice on Notice: time1 starts the scratch game here, and time2
		// later goes on to the message level.
		Do("send Notice OnMiniGame");
		Do("click Notice/Timer(Clone)/time1");
		Until(() => GameObject.Find("MiniGame/FingerEraser") != null);
		// One more frame before pressing lets the eraser finish setting up.
		Engine.Frame();
		// A finger held down and moved over the picture scratches a line (mirrored in x, scaled by 0.7).
		Do("press FingerEraser");
		Input.SetMouse(new Vector3(200, 400, 0), true);
		Engine.Frame();
		Do("release FingerEraser");
		Texture2D scratch = (Texture2D)GameObject.Find("FingerEraser").renderer.material.GetTexture("_AlphaTex");
		// In the alpha texture, 1 marks a scratched pixel and 0 an untouched one: (180, 520) is on
		// the stroke and (180, 560) is not.
		Assert.Equal(1f, scratch.GetPixels(180, 520, 1, 1, 0)[0].a);
		Assert.Equal(0f, scratch.GetPixels(180, 560, 1, 1, 0)[0].a);
		// A tap elsewhere then scratches a dot there (266, 590), not a line from the last stroke.
		Input.SetMouse(new Vector3(100, 300, 0), true);
		Engine.Frame();
		Input.SetMouse(new Vector3(100, 300, 0), false);
		Engine.Frame();
		Assert.Equal(1f, scratch.GetPixels(266, 590, 1, 1, 0)[0].a);
		// (231, 555) lies between the tap's dot and the earlier stroke and stays 0, so no line
		// joins them.
		Assert.Equal(0f, scratch.GetPixels(231, 555, 1, 1, 0)[0].a);

		Do("send Notice OnMiniGame");
		Do("click Notice/Timer(Clone)/time2");
		Until(() => Application.loadedLevelName == "message");
		// Going on through time2 leaves the next-page event at GENERAL.
		Assert.Equal(DataManager.NEXT_EVENT.GENERAL, DataManager.Instance.OnNextPageEvent);
	}
}
