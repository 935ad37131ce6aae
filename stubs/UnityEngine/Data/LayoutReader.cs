// Stand-in for Unity's scene and prefab loading (Unity is not on this machine): reads the plain .layout files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal class LayoutException : Exception
    {
        public LayoutException(string m) : base(m) { }
    }

    internal static class LayoutReader
    {
        class Ctx
        {
            public bool prefab;
            public List<GameObject> roots = new List<GameObject>();
            public HashSet<GameObject> instanced = new HashSet<GameObject>();
        }

        static readonly HashSet<string> building = new HashSet<string>();
        static Dictionary<string, Type> types;

        public static List<GameObject> BuildScene(string sceneName)
        {
            return Build(Path.Combine(Headless.Engine.ProjectRoot, "Assets", "Scenes", sceneName + ".layout"), false, null);
        }

        public static GameObject BuildPrefab(string path, bool asset)
        {
            string file = Resources.FilePath(path + ".layout");
            if (file == null)
                throw new LayoutException("no prefab '" + path + "' under Assets/Resources");
            if (!building.Add(file))
                throw new LayoutException(file + ": prefab contains an instance of itself");
            try { return Build(file, true, asset ? path : null)[0]; }
            finally { building.Remove(file); }
        }

        static List<GameObject> Build(string file, bool prefab, string assetPath)
        {
            var ctx = new Ctx { prefab = prefab };
            var stack = new List<GameObject>();
            var pending = new List<(GameObject go, string key, JsonElement value, int line)>();
            string[] lines = File.ReadAllLines(file);
            for (int i = 0; i < lines.Length; i++)
            {
                string raw = lines[i].TrimEnd(), text = raw.TrimStart(' ');
                if (text.Length == 0 || text[0] == '#')
                    continue;
                try
                {
                    int indent = raw.Length - text.Length, level = indent / 2;
                    if (indent % 2 != 0 || text[0] == '\t')
                        throw new LayoutException("indent must be a multiple of two spaces");
                    if (text[0] == '.')
                    {
                        int eq = text.IndexOf('=');
                        if (level < 1 || level > stack.Count)
                            throw new LayoutException("a property line must be indented one level under its object");
                        if (eq < 0)
                            throw new LayoutException("expected '.field = JSON'");
                        JsonElement value;
                        try { using (var doc = JsonDocument.Parse(text.Substring(eq + 1))) value = doc.RootElement.Clone(); }
                        catch (JsonException e) { throw new LayoutException("bad JSON value: " + e.Message); }
                        pending.Add((stack[level - 1], text.Substring(1, eq - 1).Trim(), value, i + 1));
                        continue;
                    }
                    if (level > stack.Count)
                        throw new LayoutException("object indented more than one level under its parent");
                    stack.RemoveRange(level, stack.Count - level);
                    GameObject parent = level > 0 ? stack[level - 1] : null;
                    if (parent == null && prefab && ctx.roots.Count > 0)
                        throw new LayoutException("a prefab layout has exactly one root object");
                    GameObject go = Create(text, parent, ctx);
                    if (parent == null)
                        ctx.roots.Add(go);
                    stack.Add(go);
                }
                catch (Exception e) { throw Error(file, i + 1, e); }
            }
            if (ctx.roots.Count == 0)
                throw new LayoutException(file + ": no objects");
            if (assetPath != null)
                Resources.prefabs[assetPath] = ctx.roots[0];
            foreach (var p in pending)
            {
                try { Apply(p.go, p.key, p.value, ctx); }
                catch (Exception e) { throw Error(file, p.line, e); }
            }
            return ctx.roots;
        }

        static LayoutException Error(string file, int line, Exception e)
        {
            return new LayoutException(file + ":" + line + ": " + (e is TargetInvocationException ? e.InnerException : e).Message);
        }

        static GameObject Create(string text, GameObject parent, Ctx ctx)
        {
            string name = text, types = "", asset = null;
            int colon = text.IndexOf(':'), eq = text.IndexOf('=');
            if (eq >= 0 && (colon < 0 || eq < colon))
            {
                name = text.Substring(0, eq).Trim();
                string rest = text.Substring(eq + 1).Trim();
                colon = rest.IndexOf(':');
                asset = (colon < 0 ? rest : rest.Substring(0, colon)).Trim();
                types = colon < 0 ? "" : rest.Substring(colon + 1);
                if (!asset.StartsWith("@"))
                    throw new LayoutException("expected 'Name = @Path/To/Prefab'");
            }
            else if (colon >= 0)
            {
                name = text.Substring(0, colon).Trim();
                types = text.Substring(colon + 1);
            }
            if (name.Length == 0)
                throw new LayoutException("object without a name");
            GameObject go = null;
            if (asset != null)
            {
                go = BuildPrefab(asset.Substring(1), false);
                go.name = name;
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                    ctx.instanced.Add(t.gameObject);
            }
            else if (parent != null && ctx.instanced.Contains(parent))
                go = parent.transform.Find(name)?.gameObject;
            if (go == null)
                go = GameObject.CreateDetached(name);
            if (parent != null && go.transform.parent != parent.transform)
                go.transform.SetParent(parent.transform, false);
            var list = types.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(ComponentType).ToList();
            if (list.Remove(typeof(RectTransform)) && go.GetComponent<RectTransform>() == null)
                go.AddComponent(typeof(RectTransform));
            foreach (Type t in list)
                if (t != typeof(Transform) && go.GetComponent(t) == null)
                    go.AddComponent(t);
            return go;
        }

        internal static Type ComponentType(string name)
        {
            if (types == null || !types.ContainsKey(name))
            {
                types = new Dictionary<string, Type>();
                try { Assembly.Load("Assembly-CSharp"); }
                catch (IOException) { }
                var asms = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a.GetName().Name == "Assembly-CSharp" ? 0 : a == typeof(LayoutReader).Assembly ? 1 : 2);
                foreach (Assembly a in asms)
                {
                    if (a.IsDynamic || a.GetName().Name.StartsWith("System") || a.GetName().Name.StartsWith("Microsoft"))
                        continue;
                    Type[] all;
                    try { all = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                    foreach (Type c in all.Where(typeof(Component).IsAssignableFrom))
                    {
                        types.TryAdd(c.Name, c);
                        types.TryAdd(c.FullName, c);
                    }
                }
            }
            Type t;
            if (!types.TryGetValue(name, out t))
                throw new LayoutException("unknown component type '" + name + "'");
            return t;
        }

        static string PathOf(GameObject go)
        {
            string s = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
                s = t.name + "/" + s;
            return "'" + s + "'";
        }

        static void Apply(GameObject go, string key, JsonElement v, Ctx ctx)
        {
            if (key == "active" || key == "layer" || key == "tag")
            {
                int layer = v.ValueKind == JsonValueKind.Number ? v.GetInt32() : key == "layer" ? LayerMask.NameToLayer(v.GetString()) : 0;
                if (layer < 0 || layer > 31)
                    throw new LayoutException("unknown layer " + v.GetRawText());
                if (key == "active")
                    go.SetActive((bool)Convert(v, typeof(bool), go, ctx));
                else if (key == "layer")
                    go.layer = layer;
                else
                    go.tag = v.GetString();
                return;
            }
            int dot = key.IndexOf('.');
            IEnumerable<Component> comps = go.GetComponents<Component>();
            if (dot >= 0)
            {
                Type t = ComponentType(key.Substring(0, dot));
                key = key.Substring(dot + 1);
                comps = new[] { go.GetComponent(t) ?? throw new LayoutException(PathOf(go) + " has no " + t.Name) };
            }
            foreach (Component c in comps)
            {
                MemberInfo m = Serial.Member(c.GetType(), key);
                if (m != null && !(c is Transform && key == "parent"))
                {
                    Set(c, m, v, go, ctx);
                    return;
                }
            }
            throw new LayoutException("no component of " + PathOf(go) + " has a field '" + key + "'");
        }

        static void Set(object target, MemberInfo m, JsonElement v, GameObject self, Ctx ctx)
        {
            Type t = Serial.TypeOf(m);
            var ev = typeof(UnityEventBase).IsAssignableFrom(t) ? (UnityEventBase)Serial.Get(target, m) : null;
            if (ev != null)
                Listen(ev, v, self, ctx);
            else
                Serial.Set(target, m, Convert(v, t, self, ctx));
        }

        static void Listen(UnityEventBase ev, JsonElement v, GameObject self, Ctx ctx)
        {
            if (v.ValueKind != JsonValueKind.Array)
                throw new LayoutException("an event takes a list of \"PATH:Component.Method[:arg]\"");
            foreach (JsonElement e in v.EnumerateArray())
            {
                string s = e.GetString();
                string[] parts = s.Split(':', 3);
                int dot = parts.Length < 2 ? -1 : parts[1].IndexOf('.');
                if (dot < 0)
                    throw new LayoutException("bad listener '" + s + "', expected \"PATH:Component.Method[:arg]\"");
                GameObject go = parts[0].StartsWith("@") ? Resources.Load<GameObject>(parts[0].Substring(1)) : Find(parts[0], self, ctx);
                if (go == null)
                    throw new LayoutException("no asset " + parts[0]);
                string cname = parts[1].Substring(0, dot), method = parts[1].Substring(dot + 1);
                Object target = cname == "GameObject" ? go : go.GetComponent(ComponentType(cname));
                if (target == null)
                    throw new LayoutException(PathOf(go) + " has no " + cname);
                if (!target.GetType().GetMethods().Any(x => x.Name == method))
                    throw new LayoutException(target.GetType().Name + " has no public method " + method);
                ev.AddPersistentListener(target, method, parts.Length > 2 ? parts[2] : null);
            }
        }

        static GameObject Find(string path, GameObject self, Ctx ctx)
        {
            string[] segs = path.Split('/');
            GameObject cur = self;
            int i = 0;
            if (path.StartsWith("/"))
            {
                if (path.Trim('/').Length == 0)
                {
                    if (!ctx.prefab && ctx.roots.Count != 1)
                        throw new LayoutException("'/' is ambiguous in a scene: use \"/Name\"");
                    return ctx.roots[0];
                }
                bool child = ctx.prefab && ctx.roots[0].transform.Find(segs[1]) != null;
                cur = child ? ctx.roots[0] : ctx.roots.FirstOrDefault(r => r.name == segs[1]);
                i = child ? 1 : 2;
            }
            else if (segs[0] != "." && segs[0] != "..")
                throw new LayoutException("a path starts with '/', './' or '../': '" + path + "'");
            for (; cur != null && i < segs.Length; i++)
                if (segs[i] != "." && segs[i].Length > 0)
                    cur = (segs[i] == ".." ? cur.transform.parent : cur.transform.Find(segs[i]))?.gameObject;
            return cur ?? throw new LayoutException("no object at '" + path + "'");
        }

        static object Convert(JsonElement v, Type t, GameObject self, Ctx ctx)
        {
            var k = v.ValueKind;
            string s = k == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (k == JsonValueKind.Null)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string))
                return s;
            if (t == typeof(bool))
                return bool.Parse(s);
            if (t.IsEnum)
                return k == JsonValueKind.String ? Enum.Parse(t, s) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive)
                return System.Convert.ChangeType(double.Parse(s, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
            if (t == typeof(Color) || t == typeof(Color32))
            {
                Color c;
                if (k == JsonValueKind.String)
                {
                    if (!s.StartsWith("#") || (s.Length != 7 && s.Length != 9))
                        throw new LayoutException("a color is \"#RRGGBB\" or \"#RRGGBBAA\": " + s);
                    uint n = uint.Parse(s.Substring(1), NumberStyles.HexNumber);
                    n = s.Length == 7 ? (n << 8) | 0xff : n;
                    c = new Color32((byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n);
                }
                else
                {
                    float[] f = Floats(v, 3, 4);
                    c = new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
                }
                return t == typeof(Color) ? c : (Color32)c;
            }
            if (t == typeof(Vector2) || t == typeof(Vector3))
            {
                float[] f = Floats(v, 2, t == typeof(Vector2) ? 2 : 3);
                var r = new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
                return t == typeof(Vector2) ? (Vector2)r : r;
            }
            if (t == typeof(Quaternion))
            {
                float[] f = Floats(v, 3, 4);
                return f.Length == 3 ? Quaternion.Euler(f[0], f[1], f[2]) : new Quaternion(f[0], f[1], f[2], f[3]);
            }
            if (t == typeof(LayerMask))
                return k == JsonValueKind.Number ? (LayerMask)v.GetInt32() : (LayerMask)LayerMask.GetMask(k == JsonValueKind.Array ? v.EnumerateArray().Select(x => x.GetString()).ToArray() : new[] { s });
            if (typeof(Object).IsAssignableFrom(t))
                return Reference(v.GetString(), t, self, ctx);
            if (typeof(UnityEventBase).IsAssignableFrom(t))
            {
                var ev = (UnityEventBase)Activator.CreateInstance(t);
                Listen(ev, v, self, ctx);
                return ev;
            }
            Type elem = Serial.Element(t);
            if (elem != null && k == JsonValueKind.Array)
            {
                var items = v.EnumerateArray().Select(x => Convert(x, elem, self, ctx)).ToList();
                return Serial.MakeList(t, elem, items);
            }
            if (k == JsonValueKind.Object && elem == null && !t.IsAbstract)
            {
                object o = Serial.New(t);
                foreach (JsonProperty p in v.EnumerateObject())
                    Set(o, Serial.Member(t, p.Name) ?? throw new LayoutException(t.Name + " has no field '" + p.Name + "'"), p.Value, self, ctx);
                return o;
            }
            throw new LayoutException("cannot convert " + v.GetRawText() + " to " + t.Name);
        }

        static float[] Floats(JsonElement v, int min, int max)
        {
            if (v.ValueKind != JsonValueKind.Array || v.GetArrayLength() < min || v.GetArrayLength() > max)
                throw new LayoutException("expected an array of " + min + (max > min ? " to " + max : "") + " numbers: " + v.GetRawText());
            return v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
        }

        static Object Reference(string s, Type t, GameObject self, Ctx ctx)
        {
            if (s.StartsWith("@"))
                return Resources.Load(s.Substring(1), t) ?? throw new LayoutException("no Resources asset '" + s.Substring(1) + "' of type " + t.Name);
            GameObject go = Find(s, self, ctx);
            if (t.IsAssignableFrom(typeof(GameObject)))
                return go;
            if (!typeof(Component).IsAssignableFrom(t))
                throw new LayoutException("cannot point a " + t.Name + " at object '" + s + "'");
            return go.GetComponent(t) ?? throw new LayoutException(PathOf(go) + " has no " + t.Name);
        }
    }

    internal static class Serial
    {
        static readonly Dictionary<(Type, string), MemberInfo> members = new Dictionary<(Type, string), MemberInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        public static FieldInfo[] Fields(Type t)
        {
            FieldInfo[] r;
            if (!fields.TryGetValue(t, out r))
            {
                var list = new List<FieldInfo>();
                // Collects base-class fields first, keeping those that are public or marked
                // [SerializeField] and are neither readonly nor [NonSerialized]. Unlike Unity, the
                // field's type is not checked, so a Dictionary field is accepted here even though
                // Unity would not serialize it.
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    list.InsertRange(0, b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                fields[t] = r = list.ToArray();
            }
            return r;
        }

        public static MemberInfo Member(Type t, string name)
        {
            MemberInfo m;
            if (!members.TryGetValue((t, name), out m))
            {
                m = Fields(t).LastOrDefault(f => f.Name == name);
                // When no field matches, this falls back to a public property that is writable, or
                // that is readable and holds a UnityEvent. Unity's serializer only sets fields, so
                // a layout can set properties that a Unity scene could not.
                var p = m == null ? t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public) : null;
                if (p != null && p.GetIndexParameters().Length == 0 && (p.CanWrite || (p.CanRead && typeof(UnityEventBase).IsAssignableFrom(p.PropertyType))))
                    m = p;
                members[(t, name)] = m;
            }
            return m;
        }

        public static Type Element(Type t)
        {
            return t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        public static IList MakeList(Type t, Type elem, List<object> items)
        {
            IList list = t.IsArray ? Array.CreateInstance(elem, items.Count) : (IList)Activator.CreateInstance(t);
            for (int i = 0; i < items.Count; i++)
                if (t.IsArray)
                    list[i] = items[i];
                else
                    list.Add(items[i]);
            return list;
        }

        public static object New(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        public static Type TypeOf(MemberInfo m) { return m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType; }
        public static object Get(object o, MemberInfo m) { return m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o); }

        public static void Set(object o, MemberInfo m, object v)
        {
            if (m is FieldInfo f)
                f.SetValue(o, v);
            else
                ((PropertyInfo)m).SetValue(o, v);
        }
    }
}
