/*
 * Lua thread status codes, an add-or-remove event operation kind, and delegate types for native
 * callbacks that take a raw Lua state pointer.
 */
using System;

namespace LuaInterface
{
    public enum LuaThreadStatus
    {
        LUA_YIELD = 1,
        LUA_ERRRUN = 2,
        LUA_ERRSYNTAX = 3,
        LUA_ERRMEM = 4,
        LUA_ERRERR = 5,
    }

    public enum EventOp
    {
        None,
        Add,
        Sub
    }

    public delegate int LuaCSFunction(IntPtr luaState);
    public delegate void LuaHook(IntPtr L, ref Lua_Debug ar);
}
