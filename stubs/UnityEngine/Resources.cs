// Stand-in for Unity's engine (UnityEngine): Resources (reads the copied Resources/ folder) and PlayerPrefs (a file under persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Image files load here as an empty 0-by-0 Texture2D and sound files as an AudioClip with no
    /// samples, whereas Unity decodes the file's pixels and audio.
    /// </summary>
    public static class Resources
    {
        static string root => Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static void Clear() => cache.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            string full = Path.Combine(root, path), dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .Select(f => Asset(f, type)).FirstOrDefault(a => a is not null);
        }

        // A folder: every asset of the type under it; a file: that asset.
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(root, path);
            if (!Directory.Exists(dir)) return Load(path, type) is Object o ? new[] { o } : new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Asset(f, type)).Where(a => a is not null).ToArray();
        }

        // Assets stay loaded (they are cached, so the same path gives the same object).
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        static Object Asset(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Type kind =
                ext == ".prefab" ? typeof(GameObject) :
                ext == ".xml" || ext == ".txt" || ext == ".json" || ext == ".bytes" ? typeof(TextAsset) :
                ext == ".wav" || ext == ".ogg" || ext == ".mp3" ? typeof(AudioClip) :
                ext == ".png" || ext == ".jpg" || ext == ".jpeg" ? (type == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D)) : null;
            if (kind == typeof(GameObject) && typeof(Component).IsAssignableFrom(type))
                return ((GameObject)Asset(file, typeof(GameObject))).GetComponent(type);
            if (kind == null || !type.IsAssignableFrom(kind)) return null;
            string key = kind.Name + "|" + file;
            if (cache.TryGetValue(key, out Object asset)) return asset;
            asset =
                kind == typeof(GameObject) ? Prefab.Load(file) :
                kind == typeof(TextAsset) ? new TextAsset { text = File.ReadAllText(file) } :
                kind == typeof(AudioClip) ? new AudioClip() :
                kind == typeof(Sprite) ? new Sprite { texture = (Texture2D)Asset(file, typeof(Texture2D)) } :
                (Object)new Texture2D(0, 0);
            if (kind != typeof(GameObject)) asset.name = Path.GetFileNameWithoutExtension(file);
            return cache[key] = asset;
        }
    }

    // Kept in persistentDataPath/PlayerPrefs.txt (JSON); read on first use, written on each change.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        static Store store;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        internal static void Drop() { store = null; }

        static Store S
        {
            get
            {
                if (store != null && loadedFrom == FilePath) return store;
                loadedFrom = FilePath;
                return store = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(loadedFrom), options) : new Store();
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(S, options));
        }

        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) { S.ints[key] = value; Save(); }
        public static void SetString(string key, string value) { S.strings[key] = value; Save(); }
    }
}
