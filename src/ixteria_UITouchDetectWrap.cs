/*
 * Exposes ixteria.UITouchDetect to Lua as a MonoBehaviour subclass, binding its static touch
 * check, Lua equality and string conversion. Each callback works on the Lua stack and turns C#
 * exceptions into Lua errors.
 */
using System;

public class ixteria_UITouchDetectWrap
{
	public ixteria_UITouchDetectWrap()
	{
	}

	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(ixteria.UITouchDetect), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("isTouchOnUI", new LuaInterface.LuaCSFunction(ixteria_UITouchDetectWrap.isTouchOnUI));
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(ixteria_UITouchDetectWrap.op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(ixteria_UITouchDetectWrap.Lua_ToString));
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int isTouchOnUI(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			bool value = ixteria.UITouchDetect.isTouchOnUI();
			// The bool is pushed as a Lua boolean, and returning 1 tells Lua that one value was
			// pushed.
			LuaInterface.LuaDLL.lua_pushboolean(L, value);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// An operand that resolves to a C# object other than a UnityEngine.Object fails the
			// cast, and the exception becomes a Lua error.
			UnityEngine.Object lhs = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object rhs = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// Uses UnityEngine.Object's overloaded ==, so a destroyed object compares equal to
			// null.
			bool value = lhs == rhs;
			LuaInterface.LuaDLL.lua_pushboolean(L, value);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int Lua_ToString(IntPtr L)
	{
		object obj = LuaInterface.ToLua.ToObject(L, 1);
		if (obj != null)
		{
			LuaInterface.LuaDLL.lua_pushstring(L, obj.ToString());
		}
		else
		{
			LuaInterface.LuaDLL.lua_pushnil(L);
		}
		return 1;
	}
}
