// Stand-in for Unity's UnityEngine.Resources, TextAsset, Sprite and AudioClip (Unity is not on this machine); only what the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets from files under Assets/Resources: .layout prefabs are built once and cached by
    /// path, text files become TextAssets, and the names listed in .sprites or .clips files become
    /// placeholder objects. All caches are cleared when the project root changes.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object[]> lists = new Dictionary<string, Object[]>();
        static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>();
        static readonly string[] textExts = { ".txt", ".json", ".bytes", ".csv", ".xml" };
        static string root;

        static string Root
        {
            get
            {
                string r = Path.Combine(Headless.Engine.ProjectRoot, "Assets", "Resources");
                if (r != root)
                {
                    root = r;
                    prefabs.Clear();
                    lists.Clear();
                    texts.Clear();
                }
                return r;
            }
        }

        internal static string FilePath(string rel)
        {
            string f = Path.Combine(Root, rel);
            return File.Exists(f) ? f : null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            path = path.Trim('/');
            bool any = type == typeof(Object);
            if (any || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go;
                if ((!prefabs.TryGetValue(path, out go) || go == null) && FilePath(path + ".layout") != null)
                    go = LayoutReader.BuildPrefab(path, true);
                if (go != null)
                    return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
            }
            string f = textExts.Select(e => FilePath(path + e)).FirstOrDefault(x => x != null);
            if ((any || type == typeof(TextAsset)) && f != null)
                return Text(f);
            int slash = path.LastIndexOf('/');
            foreach (string ext in new[] { ".sprites", ".clips" })
            {
                if (any || type == (ext == ".sprites" ? typeof(Sprite) : typeof(AudioClip)))
                {
                    f = FilePath((slash < 0 ? "" : path.Substring(0, slash)) + ext);
                    Object o = f == null ? null : List(f).FirstOrDefault(x => x.name == path.Substring(slash + 1));
                    f = FilePath(path + ext);
                    if ((o = o ?? (f == null ? null : List(f).FirstOrDefault())) != null)
                        return o;
                }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path.Trim('/'));
            var files = Directory.Exists(Path.GetDirectoryName(dir)) ? Directory.GetFiles(Path.GetDirectoryName(dir), Path.GetFileName(dir) + ".*").ToList() : new List<string>();
            if (Directory.Exists(dir))
                files.AddRange(Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal));
            var r = new List<Object>();
            foreach (string f in files)
            {
                string ext = Path.GetExtension(f), rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
                if (ext == ".layout")
                    r.Add(Load(rel.Substring(0, rel.Length - ext.Length), typeof(GameObject)));
                else if (textExts.Contains(ext))
                    r.Add(Text(f));
                else if (ext == ".sprites" || ext == ".clips")
                    r.AddRange(List(f));
            }
            return r.Where(o => o != null && type.IsInstanceOfType(o)).ToArray();
        }

        static TextAsset Text(string file)
        {
            TextAsset t;
            if (!texts.TryGetValue(file, out t))
                texts[file] = t = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            return t;
        }

        static Object[] List(string file)
        {
            Object[] r;
            if (!lists.TryGetValue(file, out r))
            {
                var names = File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && l[0] != '#');
                lists[file] = r = names.Select(n => file.EndsWith(".sprites") ? (Object)new Sprite { name = n } : new AudioClip { name = n }).ToArray();
            }
            return r;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public class Sprite : Object
    {
        internal Sprite() { }
        /// <summary>
        /// Always 100 by 100 at the origin here, unlike Unity, where rect is the sprite's area in
        /// its texture.
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, 100, 100); } }
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }
        /// <summary>
        /// Always one second here, unlike Unity, where length is the clip's duration.
        /// </summary>
        public float length { get { return 1f; } }
    }
}
