// Stand-in for Unity's Time, Debug, Application, Screen, Input, yield instructions and AsyncOperation (Unity is not on this machine); only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine;

public static class Time
{
    internal static double s_Time, s_Unscaled, s_FixedTime, s_LevelStart;
    internal static bool s_InFixed;
    static int s_Frames;
    static float s_Delta;
    const float FrameTime = 1f / 60f;

    internal static void Reset()
    {
        s_Time = s_Unscaled = s_FixedTime = s_LevelStart = s_Delta = s_Frames = 0;
        timeScale = 1;
        fixedDeltaTime = 0.02f;
    }
    /// <summary>
    /// Each frame adds a fixed 1/60 second times timeScale to game time and 1/60 to real time,
    /// unlike Unity, which measures how long the frame actually took; at timeScale 2, 60 frames
    /// give time 2 and realtimeSinceStartup 1.
    /// </summary>
    internal static void Advance()
    {
        s_Frames++;
        s_Delta = FrameTime * timeScale;
        s_Time += s_Delta;
        s_Unscaled += FrameTime;
    }
    internal static bool NextFixedStep()
    {
        if (fixedDeltaTime <= 0 || s_FixedTime + fixedDeltaTime > s_Time + 1e-7)
            return false;
        s_FixedTime += fixedDeltaTime;
        return true;
    }

    public static float deltaTime => s_InFixed ? fixedDeltaTime : s_Delta;
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float time => (float)(s_InFixed ? s_FixedTime : s_Time);
    public static float realtimeSinceStartup => (float)s_Unscaled;
    public static float timeSinceLevelLoad => (float)(s_Time - s_LevelStart);
    public static int frameCount => s_Frames;
    /// <summary>
    /// Any value is accepted here, unlike Unity, which rejects a negative timeScale with an error.
    /// </summary>
    public static float timeScale { get; set; } = 1;
}

public interface ILogger
{
    bool logEnabled { get; set; }
}

public class Logger : ILogger
{
    public bool logEnabled { get; set; } = true;
}

// Each log is one line on standard output; warnings and errors say so first.
public static class Debug
{
    static readonly Logger s_Logger = new Logger();
    public static ILogger logger => s_Logger;

    static void Write(string prefix, object message)
    {
        if (s_Logger.logEnabled)
            Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
    }
    public static void Log(object message, Object context = null) => Write("", message);
    public static void LogWarning(object message, Object context = null) => Write("Warning: ", message);
    public static void LogError(object message, Object context = null) => Write("Error: ", message);
    public static void LogException(Exception exception, Object context = null)
    {
        Write("Exception: ", exception.GetType().Name + ": " + exception.Message);
        Console.Error.WriteLine(exception);
    }
}

public enum RuntimePlatform
{
    OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
    LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, tvOS = 31
}

public enum SystemLanguage { Chinese, English, ChineseSimplified, ChineseTraditional }

public static class Application
{
    /// <summary>
    /// The platform starts as Android, and version, systemLanguage, installerName and Screen's size
    /// are fixed values, unlike Unity, which reports the running device and the project's settings.
    /// </summary>
    internal static RuntimePlatform s_Platform = RuntimePlatform.Android;
    public static RuntimePlatform platform => s_Platform;
    public static int targetFrameRate { get; set; } = -1;
    public static string version => "1.0";
    public static string dataPath => ((Engine.ProjectRoot ?? ".") + "/Assets").Replace('\\', '/');
    public static string installerName => s_Platform == RuntimePlatform.Android ? "com.android.vending" : "";
    public static SystemLanguage systemLanguage => SystemLanguage.English;
    /// <summary>
    /// OpenURL only prints the address to standard output in this stub, where Unity hands it to the
    /// system to open.
    /// </summary>
    public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL " + url);
    public static void Quit()
    {
        Console.Out.WriteLine("Application.Quit");
        Engine.RequestQuit();
    }
}

public static class Screen
{
    public static int width => 1280;
    public static int height => 720;
}

public enum KeyCode
{
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319, Mouse0 = 323
}

// The host sets keys; a press or release is seen by GetKeyDown/GetKeyUp during the next frame only.
public static class Input
{
    static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_NextDown = new HashSet<KeyCode>(), s_NextUp = new HashSet<KeyCode>();
    static HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();

    public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
    public static void SimulateKey(KeyCode key, bool down)
    {
        if (down ? s_Held.Add(key) : s_Held.Remove(key))
            (down ? s_NextDown : s_NextUp).Add(key);
    }
    internal static void Roll()
    {
        s_Down = new HashSet<KeyCode>(s_NextDown);
        s_Up = new HashSet<KeyCode>(s_NextUp);
        s_NextDown.Clear();
        s_NextUp.Clear();
    }
    internal static void Reset()
    {
        s_Held.Clear();
        s_NextDown.Clear();
        s_NextUp.Clear();
        Roll();
    }
}

public class YieldInstruction { }

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour m_Owner;
    internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
    internal bool m_Done, m_Eof;
    internal object m_Wait;
    internal int m_Frame;
    internal double m_Until;
    internal Coroutine() { }
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal float m_Seconds;
    public WaitForSeconds(float seconds) => m_Seconds = seconds;
}
public sealed class WaitForEndOfFrame : YieldInstruction { }

public class AsyncOperation : YieldInstruction
{
    public bool isDone { get; private set; }
    public bool allowSceneActivation { get; set; } = true;
    public event Action<AsyncOperation> completed;
    internal void Done()
    {
        isDone = true;
        completed?.Invoke(this);
    }
}
