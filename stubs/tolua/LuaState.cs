// Stands in for tolua's LuaState: one Lua 5.4 state (KeraLua) with the C# bridge (registered wraps,
// reflection for every other type, require/loadfile through LuaFileUtils).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using KeraLua;

namespace LuaInterface {
    public class LuaState : IDisposable {
        // Lua side of the bridge. C# functions never raise Lua errors themselves (no longjmp across
        // managed frames): they return MARK and a message, and `check` raises the error in Lua.
        const string Boot = @"
local cs = ...
local MARK = {}
local rawget, rawset, rawequal, error, setmetatable, type, tostring, load = rawget, rawset, rawequal, error, setmetatable, type, tostring, load
local function check(a, ...)
    if rawequal(a, MARK) then error((...), 2) end
    return a, ...
end
local function wrap(f) return function(...) return check(f(...)) end end
local INFO = {}
local ops = {__add = 'op_Addition', __sub = 'op_Subtraction', __mul = 'op_Multiply', __div = 'op_Division',
    __unm = 'op_UnaryNegation', __lt = 'op_LessThan', __le = 'op_LessThanOrEqual'}
local function mkclass(tid, base)
    local C, M = {}, {}
    local info = {tid = tid, base = base, get = {}, set = {}}
    INFO[C] = info
    setmetatable(C, {
        __index = function(t, k)
            local g = info.get[k]
            if g then return g() end
            return check(cs.sindex(tid, k, t))
        end,
        __newindex = function(t, k, v) return check(cs.snewindex(tid, k, v)) end,
    })
    M['.cs'] = true
    M.__index = function(o, k)
        local c = C
        repeat
            local v = rawget(c, k)
            if v ~= nil then return v end
            local i = INFO[c]
            local g = i.get[k]
            if g then return g(o) end
            c = i.base
        until c == nil
        return check(cs.index(o, k, C))
    end
    M.__newindex = function(o, k, v)
        local c = C
        repeat
            local i = INFO[c]
            local s = i.set[k]
            if s then return s(o, v) end
            c = i.base
        until c == nil
        return check(cs.newindex(o, k, v))
    end
    M.__gc = cs.gc
    M.__tostring = wrap(cs.tostring)
    M.__eq = wrap(cs.eq)
    M.__call = wrap(cs.call)
    M.__len = wrap(cs.len)
    for e, name in pairs(ops) do M[e] = function(a, b) return check(cs.op(name, a, b)) end end
    return C, M, info.get, info.set
end
local function mkns(name)
    return setmetatable({}, {__index = function(t, k) return check(cs.ns(name, k, t)) end})
end
setmetatable(_G, {__index = function(t, k) return check(cs.ns(nil, k, t)) end})
typeof = function(c)
    local i = type(c) == 'table' and INFO[c]
    if i then return cs.obj(i.tid) end
    return nil
end
local function chunkname(name) return '@' .. (name:gsub('%.lua$', ''):gsub('%.', '/')) .. '.lua' end
local oldloadfile = loadfile
loadfile = function(name, ...)
    local s = check(cs.readfile(name))
    if s then return load(s, chunkname(name), ...) end
    return oldloadfile(name, ...)
end
table.insert(package.searchers, 2, function(name)
    local s = check(cs.readfile(name))
    if not s then return ""\n\tno file '"" .. name .. ""' in LuaFileUtils"" end
    local f, err = load(s, chunkname(name))
    if not f then error(err, 0) end
    return f, name
end)
local traceback = debug.traceback
local function msgh(m) return traceback(tostring(m), 2) end
local function tget(t, k) return t[k] end
local function tset(t, k, v) t[k] = v end
return MARK, wrap, mkclass, mkns, msgh, tget, tset, setmetatable({}, {__mode = 'v'})
";

        class Cls {
            public int C, M, get, set;
            public bool registered;
        }

        static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();
        // Delegates handed to native Lua must stay alive as long as the process.
        internal static readonly List<KeraLua.LuaFunction> keep = new List<KeraLua.LuaFunction>();

