using System.IO;
using LuaInterface;

namespace LuaFramework {
    /// <summary>
    /// Owns the Lua state. The Lua files are read from the lua bundles of the data folder (LuaLoader).
    /// </summary>
    public class LuaManager : Manager {
        private LuaState lua;
        private LuaLoader loader;
        private bool started;

        void Awake() {
            loader = new LuaLoader();
            lua = new LuaState();
            LuaBinder.Bind(lua);
        }

        /// <summary>
        /// Adds the lua bundles (Util.DataPath + "lua/*.unity3d"). Runs once: a
        /// reload (GameManager.Reload) keeps the running state, and GameManager runs "init" again.
        /// </summary>
        public void InitStart() {
            if (started) {
                return;
            }
            string dir = Util.DataPath + "lua";
            if (Directory.Exists(dir)) {
                foreach (string bundle in Directory.GetFiles(dir, "*.unity3d")) {
                    loader.AddBundle(bundle);
                }
            }
            started = true;
        }

        /// <summary>
        /// Calls the global function funcName; null when there is none.
        /// </summary>
        public object[] CallFunction(string funcName, params object[] args) {
            LuaFunction func = lua.GetFunction(funcName);
            if (func == null) {
                return null;
            }
            return func.Call(args);
        }

        public LuaState Lua {
            get { return lua; }
        }

        public void Close() {
            if (lua != null) {
                lua.Dispose();
                lua = null;
            }
            loader = null;
            started = false;
        }
    }
}
