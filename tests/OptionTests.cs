// Job 9: options, rank, macros and wallpaper, opened from the main screen's bottom menu.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Harness;

public class OptionTests
{
	/// <summary>
	/// Opens the option panel from the main screen's bottom menu as the given user.
	/// </summary>
	static void ToOptions(string id)
	{
		ToMainScreen(id);
		Do("click BottmMenu/SystemOption");
	}

	/// <summary>
	/// Throws when the path finds no object, since GameObject.Find then returns null.
	/// </summary>
	static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

	[Fact]
	public void OptionsToggleTheAlarmTurnAutoLoginOffAndGoBack()
	{
		ToOptions("sweet");
		// The alarm label is the ALRAM_OPTION text with the current setting from OPTION_ALRAM_TEXT
		// in parentheses: entry 0 before the click and entry 1 after it.
		Assert.Equal(UError.getEMessage(UError.ALRAM_OPTION) + " (" + UError.OPTION_ALRAM_TEXT[0] + ")", Text("Option(Clone)/BtnMsgNotifi/Label"));
		// The click stores 1 both on the user record State.U(3) and in the prefs. The finally
		// block sets the record back to 0 even when an assertion fails, so later tests start from
		// the same value.
		try
		{
			Do("click Option(Clone)/BtnMsgNotifi");
			Assert.Equal(UError.getEMessage(UError.ALRAM_OPTION) + " (" + UError.OPTION_ALRAM_TEXT[1] + ")", Text("Option(Clone)/BtnMsgNotifi/Label"));
			// The confirmation toast appears a little later, and its content only has to end with
			// OPTION_SET_COMPLETE.
			Until(() => GameObject.Find("Panel/Toast_02(Clone)/Content") != null);
			Assert.EndsWith(UError.getEMessage(UError.OPTION_SET_COMPLETE), Text("Panel/Toast_02(Clone)/Content"));
			Assert.Equal(1, State.U(3).Alram);
			Assert.Equal(1, PrefsManager.Instance.getAlram());
		}
		finally { State.U(3).Alram = 0; }

		// Confirm closes the options and leaves the bottom menu under Panel.
		Do("click Option(Clone)/BtnConfirm");
		Assert.NotNull(GameObject.Find("Panel/BottmMenu(Clone)"));
		Assert.Null(GameObject.Find("Option(Clone)"));
		Do("click BottmMenu(Clone)/SystemOption");
		// Escape closes the options too; the short wait lets the panel go before the check.
		Do("key Escape");
		Do("wait 0.1");
		Assert.Null(GameObject.Find("Option(Clone)"));

		Do("click BottmMenu(Clone)/SystemOption");
		// Turning auto-login off first asks in a two-button popup, and Cancel keeps the saved user
		// id.
		Do("click Option(Clone)/BtnAutoLogin");
		Assert.Equal(UError.getEMessage(UError.ALRAM_OPTION_DISABLE_AUTO_LOGIN), Text("Popup2Button(Clone)/Message"));
		Do("click Popup2Button(Clone)/Cancel");
		Assert.Equal("sweet", PrefsManager.Instance.getUserID());
		// The wait lets the cancelled popup close before the button is clicked again.
		Do("wait 0.1");
		Do("click Option(Clone)/BtnAutoLogin");
		// Submit clears the saved id and nick, sets the wallpaper number to 0 and returns to the
		// intro level.
		Do("click Popup2Button(Clone)/Submit");
		Until(() => Application.loadedLevelName == "intro");
		Assert.Equal("", PrefsManager.Instance.getUserID());
		Assert.Equal("", PrefsManager.Instance.getUserNick());
		Assert.Equal(0, PrefsManager.Instance.getWallPaperSeq());

		// After logging in again with the login screen's AutoLogin control clicked once, the same
		// option button shows only the NOT_AUTO_LOGIN toast and no popup.
		ToLogin();
		Do("click AutoLogin");
		LogIn("sweet");
		ToMessage();
		Do("click BottmMenu/SystemOption");
		Do("click Option(Clone)/BtnAutoLogin");
		Assert.Equal(UError.getEMessage(UError.ALRAM_OPTION_NOT_AUTO_LOGIN), Text("Panel/Toast_02(Clone)/Content"));
		Assert.Null(GameObject.Find("Popup2Button(Clone)"));
	}

