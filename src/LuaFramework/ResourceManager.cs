using System;
using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// Loads the asset bundle manifest of the data folder.
    /// </summary>
    public class ResourceManager : Manager {
        private AssetBundleManifest manifest;

        /// <summary>
        /// Reads the manifest from the bundle named manifestName in Util.DataPath, then calls initOK.
        /// </summary>
        public void Initialize(string manifestName, Action initOK) {
            AssetBundle bundle = AssetBundle.LoadFromFile(Util.DataPath + manifestName);
            if (bundle != null) {
                manifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                bundle.Unload(false);
            } else {
                Debug.LogError("ResourceManager: no manifest bundle " + Util.DataPath + manifestName);
            }
            initOK();
        }
    }
}