        internal Lua lua;
        internal readonly List<object> objects = new List<object>();
        readonly Stack<int> freeIds = new Stack<int>();
        readonly Dictionary<object, int> ids = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        readonly Dictionary<Type, Cls> classes = new Dictionary<Type, Cls>();
        readonly Dictionary<string, int> namespaces = new Dictionary<string, int>();
        internal int markRef, wrapRef, mkclassRef, mknsRef, msghRef, tgetRef, tsetRef, udRef;
        Cls current;

        public LuaState() {
            lua = new Lua(true);
            lua.Encoding = Encoding.UTF8;
            states[lua.Handle] = this;
            Bridge.Open(this);
        }

        public static LuaState Get(IntPtr ptr) {
            LuaState s;
            if (states.TryGetValue(ptr, out s)) {
                return s;
            }
            states.TryGetValue(Lua.FromIntPtr(ptr).MainThread.Handle, out s);
            return s;
        }

        internal void RunBoot(int csTable) {
            lua.LoadBuffer(Encoding.UTF8.GetBytes(Boot), "tolua");
            lua.PushCopy(csTable);
            if (lua.PCall(1, 8, 0) != LuaStatus.OK) {
                throw new LuaException(lua.ToString(-1));
            }
            udRef = lua.Ref(LuaRegistry.Index);
            tsetRef = lua.Ref(LuaRegistry.Index);
            tgetRef = lua.Ref(LuaRegistry.Index);
            msghRef = lua.Ref(LuaRegistry.Index);
            mknsRef = lua.Ref(LuaRegistry.Index);
            mkclassRef = lua.Ref(LuaRegistry.Index);
            wrapRef = lua.Ref(LuaRegistry.Index);
            markRef = lua.Ref(LuaRegistry.Index);
        }

        /// <summary>
        /// Does nothing in this stub, unlike tolua, where Start has to follow construction to load
        /// the base Lua libraries.
        /// </summary>
        public void Start() {
        }

        public object[] DoString(string chunk, string chunkName = "LuaState.DoString") {
            int top = lua.GetTop();
            lua.RawGetInteger(LuaRegistry.Index, msghRef);
            if (lua.LoadBuffer(Encoding.UTF8.GetBytes(chunk), chunkName) != LuaStatus.OK) {
                string msg = ToLua.ToStr(lua, -1);
                lua.SetTop(top);
                throw new LuaException(msg);
            }
            return PCall(top, 0);
        }

        // Calls the function in registry slot fnRef with args, protected: a Lua error becomes a
        // LuaException with the Lua message and traceback.
        internal object[] Call(int fnRef, params object[] args) {
            lua.CheckStack(args.Length + 3);
            int top = lua.GetTop();
            lua.RawGetInteger(LuaRegistry.Index, msghRef);
            lua.RawGetInteger(LuaRegistry.Index, fnRef);
            foreach (object a in args) {
                Push(lua, a);
            }
            return PCall(top, args.Length);
        }

        // Runs the function sitting above the message handler at top+1 with nargs arguments.
        internal object[] PCall(int top, int nargs) {
            if (lua.PCall(nargs, -1, top + 1) != LuaStatus.OK) {
                string msg = ToLua.ToStr(lua, -1);
                lua.SetTop(top);
                throw new LuaException(msg);
            }
            object[] results = new object[lua.GetTop() - top - 1];
            for (int i = 0; i < results.Length; i++) {
                results[i] = ToObject(lua, top + 2 + i);
            }
            lua.SetTop(top);
            return results;
        }

        // Reads a dotted path (a.b.c) from the globals; metamethods run protected.
        object GetPath(string name) {
            object cur = null;
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++) {
                if (i == 0) {
                    lua.PushGlobalTable();
                    cur = new LuaTable(lua.Ref(LuaRegistry.Index), this);
                }
                LuaTable t = cur as LuaTable;
                if (t == null) {
                    return null;
                }
                cur = t[parts[i]];
                t.Dispose();
            }
            return cur;
        }

        /// <summary>
        /// Each call walks the dotted path again and returns a new handle with its own registry
        /// reference, unlike tolua, which caches one LuaFunction per name.
        /// </summary>
        public LuaFunction GetFunction(string name, bool beLogMiss = true) {
            LuaFunction f = GetPath(name) as LuaFunction;
            if (f == null && beLogMiss) {
                UnityEngine.Debug.LogWarning("Lua function " + name + " not exists");
            }
            return f;
        }

