// Stand-in for the Unity engine (UnityEngine): Resources (files under Resources/ beside the program as TextAssets; prefabs and art the host registers) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
        public byte[] bytes => (byte[])data.Clone();
        public string text => new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, TextAsset> files = new Dictionary<string, TextAsset>();

        // The folder holding Resources' files; null = "Resources" beside the program.
        public static string Root { get; set; }
        static string Folder => Root ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void Register(string path, Object asset)
        {
            registered[path] = asset;
            Engine.Asset(asset);
        }

        public static Object Load(string path) => Load<Object>(path);
        public static T Load<T>(string path) where T : Object
        {
            if (registered.TryGetValue(path, out var asset) && asset is T found && found) return found;
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            return (T)(Object)LoadText(path);
        }

        /// <summary>
        /// If path names a single asset, this stub returns an empty array, unlike Unity, which
        /// returns that one asset. An empty path makes the prefix "/", so no registered asset
        /// matches, though Unity's LoadAll("") returns everything under Resources.
        /// </summary>
        public static Object[] LoadAll(string path)
        {
            var list = new List<Object>();
            string prefix = path.TrimEnd('/') + "/";
            foreach (var pair in registered)
                if (pair.Key.StartsWith(prefix) && pair.Value) list.Add(pair.Value);
            string dir = Path.Combine(Folder, path);
            if (Directory.Exists(dir))
                foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    if (file.EndsWith(".meta")) continue;
                    string rel = Path.GetRelativePath(Folder, file).Replace('\\', '/');
                    string key = Path.ChangeExtension(rel, null);
                    if (!registered.ContainsKey(key)) list.Add(LoadText(key));
                }
            return list.ToArray();
        }

        static TextAsset LoadText(string path)
        {
            if (files.TryGetValue(path, out var cached)) return cached;
            string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            string stem = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(file) == stem && !file.EndsWith(".meta"))
                    return files[path] = new TextAsset(stem, File.ReadAllBytes(file));
            return null;
        }

        internal static void Clear()
        {
            registered.Clear();
            files.Clear();
        }
    }
}
