// Stand-in for UnityEngine.Object: names, destroyed-equals-null, Destroy, Instantiate (hierarchy clone), DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public enum HideFlags { DontSave = 52 }

    public class Object {
        static int nextId;
        int id = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
        public override int GetHashCode() => id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DontDestroyOnLoad(Object obj) {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // Marks the root of the object's hierarchy, so a call on a child, or on a component of
            // a child, keeps the whole tree. Unity accepts only root GameObjects or components on
            // them, and warns and does not keep the object otherwise.
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        // Active objects' enabled components of type T.
        public static T[] FindObjectsOfType<T>() where T : Object {
            var res = new List<T>();
            foreach (var go in Engine.objects.ToArray())
                if (go.activeInHierarchy)
                    res.AddRange(go.components.OfType<T>().Where(c => !(c is Behaviour b) || b.enabled));
            return res.ToArray();
        }

        public static Object Instantiate(Object original) => Instantiate(original, null);

        public static Object Instantiate(Object original, Transform parent) {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) {
                // A plain asset (Material, Sprite...): a member-wise copy under a new id.
                var a = (Object)original.MemberwiseClone();
                a.id = ++nextId;
                a.name = original.name + "(Clone)";
                return a;
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            Engine.building++;
            try {
                copy = CopyObjects(srcGo, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
            } finally { Engine.building--; }
            copy.name = srcGo.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            Engine.Activate(copy);
            return map[original];
        }

        static GameObject CopyObjects(GameObject src, Dictionary<Object, Object> map) {
            var go = new GameObject(src.name);
            map[src] = go;
            go.tag = src.tag; go.activeSelf = src.activeSelf;
            foreach (var c in src.components) {
                Component nc = c is Transform && !(c is RectTransform) ? go.transform : go.AddComponent(c.GetType());
                map[c] = nc;
            }
            Transform st = src.transform, nt = go.transform;
            nt.localPosition = st.localPosition; nt.localRotation = st.localRotation; nt.localScale = st.localScale;
            foreach (var child in st.children)
                CopyObjects(child.gameObject, map).transform.SetParent(nt, false);
            return go;
        }

        static readonly HashSet<Type> engineBases = new HashSet<Type> {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform)
        };

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map) {
            if (src is Behaviour sb) ((Behaviour)dst).enabledField = sb.enabledField;
            Assembly stubs = typeof(Object).Assembly;
            for (Type t = src.GetType(); !engineBases.Contains(t); t = t.BaseType) {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    // Game scripts: what Unity serializes; stand-in components: their whole state.
                    if (t.Assembly != stubs && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (TryCopyValue(f.GetValue(src), map, out object v)) f.SetValue(dst, v);
                }
            }
        }

        static bool TryCopyValue(object v, Dictionary<Object, Object> map, out object res) {
            res = v;
            // Delegates and value types of any struct type are copied as they stand. Unity does
            // not serialize delegate fields or structs without [Serializable], so there a Unity
            // clone keeps its own initial value instead.
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return true;
            if (v is Object o) { if (map.TryGetValue(o, out Object m)) res = m; return true; }
            Type t = v.GetType();
            if (v is Array arr) {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { TryCopyValue(arr.GetValue(i), map, out object e); na.SetValue(e, i); }
                res = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { TryCopyValue(e, map, out object ne); nl.Add(ne); }
                res = nl; return true;
            }
            if (t.Assembly == typeof(object).Assembly || !t.IsDefined(typeof(SerializableAttribute), false)) return false;
            object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (TryCopyValue(f.GetValue(v), map, out object fv)) f.SetValue(copy, fv);
            res = copy; return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
}
