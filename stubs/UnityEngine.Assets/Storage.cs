// Stand-in for Unity's JsonUtility (handed to System.Text.Json, public fields included), PlayerPrefs
// (kept in memory), AssetBundle (the stand-in bundle format is a zip file of named assets),
// AssetBundleManifest and Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.Json;

namespace UnityEngine {
    public static class JsonUtility {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public static class PlayerPrefs {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        // Tests reset the store with it.
        public static void DeleteAll() { values.Clear(); }
    }

    public class AssetBundle : Object {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();

        // Null when the file is missing or is not a zip.
        public static AssetBundle LoadFromFile(string path) {
            if (!File.Exists(path)) return null;
            try {
                var bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
                using (ZipArchive zip = ZipFile.OpenRead(path)) {
                    foreach (ZipArchiveEntry e in zip.Entries) {
                        if (e.FullName.EndsWith("/")) continue;
                        using var ms = new MemoryStream();
                        using (Stream s = e.Open()) s.CopyTo(ms);
                        bundle.entries[e.FullName] = ms.ToArray();
                    }
                }
                return bundle;
            } catch (InvalidDataException) {
                return null;
            }
        }

        // An entry's name matches case-insensitively, with or without its extension.
        string Find(string name) {
            foreach (string key in entries.Keys) {
                if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase)) return key;
            }
            foreach (string key in entries.Keys) {
                string bare = Path.Combine(Path.GetDirectoryName(key), Path.GetFileNameWithoutExtension(key));
                if (string.Equals(bare, name, StringComparison.OrdinalIgnoreCase)) return key;
            }
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object {
            string key = Find(name);
            if (key == null) return null;
            if (typeof(T) == typeof(AssetBundleManifest)) return new AssetBundleManifest() as T;
            return new TextAsset(entries[key]) { name = Path.GetFileNameWithoutExtension(key) } as T;
        }

        public void Unload(bool unloadAllLoadedObjects) { entries.Clear(); }
    }

    // Nothing reads the dependency lists here: the manifest is just found in its bundle.
    public class AssetBundleManifest : Object { }

    public static class Caching {
        public static bool CleanCache() { return true; }
    }
}
