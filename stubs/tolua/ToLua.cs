// Stands in for tolua's ToLua and LuaDLL helpers that the generated wraps call, with the same shapes
// (IntPtr state first). Check* functions throw LuaException; the wraps turn it into a Lua error.
using System;
using System.Text;
using KeraLua;

namespace LuaInterface {
    public static class ToLua {
        internal static string ToStr(Lua l, int idx) {
            LuaType t = l.Type(idx);
            if (t != LuaType.String && t != LuaType.Number) {
                return t == LuaType.None ? null : t.ToString().ToLower();
            }
            return Encoding.UTF8.GetString(l.ToBuffer(idx, false));
        }

        public static void CheckArgsCount(IntPtr L, int count) {
            int n = LuaDLL.lua_gettop(L);
            if (n != count) {
                throw new LuaException(string.Format("no overload for method takes '{0}' arguments", n));
            }
        }

        public static object ToObject(IntPtr L, int pos) {
            return LuaState.Get(L).ToObject(Lua.FromIntPtr(L), pos);
        }

        public static object CheckObject(IntPtr L, int pos, Type type) {
            object o = ToObject(L, pos);
            if (o == null ? type.IsValueType : !type.IsInstanceOfType(o)) {
                throw new LuaException(string.Format("bad argument #{0}: {1} expected, got {2}", pos, type.FullName,
                    o == null ? "nil" : o.GetType().FullName));
            }
            return o;
        }

        /// <summary>
        /// Runs the same check as CheckObject, so a destroyed Unity object still passes, because
        /// the null test there is a plain reference comparison. tolua instead reports a destroyed
        /// object as a bad argument.
        /// </summary>
        public static object CheckUnityObject(IntPtr L, int pos, Type type) {
            return CheckObject(L, pos, type);
        }

        public static UnityEngine.Vector2 ToVector2(IntPtr L, int pos) {
            object o = ToObject(L, pos);
            if (o is LuaTable t) {
                return new UnityEngine.Vector2(Convert.ToSingle(t["x"]), Convert.ToSingle(t["y"]));
            }
            return (UnityEngine.Vector2)CheckObject(L, pos, typeof(UnityEngine.Vector2));
        }

        public static void Push(IntPtr L, object o) {
            LuaState.Get(L).Push(Lua.FromIntPtr(L), o);
        }

        public static void PushObject(IntPtr L, object o) {
            Push(L, o);
        }
    }

    public static class LuaDLL {
        public static void lua_pushboolean(IntPtr L, bool value) {
            Lua.FromIntPtr(L).PushBoolean(value);
        }

        public static void lua_pushstring(IntPtr L, string s) {
            ToLua.Push(L, s);
        }

        public static void lua_pushnil(IntPtr L) {
            Lua.FromIntPtr(L).PushNil();
        }

        public static void lua_pushnumber(IntPtr L, double n) {
            Lua.FromIntPtr(L).PushNumber(n);
        }

        public static void lua_pushinteger(IntPtr L, long n) {
            Lua.FromIntPtr(L).PushInteger(n);
        }

        public static int lua_gettop(IntPtr L) {
            return Lua.FromIntPtr(L).GetTop();
        }

        public static bool luaL_checkboolean(IntPtr L, int pos) {
            Lua l = Lua.FromIntPtr(L);
            if (l.Type(pos) != LuaType.Boolean) {
                throw new LuaException(string.Format("bad argument #{0}: boolean expected, got {1}", pos, l.TypeName(l.Type(pos))));
            }
            return l.ToBoolean(pos);
        }

        // Raises msg as a Lua error once the C# function has returned (returns the result count).
        public static int luaL_throw(IntPtr L, string msg) {
            return Bridge.Fail(Lua.FromIntPtr(L), null, msg);
        }

        public static int toluaL_exception(IntPtr L, Exception e, string msg) {
            return Bridge.Fail(Lua.FromIntPtr(L), e, msg);
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }

    // Debug record handed to a LuaHook; nothing reads its fields here.
    public struct Lua_Debug {
    }
}
