// Job 6: the friend list, a friend's menu, profile and feeds, and a speed message sent to a friend.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Harness;

public class FriendTests
{
	/// <summary>
	/// Returns once the page has shown at least one active group or has enabled its no-friends
	/// label. It then runs one more frame, so a caller can assert on either outcome.
	/// </summary>
	static void ToFriendPage(string id)
	{
		ToMainScreen(id);
		Do("click BottmMenu/Friend");
		Until(() => Groups().Count > 0 || GameObject.Find("Friend(Clone)/ErrorText").GetComponent<UILabel>().enabled);
		Engine.Frame();
	}

	/// <summary>
	/// Only active children of the page's table that carry a FriendGroup are counted, in the
	/// table's child order. This lets tests compare the whole list with one Assert.Equal and leaves
	/// hidden groups out.
	/// </summary>
	static List<FriendGroup> Groups()
	{
		return GameObject.Find("Friend(Clone)/Table").transform.Cast<Transform>()
			.Select(t => t.GetComponent<FriendGroup>()).Where(g => g != null && g.gameObject.activeSelf).ToList();
	}

	/// <summary>A group as shown: its name, its (online/total) and its rows' nicks.</summary>
	static string Show(FriendGroup g)
	{
		// The true argument includes inactive rows, so a collapsed group still lists its nicks. A
		// group with no rows gives its name and count followed by ": " and nothing else.
		return g.mlbGroupName.text + " " + g.mlbOfflineCount.text + ": "
			+ string.Join(",", g.GetComponentsInChildren<FriendItem>(true).Select(i => i.mlbNickName.text));
	}

	/// <summary>
	/// Returns null instead of throwing when the object is absent, so Until conditions can poll for
	/// labels that do not exist yet.
	/// </summary>
	static string Text(string path) { GameObject g = GameObject.Find(path); return g == null ? null : g.GetComponent<UILabel>().text; }

	[Fact]
	public void FriendListMenuInfoFeedsAndSpeedMessage()
	{
		ToFriendPage("tester");
		// For "tester" the same nick can appear in several groups, and the order here is the
		// table's order.
		Assert.Equal(new[] { "[816504]Best friends (1/1): Friendly(2)", "[816504]Dancers (0/1): Sweetie(0)",
			"[922a60]CLUB (1/1): Friendly(2)", "[6e2f31]Block Group (1/1): Noisy" }, Groups().Select(Show));
		Assert.Equal("Sweetie", Text("Friend(Clone)/Table/Couple/Nick"));
		Assert.Equal("Icon_Gender_Couple_Off", GameObject.Find("Friend(Clone)/Table/Couple/Gender").GetComponent<UISprite>().spriteName);

		// Find resolves this path to the first FriendGroup clone it meets; the row path below
		// depends on that same group.
		string group = "Friend(Clone)/Table/FriendGroup(Clone)";
		// Clicking the bar expands the group, which the PlusMinus sprite shows as minus; the click
		// at the end collapses it again.
		Do("click " + group + "/Bar");
		Assert.Equal("FriendsList_Icon_Minus", GameObject.Find(group + "/Bar/PlusMinus").GetComponent<UISprite>().spriteName);
		string row = group + "/Items/Table/FriendItem(Clone)";
		Do("press " + row);
		Assert.True(GameObject.Find(row + "/ClickBar").GetComponent<UISprite>().enabled);
		Do("release " + row);
		// The row is clicked twice, yet exactly one FriendMenu exists under Panel afterwards, so
		// the menu is not stacked.
		Do("click " + row);
		Do("click " + row);
		Assert.Single(GameObject.Find("Panel").transform.Cast<Transform>().Where(t => t.name == "FriendMenu(Clone)"));
		Assert.Equal("Friendly", Text("FriendMenu(Clone)/Nick"));

		Do("click FriendMenu(Clone)/BtnInfo");
		// The profile answer has been applied once the level label is filled and the progress
		// photo is gone; reading the labels earlier would see empty text.
		Until(() => Text("Info(Clone)/Level") != "" && GameObject.Find("ProgressPhoto(Clone)") == null);
		Assert.Equal("Friendly", Text("Info(Clone)/Nick"));
		Assert.Equal("LV.3", Text("Info(Clone)/Level"));
		Assert.Equal("ClassName_01", GameObject.Find("Info(Clone)/StarRank").GetComponent<UISprite>().spriteName);
		// The expected text comes from the same DataManager call with level "3" and exp "40", not
		// from a fixed percentage.
		Assert.Equal(DataManager.Instance.getExpLevelData("3", "40") + "%", Text("Info(Clone)/Exp"));
		Assert.NotNull(GameObject.Find("Info(Clone)/Character").GetComponent<UITexture>().mainTexture);
		Do("click Info(Clone)/BtnFeed");
		Until(() => !string.IsNullOrEmpty(Text("FeedList(Clone)/Grid/FeedItem(Clone)/Text")));
		Assert.Equal(new[] { "Friendly reached level 3", "Friendly got a new item: Blue Cap" },
			GameObject.Find("FeedList(Clone)/Grid").GetComponentsInChildren<FeedItem>().Select(f => f.mlbText.text));
		Do("click FeedList(Clone)/BtnClose");
		Do("click Info(Clone)/BtnClose");

		Do("click " + row);
		Do("click FriendMenu(Clone)/BtnMessage");
		Do("click FriendSpeedMessage(Clone)/Popup List");
		// The drop-down entry's object name is the macro text with three leading spaces, so the
		// path must carry them.
		Do("click FriendSpeedMessage(Clone)/Popup List/Drop-down List/" + "   " + UError.SPEED_MACRO[2]);
		Do("click FriendSpeedMessage(Clone)/BtnSend");
		try
		{
			Assert.Equal(UError.getEMessage(UError.SENDED_SPEED_MSG), PopupText());
			Assert.Equal(UError.SPEED_MACRO[2], State.Speeds.Last().Msg);
			Assert.Equal(2, State.Speeds.Last().To);
			ClosePopup();
			Assert.Null(GameObject.Find("FriendSpeedMessage(Clone)"));
		}
		finally { State.Speeds.RemoveAt(State.Speeds.Count - 1); }

		Do("click " + group + "/Bar");
		Do("wait 0.5");
		// After the collapse and half a second of frames, the row object no longer exists.
		Assert.Null(GameObject.Find(row));
		Do("click Friend(Clone)/BtnClose");
		Assert.NotNull(GameObject.Find("Panel/BottmMenu(Clone)"));
	}