        public void LuaCreateTable(int narr = 0, int nrec = 0) {
            lua.CreateTable(narr, nrec);
        }

        // Pops the value on top of the stack into the registry.
        public int ToLuaRef() {
            return lua.Ref(LuaRegistry.Index);
        }

        /// <summary>
        /// Returns nothing here, whereas tolua's BeginClass returns the class reference. The class
        /// is also placed by the type's namespace, not into a table opened by tolua's BeginModule.
        /// </summary>
        public void BeginClass(Type t, Type baseType, string name = null) {
            current = GetClass(lua, t, baseType);
            current.registered = true;
            // The class table goes to the type's namespace path (global for no namespace).
            string ns = t.Namespace;
            if (string.IsNullOrEmpty(ns)) {
                lua.PushGlobalTable();
            }
            else {
                lua.RawGetInteger(LuaRegistry.Index, Namespace(lua, ns));
            }
            lua.PushString(name ?? t.Name);
            lua.RawGetInteger(LuaRegistry.Index, current.C);
            lua.RawSet(-3);
            lua.Pop(1);
        }

        public void RegFunction(string name, LuaCSFunction func) {
            // Metamethods go to the instance metatable, the rest to the class table.
            PushWrapped(func);
            lua.RawGetInteger(LuaRegistry.Index, name.StartsWith("__") ? current.M : current.C);
            lua.PushString(name);
            lua.PushCopy(-3);
            lua.RawSet(-3);
            lua.Pop(2);
        }

        public void RegVar(string name, LuaCSFunction get, LuaCSFunction set) {
            if (get != null) {
                SetRaw(current.get, name, get);
            }
            if (set != null) {
                SetRaw(current.set, name, set);
            }
        }

        void SetRaw(int tableRef, string name, LuaCSFunction func) {
            lua.RawGetInteger(LuaRegistry.Index, tableRef);
            lua.PushString(name);
            PushWrapped(func);
            lua.RawSet(-3);
            lua.Pop(1);
        }

        /// <summary>
        /// Only forgets the current class, because GetClass has already built the class table and
        /// the instance metatable. In tolua, EndClass is the call that finishes the class on the
        /// Lua side.
        /// </summary>
        public void EndClass() {
            current = null;
        }

        // Pushes func as a Lua function that raises the errors it reports.
        void PushWrapped(LuaCSFunction func) {
            KeraLua.LuaFunction f = p => {
                try {
                    return func(p);
                }
                catch (Exception e) {
                    return LuaDLL.toluaL_exception(p, e, null);
                }
            };
            keep.Add(f);
            lua.RawGetInteger(LuaRegistry.Index, wrapRef);
            lua.PushCFunction(f);
            lua.Call(1, 1);
        }

        // The class (class table and instance metatable) of a type; made on first use.
        Cls GetClass(Lua l, Type t, Type baseType = null) {
            Cls c;
            if (classes.TryGetValue(t, out c)) {
                return c;
            }
            Cls b = null;
            for (Type bt = baseType ?? t.BaseType; bt != null && b == null; bt = bt.BaseType) {
                if (classes.TryGetValue(bt, out b) && !b.registered) {
                    b = null;
                }
            }
            c = new Cls();
            classes[t] = c;
            int top = l.GetTop();
            l.RawGetInteger(LuaRegistry.Index, mkclassRef);
            l.PushInteger(AddObject(t));
            if (b != null) {
                l.RawGetInteger(LuaRegistry.Index, b.C);
            }
            else {
                l.PushNil();
            }
            l.Call(2, 4);
            c.set = l.Ref(LuaRegistry.Index);
            c.get = l.Ref(LuaRegistry.Index);
            c.M = l.Ref(LuaRegistry.Index);
            c.C = l.Ref(LuaRegistry.Index);
            l.SetTop(top);
            return c;
        }

        internal void PushClass(Lua l, Type t) {
            l.RawGetInteger(LuaRegistry.Index, GetClass(l, t).C);
        }

