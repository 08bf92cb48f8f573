// Stands in for tolua's generated bindings: the C# functions behind the Lua-side class tables, which
// reach any C# type by reflection (namespaces, statics, constructors, members, delegates, operators).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using KeraLua;

namespace LuaInterface {
    // The methods (or constructors) of one name of a type, as one callable Lua value.
    class MethodGroup {
        public Type type;
        public string name;
        public MethodBase[] methods;
    }

    static class Bridge {
        const BindingFlags All = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        const BindingFlags Statics = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        static readonly KeraLua.LuaFunction[] functions = {
            Guard(SIndex), Guard(SNewIndex), Guard(Index), Guard(NewIndex), Guard(Call), Guard(Gc), Guard(ToStringFn),
            Guard(Eq), Guard(Len), Guard(Op), Guard(Ns), Guard(Obj), Guard(ReadFile),
        };
        static readonly string[] names = {
            "sindex", "snewindex", "index", "newindex", "call", "gc", "tostring", "eq", "len", "op", "ns", "obj", "readfile",
        };

        public static void Open(LuaState s) {
            Lua l = s.lua;
            l.NewTable();
            for (int i = 0; i < names.Length; i++) {
                l.PushCFunction(functions[i]);
                l.SetField(-2, names[i]);
            }
            s.RunBoot(l.GetTop());
            l.Pop(1);
        }

        /// <summary>
        /// Unlike tolua's generated wrappers, which turn a caught exception into a Lua error from
        /// inside the C# function, every function here catches it and returns through Fail. The
        /// error is then raised only when the Lua-side caller checks for the marker.
        /// </summary>
        static KeraLua.LuaFunction Guard(Func<Lua, LuaState, int> f) {
            KeraLua.LuaFunction d = p => {
                Lua l = Lua.FromIntPtr(p);
                try {
                    return f(l, LuaState.Get(p));
                }
                catch (Exception e) {
                    return Fail(l, e, null);
                }
            };
            LuaState.keep.Add(d);
            return d;
        }

        // Leaves the error marker and the message for the Lua-side check to raise.
        internal static int Fail(Lua l, Exception e, string msg) {
            while (e is TargetInvocationException && e.InnerException != null) {
                e = e.InnerException;
            }
            LuaState s = LuaState.Get(l.Handle);
            l.RawGetInteger(LuaRegistry.Index, s.markRef);
            s.Push(l, msg ?? e.Message);
            return 2;
        }

        static int Push(Lua l, LuaState s, object o) {
            s.Push(l, o);
            return 1;
        }

        // Stores the value on top in the table at argument 3 under key, and returns it.
        static int Cache(Lua l, LuaState s, string key) {
            s.Push(l, key);
            l.PushCopy(-2);
            l.RawSet(3);
            return 1;
        }

        // Static lookup T.k: constructor group `New`, methods, nested types, properties, fields.
        static int SIndex(Lua l, LuaState s) {
            Type t = (Type)s.objects[(int)l.ToInteger(1)];
            string k = l.Type(2) == LuaType.String ? ToLua.ToStr(l, 2) : null;
            if (k == null) {
                return Push(l, s, null);
            }
            MethodGroup g = Group(t, k);
            if (g != null) {
                s.Push(l, g);
                return Cache(l, s, k);
            }
            Type nested = t.GetNestedType(k);
            if (nested != null) {
                s.PushClass(l, nested);
                return Cache(l, s, k);
            }
            PropertyInfo p = Prop(t, k, Statics);
            if (p != null) {
                return Push(l, s, p.GetValue(null));
            }
            FieldInfo f = t.GetField(k, Statics);
            return Push(l, s, f == null ? null : f.GetValue(null));
        }

        static int SNewIndex(Lua l, LuaState s) {
            Type t = (Type)s.objects[(int)l.ToInteger(1)];
            SetMember(t, null, ToLua.ToStr(l, 2), s.ToObject(l, 3), Statics);
            return 0;
        }

