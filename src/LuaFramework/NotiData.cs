namespace LuaFramework {
    /// <summary>
    /// What ThreadManager reports back: the event's name and its result.
    /// </summary>
    public class NotiData {
        public string evName;
        public object evParam;

        public NotiData(string name, object param) {
            evName = name;
            evParam = param;
        }
    }
}
