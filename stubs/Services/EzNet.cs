// Stand-in for the Ez SDK's network parts (EzRemoteConfig, EzRestApi, EzImageLoader, WebImage): plain HttpClient calls to fixed http:// hosts, reached through http_proxy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

public static class EzRestApi
{
    static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

    // Runs the request synchronously one frame after the coroutine starts. Without a proxy set, fails at once (no other network is used).
    internal static bool Send(HttpMethod method, string url, HttpContent content, out string text, out byte[] bytes)
    {
        text = null;
        bytes = null;
        try
        {
            var uri = new Uri(url);
            var proxy = HttpClient.DefaultProxy;
            if (proxy == null || proxy.IsBypassed(uri))
            {
                text = "offline (no http_proxy)";
                return false;
            }
            var task = client.SendAsync(new HttpRequestMessage(method, uri) { Content = content });
            if (!task.Wait(TimeSpan.FromSeconds(5)))
            {
                text = "timeout";
                return false;
            }
            var response = task.Result;
            bytes = response.Content.ReadAsByteArrayAsync().Result;
            text = System.Text.Encoding.UTF8.GetString(bytes);
            if (!response.IsSuccessStatusCode)
            {
                text = "HTTP " + (int)response.StatusCode;
                return false;
            }
            return true;
        }
        catch (Exception e)
        {
            text = (e.InnerException ?? e).Message;
            return false;
        }
    }

    static IEnumerator Run(HttpMethod method, string url, HttpContent content, Action<string> onSuccess, Action<string> onError)
    {
        yield return null;
        string text;
        byte[] bytes;
        bool ok = Send(method, url, content, out text, out bytes);
        Debug.Log("EzRestApi: " + method + " " + url + (ok ? " ok" : " error: " + text));
        if (ok)
        {
            onSuccess?.Invoke(text);
        }
        else
        {
            onError?.Invoke(text);
        }
    }

    public static IEnumerator Get(string url, Action<string> onSuccess, Action<string> onError = null)
    {
        return Run(HttpMethod.Get, url, null, onSuccess, onError);
    }

    public static IEnumerator Post(string url, Action<string> onSuccess, Action<string> onError = null)
    {
        return Post(url, null, onSuccess, onError);
    }

    public static IEnumerator Post(string url, Dictionary<string, string> form, Action<string> onSuccess = null, Action<string> onError = null)
    {
        return Run(HttpMethod.Post, url, new FormUrlEncodedContent(form ?? new Dictionary<string, string>()), onSuccess, onError);
    }
}

public static class EzRemoteConfig
{
    public const string url = "http://config.ez.example/v1/config";
    public static bool online;

    public static bool noAds;
    public static string[] adInterstitialSources = new string[0];
    public static string[] adRewardedVideoSources = new string[0];
    public static int adRewardAmount = 50;
    public static float adCaseMinTime = 30;
    public static int adShowFirst = 3;
    public static int adShowInterval = 3;
    public static float adShowTimeInterval = 300;
    public static float reviveMinTime = 10;
    public static int reviveMaxCount = 1;

    public static bool exchangeOn;
    public static string exchangeSkinName = string.Empty;

    public static string[] promoIds = new string[0];
    public static string[] promoUrls = new string[0];
    public static string[] promoImages = new string[0];
    public static int promoInterval = 3;
    public static int promoMaxCount = 1;
    public static bool promoForce;

    public static string rateUrl = string.Empty;
    public static string rateTitle = "Enjoying the game? Rate it!";
    public static string rateButton = "Rate";
    public static int rateFirst = 3;
    public static int rateInterval = 5;
    public static int rateMaxCount = 2;
    public static float rateMinTime = 5;
    public static bool rateForce;

    public static string upgradeUrl = string.Empty;
    public static string upgradeTitle = "New version";
    public static string upgradeBody = "A new version is available.";
    public static bool upgradeForce;

    public static string shareAppUrl = string.Empty;
    public static string shareAppText = "Play Snake with me!";
    public static string shareAppImage = string.Empty;
    public static string shareScoreImage = string.Empty;
    public static string shareRewardUrl = string.Empty;
    public static string shareRewardText = "Play Snake with me!";
    public static string shareVirusUrl = string.Empty;
    public static string shareVirusText = "Play Snake with me!";
    public static string shareVirusTitle = "Share for coins";
    public static string shareVirusBody = "Every friend who opens your link pays you coins.";
    public static string shareVirusRemark = string.Empty;
    public static string shareVirusButton = "Share";

    // Fetches the config JSON; each key naming a field here sets it. On failure the defaults stay and online stays false.
    public static IEnumerator Init(Action callback)
    {
        yield return null;
        string text;
        byte[] bytes;
        if (EzRestApi.Send(HttpMethod.Get, url + "?package=" + EzIds.appID, null, out text, out bytes))
        {
            try
            {
                foreach (var p in JsonDocument.Parse(text).RootElement.EnumerateObject())
                {
                    var f = typeof(EzRemoteConfig).GetField(p.Name, BindingFlags.Public | BindingFlags.Static);
                    if (f != null && !f.IsLiteral && f.Name != "online")
                    {
                        f.SetValue(null, JsonSerializer.Deserialize(p.Value.GetRawText(), f.FieldType));
                    }
                }
                online = true;
            }
            catch (Exception e)
            {
                text = e.Message;
            }
        }
        Debug.Log("EzRemoteConfig: " + (online ? "online" : "offline (" + text + "), defaults kept"));
        callback?.Invoke();
    }
}

public static class EzImageLoader
{
    static string folder;

    public static void Init()
    {
        if (folder != null)
        {
            return;
        }
        folder = Path.Combine(Path.GetTempPath(), "ez-image-cache-" + Environment.ProcessId);
        Directory.CreateDirectory(folder);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(folder, true); } catch (Exception) { } };
    }

    static string FileFor(string url)
    {
        Init();
        return Path.Combine(folder, EzCrypto.MD5(url));
    }

    public static string GetCachedFile(string url)
    {
        return !string.IsNullOrEmpty(url) && File.Exists(FileFor(url)) ? FileFor(url) : null;
    }

    public static IEnumerator CacheImage(string url)
    {
        if (string.IsNullOrEmpty(url) || GetCachedFile(url) != null)
        {
            yield break;
        }
        yield return null;
        string text;
        byte[] bytes;
        bool ok = EzRestApi.Send(HttpMethod.Get, url, null, out text, out bytes);
        Debug.Log("EzImageLoader: " + url + (ok ? " cached" : " error: " + text));
        if (ok)
        {
            File.WriteAllBytes(FileFor(url), bytes);
        }
    }

    public static IEnumerator CacheImages(string[] urls)
    {
        foreach (var u in urls ?? new string[0])
        {
            var e = CacheImage(u);
            while (e.MoveNext())
            {
                yield return e.Current;
            }
        }
    }
}

public class WebImage : MonoBehaviour
{
    public void Load(string url)
    {
        StartCoroutine(LoadRoutine(url));
    }

    IEnumerator LoadRoutine(string url)
    {
        yield return EzImageLoader.CacheImage(url);
        if (EzImageLoader.GetCachedFile(url) == null)
        {
            yield break;
        }
        var image = GetComponent<Image>();
        if (image != null)
        {
            image.sprite = new Sprite { name = url };
        }
    }
}