        // Instance lookup o.k: methods (cached in the class table), properties, fields, indexers.
        static int Index(Lua l, LuaState s) {
            object o = s.ToObject(l, 1);
            Type t = o.GetType();
            if (l.Type(2) == LuaType.String) {
                string k = ToLua.ToStr(l, 2);
                MethodGroup g = Group(t, k);
                if (g != null) {
                    s.Push(l, g);
                    return Cache(l, s, k);
                }
                PropertyInfo p = Prop(t, k, All);
                if (p != null) {
                    return Push(l, s, p.GetValue(p.GetMethod.IsStatic ? null : o));
                }
                FieldInfo f = t.GetField(k, All);
                if (f != null) {
                    return Push(l, s, f.GetValue(f.IsStatic ? null : o));
                }
                if (Indexer(t) == null) {
                    return Push(l, s, null);
                }
            }
            object key = s.ToObject(l, 2);
            if (o is IList list) {
                return Push(l, s, list[System.Convert.ToInt32(key)]);
            }
            PropertyInfo item = Indexer(t);
            if (item == null) {
                return Push(l, s, null);
            }
            return Push(l, s, item.GetValue(o, new[] { Convert(key, item.GetIndexParameters()[0].ParameterType) }));
        }

        static int NewIndex(Lua l, LuaState s) {
            object o = s.ToObject(l, 1);
            object v = s.ToObject(l, 3);
            Type t = o.GetType();
            if (l.Type(2) == LuaType.String && (Indexer(t) == null || Prop(t, ToLua.ToStr(l, 2), All) != null
                    || t.GetField(ToLua.ToStr(l, 2), All) != null)) {
                SetMember(t, o, ToLua.ToStr(l, 2), v, All);
                return 0;
            }
            object key = s.ToObject(l, 2);
            if (o is IList list) {
                int i = System.Convert.ToInt32(key);
                list[i] = Convert(v, t.IsArray ? t.GetElementType() : typeof(object));
                return 0;
            }
            PropertyInfo item = Indexer(t);
            item.SetValue(o, Convert(v, item.PropertyType), new[] { Convert(key, item.GetIndexParameters()[0].ParameterType) });
            return 0;
        }

        static void SetMember(Type t, object o, string k, object v, BindingFlags flags) {
            PropertyInfo p = Prop(t, k, flags);
            if (p != null && p.CanWrite) {
                p.SetValue(p.SetMethod.IsStatic ? null : o, Convert(v, p.PropertyType));
                return;
            }
            FieldInfo f = t.GetField(k, flags);
            if (f != null && !f.IsInitOnly && !f.IsLiteral) {
                f.SetValue(f.IsStatic ? null : o, Convert(v, f.FieldType));
                return;
            }
            throw new LuaException(string.Format("field or property {0} does not exist or is read-only in {1}", k, t.FullName));
        }

        static PropertyInfo Prop(Type t, string k, BindingFlags flags) {
            foreach (PropertyInfo p in t.GetProperties(flags)) {
                if (p.Name == k && p.GetIndexParameters().Length == 0) {
                    return p;
                }
            }
            return null;
        }

        static PropertyInfo Indexer(Type t) {
            foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                if (p.GetIndexParameters().Length == 1) {
                    return p;
                }
            }
            return null;
        }

        // Calls a method group, a delegate, or a class table's `New` group with the Lua arguments.
        static int Call(Lua l, LuaState s) {
            object f = s.ToObject(l, 1);
            int n = l.GetTop() - 1;
            object[] args = new object[n];
            for (int i = 0; i < n; i++) {
                args[i] = Arg(l, s, i + 2);
            }
            MethodGroup g = f as MethodGroup;
            if (f is Delegate d) {
                g = new MethodGroup { type = d.GetType(), name = "Invoke", methods = new MethodBase[] { d.GetType().GetMethod("Invoke") } };
                args = new object[] { d }.Concat(args).ToArray();
            }
            if (g == null) {
                throw new LuaException("attempt to call a " + (f == null ? "nil" : f.GetType().Name) + " value");
            }
            object[] results = Invoke(g, args);
            foreach (object r in results) {
                s.Push(l, r);
            }
            return results.Length;
        }

        // Call arguments keep Lua's integer subtype (long), so overloads can tell int from float.
        static object Arg(Lua l, LuaState s, int idx) {
            return l.IsInteger(idx) ? l.ToInteger(idx) : s.ToObject(l, idx);
        }

        static int Gc(Lua l, LuaState s) {
            int id = s == null ? -1 : s.UserDataId(l, 1);
            if (id >= 0) {
                s.FreeObject(id);
            }
            return 0;
        }

        static int ToStringFn(Lua l, LuaState s) {
            object o = s.ToObject(l, 1);
            return Push(l, s, o == null ? "nil" : o.ToString());
        }

