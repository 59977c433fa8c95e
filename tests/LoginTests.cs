// Jobs 1 and 2: the intro and the login level, through the level layouts and the game's scripts.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Harness;

/// <summary>
/// Each test boots a fresh game, apart from the auto-login test, which reuses its data folder.
/// </summary>
public class LoginTests
{
	[Fact]
	public void IntroGoesOnToLogin()
	{
		Start();
		// OnNexted reaches login on its own, unlike ToLogin's OnFinish.
		Do("send Intro OnNexted");
		Until(() => Application.loadedLevelName == "login");
		Assert.NotNull(GameObject.Find("Panel/BtnLogin"));
	}

	[Fact]
	public void LoginStoresTheUserAndGoesToNotice()
	{
		ToLogin();
		// Even with AutoLogin checked, the stored user ID stays empty after login.
		Do("click AutoLogin");
		LogIn("tester");
		Assert.Equal("Tester", PrefsManager.Instance.getUserNick());
		Assert.Equal("5", PrefsManager.Instance.getUserLevel());
		Assert.StartsWith("SessionId=", PrefsManager.Instance.Session.Trim());
		Assert.Equal("", PrefsManager.Instance.getUserID());
	}

	[Fact]
	public void EmptyFieldsAndAWrongPasswordGiveTheirPopups()
	{
		ToLogin();
		Do("click BtnLogin");
		Assert.Equal("Masukkan ID dan password", PopupText());
		ClosePopup();
		Do("type Password ab");
		// Typing "ab" into the password shows "**" on BtnClose/Label, and two Backspaces clear it
		// again.
		Assert.Equal("**", GameObject.Find("BtnClose/Label").GetComponent<UILabel>().text);
		Do("key Backspace");
		Do("key Backspace");
		Do("type ID tester");
		Do("click BtnLogin");
		Assert.Equal(UError.getEMessage(UError.NOT_IPT_PASS), PopupText());
		// The login button's background stays at alpha 0.5 while the popup is up.
		Assert.Equal("0.5", GameObject.Find("BtnLogin/Background").GetComponent<UISprite>().alpha.ToString("0.0"));
		ClosePopup();
		Do("type Password wrong");
		Do("click BtnLogin");
		// The server's error code 102 for a wrong password is shown through UError, and the level
		// stays on login.
		Assert.Equal(UError.getEMessage(102), PopupText());
		Assert.Equal("login", Application.loadedLevelName);
	}

	[Fact]
	public void AutoLoginWithTheDefaultPublisherIsKeptForTheNextStart()
	{
		// The same folder is given to the second Start, so the stored login survives and the
		// intro's finish goes straight to notice.
		string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-auto-" + System.Guid.NewGuid().ToString("N"));
		ToLogin(data);
		LogIn("friend");
		Assert.Equal("0", PrefsManager.Instance.getPublisher());

		Start(data);
		Do("send Intro OnFinish");
		Until(() => Application.loadedLevelName == "notice");
		Assert.Equal("Friendly", PrefsManager.Instance.getUserNick());
	}

	[Fact]
	public void VersionCheckAsksForTheUpdateOrMarksNewResources()
	{
		int res = State.ResVersion;
		// Raising the server's resource version by 5 makes the client store the new version and
		// flag an update.
		State.ResVersion = res + 5;
		ToLogin();
		Until(() => PrefsManager.Instance.getResVersion() == res + 5);
		Assert.True(PrefsManager.Instance.getisUpdate());

		var opened = new List<string>();
		Application.OnOpenURL = opened.Add;
		State.AppVersion = "1.1.9";
		try
		{
			ToLogin();
			Assert.Equal(UError.getEMessage(UError.APP_UPDATE), PopupText());
			Do("click PopupM1(Clone)/Submit");
			Assert.StartsWith("market://", Assert.Single(opened));
			Assert.True(GameHost.Quit);
		}
		finally
		{
			State.AppVersion = "1.1.8";
			State.ResVersion = res;
			Application.OnOpenURL = System.Console.WriteLine;
		}
	}

	[Fact]
	public void JoinOpensTheSignUpPage()
	{
		var opened = new List<string>();
		Application.OnOpenURL = opened.Add;
		ToLogin();
		Do("click BtnJoin");
		// The hook is restored before the assert, so a failing assert does not leave it pointing
		// at this test's list.
		Application.OnOpenURL = System.Console.WriteLine;
		Assert.Contains("op=registration", Assert.Single(opened));
	}
}
