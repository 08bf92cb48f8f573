/*
 * Customises the Lua file loader so scripts can come from AssetBundles. Construction registers
 * this object as the base class's shared instance and sets beZip to true. AddBundle opens a bundle
 * file and registers it for searching under its lowercased file name without the ".unity3d"
 * extension. ReadFile defers to the base loader unchanged.
 */
using UnityEngine;
using LuaInterface;

namespace LuaFramework {
    public class LuaLoader : LuaFileUtils {    
        // 资源管理器由框架自动创建  
        ResourceManager m_resMgr;
        public LuaLoader() {
            instance = this;
            beZip = true;
        }

        /// <summary>
        /// 资源管理器由框架自动创建
        /// </summary>
        ResourceManager resMgr {
            // The resource manager is looked up on first use and reused afterwards.
            get {
                if (m_resMgr == null) {
                    m_resMgr = AppFacade.Instance.GetManager<ResourceManager>("ResourceManager");
                }
                return m_resMgr;
            }
        }

        /// <summary>
        /// 添加打入Lua包中的AssetBundle。
        /// </summary>
        public void AddBundle(string bundle_path) {
            AssetBundle bundle = AssetBundle.LoadFromFile(bundle_path);
            if (bundle != null) {
                bundle_path = bundle_path.Replace(".unity3d", string.Empty);
                // For example, "lua/Lua_Math.unity3d" becomes "lua/Lua_Math", then "Lua_Math", and
                // is registered as "lua_math". Backslashes are checked only when there is no
                // forward slash, and a separator at position 0 leaves the path unchanged.
                int index = bundle_path.LastIndexOf('/');
                if (index < 0)
                    index = bundle_path.LastIndexOf('\\');
                if (index > 0)
                    bundle_path = bundle_path.Substring(index + 1);
                AddSearchBundle(bundle_path.ToLower(), bundle);
            }
        }

        /// <summary>
        /// 读取文件
        /// </summary>
        public override byte[] ReadFile(string fileName) {
            return base.ReadFile(fileName);
        }
    }
}
