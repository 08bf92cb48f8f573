using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// Paths of the game's data. Both end with "/", so file names are appended directly.
    /// </summary>
    public static class Util {
        /// <summary>
        /// The writable folder the resources are unpacked and updated in.
        /// </summary>
        public static string DataPath {
            get { return Application.persistentDataPath + "/tribal/"; }
        }

        /// <summary>
        /// The package's own resources (StreamingAssets.zip).
        /// </summary>
        public static string AppContentPath() {
            return Application.streamingAssetsPath + "/";
        }
    }
}
