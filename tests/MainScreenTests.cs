// Jobs 4 and 5: the main screen (message level): bottom menu, top bar, user info, profile image.
using System;
using UnityEngine;
using Xunit;
using static Harness;

/// <summary>
/// Each test logs in fresh through the harness and reads the message level's objects by path.
/// </summary>
public class MainScreenTests
{
	[Fact]
	public void BottomMenuTogglesAndOpensPages()
	{
		ToMainScreen("tester");
		UISprite arrow = GameObject.Find("BottmMenu/BtnUpDown/Arrow").GetComponent<UISprite>();
		Assert.Equal("arrow_Menu_down", arrow.spriteName);
		// Each click on BtnUpDown flips the arrow between down and up.
		Do("click BottmMenu/BtnUpDown");
		Assert.Equal("arrow_Menu_Up", arrow.spriteName);
		Do("click BottmMenu/BtnUpDown");
		Assert.Equal("arrow_Menu_down", arrow.spriteName);

		// Opening Studio removes BottmMenu; for "sweet" the Studio is refused with a popup and the
		// menu stays.
		Do("click BottmMenu/Studio");
		Assert.NotNull(GameObject.Find("Panel/Studio(Clone)"));
		Assert.Null(GameObject.Find("BottmMenu"));

		ToMainScreen("sweet");
		// Waits for the character download to fail first, so its text does not change while the
		// Studio popup is checked.
		Until(() => GameObject.Find("CharacterTexture/Text").GetComponent<UILabel>().text == UError.getEMessage(UError.FAIL_DOWNLOAD));
		Do("click BottmMenu/Studio");
		Assert.Equal(UError.getEMessage(UError.NOT_JOIN_STUDIO), PopupText());
		Assert.NotNull(GameObject.Find("BottmMenu"));
		Assert.Null(GameObject.Find("Panel/Studio(Clone)"));
		ClosePopup();
		Do("click BottmMenu/Garden");
		Until(() => Application.loadedLevelName == "FairyLoad");
	}

	[Fact]
	public void APendingPageEventOpensItsPageOnce()
	{
		// A pending FEED event opens MyFeedList on arrival and is reset to GENERAL, so it fires
		// only once.
		ToMainScreen("tester", DataManager.NEXT_EVENT.FEED);
		Assert.NotNull(GameObject.Find("Panel/MyFeedList(Clone)"));
		Assert.Null(GameObject.Find("BottmMenu"));
		Assert.Equal(DataManager.NEXT_EVENT.GENERAL, DataManager.Instance.OnNextPageEvent);
	}

	[Fact]
	public void TopBarUserInfoAndProfileImage()
	{
		ToMainScreen("tester");
		Assert.Equal(DateTime.Now.ToString("tt hh:mm"), GameObject.Find("TopBar/Timer").GetComponent<UILabel>().text);
		Assert.Equal(UError.ALRAM_TEXT[0], GameObject.Find("TopBar/Marquee").GetComponent<UILabel>().text);
		Assert.Equal("WallPaper_0004", GameObject.Find("Panel/Scene_BackGround").GetComponent<UISprite>().spriteName);
		Assert.Contains("WEB  " + Parser.WEB_URL, GameObject.Find("ServerInfo").GetComponent<UILabel>().text);
		Until(() => GameObject.Find("CharacterTexture").GetComponent<UITexture>().mainTexture != null);

		Do("click btnUserInfo/Button");
		Func<string, string> text = name => GameObject.Find("UserInfo(Clone)/Box/" + name).GetComponent<UILabel>().text;
		Assert.Equal("Tester", text("Nick"));
		// The den value is shown with a group separator, as in 1,500.
		Assert.Equal("1,500", text("Den"));
		Assert.Equal("24%", text("Exp"));
		Assert.Equal("ClassName_03", GameObject.Find("UserInfo(Clone)/Box/StarRank").GetComponent<UISprite>().spriteName);
		// The half-second wait lets the panel settle before the second click closes it.
		Do("wait 0.5");
		Do("click btnUserInfo/Button");
		Until(() => GameObject.Find("UserInfo(Clone)") == null);

		// The alert text scrolls again after its first pass (one second here instead of twenty).
		GameObject marquee = GameObject.Find("TopBar/Marquee");
		Until(() => marquee.GetComponent<TweenPosition>() != null);
		TweenPosition tween = marquee.GetComponent<TweenPosition>();
		// The duration is cut to 1 s, so after 1.2 s the tween must have restarted and still be
		// enabled.
		tween.duration = 1f;
		Do("wait 1.2");
		Assert.True(tween.enabled);
		Assert.InRange(marquee.transform.localPosition.x, -1000f, 330.1f);
	}
}
