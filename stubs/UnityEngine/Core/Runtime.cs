// Stand-in for Unity's Time, Debug, Application, Screen, Input, yield instructions and SceneManager (Unity is not on this machine); only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Headless;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Unscaled, s_FixedTime, s_LevelStart;
        internal static int s_FixedSteps;
        internal static bool s_InFixed;
        static int s_Frames;
        static float s_Delta;
        const float FrameTime = 1f / 60f;

        internal static void Reset()
        {
            s_Time = s_Unscaled = s_FixedTime = s_LevelStart = 0;
            s_FixedSteps = s_Frames = 0;
            s_Delta = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
        }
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
            s_FixedSteps++;
            return true;
        }

        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
        public static float unscaledDeltaTime { get { return FrameTime; } }
        public static float smoothDeltaTime { get { return s_Delta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return (float)s_FixedTime; } }
        public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
        public static float unscaledTime { get { return (float)s_Unscaled; } }
        public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
        public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelStart); } }
        public static int frameCount { get { return s_Frames; } }
        public static float timeScale { get; set; } = 1;
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void Log(object message);
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public void Log(object message) { Debug.Log(message); }
    }

    public static class Debug
    {
        static readonly Logger s_Logger = new Logger();
        public static ILogger unityLogger { get { return s_Logger; } }
        public static ILogger logger { get { return s_Logger; } }
        public static bool isDebugBuild { get { return false; } }

        static void Write(string prefix, object message)
        {
            if (s_Logger.logEnabled)
                Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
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

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        internal static RuntimePlatform s_Platform = RuntimePlatform.Android;
        public static RuntimePlatform platform { get { return s_Platform; } }
        public static bool isEditor { get { return s_Platform == RuntimePlatform.WindowsEditor || s_Platform == RuntimePlatform.OSXEditor || s_Platform == RuntimePlatform.LinuxEditor; } }
        public static bool isMobilePlatform { get { return s_Platform == RuntimePlatform.Android || s_Platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get { return "1.0"; } }
        public static string dataPath { get { return ((Engine.ProjectRoot ?? ".") + "/Assets").Replace('\\', '/'); } }
        public static string persistentDataPath
        {
            get { return (Engine.PrefsFile != null ? Path.GetDirectoryName(Engine.PrefsFile) : Path.GetTempPath()).Replace('\\', '/'); }
        }
        public static string temporaryCachePath { get { return persistentDataPath; } }
        public static string installerName { get { return s_Platform == RuntimePlatform.Android ? "com.android.vending" : ""; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }
        public static void Quit()
        {
            Console.Out.WriteLine("Application.Quit");
            Engine.RequestQuit();
        }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static float dpi { get { return 160; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323, Menu = 319
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_NextDown = new HashSet<KeyCode>(), s_NextUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static void SimulateKey(KeyCode key, bool down)
        {
            if (down && s_Held.Add(key))
                s_NextDown.Add(key);
            else if (!down && s_Held.Remove(key))
                s_NextUp.Add(key);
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
            s_Held.Clear(); s_NextDown.Clear(); s_NextUp.Clear(); s_Down.Clear(); s_Up.Clear();
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal const int Frame = 0, Seconds = 1, EndOfFrame = 2, Fixed = 3, Until = 4;
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_Method;
        internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal int m_Kind, m_Frame, m_Step;
        internal double m_Until;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double m_Until;
        public WaitForSecondsRealtime(float time) { m_Until = Time.s_Unscaled + time; }
        public override bool keepWaiting { get { return Time.s_Unscaled + 1e-6 < m_Until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_Done, m_Allow = true;
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : m_Allow ? 0f : 0.9f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get { return m_Allow; } set { m_Allow = value; } }
        public event Action<AsyncOperation> completed;
        internal void Done()
        {
            m_Done = true;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string m_Name;
        internal Scene(string name) { m_Name = name; }
        public string name { get { return m_Name; } }
        public bool isLoaded { get { return m_Name != null; } }
        public bool IsValid() { return m_Name != null; }
        public GameObject[] GetRootGameObjects() { return Engine.s_Roots.FindAll(g => !g.m_Keep).ToArray(); }
    }

    public static class SceneManager
    {
        internal static Scene s_Active;
        public static Scene GetActiveScene() { return s_Active; }
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName, null); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.LoadScene(sceneName, null); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            Engine.LoadScene(sceneName, op);
            return op;
        }
    }
}