	[Fact]
	public void RankShowsOwnRankAndTheListOrTheEmptyLabel()
	{
		ToOptions("tester");
		// This is the rank row for user 1. Its Ms is set to 7 for the time check below and
		// restored in finally.
		GameState.Rank mine = State.Ranks.First(r => r.User == 1);
		int ms = mine.Ms;
		mine.Ms = 7;
		try
		{
			Do("click Option(Clone)/BtnRank");
			Transform grid = GameObject.Find("OptionRank(Clone)/Grid").transform;
			Until(() => grid.childCount == 3);
			// The extra frame lets the three new rows fill their labels before they are read.
			Engine.Frame();
			// MyRank is the rank number followed by the RANK text. "Tester" sits in the second row
			// with the male icon, and the first row has the female icon.
			Assert.Equal("2" + UError.getEMessage(UError.RANK), Text("OptionRank(Clone)/MyRank"));
			Transform row = grid.GetChild(1);
			Assert.Equal("Tester", row.Find("Nick").GetComponent<UILabel>().text);
			Assert.Equal("14:07", row.Find("Time").GetComponent<UILabel>().text);
			Assert.Equal(GameState.When(mine.At).ToString("yy/MM/dd HH:mm"), row.Find("Date").GetComponent<UILabel>().text);
			Assert.Equal("Icon_Gender_M", row.Find("Gender").GetComponent<UISprite>().spriteName);
			Assert.Equal("Icon_Gender_W", grid.GetChild(0).Find("Gender").GetComponent<UISprite>().spriteName);
			// With rows present, the Empty label stays off.
			Assert.False(GameObject.Find("OptionRank(Clone)/Empty").GetComponent<UILabel>().enabled);
		}
		finally { mine.Ms = ms; }

		// All ranks are copied, cleared for the empty case and added back in finally in their
		// original order.
		var ranks = State.Ranks.ToList();
		State.Ranks.Clear();
		try
		{
			ToOptions("noisy");
			Do("click Option(Clone)/BtnRank");
			// With no ranks, the Empty label turns on and MyRank shows RANK_NOT_EXIST.
			Until(() => GameObject.Find("OptionRank(Clone)/Empty").GetComponent<UILabel>().enabled);
			Assert.Equal(UError.getEMessage(UError.RANK_NOT_EXIST), Text("OptionRank(Clone)/MyRank"));
		}
		finally { State.Ranks.AddRange(ranks); }
	}

