/// <summary>
/// Exposes BaseImage to Lua scripts through the tolua binding layer. Register declares the class
/// with MaskableGraphic as its Lua-side base, then binds each static callback under a Lua name as a
/// method, a metamethod (__eq, __tostring) or a property accessor. Each callback reads its
/// arguments from the Lua stack of the state passed as L, calls the matching BaseImage member,
/// pushes any result and returns how many values it pushed. Exceptions raised inside the try blocks
/// go to toluaL_exception instead of leaving the callback, so Lua sees them as errors.
/// </summary>
public class BaseImageWrap {

	public BaseImageWrap()
	{
	}

	/// <summary>
	/// Every RegFunction and RegVar call has to sit between BeginClass and EndClass so that it
	/// attaches to BaseImage rather than to another class. Scripts can only use these bindings
	/// after this has run against their LuaState.
	/// </summary>
	public static void Register(LuaInterface.LuaState L) {
		L.BeginClass(typeof(BaseImage), typeof(UnityEngine.UI.MaskableGraphic), null);
		L.RegFunction("OnAfterDeserialize", new LuaInterface.LuaCSFunction(OnAfterDeserialize));
		L.RegFunction("OnBeforeSerialize", new LuaInterface.LuaCSFunction(OnBeforeSerialize));
		L.RegFunction("CalculateLayoutInputHorizontal", new LuaInterface.LuaCSFunction(CalculateLayoutInputHorizontal));
		L.RegFunction("CalculateLayoutInputVertical", new LuaInterface.LuaCSFunction(CalculateLayoutInputVertical));
		L.RegFunction("IsRaycastLocationValid", new LuaInterface.LuaCSFunction(IsRaycastLocationValid));
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(Lua_ToString));
		// sprite and overrideSprite get both a getter and a setter. Every later RegVar passes null
		// as the setter, so mainTexture, pixelsPerUnit and the layout values are read-only from
		// Lua.
		L.RegVar("sprite", new LuaInterface.LuaCSFunction(get_sprite), new LuaInterface.LuaCSFunction(set_sprite));
		L.RegVar("overrideSprite", new LuaInterface.LuaCSFunction(get_overrideSprite), new LuaInterface.LuaCSFunction(set_overrideSprite));
		L.RegVar("mainTexture", new LuaInterface.LuaCSFunction(get_mainTexture), null);
		L.RegVar("pixelsPerUnit", new LuaInterface.LuaCSFunction(get_pixelsPerUnit), null);
		L.RegVar("minWidth", new LuaInterface.LuaCSFunction(get_minWidth), null);
		L.RegVar("preferredWidth", new LuaInterface.LuaCSFunction(get_preferredWidth), null);
		L.RegVar("flexibleWidth", new LuaInterface.LuaCSFunction(get_flexibleWidth), null);
		L.RegVar("minHeight", new LuaInterface.LuaCSFunction(get_minHeight), null);
		L.RegVar("preferredHeight", new LuaInterface.LuaCSFunction(get_preferredHeight), null);
		L.RegVar("flexibleHeight", new LuaInterface.LuaCSFunction(get_flexibleHeight), null);
		L.RegVar("layoutPriority", new LuaInterface.LuaCSFunction(get_layoutPriority), null);
		L.EndClass();
	}

	/// <summary>
	/// Bound as a method, so Lua calls it as image:OnAfterDeserialize() and the receiver arrives at
	/// stack index 1. CheckArgsCount rejects any call that passes other than exactly that one
	/// argument. It returns 0 because nothing is pushed back.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int OnAfterDeserialize(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			BaseImage obj = (BaseImage)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseImage));
			obj.OnAfterDeserialize();
			return 0;
		}
		catch(System.Exception e) {
			// Any failure, such as a wrong argument count or a receiver that is not a BaseImage,
			// is passed to toluaL_exception with no extra message. Its return value becomes this
			// callback's result.
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	
	/// <summary>
	/// Same shape as OnAfterDeserialize: one receiver argument, one void call and no return values.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int OnBeforeSerialize(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			BaseImage obj = (BaseImage)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseImage));
			obj.OnBeforeSerialize();
			return 0;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	
	/// <summary>
	/// Void wrapper taking only the receiver. The Lua caller decides when the horizontal layout
	/// input is recalculated.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int CalculateLayoutInputHorizontal(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			BaseImage obj = (BaseImage)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseImage));
			obj.CalculateLayoutInputHorizontal();
			return 0;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	
	/// <summary>
	/// Vertical counterpart of the wrapper above, with the same single-argument check.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int CalculateLayoutInputVertical(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			BaseImage obj = (BaseImage)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseImage));
			obj.CalculateLayoutInputVertical();
			return 0;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int IsRaycastLocationValid(System.IntPtr L) {
		try {
			// Expects the receiver plus two arguments, for a count of 3. The point at index 2 is
			// read with ToVector2, and the value at index 3 must pass CheckUnityObject as a
			// Camera.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			BaseImage obj = (BaseImage)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseImage));
			UnityEngine.Vector2 arg0 = LuaInterface.ToLua.ToVector2(L, 2);
			UnityEngine.Camera arg1 = (UnityEngine.Camera)LuaInterface.ToLua.CheckUnityObject(L, 3, typeof(UnityEngine.Camera));
			bool o = obj.IsRaycastLocationValid(arg0, arg1);
			// The boolean answer is the only value handed back to Lua, hence the return of 1.
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	
	/// <summary>
	/// Serves as the __eq metamethod. Both operands are cast to UnityEngine.Object, so the
	/// comparison uses Unity's overloaded == rather than plain reference equality. A nil operand
	/// casts to null without error, while an operand of an unrelated C# type makes the cast throw
	/// and sends control to the catch.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int op_Equality(System.IntPtr L) {
		try {
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			bool o = arg0 == arg1;
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	
	/// <summary>
	/// Serves as __tostring and has no try block. A nil value at index 1 pushes nil instead of a
	/// string, and exactly one value is returned either way.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Lua_ToString(System.IntPtr L) {
		object obj = LuaInterface.ToLua.ToObject(L, 1);
	
		if (obj != null) {
			LuaInterface.LuaDLL.lua_pushstring(L, obj.ToString());
		}
		else {
			LuaInterface.LuaDLL.lua_pushnil(L);
		}
	
		return 1;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_sprite(System.IntPtr L) {
		// result lives outside the try so that the catch can tell two failures apart. If index 1
		// held nil, the cast yields null, reading the property throws, and Lua gets the "on a nil
		// value" message. If index 1 held some other object, the cast itself throws and the
		// exception's own message is used. Every get_ and set_ callback here follows this pattern
		// and skips CheckArgsCount.
		object result = null;
	
		try {
			result = LuaInterface.ToLua.ToObject(L, 1);
			BaseImage obj = (BaseImage)result;
			UnityEngine.Sprite ret = obj.sprite;
			// The Sprite is an object reference, so it goes through ToLua.Push. The numeric
			// getters use lua_pushnumber or lua_pushinteger instead.
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, result == null ? "attempt to index sprite on a nil value" : e.Message);
		}
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_overrideSprite(System.IntPtr L) {
		object result = null;
	
		try {
			result = LuaInterface.ToLua.ToObject(L, 1);
			BaseImage obj = (BaseImage)result;
			UnityEngine.Sprite ret = obj.overrideSprite;
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, result == null ? "attempt to index overrideSprite on a nil value" : e.Message);
		}
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_mainTexture(System.IntPtr L) {
		object result = null;
	
		try {
			result = LuaInterface.ToLua.ToObject(L, 1);
			BaseImage obj = (BaseImage)result;
			// Read-only from Lua. The Texture is pushed as an object the same way the sprites are.
			UnityEngine.Texture ret = obj.mainTexture;
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, result == null ? "attempt to index mainTexture on a nil value" : e.Message);
		}
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_pixelsPerUnit(System.IntPtr L) {
		object result = null;
	
		try {
			result = LuaInterface.ToLua.ToObject(L, 1);
			BaseImage obj = (BaseImage)result;
			float ret = obj.pixelsPerUnit;
			// pixelsPerUnit and the six layout sizes are floats, so each is pushed as a Lua
			// number.
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, result == null ? "attempt to index pixelsPerUnit on a nil value" : e.Message);
		}
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_minWidth(System.IntPtr L) {
		object result = null;
	
		try {
			result = LuaInterface.ToLua.ToObject(L, 1);
			BaseImage obj = (BaseImage)result;
			// Each layout getter reads its property once per call, so Lua gets the value as it
			// stands at that moment.
			float ret = obj.minWidth;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, result == null ? "attempt to index minWidth on a nil value" : e.Message);
		}
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_preferredWidth(System.IntPtr L) {
		object result = null;
	
		try {
			result = LuaInterface.ToLua.ToObject(L, 1);
			BaseImage obj = (BaseImage)result;
			float ret = obj.preferredWidth;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, result == null ? "attempt to index preferredWidth on a nil value" : e.Message);
		}
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_flexibleWidth(System.IntPtr L) {
		object result = null;
	
		try {
			result = LuaInterface.ToLua.ToObject(L, 1);
			BaseImage obj = (BaseImage)result;
			float ret = obj.flexibleWidth;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, result == null ? "attempt to index flexibleWidth on a nil value" : e.Message);
		}
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_minHeight(System.IntPtr L) {
		object result = null;
	
		try {
			result = LuaInterface.ToLua.ToObject(L, 1);
			BaseImage obj = (BaseImage)result;
			float ret = obj.minHeight;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, result == null ? "attempt to index minHeight on a nil value" : e.Message);
		}
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_preferredHeight(System.IntPtr L) {
		object result = null;
	
		try {
			result = LuaInterface.ToLua.ToObject(L, 1);
			BaseImage obj = (BaseImage)result;
			float ret = obj.preferredHeight;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, result == null ? "attempt to index preferredHeight on a nil value" : e.Message);
		}
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_flexibleHeight(System.IntPtr L) {
		object result = null;
	
		try {
			result = LuaInterface.ToLua.ToObject(L, 1);
			BaseImage obj = (BaseImage)result;
			float ret = obj.flexibleHeight;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, result == null ? "attempt to index flexibleHeight on a nil value" : e.Message);
		}
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_layoutPriority(System.IntPtr L) {
		object result = null;
	
		try {
			result = LuaInterface.ToLua.ToObject(L, 1);
			BaseImage obj = (BaseImage)result;
			int ret = obj.layoutPriority;
			// layoutPriority is an int, so it goes through lua_pushinteger rather than being
			// widened to a float.
			LuaInterface.LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, result == null ? "attempt to index layoutPriority on a nil value" : e.Message);
		}
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_sprite(System.IntPtr L) {
		// A Lua assignment such as image.sprite = value arrives with the receiver at index 1 and
		// the new value at index 2. It uses the same nil-receiver message scheme as the getters.
		object result = null;
	
		try {
			result = LuaInterface.ToLua.ToObject(L, 1);
			BaseImage obj = (BaseImage)result;
			// The value must pass CheckUnityObject as a Sprite, and the assignment only runs after
			// that check returns. Nothing is pushed afterwards, hence the return of 0.
			UnityEngine.Sprite arg0 = (UnityEngine.Sprite)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.Sprite));
			obj.sprite = arg0;
			return 0;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, result == null ? "attempt to index sprite on a nil value" : e.Message);
		}
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_overrideSprite(System.IntPtr L) {
		object result = null;
	
		try {
			result = LuaInterface.ToLua.ToObject(L, 1);
			BaseImage obj = (BaseImage)result;
			UnityEngine.Sprite arg0 = (UnityEngine.Sprite)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.Sprite));
			obj.overrideSprite = arg0;
			return 0;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, result == null ? "attempt to index overrideSprite on a nil value" : e.Message);
		}
	}
}
