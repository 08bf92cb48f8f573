// Stands in for tolua's LuaTable and LuaFunction: C# handles on Lua values kept in the registry.
using System;
using KeraLua;

namespace LuaInterface {
    public abstract class LuaBaseRef : IDisposable {
        public readonly int reference;
        protected LuaState state;

        protected LuaBaseRef(int reference, LuaState state) {
            this.reference = reference;
            this.state = state;
        }

        public void Dispose() {
            if (state != null && state.lua != null) {
                state.lua.Unref(LuaRegistry.Index, reference);
            }
            state = null;
        }
    }

    public class LuaTable : LuaBaseRef {
        public LuaTable(int reference, LuaState state) : base(reference, state) { }

        // Reads and writes go through protected Lua calls, so metamethod errors become LuaException.
        object Get(object key) {
            return state.Call(state.tgetRef, this, key)[0];
        }

        void Set(object key, object value) {
            state.Call(state.tsetRef, this, key, value);
        }

        public object this[string key] {
            get { return Get(key); }
            set { Set(key, value); }
        }

        public object this[int key] {
            get { return Get(key); }
            set { Set(key, value); }
        }

        public int Length {
            get {
                Lua l = state.lua;
                l.RawGetInteger(LuaRegistry.Index, reference);
                int n = (int)l.RawLen(-1);
                l.Pop(1);
                return n;
            }
        }
    }

    public class LuaFunction : LuaBaseRef {
        public LuaFunction(int reference, LuaState state) : base(reference, state) { }

        // A Lua error becomes a LuaException with the Lua message and traceback.
        public object[] Call(params object[] args) {
            return state.Call(reference, args ?? new object[0]);
        }
    }
}
