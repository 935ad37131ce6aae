// The host does Unity's part: it starts the engine stand-in's player loop on the first scene (Home)
// and reads typed commands from standard input, one a line. Everything the game logs goes to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Each input line becomes one call on the engine or on a UI component, and any result is printed.
/// Most commands then run Engine.Frame, so their effects have happened before the next line is
/// read.
/// </summary>
public static class Program
{
    /// <summary>
    /// Arguments are parsed and numbers printed with the invariant culture, so "0.5" means the same
    /// on every system locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static int Main(string[] args)
    {
        int seed = 1;
        var platform = RuntimePlatform.Android;
        string prefs = "player.prefs";
        // Options come as flag and value pairs; any other word prints the usage line and exits
        // with code 2. The defaults are seed 1, Android and player.prefs in the working folder.
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--seed": seed = int.Parse(args[++i], Inv); break;
                // Enum.Parse is case-sensitive here, so the name must match a RuntimePlatform
                // member exactly, such as IPhonePlayer.
                case "--platform": platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i]); break;
                case "--prefs": prefs = args[++i]; break;
                default:
                    Console.Error.WriteLine("usage: host [--seed N] [--platform Android|IPhonePlayer] [--prefs FILE]");
                    return 2;
            }
        }
        // The game's scripts must be loaded before layouts name their types.
        typeof(GameManager).Assembly.GetTypes();
        // The prefs path is resolved against the current directory before the engine receives it.
        Engine.Init(FindProjectRoot(), seed, platform, Path.GetFullPath(prefs));
        SceneManager.LoadScene("Home");
        Engine.Frame();
        string line;
        // The loop ends at the end of input, when the engine reports a quit, or on a "quit" line.
        // Blank lines and lines starting with # are skipped, and every other line is echoed with
        // "> " so the output shows which command produced it.
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            if (line == "quit")
                break;
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // Methods reached through Call's MethodInfo.Invoke throw wrapped in
                // TargetInvocationException, so the inner exception is printed instead. A failing
                // command never ends the loop.
                Console.WriteLine("host error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
            }
        }
        // Quit runs on every way out of the loop, including end of input.
        Engine.Quit();
        return 0;
    }

    /// <summary>
    /// Walks up from the working folder, then from the executable's folder. It returns the first
    /// folder, the start included, that holds Assets/Scenes.
    /// </summary>
    static string FindProjectRoot()
    {
        foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "Scenes")))
                    return dir.FullName;
            }
        }
        throw new DirectoryNotFoundException("no folder with Assets/Scenes above " + Directory.GetCurrentDirectory());
    }

    static void Run(string line)
    {
        // At most three parts are made, so the last one keeps its inner spaces: "type Name/Field
        // hello world" gives a2 "hello world". The line has been trimmed and is not empty, so
        // parts[0] always exists.
        string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string command = parts[0];
        string a1 = parts.Length > 1 ? parts[1] : null;
        string a2 = parts.Length > 2 ? parts[2] : null;
        switch (command)
        {
            // wait and axis run no frame here; new axis values are read only when a later command
            // runs frames.
            case "wait":
                Engine.Wait(float.Parse(a1, Inv));
                break;
            case "click":
                var target = Need(a1);
                var button = target.GetComponent<Button>();
                var toggle = target.GetComponent<Toggle>();
                // When an object has both a Button and a Toggle, the Button wins.
                if (button != null)
                    button.Press();
                else if (toggle != null)
                    toggle.Press();
                else
                    throw new ArgumentException(a1 + " is no Button or Toggle");
                Engine.Frame();
                break;
            case "type":
                // A missing text submits "". An object without an InputField throws, and Main
                // reports the error.
                Need(a1).GetComponent<InputField>().SubmitText(a2 ?? "");
                Engine.Frame();
                break;
            case "scroll":
                Need(a1).GetComponent<Scrollbar>().value = float.Parse(a2, Inv);
                Engine.Frame();
                break;
            case "call":
                Call(Need(a1), a2);
                Engine.Frame();
                break;
            case "axis":
                // Both axes must be given; they keep their values until the next axis command.
                CrossPlatformInputManager.SetAxis("Horizontal", float.Parse(a1, Inv));
                CrossPlatformInputManager.SetAxis("Vertical", float.Parse(a2, Inv));
                break;
            case "press":
                // SetButtonDown and SetButtonUp record the next frame number, so the one Frame
                // that follows is the frame in which the button reads as down or up.
                CrossPlatformInputManager.SetButtonDown(a1);
                Engine.Frame();
                break;
            case "release":
                CrossPlatformInputManager.SetButtonUp(a1);
                Engine.Frame();
                break;
            case "key":
                // The key is held for exactly one frame and released in the next, so a key command
                // always runs two frames.
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), a1);
                Input.SimulateKey(key, true);
                Engine.Frame();
                Input.SimulateKey(key, false);
                Engine.Frame();
                break;
            case "pause":
                Engine.SetPaused(true);
                Engine.Frame();
                break;
            case "resume":
                Engine.SetPaused(false);
                Engine.Frame();
                break;
            case "show":
                Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
                // With no path, every scene root is printed; with a path, only that object's
                // subtree. An inactive object prints nothing.
                var roots = a1 == null ? Engine.SceneRoots() : new[] { Need(a1) };
                foreach (var root in roots)
                    Show(root.transform, 0);
                break;
            case "prefs":
                // Saving first makes the printed file hold the current values, not the last saved
                // ones.
                PlayerPrefs.Save();
                Console.WriteLine(File.ReadAllText(Engine.PrefsFile));
                break;
            default:
                throw new ArgumentException("unknown command " + command);
        }
    }

    /// <summary>
    /// A null or unknown path throws "no object" here, so every command that names an object fails
    /// with that message rather than a null reference.
    /// </summary>
    static GameObject Need(string path)
    {
        var obj = path == null ? null : Engine.FindPath(path);
        if (obj == null)
            throw new ArgumentException("no object " + path);
        return obj;
    }

    // "Component.Method [ARG]": a public method of a component on the object, as layouts wire pointer events and calls;
    // further optional parameters take their defaults, and what the method returns is printed.
    static void Call(GameObject obj, string spec)
    {
        // spec is "Type.Method" plus an optional argument after the first space, e.g.
        // "LoadingPanel.StartLoading". The type is taken up to the last dot.
        string[] parts = (spec ?? "").Split(' ', 2);
        int dot = parts[0].LastIndexOf('.');
        if (dot < 0)
            throw new ArgumentException("call PATH Component.Method [ARG]");
        string typeName = parts[0].Substring(0, dot), methodName = parts[0].Substring(dot + 1);
        // Components match on their short type name, and the first match on the object is used.
        Component component = obj.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == typeName);
        // A static call (such as LoadingPanel.StartLoading) needs no component on the object.
        Type type = component != null ? component.GetType() : typeof(GameManager).Assembly.GetType(typeName);
        if (type == null)
            throw new ArgumentException(obj.name + " has no " + typeName);
        string arg = parts.Length > 1 ? parts[1] : null;
        // Public static methods are always candidates, and instance methods join them only when a
        // component was found. A method qualifies if it takes at least Given parameters and needs
        // no more than Given. The shortest parameter list wins. Example: with arg "3", Foo(int)
        // and Foo(int, bool b = false) qualify and Foo(int) is chosen, while Foo() fails because 1
        // > 0.
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.Static | (component != null ? BindingFlags.Instance : 0))
            .Where(m => m.Name == methodName && Given(m, arg) <= m.GetParameters().Length && m.GetParameters().Count(p => !p.IsOptional) <= Given(m, arg))
            .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
        if (method == null)
            throw new ArgumentException(typeName + " has no public " + methodName);
        // Parameters at or past position Given get their defaults. An event-data parameter gets a
        // new PointerEventData whose pointerEnter is the object. Any other parameter gets the
        // argument text converted to its type, e.g. "0.5" for a float.
        var args = method.GetParameters().Select(p => p.Position >= Given(method, arg) ? p.DefaultValue
            : p.ParameterType == typeof(PointerEventData) || p.ParameterType == typeof(BaseEventData)
            ? (object)new PointerEventData(null) { pointerEnter = obj }
            : Convert.ChangeType(arg, p.ParameterType, Inv)).ToArray();
        // For a static method, component is null, which Invoke ignores.
        object result = method.Invoke(component, args);
        if (method.ReturnType != typeof(void))
            Console.WriteLine(result == null ? "null" : Convert.ToString(result, Inv));
    }

    /// <summary>
    /// Gives the number of arguments supplied: 1 when an ARG was given or the method takes a single
    /// event-data parameter, otherwise 0. An event handler therefore always receives an event, even
    /// with no ARG.
    /// </summary>
    static int Given(MethodInfo m, string arg)
    {
        return arg != null || IsEvent(m) ? 1 : 0;
    }

    static bool IsEvent(MethodInfo m)
    {
        var p = m.GetParameters();
        return p.Length == 1 && typeof(BaseEventData).IsAssignableFrom(p[0].ParameterType);
    }

    static void Show(Transform t, int depth)
    {
        // Inactive objects are skipped together with their whole subtree; inactive children are
        // filtered out below for the same reason.
        if (!t.gameObject.activeSelf)
            return;
        string line = new string(' ', depth * 2) + Engine.ShownName(t.gameObject) + Describe(t.gameObject);
        Console.WriteLine(line);
        var children = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf)
                children.Add(t.GetChild(i));
        for (int i = 0; i < children.Count; i++)
        {
            // Same-named active leaves without texts (foods, bodies, bullets) are shown as one line with their count.
            int same = 1;
            // Counts a run of adjacent siblings that are plain leaves with the same name. Children
            // Food, Food, Food, Head print as "Food x3" and then Head. Equal names that are not
            // adjacent stay separate lines.
            while (i + same < children.Count && IsPlainLeaf(children[i]) && IsPlainLeaf(children[i + same])
                && children[i + same].name == children[i].name)
                same++;
            if (same > 1)
                Console.WriteLine(new string(' ', depth * 2 + 2) + children[i].name + " x" + same);
            else
                Show(children[i], depth + 1);
            // Skips the siblings already counted in the run; for a single child this adds 0.
            i += same - 1;
        }
    }

    static bool IsPlainLeaf(Transform t)
    {
        // A plain leaf has no children and gets no tag from Describe.
        return t.childCount == 0 && Describe(t.gameObject) == "";
    }

    /// <summary>
    /// Builds the suffix of quoted text and bracketed tags, or "" when none apply. Text shows only
    /// when enabled, and fill only below 1. Alpha comes from an enabled Image, else from an enabled
    /// SpriteRenderer, else is 1, and it prints only below 1: alpha 0.5 gives " [alpha 0.50]".
    /// </summary>
    static string Describe(GameObject obj)
    {
        var text = obj.GetComponent<Text>();
        var input = obj.GetComponent<InputField>();
        var button = obj.GetComponent<Button>();
        var toggle = obj.GetComponent<Toggle>();
        var image = obj.GetComponent<Image>();
        var sprite = obj.GetComponent<SpriteRenderer>();
        string s = "";
        if (text != null && text.enabled)
            s += " \"" + text.text + "\"";
        if (input != null)
            s += " [input \"" + input.text + "\"]";
        if (button != null)
            s += button.interactable ? " [button]" : " [button disabled]";
        if (toggle != null)
            s += toggle.isOn ? " [toggle on]" : " [toggle off]";
        if (image != null && image.enabled && image.fillAmount < 1f)
            s += " [fill " + image.fillAmount.ToString("0.00", Inv) + "]";
        if (image != null && image.enabled && image.sprite != null)
            s += " [sprite " + image.sprite.name + "]";
        float alpha = image != null && image.enabled ? image.color.a : sprite != null && sprite.enabled ? sprite.color.a : 1f;
        if (alpha < 1f)
            s += " [alpha " + alpha.ToString("0.00", Inv) + "]";
        return s;
    }
}
