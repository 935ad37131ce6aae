// Stand-in for the Ez SDK's local parts (EzAnalytics, EzAds, EzIds, EzPrefs, EzCrypto, EzShareNative): print what they are asked; ads are ready and complete.
using System;
using System.Text;
using UnityEngine;

public static class EzAnalytics
{
    public static void LogEvent(string category, string action = null, string label = null, long value = 0)
    {
        Debug.Log("EzAnalytics: event " + category + " / " + action + " / " + label + " / " + value);
    }

    public static void LogScreen(string name) { Debug.Log("EzAnalytics: screen " + name); }
}

public static class EzAds
{
    public static void Initialize(string[] interstitialSources, string[] rewardedVideoSources) { Debug.Log("EzAds: initialize"); }
    public static bool IsRewardedVideoReady() { return true; }

    public static bool ShowRewardedVideo(Action onReward, Action onCancel = null)
    {
        Debug.Log("EzAds: rewarded video shown and completed");
        onReward?.Invoke();
        return true;
    }

    public static bool ShowInterstitial() { Debug.Log("EzAds: interstitial shown"); return true; }
    public static void OnPause() { Debug.Log("EzAds: pause"); }
    public static void OnResume() { Debug.Log("EzAds: resume"); }
}

public static class EzIds
{
    public static string deviceID = "device-0001";
    public static string appID = "com.example.snake";
    public static string bundleID = "com.example.snake";
}

public static class EzPrefs
{
    public static bool GetBool(string key, bool defaultValue = false) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
    public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
    public static void Save() { PlayerPrefs.Save(); }
    public static void DeleteAll() { PlayerPrefs.DeleteAll(); }
}

public static class EzCrypto
{
    public static string MD5(string text)
    {
        var hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty));
        return Convert.ToHexString(hash).ToLowerInvariant();
    }
}

public static class EzShareNative
{
    public static void ShareText(string text, string url, string title, string subject) { Debug.Log("EzShareNative: share text \"" + text + "\" " + url); }
    public static void ShareImage(string file, string text, string title, string subject) { Debug.Log("EzShareNative: share image " + file + " \"" + text + "\""); }
}
