// Stand-in for Unity's UnityEngine.LayerMask and the project's layer settings (Unity is not on this machine); reads Assets/Resources/Settings/layers.json.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField]
        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask m) { return m.m_Mask; }
        public static implicit operator LayerMask(int v) { return new LayerMask { m_Mask = v }; }
        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(Layers.Names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                m |= l >= 0 ? 1 << l : 0;
            }
            return m;
        }
    }

    internal static class Layers
    {
        static string root;
        static string[] names;
        static int[] masks;

        internal static string[] Names { get { Read(); return names; } }
        internal static bool Collide(int a, int b) { Read(); return (masks[a] & (1 << b)) != 0; }
        internal static int CollisionMask(int layer) { Read(); return masks[layer]; }

        static void Read()
        {
            string r = Headless.Engine.ProjectRoot;
            if (names != null && r == root)
            {
                return;
            }
            root = r;
            names = new string[32];
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            masks = Enumerable.Repeat(-1, 32).ToArray();
            // Unity takes layer names and the collision matrix from the project's settings assets,
            // but this stub reads them from this JSON file instead. With no project root or no
            // file, it keeps only the built-in names above and lets every layer pair collide.
            string file = r == null ? null : Path.Combine(r, "Assets", "Resources", "Settings", "layers.json");
            if (file == null || !File.Exists(file))
                return;
            using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                var js = doc.RootElement;
                int i = 0;
                foreach (JsonElement n in js.GetProperty("layers").EnumerateArray())
                {
                    names[i++] = n.GetString() ?? "";
                }
                masks = new int[32];
                foreach (JsonElement pair in js.GetProperty("collide").EnumerateArray())
                {
                    string x = pair[0].GetString(), y = pair[1].GetString();
                    for (int a = 0; a < 32; a++)
                    {
                        for (int b = 0; b < 32; b++)
                        {
                            if (Match(x, a) && Match(y, b) && (a != b || (x == y && !x.EndsWith("*"))))
                            {
                                masks[a] |= 1 << b;
                                masks[b] |= 1 << a;
                            }
                        }
                    }
                }
            }
        }

        static bool Match(string pattern, int layer)
        {
            string n = names[layer];
            return !string.IsNullOrEmpty(n) && pattern.EndsWith("*") ? n.StartsWith(pattern.Substring(0, pattern.Length - 1)) : n == pattern;
        }
    }
}
