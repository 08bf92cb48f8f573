using System;
using LuaInterface;

/// <summary>
/// Calls from Lua into C#: Lua calls a handler with a table (CallLuaUtil.GetInstance().RefreshGold(t)),
/// and the C# side that serves it sets the handler (TripleGameUI the game's, ResourcePreLoader
/// GetPreLoadPathList). A handler nobody set is nil on the Lua side.
/// </summary>
public class CallLuaUtil {
    public Action<LuaTable> CastleTip;
    public Action<LuaTable> BackToCity;
    public Action<LuaTable> RefreshShield;
    public Action<LuaTable> RefreshGold;
    public Action<LuaTable> RefreshStamina;
    public Action<LuaTable> ShowGuideMask;
    public Action<LuaTable> ResetQueryStealTarget;
    public Action<LuaTable> RefreshCashKing;
    public Action<LuaTable> GetPreLoadPathList;

    private static CallLuaUtil instance;

    public static CallLuaUtil GetInstance() {
        if (instance == null) {
            instance = new CallLuaUtil();
        }
        return instance;
    }

    /// <summary>
    /// After the game reloads: drops the handlers whose objects were destroyed meanwhile, so Lua
    /// no longer reaches them; the ones still alive stay.
    /// </summary>
    public void Reload() {
        CastleTip = Alive(CastleTip);
        BackToCity = Alive(BackToCity);
        RefreshShield = Alive(RefreshShield);
        RefreshGold = Alive(RefreshGold);
        RefreshStamina = Alive(RefreshStamina);
        ShowGuideMask = Alive(ShowGuideMask);
        ResetQueryStealTarget = Alive(ResetQueryStealTarget);
        RefreshCashKing = Alive(RefreshCashKing);
        GetPreLoadPathList = Alive(GetPreLoadPathList);
    }

    static Action<LuaTable> Alive(Action<LuaTable> handler) {
        UnityEngine.Object owner = handler == null ? null : handler.Target as UnityEngine.Object;
        // A destroyed object compares equal to null while the reference itself is still set.
        if ((object)owner != null && owner == null) {
            return null;
        }
        return handler;
    }
}
