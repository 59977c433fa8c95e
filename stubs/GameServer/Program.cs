// Stand-in for the game's web server and chat agent, written from what src/ calls:
// the XML pages of src/Parser.cs (Pages.cs), the garden pages (GardenPages.cs), the images and
// FeedList.txt under /Data, the session cookie set at login, and a chat agent that echoes packets.
// dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:5080 --agent-port 5081 [--seed FILE]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class GameServerApp
{
    // A 1x1 transparent PNG: the placeholder for every profile, emblem and notice image.
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

    public static void Main(string[] args) { Build(args).Run(); }

    public static WebApplication Build(string[] args)
    {
        var b = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        if (b.Configuration["urls"] == null) b.WebHost.UseUrls("http://127.0.0.1:5080");
        b.Logging.SetMinimumLevel(LogLevel.Warning);
        b.Services.AddSingleton(GameState.Load(b.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json")));
        b.Services.AddSingleton(new ChatAgent(int.Parse(b.Configuration["agent-port"] ?? "0")));
        b.Services.AddHostedService(sp => sp.GetRequiredService<ChatAgent>());
        var app = b.Build();

        app.UseStaticFiles(new StaticFileOptions {
            FileProvider = new PhysicalFileProvider(Path.Combine(AppContext.BaseDirectory, "Data")), RequestPath = "/Data",
            ServeUnknownFileTypes = true, DefaultContentType = "application/octet-stream" });
        app.UseRouting();
        app.MapGet("/Data/Image/Profile/{file}", (string file, GameState s) => {
            lock (s) return s.Users.Any(u => u.Photo && file == (100000000 + u.Sn) + ".png") ? Results.Bytes(Png, "image/png") : Results.NotFound();
        });
        app.MapGet("/Data/Image/FamEmblem/{file}", (string file) => file.EndsWith(".png") ? Results.Bytes(Png, "image/png") : Results.NotFound());
        app.MapGet("/Data/Image/MobileNotice/MobileNotice.png", () => Results.Bytes(Png, "image/png"));
        app.Map("/{**page}", async (HttpContext ctx, GameState s) => {
            string page = ctx.Request.Path.Value.TrimStart('/');
            if (!Pages.All.TryGetValue(page, out var handler)) return Results.NotFound();
            IFormCollection form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;
            string body;
            lock (s)
            {
                var r = new Pages.Req { Ctx = ctx, S = s, Form = form, Me = s.U(UserOf(ctx) ?? 0) };
                body = r.Me == null && !Pages.Open.Contains(page, StringComparer.OrdinalIgnoreCase) ? "<Result>2</Result>" : handler(r);
            }
            return Results.Content(body, "text/xml; charset=utf-8");
        });
        GardenPages.Map(app);
        return app;
    }

    // The logged-in user's SN from the SessionId cookie that login set, or null.
    public static int? UserOf(HttpContext ctx)
    {
        var s = ctx.RequestServices.GetRequiredService<GameState>();
        string sid = ctx.Request.Cookies["SessionId"];
        lock (s) return sid != null && s.Sessions.TryGetValue(sid, out int sn) ? sn : null;
    }
}

// Stand-in for the chat agent: reads the client's packets (a 2-byte little-endian size that counts
// itself, then the rest, as src/Packet.cs builds them) and sends each packet back unchanged.
public class ChatAgent : IHostedService
{
    public static int Port { get; private set; }
    public int BoundPort { get; private set; }
    readonly TcpListener listener;

    public ChatAgent(int port) { listener = new TcpListener(IPAddress.Loopback, port); }

    public Task StartAsync(CancellationToken ct)
    {
        listener.Start();
        Port = BoundPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        _ = AcceptAll();
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken ct) { listener.Stop(); return Task.CompletedTask; }

    async Task AcceptAll()
    {
        try { while (true) _ = Echo(await listener.AcceptTcpClientAsync()); }
        catch (Exception) { }
    }

    static async Task Echo(TcpClient client)
    {
        using (client)
        {
            NetworkStream s = client.GetStream();
            try
            {
                while (true)
                {
                    byte[] head = new byte[2];
                    await s.ReadExactlyAsync(head);
                    int size = BitConverter.ToUInt16(head, 0);
                    if (size < 4) break;
                    byte[] packet = new byte[size];
                    head.CopyTo(packet, 0);
                    await s.ReadExactlyAsync(packet, 2, size - 2);
                    await s.WriteAsync(packet);
                }
            }
            catch (Exception) { }
        }
    }
}