        static int Eq(Lua l, LuaState s) {
            object a = s.ToObject(l, 1);
            object b = s.ToObject(l, 2);
            MethodGroup g = Operators("op_Equality", a, b);
            if (g != null) {
                try {
                    return Push(l, s, Invoke(g, new[] { a, b })[0]);
                }
                catch (LuaException) {
                }
            }
            return Push(l, s, Equals(a, b));
        }

        static int Len(Lua l, LuaState s) {
            object o = s.ToObject(l, 1);
            if (o is ICollection c) {
                return Push(l, s, c.Count);
            }
            throw new LuaException("attempt to get length of " + o.GetType().Name);
        }

        static int Op(Lua l, LuaState s) {
            string name = ToLua.ToStr(l, 1);
            object a = Arg(l, s, 2);
            object b = Arg(l, s, 3);
            MethodGroup g = Operators(name, a, b);
            if (g == null) {
                throw new LuaException("no operator " + name + " for these values");
            }
            return Push(l, s, Invoke(g, name == "op_UnaryNegation" ? new[] { a } : new[] { a, b })[0]);
        }

        static MethodGroup Operators(string name, object a, object b) {
            List<MethodBase> ms = new List<MethodBase>();
            foreach (object o in new[] { a, b }) {
                if (o != null && !(o is double || o is long)) {
                    ms.AddRange(o.GetType().GetMethods(Statics).Where(m => m.Name == name));
                }
            }
            return ms.Count == 0 ? null : new MethodGroup { type = typeof(object), name = name, methods = ms.ToArray() };
        }

        // Global or namespace lookup: a type (its class table) or a namespace table, cached in t.
        static int Ns(Lua l, LuaState s) {
            string ns = l.Type(1) == LuaType.String ? ToLua.ToStr(l, 1) : null;
            if (l.Type(2) != LuaType.String) {
                return Push(l, s, null);
            }
            string k = ToLua.ToStr(l, 2);
            string full = ns == null ? k : ns + "." + k;
            Scan();
            Type t;
            if (types.TryGetValue(full, out t)) {
                s.PushClass(l, t);
                return Cache(l, s, k);
            }
            if (namespaceNames.Contains(full)) {
                l.RawGetInteger(LuaRegistry.Index, s.Namespace(l, full));
                return 1;
            }
            return Push(l, s, null);
        }

        static int Obj(Lua l, LuaState s) {
            return Push(l, s, s.objects[(int)l.ToInteger(1)]);
        }

        static int ReadFile(Lua l, LuaState s) {
            byte[] bytes = LuaFileUtils.instance == null ? null : LuaFileUtils.instance.ReadFile(ToLua.ToStr(l, 1));
            if (bytes == null) {
                l.PushNil();
            }
            else {
                l.PushBuffer(bytes);
            }
            return 1;
        }

        // Public types of the loaded assemblies by full name (nested with '.'), their namespaces,
        // and the extension methods by name.
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly HashSet<string> namespaceNames = new HashSet<string>();
        static readonly Dictionary<string, List<MethodInfo>> extensions = new Dictionary<string, List<MethodInfo>>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();
        static readonly Dictionary<(Type, string), MethodGroup> groups = new Dictionary<(Type, string), MethodGroup>();