	[Fact]
	public void UnknownGroupGetsTheFreeGroupAndEmptyGroupsHide()
	{
		Start();
		// Group 9 is not one of the owner's named groups, so the row falls into the free group.
		var link = new GameState.Link { Owner = 2, Sn = 4, Group = 9 };
		State.Friends.Add(link);
		// The link is removed as soon as the page has loaded; the page already shows it, and the
		// shared state is restored.
		try { ToFriendPage("friend"); }
		finally { State.Friends.Remove(link); }
		Assert.Equal(new[] { "[816504]Friends (1/1): Tester(3)", "[922a60]CLUB (1/1): Tester(3)", "[ff0000]Free Group (1/1): Noisy(0)" },
			Groups().Select(Show));
		Assert.Null(GameObject.Find("Friend(Clone)/Table/Couple"));
	}

	[Fact]
	public void ARowInTheCoupleGroupNumberGetsTheCoupleIcon()
	{
		Start();
		// The group number is taken from FriendGroup.COUPLE itself, so the row lands in the couple
		// group whatever that constant holds.
		var link = new GameState.Link { Owner = 2, Sn = 4, Group = int.Parse(FriendGroup.COUPLE) };
		State.Friends.Add(link);
		try { ToFriendPage("friend"); }
		finally { State.Friends.Remove(link); }
		// Single fails if Noisy is shown in no row or in more than one.
		FriendItem noisy = Groups().SelectMany(g => g.GetComponentsInChildren<FriendItem>(true)).Single(i => i.NickName == "Noisy");
		Assert.Equal("Icon_Gender_Couple", noisy.mspGender.spriteName);
	}

	[Fact]
	public void ClosingTheFeedListBeforeItsAnswerLeavesNoRowsNorProgress()
	{
		ToFriendPage("tester");
		Do("click Friend(Clone)/Table/FriendGroup(Clone)/Bar");
		Do("click Friend(Clone)/Table/FriendGroup(Clone)/Items/Table/FriendItem(Clone)");
		Do("click FriendMenu(Clone)/BtnInfo");
		Until(() => Text("Info(Clone)/Level") != "" && GameObject.Find("ProgressPhoto(Clone)") == null);
		Do("click Info(Clone)/BtnFeed");
		Do("click FeedList(Clone)/BtnClose");
		// Waits until the pending request object has gone. Only then can the test show that its
		// late answer created no feed rows and left no progress indicator running.
		Until(() => GameObject.Find("WWWRequest") == null);
		Assert.Null(GameObject.Find("FeedItem(Clone)"));
		Assert.False(ProgressManager.Instance.isProgress());
	}

	[Fact]
	public void NoGroupsShowOnlyTheNoFriendsText()
	{
		// "sweet" has no groups, so ToFriendPage returns through the error-label branch.
		ToFriendPage("sweet");
		Assert.True(GameObject.Find("Friend(Clone)/ErrorText").GetComponent<UILabel>().enabled);
		Assert.Null(GameObject.Find("Friend(Clone)/Table/Couple"));
	}

	[Fact]
	public void TypedMessageNeedsTextAndMasksSlang()
	{
		ToFriendPage("tester");
		Do("click Friend(Clone)/Table/FriendGroup(Clone)/Bar");
		Do("click Friend(Clone)/Table/FriendGroup(Clone)/Items/Table/FriendItem(Clone)");
		Do("click FriendMenu(Clone)/BtnMessage");
		// The checkbox switches to typed mode, which removes the macro drop-down.
		Do("click FriendSpeedMessage(Clone)/CheckBox");
		Assert.Null(GameObject.Find("FriendSpeedMessage(Clone)/Popup List"));
		Do("click FriendSpeedMessage(Clone)/BtnSend");
		Assert.Equal(UError.getEMessage(UError.NOT_EXISTS_TYPED_MSG), PopupText());
		ClosePopup();
		Do("type FriendSpeedMessage(Clone)/Input you stupid idiotic é");
		// "you stupid idiotic é" is 20 characters but counts as 21 bytes, so the é takes two.
		Assert.Equal("(21/100byte)", Text("FriendSpeedMessage(Clone)/Input/viewbyte"));
		// The count is kept so RemoveRange removes whatever this send added, even none.
		int count = State.Speeds.Count;
		Do("click FriendSpeedMessage(Clone)/BtnSend");
		try
		{
			// Called only to wait until the send's popup appears.
			PopupText();
			// Each masked letter becomes one ♡: "stupid" gives six, and "idiot" inside "idiotic"
			// gives five, leaving "ic".
			Assert.Equal("you ♡♡♡♡♡♡ ♡♡♡♡♡ic é", State.Speeds.Last().Msg);
		}
		finally { State.Speeds.RemoveRange(count, State.Speeds.Count - count); }
	}
}
