namespace LuaFramework {
    /// <summary>
    /// Base class of the managers on the GameManager object.
    /// </summary>
    public class Manager : Base {
    }
}
