// Jobs 15 and 16: WebServiceProxy (and PostScore on it) against a bare HTTP endpoint that answers
// each POST with its own body, or never answers; AgentClient and Packet against the chat agent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using UnityEngine;
using Xunit;
using static Harness;

public class NetTests
{
	static string echo;
	/// <summary>
	/// Keyed by request path, so a later POST to the same path replaces the earlier body.
	/// </summary>
	static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> received = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();

	/// <summary>An endpoint on a free port: /hang never answers, any other POST gets its own body back.</summary>
	static string Echo()
	{
		if (echo != null) return echo;
		var app = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
		// The delay ends only when the client aborts the request, which gives timeouts and cancels
		// something to wait on.
		app.MapPost("/hang", (HttpContext ctx) => Task.Delay(-1, ctx.RequestAborted));
		// The catch-all path lets both /echo and /echo/Service.svc/PostScore match. The body is
		// recorded under its path and written back unchanged.
		app.MapPost("/echo/{**path}", async (HttpContext ctx) => {
			var body = new MemoryStream();
			await ctx.Request.Body.CopyToAsync(body);
			received[ctx.Request.Path] = Encoding.UTF8.GetString(body.ToArray());
			await ctx.Response.Body.WriteAsync(body.ToArray());
		});
		app.StartAsync().Wait();
		return echo = app.Urls.First();
	}

	/// <summary>Posts through a new proxy and runs frames until OnCompleted: the final state and the body (or error) read in it.</summary>
	static string Post(Func<WebServiceProxy, EnumWebServiceProxyState> post, Action<WebServiceProxy> during = null)
	{
		WebServiceProxy proxy = new GameObject("Proxy").AddComponent<WebServiceProxy>();
		string result = null;
		// An error wins over the text. With no Response the result is the state and a trailing
		// space, as in "TIMEOUT ".
		proxy.OnCompleted += (sender, e) => result = e.State + " " + (e.Response == null ? "" : e.Response.error ?? e.Response.text);
		// POST must report STARTED synchronously; during then runs before the wait, while the
		// request is still open.
		Assert.Equal(EnumWebServiceProxyState.STARTED, post(proxy));
		during?.Invoke(proxy);
		Until(() => result != null);
		return result;
	}

	[Fact]
	public void ProxyPostsFormsTextAndBytesAndEndsInItsFinalState()
	{
		Start();
		string url = Echo() + "/echo";
		// The space in "x y" is sent as %20, and an empty dictionary posts "=".
		Assert.Equal("COMPLETED a=1&b=x%20y", Post(p => p.POST(url, new Dictionary<string, string> { { "a", "1" }, { "b", "x y" } })));
		Assert.Equal("COMPLETED =", Post(p => p.POST(url, new Dictionary<string, string>())));
		Assert.Equal("COMPLETED GardenSN=3&FlowerSN=7", Post(p => p.POST(url, new Parser().ReqFlowerInfo("3", 7))));
		Assert.Equal("COMPLETED 0", Post(p => p.POST(url, string.Empty)));
		Assert.Equal("COMPLETED hi", Post(p => p.POST(url, Encoding.UTF8.GetBytes("hi"))));
		WebServiceProxy done = null;
		Post(p => (done = p).POST(url, "x"));
		// A completed proxy answers a new POST with COMPLETED and a GET with NONE.
		Assert.Equal(EnumWebServiceProxyState.COMPLETED, done.POST(url, "y"));
		Assert.Equal(EnumWebServiceProxyState.NONE, done.GET(url));

		Assert.Equal("ERROR 404 Not Found", Post(p => p.POST(Echo() + "/missing", "x")));
		// A 0.3 s timeout against /hang ends in TIMEOUT with no response.
		Assert.Equal("TIMEOUT ", Post(p => p.POST(Echo() + "/hang", "x", null, 0.3f)));
		// While BUSY, a second POST is refused with BUSY, Reset returns true, and the completion
		// reports CANCELLED.
		Assert.StartsWith("CANCELLED", Post(p => p.POST(Echo() + "/hang", "x", null, 10f), p => {
			Until(() => p.State == EnumWebServiceProxyState.BUSY);
			Assert.Equal(EnumWebServiceProxyState.BUSY, p.POST(url, "busy"));
			Assert.True(p.Reset());
		}));

		// Without a subscriber the proxy disposes itself once the request has ended.
		WebServiceProxy alone = new GameObject("Alone").AddComponent<WebServiceProxy>();
		alone.POST(url, "x");
		// The Unity object compares equal to null once it has been destroyed, which is how this
		// wait ends.
		Until(() => alone == null);
	}

