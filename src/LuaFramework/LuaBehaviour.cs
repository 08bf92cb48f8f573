using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// On a panel Lua drives; BgBtnCover closes its panel through it.
    /// </summary>
    public class LuaBehaviour : MonoBehaviour {
        public void SetObjActive(bool active) {
            gameObject.SetActive(active);
        }
    }
}
