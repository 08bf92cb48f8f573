namespace LuaFramework {
    /// <summary>
    /// Manager look-ups for Lua and helpers.
    /// </summary>
    public static class LuaHelper {
        /// <summary>
        /// Also the object that runs download coroutines.
        /// </summary>
        public static NetworkManager GetNetManager() {
            return AppFacade.Instance.GetManager<NetworkManager>("NetworkManager");
        }
    }
}
