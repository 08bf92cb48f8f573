/*
 * Keeps one fixed list of prefab, effect and texture paths and hands it to Lua for preloading. The
 * single instance is built on the first GetInstance call. Its constructor fills the list and hooks
 * CallLuaUtil's GetPreLoadPathList, so a request from Lua pushes the list back, and the argument
 * Lua sends is ignored. SetPreLoadPathToLua copies the list into a new Lua table and passes it to
 * the preloadResource function of the "ui.launch" module.
 */
using UnityEngine;
using LuaFramework;
using System.Collections.Generic;
using LuaInterface;
using UnityEngine.Events;

public class ResourcePreLoader {

	private LuaManager _luaMgr;
	private LuaState lua;
	private List<string> pathList = new List<string> ();

	private ResourcePreLoader() {
		SetPreLoadPathList ();
		// This replaces any handler already set on GetPreLoadPathList, and the list is filled
		// before the hook so a request never sees it empty.
		CallLuaUtil.GetInstance().GetPreLoadPathList = delegate(LuaTable arg) {
			SetPreLoadPathToLua(); };
	}

	private static ResourcePreLoader _instance = null;
	public static ResourcePreLoader GetInstance() {
		if (_instance == null) {
			_instance = new ResourcePreLoader ();	
		}
		return _instance;
	}

	//将要预加载资源路径加入List中
	private void SetPreLoadPathList()
	{
		//消除类型图片
		pathList.Add("prefabs/triple_game/BlockBlue");
		pathList.Add("prefabs/triple_game/BlockGreen");
		pathList.Add("prefabs/triple_game/BlockLightBlue");
		pathList.Add("prefabs/triple_game/BlockPurple");
		pathList.Add("prefabs/triple_game/BlockRed");
		pathList.Add("prefabs/triple_game/BlockYellow");
		pathList.Add("prefabs/triple_game/BlockCross");
		pathList.Add("prefabs/triple_game/BlockRainbow");
		pathList.Add("prefabs/triple_game/BlockBoom");

		pathList.Add("prefabs/effects/gold");
		pathList.Add("effects/kuang/kuang-prefab");
		pathList.Add("effects/tili/til-xing");
		pathList.Add("prefabs/effects/attack");
		pathList.Add("prefabs/steal/touqi");
		pathList.Add("effects/sanfa/sanfa1");
		pathList.Add("prefabs/effects/gold");
		pathList.Add("prefabs/defence/dun1");
		pathList.Add("effects/baozha/bao-tl");
		pathList.Add("prefabs/ui/TripleGuideMask");
		pathList.Add("textures/IconUI/Icon/icon_003");
		//武器图标
		pathList.Add("textures/IconUI/Icon/icon_002");
		//升级字样
		pathList.Add("textures/IconUI/WordArt/ysz_001");
		//激活字样
		pathList.Add("textures/IconUI/WordArt/ysz_002");
		//满级字样
		pathList.Add("textures/IconUI/WordArt/ysz_003");
		pathList.Add("textures/XUI/Click/RedPoint_2");
		pathList.Add("textures/XUI/Click/RedPoint_1");
		//特效
		pathList.Add("effects/huo/huo");
		pathList.Add("effects/huo/huo1");
		pathList.Add("effects/jiantou/heng");
		pathList.Add("effects/jiantou/shu");
		pathList.Add("effects/shubiaodianji/shubiaodianji");
		pathList.Add("effects/baozha/xiao1_change");
		pathList.Add("prefabs/triple_game/GuideEffect");

		pathList.Add("effects/zidan/zid-s_effect");
		pathList.Add("effects/baozha/bao-guang");
		pathList.Add("effects/baozha/9gong/9gong");
		pathList.Add("effects/baozha/dashan");
		pathList.Add("effects/baozha/dashan1");
		pathList.Add("effects/zidan/zidan-c");
		pathList.Add("effects/baozha/daji_color");
		pathList.Add("effects/zidan/zidan-gs");
		pathList.Add("effects/zidan/zidan-g");


	}

	//将list转为LuaTable, push到Lua中
	public void SetPreLoadPathToLua() {
		// The manager and state are looked up on every call rather than in the constructor, so the
		// Lua side only needs to exist when this runs.
		_luaMgr = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
		lua = _luaMgr.Lua;

		// The empty table is created on the Lua stack and then wrapped through a reference, giving
		// C# a LuaTable it can fill.
		lua.LuaCreateTable(0,0);
		LuaTable _pathList = new LuaTable(lua.ToLuaRef(),lua);
		// Lua arrays start at 1, so table slot i holds list entry i-1: slot 1 gets
		// "prefabs/triple_game/BlockBlue".
		for (int i = 1; i < pathList.Count + 1; i++)
		{
			_pathList[i] = pathList[i - 1];
		}

		// require returns the module table first, and its preloadResource function receives the
		// whole path table in one call.
		LuaTable launchUI = _luaMgr.CallFunction("require", new object[]{ "ui.launch" })[0] as LuaTable;
		LuaFunction preloadResource = launchUI["preloadResource"] as LuaFunction;
		preloadResource.Call(_pathList);
	}

}
