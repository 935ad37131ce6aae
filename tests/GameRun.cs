using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

// Starts the host as the README does (a process reading typed commands) and returns what it printed.
public static class GameRun
{
    public static readonly string Root = FindRoot();

    static string FindRoot()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "Scenes")))
                return dir.FullName;
        }
        throw new DirectoryNotFoundException("Assets/Scenes");
    }

    public static string NewPrefs()
    {
        return Path.Combine(Path.GetTempPath(), "snake-test-" + Guid.NewGuid().ToString("N") + ".prefs");
    }

    // proxy: the game servers' stand-in; without one, requests go to a closed loopback port and fail.
    public static string Run(string commands, string prefs = null, string args = "", int proxyPort = 1)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" --seed 7 --prefs \""
            + (prefs ?? NewPrefs()) + "\" " + args)
        {
            WorkingDirectory = Root,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.Environment["http_proxy"] = "http://127.0.0.1:" + proxyPort;
        info.Environment["no_proxy"] = "";
        using (var process = Process.Start(info))
        {
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEndAsync();
            process.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
            process.StandardInput.Close();
            if (!process.WaitForExit(120000))
            {
                process.Kill(true);
                throw new TimeoutException(output.Result);
            }
            string text = output.Result;
            Assert.True(process.ExitCode == 0, text + error.Result);
            Assert.DoesNotContain("host error:", text);
            return text;
        }
    }

    // A prefs file holding these JSON members, e.g. Prefs("\"PlayerCoins\": 300, \"PlayerCoins_update\": 1").
    public static string Prefs(string members)
    {
        string file = NewPrefs();
        File.WriteAllText(file, "{" + members + "}");
        return file;
    }

    // Runs the host against an in-process game server (codes from stubs/Server/codes.txt); setup runs once it listens.
    public static string Online(string commands, Action<GameServer> setup = null, string prefs = null, string args = "")
    {
        var server = new GameServer { Quiet = true };
        server.Start(0, Path.Combine(Root, "stubs", "Server", "codes.txt"));
        try
        {
            setup?.Invoke(server);
            return Run(commands, prefs, args, server.Port);
        }
        finally
        {
            server.Stop();
        }
    }

    // A request to the game's fixed hosts through the server, as another device or game would send it (form: a POST).
    public static string Send(GameServer server, string url, string form = null)
    {
        using (var client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy("http://127.0.0.1:" + server.Port) }))
        {
            var answer = form == null ? client.GetAsync(url) : client.PostAsync(url, new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded"));
            return answer.Result.Content.ReadAsStringAsync().Result;
        }
    }

    // What each `show` printed, in order.
    public static string[] Shows(string output)
    {
        return output.Split("\n> show").Skip(1).Select(s => s.Substring(0, (s + "\n> ").IndexOf("\n> "))).ToArray();
    }
}
