// Job 10: the studio (club) board: info, the list of posts, a post, writing and editing, replies.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Harness;

public class StudioTests
{
	/// <summary>Logs in and goes on to the main screen as the home screen's buttons do.</summary>
	static void ToMainScreen(string id)
	{
		ToLogin();
		LogIn(id);
		Application.LoadLevel("message");
		Until(() => Application.loadedLevelName == "message");
		Engine.Frame();
	}

	static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

	static void Wait(string path) { Until(() => GameObject.Find(path) != null); }

	/// <summary>The studio's info page, then its board's list, as the user opens them.</summary>
	static void ToBoard(string id)
	{
		ToMainScreen(id);
		Do("click BottmMenu/Studio");
		Until(() => Text("Studio(Clone)/Name") != "");
		Do("click Studio(Clone)/btnStudioBoard");
		Until(() => GameObject.Find("StudioBoardList(Clone)/Grid/0000000000") != null || Text("StudioBoardList(Clone)/Error") != "");
	}

	/// <summary>Clicks a row of the board's list and waits for the post's text.</summary>
	static void OpenPost(int number)
	{
		Do("click StudioBoardList(Clone)/Grid/" + number.ToString("0000000000"));
		Until(() => Text("StudioBoardView(Clone)/Content") != "");
	}

	[Fact]
	public void InfoShowsTheClubAndItsEmblemAndClosesOnAnError()
	{
		ToMainScreen("tester");
		Do("click BottmMenu/Studio");
		Until(() => Text("Studio(Clone)/Name") != "");
		Assert.Equal("Tester", Text("Studio(Clone)/Master"));
		Assert.Equal("2013-01-05", Text("Studio(Clone)/Date"));
		Assert.Equal("2 / 30", Text("Studio(Clone)/Members"));
		Assert.Equal("Practice every Friday.", Text("Studio(Clone)/Intro"));
		Assert.Equal("12,000", Text("Studio(Clone)/TeamWeekPoint"));
		Assert.Equal("(Ranking12)", Text("Studio(Clone)/Rank"));
		Assert.Equal("2,500/5,000", Text("Studio(Clone)/Exp"));
		Assert.Equal(0.5f, GameObject.Find("Studio(Clone)/ExpBar").GetComponent<UISlider>().sliderValue);
		Until(() => GameObject.Find("Studio(Clone)/Emblem").GetComponent<UITexture>().enabled);
		Assert.True(DownloadManager.instance.ContatinTexture(DownloadManager.FAM_EMBLEM + "famEmblem_03.png"));
		Do("click Studio(Clone)/btnClose");
		Wait("BottmMenu(Clone)");

		GameState.Fam fam = State.Fams.Single(f => f.Sn == 7);
		string intro = fam.Intro;
		int point = fam.DayPoint, emblem = fam.Emblem;
		fam.Intro = "";
		fam.DayPoint = 0;
		fam.Emblem = 255;
		try
		{
			Do("click BottmMenu(Clone)/Studio");
			Until(() => Text("Studio(Clone)/Name") != "");
			Assert.Equal(UError.getEMessage(UError.FAM_INTRO_EMPTY), Text("Studio(Clone)/Intro"));
			Assert.Equal("0", Text("Studio(Clone)/DayPoint"));
			Until(() => DownloadManager.instance.ContatinTexture(DownloadManager.FAM_EMBLEM + "100000007.png"));
			Do("click Studio(Clone)/btnClose");
			Wait("BottmMenu(Clone)");
		}
		finally
		{
			fam.Intro = intro;
			fam.DayPoint = point;
			fam.Emblem = emblem;
		}

		PrefsManager.Instance.setFamSN("8");
		try
		{
			Do("click BottmMenu(Clone)/Studio");
			Assert.Equal(UError.getEMessage(204), PopupText());
			Assert.NotNull(GameObject.Find("BottmMenu(Clone)"));
			Assert.Null(GameObject.Find("Studio(Clone)"));
		}
		finally
		{
			PrefsManager.Instance.setFamSN("7");
		}
	}
}
