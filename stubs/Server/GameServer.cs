// Stand-in for the game's servers (activity, share, promo, exchange code, remote config): a small HTTP/1.1 server on 127.0.0.1, used as the game's HTTP proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

public class GameServer
{
    class Player { public string nick; public int total; public int order; }
    class Virus { public int total; public int today; public int gains; }

    TcpListener listener;
    readonly object gate = new object();
    readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    readonly Dictionary<string, Dictionary<string, int>> pieces = new Dictionary<string, Dictionary<string, int>>();
    readonly HashSet<string> promoDone = new HashSet<string>();
    readonly HashSet<string> shareReward = new HashSet<string>();
    readonly Dictionary<string, Virus> virus = new Dictionary<string, Virus>();
    readonly Dictionary<string, int> codes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
    readonly HashSet<string> usedCodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    public int Port { get; private set; }
    public bool ActivityEnded;
    public string ActivityTitle = "Christmas event: beat the boss for puzzle pieces!";
    public float Zoom = 1;
    public int VirusGainPerVisit = 50;
    public string PieceSkin = "reindeer";
    public bool Quiet;
    public JsonObject Config = JsonNode.Parse(@"{
  ""noAds"": false, ""adRewardAmount"": 50, ""adCaseMinTime"": 30, ""adShowFirst"": 3, ""adShowInterval"": 3, ""adShowTimeInterval"": 300,
  ""reviveMinTime"": 10, ""reviveMaxCount"": 1, ""exchangeOn"": true, ""exchangeSkinName"": ""king"",
  ""promoIds"": [""com.example.tower""], ""promoUrls"": [""http://share.game.example/promo/tower""],
  ""promoImages"": [""http://share.game.example/images/promo-tower.png""], ""promoInterval"": 2, ""promoMaxCount"": 1, ""promoForce"": false,
  ""rateUrl"": ""http://share.game.example/rate"", ""rateTitle"": ""Enjoying Snake? Rate it 5 stars!"", ""rateButton"": ""Rate"",
  ""rateFirst"": 3, ""rateInterval"": 5, ""rateMaxCount"": 2, ""rateMinTime"": 5, ""rateForce"": false,
  ""upgradeUrl"": """", ""upgradeTitle"": ""New version"", ""upgradeBody"": ""A new version is available."", ""upgradeForce"": false,
  ""shareAppUrl"": ""http://share.game.example/app"", ""shareAppText"": ""Play Snake with me! "",
  ""shareAppImage"": ""http://share.game.example/images/share-app.png"", ""shareScoreImage"": ""http://share.game.example/images/share-score.png"",
  ""shareRewardUrl"": ""http://share.game.example/share/reward"", ""shareRewardText"": ""Play Snake with me! "",
  ""shareVirusUrl"": ""http://share.game.example/share/virus"", ""shareVirusText"": ""Play Snake with me! "",
  ""shareVirusTitle"": ""Share for coins"", ""shareVirusBody"": ""Every friend who opens your link pays you 50 coins."",
  ""shareVirusRemark"": ""Coins arrive when you come back to the game."", ""shareVirusButton"": ""Share""
}").AsObject();

    public void Start(int port, string codesFile = null)
    {
        if (codesFile != null)
        {
            LoadCodes(codesFile);
        }
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        Task.Run(AcceptLoop);
    }

    public void Stop()
    {
        try { listener?.Stop(); } catch (Exception) { }
        listener = null;
    }

    // One code a line (# comments): CODE<TAB>coins<TAB>N (N >= 100 coins), CODE<TAB>level<TAB>T (T 1..4: a locked skin of level T-1, else that prize's coins), CODE<TAB>skin (exchangeSkinName).
    public void LoadCodes(string file)
    {
        foreach (var raw in File.ReadAllLines(file))
        {
            var f = raw.Split(new[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (f.Length < 2 || f[0].StartsWith("#"))
            {
                continue;
            }
            int n = f.Length > 2 ? int.Parse(f[2]) : 0;
            codes[f[0]] = f[1] == "skin" ? -1 : n;
        }
    }

    public void AddPiece(string id, string skin, int count = 1)
    {
        lock (gate)
        {
            if (!pieces.TryGetValue(id, out var d))
            {
                pieces[id] = d = new Dictionary<string, int>();
            }
            d[skin] = (d.TryGetValue(skin, out var n) ? n : 0) + count;
        }
    }

    async Task AcceptLoop()
    {
        var l = listener;
        while (true)
        {
            TcpClient c;
            try { c = await l.AcceptTcpClientAsync(); } catch (Exception) { return; }
            _ = Task.Run(() => Serve(c));
        }
    }

    void Serve(TcpClient c)
    {
        using (c)
        {
            try
            {
                var s = c.GetStream();
                s.ReadTimeout = 5000;
                var head = new List<byte>();
                while (head.Count < 65536 && !(head.Count >= 4 && head[^1] == '\n' && head[^2] == '\r' && head[^3] == '\n' && head[^4] == '\r'))
                {
                    int b = s.ReadByte();
                    if (b < 0) return;
                    head.Add((byte)b);
                }
                var lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
                var req = lines[0].Split(' ');
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var h in lines.Skip(1))
                {
                    int i = h.IndexOf(':');
                    if (i > 0) headers[h.Substring(0, i).Trim()] = h.Substring(i + 1).Trim();
                }
                var body = new byte[headers.TryGetValue("Content-Length", out var cl) ? int.Parse(cl) : 0];
                for (int read = 0; read < body.Length;)
                {
                    int n = s.Read(body, read, body.Length - read);
                    if (n <= 0) return;
                    read += n;
                }
                var target = req[1];
                var uri = target.StartsWith("/") ? new Uri("http://" + (headers.TryGetValue("Host", out var host) ? host : "localhost") + target) : new Uri(target);
                var args = Parse(uri.Query.TrimStart('?'));
                if (headers.TryGetValue("Content-Type", out var ct) && ct.StartsWith("application/x-www-form-urlencoded"))
                {
                    foreach (var kv in Parse(Encoding.UTF8.GetString(body))) args[kv.Key] = kv.Value;
                }
                int status = 200;
                string type = "application/json; charset=utf-8";
                byte[] answer = Handle(req[0], uri.Host, uri.AbsolutePath, args, ref status, ref type);
                if (!Quiet) Console.WriteLine(req[0] + " " + uri + " -> " + status);
                var top = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + type
                    + "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
                s.Write(top);
                s.Write(answer);
            }
            catch (Exception e)
            {
                if (!Quiet) Console.WriteLine("error: " + e.Message);
            }
        }
    }

    static Dictionary<string, string> Parse(string s)
    {
        var d = new Dictionary<string, string>();
        foreach (var p in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int i = p.IndexOf('=');
            string k = i < 0 ? p : p.Substring(0, i), v = i < 0 ? "" : p.Substring(i + 1);
            d[WebUtility.UrlDecode(k)] = WebUtility.UrlDecode(v);
        }
        return d;
    }

    static byte[] Json(object o) { return JsonSerializer.SerializeToUtf8Bytes(o); }
    static byte[] Ok(object res) { return Json(new { code = 0, msg = "ok", res }); }

    List<KeyValuePair<string, Player>> Board()
    {
        return players.OrderByDescending(p => p.Value.total).ThenBy(p => p.Value.order).ToList();
    }

    int RankOf(string id)
    {
        int i = Board().FindIndex(p => p.Key == id);
        return i < 0 ? -1 : i + 1;
    }

    byte[] Handle(string method, string host, string path, Dictionary<string, string> a, ref int status, ref string type)
    {
        string id = a.TryGetValue("id", out var v) ? v : a.TryGetValue("uid", out v) ? v : "";
        lock (gate)
        {
            switch (host + path)
            {
                case "config.ez.example/v1/config":
                    return Encoding.UTF8.GetBytes(Config.ToJsonString());
                case "snake.game.example/v1/christmas/home":
                {
                    int rank = RankOf(id);
                    int gold = !ActivityEnded || rank < 0 ? 0 : rank == 1 ? 1000 : rank <= 3 ? 500 : rank <= 10 ? 200 : 100;
                    return Ok(new { gold, isend = ActivityEnded, title = ActivityEnded ? "" : ActivityTitle, rank });
                }
                case "snake.game.example/v1/christmas/end":
                    ActivityEnded = true;
                    return Ok(null);
                case "snake.game.example/v1/christmas/send":
                {
                    int length = a.TryGetValue("length", out v) && int.TryParse(v, out var n) ? n : 0;
                    if (!players.TryGetValue(id, out var p))
                    {
                        players[id] = p = new Player { order = players.Count };
                    }
                    p.nick = a.TryGetValue("nick", out v) ? v : id;
                    p.total += (int)(length * Zoom);
                    return Ok(new { length, zoom = Zoom, all_length = p.total, rank = RankOf(id) });
                }
                case "snake.game.example/v1/christmas/rank":
                    return Ok(new { rank = RankOf(id), rank_list = Board().Take(50).Select(p => new { nick = p.Value.nick, length = p.Value.total }) });
                case "share.game.example/snake_christmas/games":
                    AddPiece(id, a.TryGetValue("skin", out v) ? v : PieceSkin);
                    type = "text/plain; charset=utf-8";
                    return Encoding.UTF8.GetBytes("a puzzle piece was sent to " + id);
                case "share.game.example/snake_christmas/check":
                    return Ok(pieces.TryGetValue(id, out var d) ? d.Select(kv => new { name = kv.Key, num = kv.Value }).ToArray() : new object[0]);
                case "share.game.example/snake_christmas/reset":
                    pieces.Remove(id);
                    return Ok(null);
                case "share.game.example/excitation":
                    if (a.TryGetValue("type", out v) && v == "setComplete")
                    {
                        promoDone.Add(id + "/" + Md5(a.TryGetValue("package", out v) ? v : ""));
                        return Ok(null);
                    }
                    return Ok(new { complete = promoDone.Contains(id + "/" + (a.TryGetValue("topackage", out v) ? v : "")) });
                case "share.game.example/share/reward":
                    shareReward.Add(id);
                    type = "text/plain; charset=utf-8";
                    return Encoding.UTF8.GetBytes("shared by " + id);
                case "share.game.example/share/reward/check":
                    return Json(shareReward.Remove(id) ? new { code = 0, msg = "ok" } : new { code = 1, msg = "not shared yet" });
                case "share.game.example/share/virus":
                {
                    if (!virus.TryGetValue(id, out var x)) virus[id] = x = new Virus();
                    x.total++;
                    x.today++;
                    x.gains += VirusGainPerVisit;
                    type = "text/plain; charset=utf-8";
                    return Encoding.UTF8.GetBytes("visit counted for " + id);
                }
                case "share.game.example/share/virus/check":
                {
                    var x = virus.TryGetValue(id, out var y) ? y : new Virus();
                    return Json(new { code = x.gains > 0 ? 0 : 1, msg = x.gains > 0 ? "ok" : "no new visits", res = new { x.total, x.today, x.gains } });
                }
                case "share.game.example/share/virus/reset":
                    if (virus.TryGetValue(id, out var z)) z.gains = 0;
                    return Ok(null);
                case "service.example/v1/recode/check":
                {
                    string code = (a.TryGetValue("code", out v) ? v : "").Trim();
                    if (!codes.TryGetValue(code, out var t)) return Json(new { code = 1, type = 0, msg = "invalid code" });
                    if (!usedCodes.Add(code)) return Json(new { code = 2, type = 0, msg = "code already used" });
                    return Json(new { code = 0, type = t, msg = "ok" });
                }
            }
            if (host == "share.game.example" && path.StartsWith("/images/"))
            {
                type = "image/png";
                return new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            }
            status = 404;
            return Json(new { code = 404, msg = "not found" });
        }
    }

    static string Md5(string s) { return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant(); }

    public static void Main(string[] args)
    {
        int port = 8765;
        string codesFile = Path.Combine(AppContext.BaseDirectory, "codes.txt"), config = null;
        var server = new GameServer();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--port": port = int.Parse(args[i + 1]); break;
                case "--codes": codesFile = args[i + 1]; break;
                case "--zoom": server.Zoom = float.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture); break;
                case "--piece-skin": server.PieceSkin = args[i + 1]; break;
                case "--config": config = args[i + 1]; break;
            }
        }
        if (config != null)
        {
            foreach (var kv in JsonNode.Parse(File.ReadAllText(config)).AsObject().ToList())
            {
                server.Config[kv.Key] = kv.Value?.DeepClone();
            }
        }
        server.Start(port, File.Exists(codesFile) ? codesFile : null);
        Console.WriteLine("listening on 127.0.0.1:" + server.Port);
        Thread.Sleep(Timeout.Infinite);
    }
}
