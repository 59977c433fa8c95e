// Runs the game in-process as the host does, against the server stand-in started once on a free port.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	static WebApplication server;
	public static string Url;

	public static GameState State { get { return server.Services.GetRequiredService<GameState>(); } }

	/// <summary>Starts the game at the intro level with a fresh data folder (or the given one).</summary>
	public static string Start(string dataDir = null)
	{
		if (server == null)
		{
			server = GameServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" });
			server.StartAsync().Wait();
			Url = server.Urls.First();
		}
		dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		GameHost.Configure(Url, "127.0.0.1:" + ChatAgent.Port, dataDir);
		GameHost.Boot();
		return dataDir;
	}

	/// <summary>Runs frames until the condition holds; fails after the timeout.</summary>
	public static void Until(Func<bool> condition, double seconds = 10)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!condition())
		{
			Assert.Empty(Engine.Errors);
			if (DateTime.Now > end) Assert.Fail("timed out; screen:\n" + GameHost.Show(null));
			Engine.Frame();
			Thread.Sleep(5);
		}
	}

	public static void Do(string command) { GameHost.Execute(command, TextWriter.Null); }

	public static string Screen() { return GameHost.Show(null); }

	/// <summary>The login level, after the intro's animation has finished.</summary>
	public static void ToLogin(string dataDir = null)
	{
		Start(dataDir);
		Do("send Intro OnFinish");
		Until(() => Application.loadedLevelName == "login");
		Engine.Frame();
	}

	/// <summary>Types the ID and password, clicks the login button and waits for the home level.</summary>
	public static void LogIn(string id)
	{
		Do("type ID " + id);
		Do("type Password pass1234");
		Do("click BtnLogin");
		Until(() => Application.loadedLevelName == "notice");
	}

	/// <summary>Goes on from the home screen to the main screen as its buttons do, with the given next-page event.</summary>
	public static void ToMessage(DataManager.NEXT_EVENT next = DataManager.NEXT_EVENT.GENERAL)
	{
		DataManager.Instance.OnNextPageEvent = next;
		Application.LoadLevel("message");
		Until(() => Application.loadedLevelName == "message");
		Engine.Frame();
	}

	/// <summary>Logs in and goes on to the main screen.</summary>
	public static void ToMainScreen(string id, DataManager.NEXT_EVENT next = DataManager.NEXT_EVENT.GENERAL)
	{
		ToLogin();
		LogIn(id);
		ToMessage(next);
	}

	/// <summary>The text of the message popup on screen.</summary>
	public static string PopupText()
	{
		Until(() => GameObject.Find("PopupM1(Clone)/Message") != null && GameObject.Find("PopupM1(Clone)/Message").GetComponent<UILabel>().text != "");
		return GameObject.Find("PopupM1(Clone)/Message").GetComponent<UILabel>().text;
	}

	/// <summary>Answers the message popup with its button and waits until it has gone.</summary>
	public static void ClosePopup()
	{
		Do("click PopupM1(Clone)/Submit");
		Until(() => GameObject.Find("PopupM1(Clone)") == null);
	}
}