	[Fact]
	public void MacrosAreListedAndEditedEmptyUnchangedOrChanged()
	{
		ToOptions("tester");
		// This is the macro with key "0" for user 1; its text is restored in finally.
		GameState.Macro macro = State.Macros.First(m => m.User == 1 && m.Key == "0");
		string old = macro.Text;
		try
		{
			Do("click Option(Clone)/BtnSpeedMsg");
			Transform grid = GameObject.Find("OptionSpeedMsg(Clone)/Grid").transform;
			// There are seven macro rows. Row 0 shows the user's saved text and row 1 the default
			// SPEED_MACRO[1], and the prefs copy for key "0" matches the saved text.
			Until(() => grid.childCount == 7);
			Engine.Frame();
			Assert.Equal(old, grid.GetChild(0).Find("Message").GetComponent<UILabel>().text);
			Assert.Equal(UError.SPEED_MACRO[1], grid.GetChild(1).Find("Message").GetComponent<UILabel>().text);
			Assert.Equal(old, PrefsManager.Instance.getSpeedMacroList()["0"]);

			// Clicking the first row marks it selected and opens the writer with the current text.
			// Applying that text unchanged closes the writer and clears the mark.
			Do("click OptionSpeedMsg(Clone)/Grid/OptionSpeedMsgItem(Clone)");
			Assert.True(grid.GetChild(0).Find("Selected").GetComponent<UISprite>().enabled);
			Assert.Equal(old, Text("OptionSpeedMsgWrite(Clone)/Selected"));
			Do("click OptionSpeedMsgWrite(Clone)/BtnApply");
			Assert.Null(GameObject.Find("OptionSpeedMsgWrite(Clone)"));
			Assert.False(grid.GetChild(0).Find("Selected").GetComponent<UISprite>().enabled);

			Do("click OptionSpeedMsg(Clone)/Grid/OptionSpeedMsgItem(Clone)");
			Do("click OptionSpeedMsgWrite(Clone)/Input");
			// One Backspace per character empties the input, and the byte counter reads 0.
			// Applying empty text opens the SPEED_MESSAGE_NO_MESSAGE popup, and the writer stays
			// open for the next step.
			foreach (char c in old) Do("key Backspace");
			Assert.Equal("(0/30byte)", Text("OptionSpeedMsgWrite(Clone)/Input/viewbyte"));
			Do("click OptionSpeedMsgWrite(Clone)/BtnApply");
			Assert.Equal(UError.getEMessage(UError.SPEED_MESSAGE_NO_MESSAGE), PopupText());
			ClosePopup();

			// Typing 31 characters shows 31 in the counter, but the label keeps only the first 30.
			// Applying saves those 30 to the user's macro, the grid row and the prefs.
			Do("type OptionSpeedMsgWrite(Clone)/Input abcdefghijklmnopqrstuvwxyz12345");
			Assert.Equal("(31/30byte)", Text("OptionSpeedMsgWrite(Clone)/Input/viewbyte"));
			Assert.Equal("abcdefghijklmnopqrstuvwxyz1234", Text("OptionSpeedMsgWrite(Clone)/Input/Label"));
			Do("click OptionSpeedMsgWrite(Clone)/BtnApply");
			Assert.Equal(UError.getEMessage(UError.SPEED_MSG_MODIFY), PopupText());
			Assert.Equal("abcdefghijklmnopqrstuvwxyz1234", macro.Text);
			ClosePopup();
			Assert.Null(GameObject.Find("OptionSpeedMsgWrite(Clone)"));
			Assert.Equal("abcdefghijklmnopqrstuvwxyz1234", grid.GetChild(0).Find("Message").GetComponent<UILabel>().text);
			Assert.Equal("abcdefghijklmnopqrstuvwxyz1234", PrefsManager.Instance.getSpeedMacroList()["0"]);
		}
		finally { macro.Text = old; }
	}

	/// <summary>
	/// "tester" starts on wallpaper 3, so the title is WALL_NAME[3]; finally sets the user record
	/// back to 3.
	/// </summary>
	[Fact]
	public void WallpaperIsDraggedToAnotherAndChosen()
	{
		ToOptions("tester");
		try
		{
			Do("click Option(Clone)/BtnWallpaper");
			Until(() => Text("WallPaper(Clone)/Title") == UError.WALL_NAME[3]);
			// Closing the wallpaper picker leaves the options open.
			Do("click WallPaper(Clone)/BtnClose");
			Assert.Null(GameObject.Find("WallPaper(Clone)"));
			Assert.NotNull(GameObject.Find("Panel/Option(Clone)"));

			Do("click Option(Clone)/BtnWallpaper");
			Until(() => Text("WallPaper(Clone)/Title") == UError.WALL_NAME[3]);
			Transform table = GameObject.Find("WallPaper(Clone)/Table").transform;
			// Dragging the table 170 to the left moves the title to WALL_NAME[4] at once, and the
			// table then settles at x -640.
			Do("drag WallPaper(Clone)/Table -170 0");
			Assert.Equal(UError.WALL_NAME[4], Text("WallPaper(Clone)/Title"));
			Until(() => table.localPosition.x == -640f);
			// Applying number 4 shows sprite WallPaper_0005 from the "Wallpaper3 Atlas" atlas,
			// saves 4 in the prefs and returns to the bottom menu. The user record is updated a
			// little later.
			Do("click WallPaper(Clone)/BtnApply");
			UISprite back = GameObject.Find("Panel/Scene_BackGround").GetComponent<UISprite>();
			Assert.Equal("WallPaper_0005", back.spriteName);
			Assert.Equal("Wallpaper3 Atlas", back.atlas.name);
			Assert.Equal(4, PrefsManager.Instance.getWallPaperSeq());
			Assert.NotNull(GameObject.Find("Panel/BottmMenu(Clone)"));
			Until(() => State.U(1).Wall == 4);
		}
		finally { State.U(1).Wall = 3; }
	}
}
