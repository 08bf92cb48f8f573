using System.Collections.Generic;

namespace LuaFramework {
    /// <summary>
    /// Work for ThreadManager: Key names it, evParams carry its arguments.
    /// </summary>
    public class ThreadEvent {
        public string Key;
        public List<object> evParams = new List<object>();
    }
}