	[Fact]
	public void PostScorePostsItsJsonScoreAndLogsTheFinalState()
	{
		Start();
		var log = new StringWriter();
		TextWriter console = Console.Out;
		// The console is captured to read PostScore's log line and is restored in finally.
		Console.SetOut(log);
		try
		{
			PostScore score = new GameObject("Score").AddComponent<PostScore>();
			// The private url is set by reflection; the component appends PostScore, which gives
			// the recorded path.
			typeof(PostScore).GetField("url", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.SetValue(score, Echo() + "/echo/Service.svc/");
			Until(() => log.ToString().Contains("Response: ["));
		}
		finally { Console.SetOut(console); }
		Assert.Contains("Response: [COMPLETED]", log.ToString());
		Hashtable posted = (Hashtable)JSON.JsonDecode(received["/echo/Service.svc/PostScore"]);
		Assert.Equal("ABC", posted["initials"]);
		// The posted score must fall between 1000 and 9998.
		Assert.InRange(Convert.ToInt32(posted["score"]), 1000, 9998);
	}

	[Fact]
	public void AgentClientSendsAPacketToTheAgentAndReadsTheAnswer()
	{
		Start();
		AgentClient agent = new GameObject("Agent").AddComponent<AgentClient>();
		agent.Connect();
		byte[] answer = null;
		int sent = 0, connected = 0, closed = 0;
		AsyncSocketReceiveEventHandler receive = (size, buffer) => answer = buffer.Take(size).ToArray();
		AsyncSocketConnectEventHandler connect = c => connected++;
		AsyncSocketSendEventHandler send = size => sent = size;
		AsyncSocketCloseEventHandler close = c => closed++;
		// The receive handler copies only the first size bytes of the buffer.
		agent.setCallBack(receive, connect, null, send, close);
		// The connection completes on a socket thread, possibly before setCallBack (which needs the
		// client that Connect makes) has added the handler.
		var client = (AsyncSocketClient)typeof(AgentClient).GetField("client_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(agent);
		Until(() => client.IsConnected);

		Packet packet = new Packet(Packet.MakeWord(3, 7));
		packet.Prepare();
		// Header 4 bytes, then 1+2+4+1+2+4 for the numbers and char, 2+6 for the string and 2+3
		// for the array: 31 in all. The first bytes are 31,0 for the size, 3,7 for the word, 9,
		// then 1,2 for 513.
		packet.Add((byte)9); packet.Add((ushort)513); packet.Add(70000u); packet.Add('c');
		packet.Add((short)-2); packet.Add(-70000); packet.Add("안녕"); packet.Add(new byte[] { 1, 2, 3 });
		Assert.Equal(4 + 1 + 2 + 4 + 1 + 2 + 4 + 2 + 6 + 2 + 3, packet.Size);
		Assert.Equal(new byte[] { 31, 0, 3, 7, 9, 1, 2 }, packet.ToArray().Take(7));
		agent.Send(packet);
		Until(() => answer != null);
		// The send callback reports the whole 31-byte packet.
		Assert.Equal(31, sent);

		Packet read = new Packet();
		read.AddData(answer, answer.Length);
		Assert.Equal((9, 513, 70000u, 'c', (short)-2, -70000, "안녕"), (read.GetByte(), read.GetUInt16(), read.GetUInt32(), read.GetChar(), read.GetInt16(), read.GetInt32(), read.GetString()));
		Assert.Equal(new byte[] { 1, 2, 3 }, read.GetArray(3));
		read.AddData(answer, answer.Length);
		for (int i = 0; i < 22; i++) read.GetByte();
		Assert.Throws<Exception>(() => read.GetArray(2));
		// Unknown codes give "System error", code 101 maps to its SOCKET_AGENT_ERROR entry, and
		// code 4 gives "Offline.".
		Assert.Equal("System error", agent.getErrMessage(100, 5));
		Assert.Equal(UError.SOCKET_AGENT_ERROR[101], agent.getErrMessage(101, 0));
		Assert.Equal("Offline.", agent.getErrMessage(4, 3));

		// Only the connect handler is removed, so the close handler still runs exactly once on
		// Disconnect.
		agent.clearCallBack(null, connect, null, null, null);
		agent.Disconnect();
		Assert.Equal(1, closed);
	}
}