        // The namespace table of a dotted name, linked into its parent (the globals at the top).
        internal int Namespace(Lua l, string name) {
            int r;
            if (namespaces.TryGetValue(name, out r)) {
                return r;
            }
            int dot = name.LastIndexOf('.');
            if (dot < 0) {
                l.PushGlobalTable();
            }
            else {
                l.RawGetInteger(LuaRegistry.Index, Namespace(l, name.Substring(0, dot)));
            }
            l.PushString(name.Substring(dot + 1));
            l.RawGetInteger(LuaRegistry.Index, mknsRef);
            l.PushString(name);
            l.Call(1, 1);
            l.PushCopy(-1);
            r = l.Ref(LuaRegistry.Index);
            l.RawSet(-3);
            l.Pop(1);
            namespaces[name] = r;
            return r;
        }

        internal int AddObject(object o) {
            int id;
            if (freeIds.Count > 0) {
                id = freeIds.Pop();
                objects[id] = o;
            }
            else {
                id = objects.Count;
                objects.Add(o);
            }
            return id;
        }

        internal void FreeObject(int id) {
            object o = objects[id];
            objects[id] = null;
            freeIds.Push(id);
            int cur;
            if (o != null && ids.TryGetValue(o, out cur) && cur == id) {
                ids.Remove(o);
            }
        }

        // Pushes any C# value: primitives as Lua values, LuaTable/LuaFunction as themselves, the rest
        // as userdata of the object's class (one userdata per live object).
        internal void Push(Lua l, object o) {
            switch (o) {
                case null: l.PushNil(); return;
                case bool b: l.PushBoolean(b); return;
                case string s: l.PushBuffer(Encoding.UTF8.GetBytes(s)); return;
                case LuaBaseRef r: l.RawGetInteger(LuaRegistry.Index, r.reference); return;
                case Enum e: l.PushInteger(Convert.ToInt64(e)); return;
                case int or long or short or sbyte or byte or ushort or uint or char: l.PushInteger(Convert.ToInt64(o)); return;
                case ulong u: l.PushInteger((long)u); return;
                case float or double or decimal: l.PushNumber(Convert.ToDouble(o)); return;
            }
            bool byRef = !o.GetType().IsValueType;
            int id;
            l.RawGetInteger(LuaRegistry.Index, udRef);
            if (byRef && ids.TryGetValue(o, out id)) {
                if (l.RawGetInteger(-1, id) == LuaType.UserData) {
                    l.Remove(-2);
                    return;
                }
                l.Pop(1);
            }
            id = AddObject(o);
            if (byRef) {
                ids[o] = id;
            }
            Marshal.WriteInt32(l.NewUserData(4), id);
            l.RawGetInteger(LuaRegistry.Index, GetClass(l, o.GetType()).M);
            l.SetMetaTable(-2);
            l.PushCopy(-1);
            l.RawSetInteger(-3, id);
            l.Remove(-2);
        }

        // The handle of one of our userdata, or -1.
        internal int UserDataId(Lua l, int idx) {
            if (l.Type(idx) != LuaType.UserData || !l.GetMetaTable(idx)) {
                return -1;
            }
            l.PushString(".cs");
            bool ours = l.RawGet(-2) == LuaType.Boolean;
            l.Pop(2);
            return ours ? Marshal.ReadInt32(l.ToUserData(idx)) : -1;
        }

        // Reads a Lua value as C#: numbers as double, tables as LuaTable, functions as LuaFunction.
        internal object ToObject(Lua l, int idx) {
            idx = l.AbsIndex(idx);
            switch (l.Type(idx)) {
                case LuaType.Boolean: return l.ToBoolean(idx);
                case LuaType.Number: return l.ToNumber(idx);
                case LuaType.String: return ToLua.ToStr(l, idx);
                case LuaType.Table:
                    l.PushCopy(idx);
                    return new LuaTable(l.Ref(LuaRegistry.Index), this);
                case LuaType.Function:
                    l.PushCopy(idx);
                    return new LuaFunction(l.Ref(LuaRegistry.Index), this);
                case LuaType.UserData:
                    int id = UserDataId(l, idx);
                    return id < 0 ? null : objects[id];
            }
            return null;
        }

        public void Dispose() {
            if (lua != null) {
                states.Remove(lua.Handle);
                lua.Close();
                lua = null;
            }
        }
    }

    /// <summary>
    /// Takes only a message here, whereas tolua's LuaException also accepts an inner exception.
    /// </summary>
    public class LuaException : Exception {
        public LuaException(string msg) : base(msg) { }
    }
}
