// Stands in for tolua's LuaFileUtils: where require/loadfile read Lua files (search bundles or disk).
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace LuaInterface {
    public class LuaFileUtils {
        public static LuaFileUtils instance;
        public bool beZip = false;
        protected Dictionary<string, AssetBundle> zipMap = new Dictionary<string, AssetBundle>();

        public void AddSearchBundle(string name, AssetBundle bundle) {
            zipMap[name] = bundle;
        }

        // fileName is a module name (ui.notice) or a path (ui/notice.lua); null when not found.
        // Bundles: `lua` for top-level files, `lua_<dir>` for a folder; disk: <dataPath>/Scripts.
        public virtual byte[] ReadFile(string fileName) {
            string path = fileName.EndsWith(".lua") ? fileName.Substring(0, fileName.Length - 4) : fileName;
            path = path.Replace('.', '/').Replace('\\', '/');
            if (!beZip) {
                string file = Path.Combine(Application.dataPath, "Scripts", path + ".lua");
                return File.Exists(file) ? File.ReadAllBytes(file) : null;
            }
            int slash = path.LastIndexOf('/');
            string bundleName = slash < 0 ? "lua" : "lua_" + path.Substring(0, slash).Replace('/', '_').ToLower();
            AssetBundle bundle;
            if (!zipMap.TryGetValue(bundleName, out bundle)) {
                return null;
            }
            TextAsset text = bundle.LoadAsset<TextAsset>(path.Substring(slash + 1) + ".lua");
            return text == null ? null : text.bytes;
        }
    }
}
