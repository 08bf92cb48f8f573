namespace LuaFramework {
    /// <summary>
    /// Element type of GameManager's object pool callbacks.
    /// </summary>
    public class TestObjectClass {
    }
}
