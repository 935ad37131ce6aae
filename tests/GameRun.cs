using System;
using System.Diagnostics;
using System.IO;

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
}
