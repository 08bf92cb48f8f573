using LuaInterface;

/// <summary>
/// Registers the generated wraps with a Lua state.
/// </summary>
public static class LuaBinder {
    public static void Bind(LuaState L) {
        BaseWrap.Register(L);
        BaseImageWrap.Register(L);
        ixteria_UITouchDetectWrap.Register(L);
        ixteria_TripleGameChestManagerWrap.Register(L);
    }
}
