namespace LuaFramework {
    /// <summary>
    /// Runs the download coroutines (LuaHelper.GetNetManager).
    /// </summary>
    public class NetworkManager : Manager {
        /// <summary>
        /// Stops the downloads still running.
        /// </summary>
        public void Unload() {
            StopAllCoroutines();
        }
    }
}
