// The server stand-in as the game's own request code reaches it: UPost and Parser for an XML page,
// WebServiceProxy for a garden page, both behind the session cookie that login sets.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Harness;

public class ServerTests
{
	static string Post(Dictionary<string, string> request)
	{
		UPost post = new GameObject("UPost").AddComponent<UPost>();
		string text = null;
		int code = -1;
		post.OnResponse += (www, err) => { code = err; text = www.text; };
		post.onConnection(request);
		Until(() => code >= 0);
		Assert.Equal(UError.NOT_ERROR, code);
		return text;
	}

	static string PostGarden(string page)
	{
		WebServiceProxy proxy = new GameObject("Proxy").AddComponent<WebServiceProxy>();
		string text = null;
		proxy.OnCompleted += (sender, e) => text = e.Response.text;
		Assert.Equal(EnumWebServiceProxyState.STARTED, proxy.POST(Parser.WEB_URL + page, string.Empty, PrefsManager.Instance.SessionCookietable(), 10f, false));
		Until(() => text != null);
		return text;
	}

	[Fact]
	public void LoggedInPagesAnswerXmlAndGardenJson()
	{
		Start();
		Assert.Equal('2', PostGarden(Parser.PAGE_FAIRY_INFO)[0]);

		Parser parser = new Parser();
		Post(parser.ReqLogin("tester", "pass1234", "0", "", "0"));
		string info = Post(parser.ReqUserInfo("2"));
		var user = parser.PassingChildListNodeXmlReading(parser.PassingOneNodeXmlReading(info)["UserInfo"])[0];
		Assert.Equal("Friendly", user["Nick"]);

		string garden = PostGarden(Parser.PAGE_FAIRY_INFO);
		Assert.Equal('0', garden[0]);
		Hashtable json = (Hashtable)JSON.JsonDecode(garden.Substring(1));
		Assert.True(json.ContainsKey("GardenInfo"));
		Assert.IsType<ArrayList>(json["FlowerInfo"]);
	}
}
