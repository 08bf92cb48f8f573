/*
 * Exposes ixteria.TripleGameChestManager to Lua through tolua. Register binds each Lua name to a
 * static callback. Each callback reads its arguments from the Lua stack, calls the C# member,
 * pushes any result and returns how many values it pushed. C# exceptions are caught and turned
 * into Lua errors so they do not cross the native boundary.
 */
using System;

public class ixteria_TripleGameChestManagerWrap
{
	public ixteria_TripleGameChestManagerWrap()
	{
	}

	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(ixteria.TripleGameChestManager), typeof(object), null);
		L.RegFunction("removeChest", new LuaInterface.LuaCSFunction(ixteria_TripleGameChestManagerWrap.removeChest));
		L.RegFunction("chestEventOver", new LuaInterface.LuaCSFunction(ixteria_TripleGameChestManagerWrap.chestEventOver));
		L.RegFunction("New", new LuaInterface.LuaCSFunction(ixteria_TripleGameChestManagerWrap._Createixteria_TripleGameChestManager));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(ixteria_TripleGameChestManagerWrap.Lua_ToString));
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int _Createixteria_TripleGameChestManager(IntPtr L)
	{
		try
		{
			// The constructor takes no arguments. A call such as New(1) has a stack top of 1, so
			// it falls to the error branch.
			if (LuaInterface.LuaDLL.lua_gettop(L) == 0)
			{
				ixteria.TripleGameChestManager o = new ixteria.TripleGameChestManager();
				LuaInterface.ToLua.PushObject(L, o);
				return 1;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: ixteria.TripleGameChestManager.New");
			}
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int removeChest(IntPtr L)
	{
		try
		{
			// The call must pass exactly zero arguments; any other count throws, and the catch
			// reports it as a Lua error.
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			ixteria.TripleGameChestManager.removeChest();
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int chestEventOver(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			// Raises a Lua error if argument 1 is not a boolean.
			bool flag = LuaInterface.LuaDLL.luaL_checkboolean(L, 1);
			ixteria.TripleGameChestManager.chestEventOver(flag);
			return 0;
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
		// Always returns one result: the object's string, or nil when argument 1 yields no C#
		// object.
		return 1;
	}
}