        static void Scan() {
            Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
            if (all.Length == scanned.Count) {
                return;
            }
            foreach (Assembly a in all) {
                if (!scanned.Add(a)) {
                    continue;
                }
                Type[] ts;
                try {
                    ts = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e) {
                    ts = e.Types.Where(x => x != null).ToArray();
                }
                foreach (Type t in ts) {
                    if (!(t.IsPublic || t.IsNestedPublic) || t.FullName == null || t.FullName.Contains('`')) {
                        continue;
                    }
                    types.TryAdd(t.FullName.Replace('+', '.'), t);
                    for (string ns = t.Namespace; !string.IsNullOrEmpty(ns); ns = ns.Contains('.') ? ns.Substring(0, ns.LastIndexOf('.')) : null) {
                        namespaceNames.Add(ns);
                    }
                    if (t.IsSealed && t.IsAbstract && t.IsDefined(typeof(ExtensionAttribute), false)) {
                        foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static)) {
                            if (m.IsDefined(typeof(ExtensionAttribute), false)) {
                                List<MethodInfo> list;
                                if (!extensions.TryGetValue(m.Name, out list)) {
                                    extensions[m.Name] = list = new List<MethodInfo>();
                                }
                                list.Add(m);
                            }
                        }
                    }
                }
            }
            groups.Clear();
        }

        static MethodGroup Group(Type t, string k) {
            Scan();
            MethodGroup g;
            if (groups.TryGetValue((t, k), out g)) {
                return g;
            }
            List<MethodBase> ms = new List<MethodBase>();
            if (k == "New") {
                ms.AddRange(t.GetConstructors());
            }
            ms.AddRange(t.GetMethods(All).Where(m => m.Name == k));
            List<MethodInfo> ext;
            if (extensions.TryGetValue(k, out ext)) {
                foreach (MethodInfo m in ext) {
                    Type p = m.GetParameters()[0].ParameterType;
                    if (p.IsAssignableFrom(t) || p.IsGenericParameter && p.GetGenericParameterConstraints().All(c => c.IsAssignableFrom(t))) {
                        ms.Add(m);
                    }
                }
            }
            if (ms.Count > 0 || k == "New" && t.IsValueType) {
                g = new MethodGroup { type = t, name = k, methods = ms.ToArray() };
            }
            groups[(t, k)] = g;
            return g;
        }

        // Picks the overload that fits the arguments best (an instance method takes args[0] as its
        // target) and calls it; the results are the return value and the ref/out parameters.
        internal static object[] Invoke(MethodGroup g, object[] args) {
            MethodBase best = null;
            int bestScore = -1;
            bool bestInstance = false;
            foreach (MethodBase m in g.methods) {
                bool instance = !m.IsStatic && !m.IsConstructor;
                if (instance && (args.Length == 0 || !m.DeclaringType.IsInstanceOfType(args[0]))) {
                    continue;
                }
                MethodBase mm = m;
                if (m.IsGenericMethodDefinition) {
                    mm = Infer((MethodInfo)m, args, instance ? 1 : 0);
                    if (mm == null) {
                        continue;
                    }
                }
                int score;
                Bind(mm.GetParameters(), args, instance ? 1 : 0, false, out score);
                // Overloads are ranked by their total Score. On a tie, the earlier one in
                // reflection order stays because the comparison is strict. tolua's generated
                // wrappers instead test argument count and types one overload at a time and take
                // the first that fits.
                if (score > bestScore) {
                    best = mm;
                    bestScore = score;
                    bestInstance = instance;
                }
            }
            if (best == null) {
                if (g.name == "New" && g.type.IsValueType && args.Length == 0) {
                    return new[] { Activator.CreateInstance(g.type) };
                }
                throw new LuaException(string.Format("no overload of {0}.{1} takes ({2})", g.type.Name, g.name,
                    string.Join(", ", args.Select(a => a == null ? "nil" : a.GetType().Name))));
            }
            int unused;
            ParameterInfo[] ps = best.GetParameters();
            object[] callArgs = Bind(ps, args, bestInstance ? 1 : 0, true, out unused);
            object ret = best.IsConstructor ? ((ConstructorInfo)best).Invoke(callArgs) : best.Invoke(bestInstance ? args[0] : null, callArgs);
            List<object> results = new List<object>();
            if (best.IsConstructor || ((MethodInfo)best).ReturnType != typeof(void)) {
                results.Add(ret);
            }
            for (int i = 0; i < ps.Length; i++) {
                if (ps[i].ParameterType.IsByRef) {
                    results.Add(callArgs[i]);
                }
            }
            return results.ToArray();
        }

        static MethodInfo Infer(MethodInfo m, object[] args, int skip) {
            Type[] gas = m.GetGenericArguments();
            Type[] found = new Type[gas.Length];
            ParameterInfo[] ps = m.GetParameters();
            for (int i = 0; i < ps.Length && skip + i < args.Length; i++) {
                Type p = ps[i].ParameterType;
                if (p.IsGenericParameter && args[skip + i] != null) {
                    found[p.GenericParameterPosition] = args[skip + i].GetType();
                }
            }
            if (found.Any(x => x == null)) {
                return null;
            }
            try {
                return m.MakeGenericMethod(found);
            }
            catch (ArgumentException) {
                return null;
            }
        }

        // Scores (convert false) or converts (convert true) the arguments for the parameters;
        // score -1 when they do not fit. Out parameters take no argument; optional ones may be left out.
        static object[] Bind(ParameterInfo[] ps, object[] args, int skip, bool convert, out int score) {
            object[] res = convert ? new object[ps.Length] : null;
            score = 0;
            int a = skip;
            for (int i = 0; i < ps.Length; i++) {
                ParameterInfo p = ps[i];
                Type pt = p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType;
                if (p.IsOut) {
                    continue;
                }
                if (i == ps.Length - 1 && p.IsDefined(typeof(ParamArrayAttribute), false)
                        && !(args.Length - a == 1 && (args[a] == null || pt.IsInstanceOfType(args[a])))) {
                    Type et = pt.GetElementType();
                    Array rest = convert ? Array.CreateInstance(et, Math.Max(0, args.Length - a)) : null;
                    for (int j = 0; a < args.Length; a++, j++) {
                        int sc = Score(args[a], et);
                        if (sc < 0) {
                            score = -1;
                            return null;
                        }
                        score += sc;
                        if (convert) {
                            rest.SetValue(Convert(args[a], et), j);
                        }
                    }
                    if (convert) {
                        res[i] = rest;
                    }
                    continue;
                }
                if (a < args.Length) {
                    int sc = Score(args[a], pt);
                    if (sc < 0) {
                        score = -1;
                        return null;
                    }
                    score += sc;
                    if (convert) {
                        res[i] = Convert(args[a], pt);
                    }
                    a++;
                }
                else if (p.IsOptional) {
                    if (convert) {
                        res[i] = p.HasDefaultValue ? p.DefaultValue : Type.Missing;
                    }
                }
                else {
                    score = -1;
                    return null;
                }
            }
            if (a < args.Length) {
                score = -1;
            }
            return res;
        }

        static bool IsNumeric(Type t) {
            return t.IsPrimitive && t != typeof(bool) && t != typeof(IntPtr) && t != typeof(UIntPtr) || t == typeof(decimal);
        }

        static int Score(object v, Type t) {
            if (v == null) {
                return !t.IsValueType || Nullable.GetUnderlyingType(t) != null ? 2 : -1;
            }
            if (v.GetType() == t) {
                return 5;
            }
            if (t.IsInstanceOfType(v)) {
                return t == typeof(object) ? 1 : 4;
            }
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (v is long) {
                if (t.IsEnum || IsNumeric(t)) {
                    return t == typeof(float) || t == typeof(double) || t == typeof(decimal) ? 3 : 4;
                }
            }
            if (v is double d) {
                if (t == typeof(float)) {
                    return 4;
                }
                if (t.IsEnum || IsNumeric(t)) {
                    return Math.Floor(d) == d ? 2 : 0;
                }
            }
            if (v is LuaFunction && typeof(Delegate).IsAssignableFrom(t) || v is LuaTable && t.IsArray) {
                return 3;
            }
            return -1;
        }

        internal static object Convert(object v, Type t) {
            if (v == null) {
                return t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;
            }
            if (t.IsInstanceOfType(v)) {
                return v;
            }
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t.IsEnum) {
                return Enum.ToObject(t, System.Convert.ToInt64(v));
            }
            if (v is LuaFunction f && typeof(Delegate).IsAssignableFrom(t)) {
                return MakeDelegate(f, t);
            }
            if (v is LuaTable tb && t.IsArray) {
                Array arr = Array.CreateInstance(t.GetElementType(), tb.Length);
                for (int i = 0; i < arr.Length; i++) {
                    arr.SetValue(Convert(tb[i + 1], t.GetElementType()), i);
                }
                return arr;
            }
            return System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        // A delegate of type t whose calls go to the Lua function.
        static Delegate MakeDelegate(LuaFunction f, Type t) {
            MethodInfo invoke = t.GetMethod("Invoke");
            ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression body = Expression.Call(Expression.Constant(f), typeof(LuaFunction).GetMethod("Call"),
                Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
            if (invoke.ReturnType != typeof(void)) {
                body = Expression.Convert(Expression.Call(typeof(Bridge).GetMethod(nameof(First), BindingFlags.NonPublic | BindingFlags.Static),
                    body, Expression.Constant(invoke.ReturnType)), invoke.ReturnType);
            }
            return Expression.Lambda(t, body, ps).Compile();
        }

        static object First(object[] results, Type t) {
            return Convert(results.Length > 0 ? results[0] : null, t);
        }
    }
}
