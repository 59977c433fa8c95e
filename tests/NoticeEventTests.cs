// Job 11: the notice web page and the event page on the main screen.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Harness;

public class NoticeEventTests
{
	[Fact]
	public void NoticePageBrowsesAndCloses()
	{
		ToMainScreen("tester");
		WebViewObject web = WebViewObject.Instance;
		Do("click BottmMenu/Notice");
		// The webProgress sprite stays enabled while the notice page loads; waiting for it to turn
		// off makes the URL and visibility checks run on a finished load.
		UISprite bar = GameObject.Find("Notice(Clone)/webProgress").GetComponent<UISprite>();
		Assert.True(bar.enabled);
		Until(() => !bar.enabled);
		Assert.Equal(WebView.NOTICE, web.CurrentUrl);
		Assert.True(web.Visible);

		// Loading a second address straight into the view gives it a history: Pre goes back to
		// NOTICE, Next goes forward again to page2, and Home returns to NOTICE.
		web.LoadURL("http://notice.example/page2");
		Do("click Notice(Clone)/Pre");
		Assert.Equal(WebView.NOTICE, web.CurrentUrl);
		Do("click Notice(Clone)/Next");
		Assert.Equal("http://notice.example/page2", web.CurrentUrl);
		Do("click Notice(Clone)/Home");
		Assert.Equal(WebView.NOTICE, web.CurrentUrl);

		Do("click Notice(Clone)/Close");
		Assert.False(web.Visible);
		// Close hides the web view at once, but removing the notice and bringing back the bottom
		// menu takes further frames, hence the wait.
		Until(() => GameObject.Find("Notice(Clone)") == null && GameObject.Find("BottmMenu(Clone)") != null);
	}

	[Fact]
	public void EventPageShowsTheImageAndRewardsAReviewAfterTenSeconds()
	{
		ToMainScreen("tester");
		Do("click Event");
		UITexture post = GameObject.Find("Event/Texture").GetComponent<UITexture>();
		Until(() => post.enabled && post.mainTexture != null);
		Assert.Null(GameObject.Find("BottmMenu"));
		// The event page slides in, so the check waits until its local x reaches 475.
		Until(() => GameObject.Find("Event").transform.localPosition.x == 475f);

		var opened = new List<string>();
		// Opened addresses go into a list instead of to the console, and the handler is put back
		// before the count is checked.
		Application.OnOpenURL = opened.Add;
		Do("click Event/Texture");
		Assert.Equal(UError.getEMessage(UError.EVENT_REVIEW), GameObject.Find("Popup2Button(Clone)/Message").GetComponent<UILabel>().text);
		Do("click Popup2Button(Clone)/Submit");
		Application.OnOpenURL = System.Console.WriteLine;
		Assert.Single(opened);

		// Back within ten seconds: no reward, and the review is over.
		Do("send Event OnApplicationPause true");
		Do("send Event OnApplicationPause false");
		// The short wait gives a thanks toast time to appear, if one were shown.
		Do("wait 0.3");
		Assert.Null(GameObject.Find("Toast_02(Clone)"));

		Do("click Event/Texture");
		Do("click Popup2Button(Clone)/Submit");
		Do("send Event OnApplicationPause true");
		// mlpretimer is a private long field on EventPage. Moving it back by 11000 before
		// unpausing makes the pause read as longer than the ten seconds in the test's name,
		// without really waiting.
		FieldInfo paused = typeof(EventPage).GetField("mlpretimer", BindingFlags.Instance | BindingFlags.NonPublic);
		EventPage page = GameObject.Find("Event").GetComponent<EventPage>();
		paused.SetValue(page, (long)paused.GetValue(page) - 11000);
		Do("send Event OnApplicationPause false");
		Until(() => GameObject.Find("Toast_02(Clone)/Content") != null);
		Assert.Equal(UError.getEMessage(UError.EVENT_THANKS), GameObject.Find("Toast_02(Clone)/Content").GetComponent<UILabel>().text);
		// After the thanks toast the page goes back to the main screen; this wait passes 15 as its
		// limit.
		Until(() => GameObject.Find("BottmMenu(Clone)") != null, 15);
		// Reviewed is cleared on the shared user record so later runs as "tester" can earn the
		// reward again.
		State.Users.Find(u => u.Id == "tester").Reviewed = false;
	}
}
