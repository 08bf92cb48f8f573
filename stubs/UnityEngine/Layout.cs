// Stand-in for Unity's scene and prefab files (Resources.Load, SceneManager.LoadScene), read from the stand-in's own
// layout format:
//   # comment line
//   Canvas                     an object: the line's first word is its name ("quoted" if it has spaces)
//     FlatUI #launch !         children are indented 2 spaces more; #tag sets the tag; ! marks it inactive
//       +Text text="Hi" size=(100,20) on=true kind=Enumname link=@Canvas/FlatUI/msg:Text list=[1, 2]
//   A `+Type` line (indented like a child) adds a component, by simple type name, to the object above it and sets
//   its fields or properties: numbers, true/false, "strings", (x,y[,z[,w]]) vectors/colors, enum names,
//   @path (a GameObject from the layout's root objects), @path:Type (its component), [a, b] arrays or Lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine {
    static class Layout {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // Builds the file's objects; Awake/OnEnable wait until the caller activates the roots.
        internal static List<GameObject> Build(string file) {
            var roots = new List<GameObject>();
            var stack = new List<KeyValuePair<int, GameObject>>();
            var sets = new List<Action>();
            int lineNo = 0;
            Engine.building++;
            try {
                foreach (string raw in File.ReadAllLines(file)) {
                    lineNo++;
                    string line = raw.TrimEnd();
                    string body = line.TrimStart();
                    if (body.Length == 0 || body.StartsWith("#")) continue;
                    int indent = line.Length - body.Length;
                    List<string> tokens = Tokens(body);
                    while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
                    GameObject parent = stack.Count > 0 ? stack[stack.Count - 1].Value : null;
                    string where = file + ":" + lineNo;
                    if (body.StartsWith("+")) {
                        if (parent == null) throw new FormatException(where + ": component without an object");
                        Type type = FindType(tokens[0].Substring(1)) ?? throw new FormatException(where + ": unknown type " + tokens[0]);
                        Component c = type == typeof(Transform) ? parent.transform : parent.AddComponent(type);
                        foreach (string tok in tokens.Skip(1)) {
                            int eq = tok.IndexOf('=');
                            if (eq < 0) throw new FormatException(where + ": expected name=value: " + tok);
                            string member = tok.Substring(0, eq), value = tok.Substring(eq + 1);
                            sets.Add(() => Set(c, member, value, roots, where));
                        }
                        continue;
                    }
                    var go = new GameObject(Unquote(tokens[0]));
                    foreach (string tok in tokens.Skip(1)) {
                        if (tok == "!") go.activeSelf = false;
                        else if (tok.StartsWith("#")) go.tag = tok.Substring(1);
                        else throw new FormatException(where + ": unexpected " + tok);
                    }
                    if (parent != null) go.transform.SetParent(parent.transform, false); else roots.Add(go);
                    stack.Add(new KeyValuePair<int, GameObject>(indent, go));
                }
                foreach (var s in sets) s();
            } finally { Engine.building--; }
            return roots;
        }

        static List<string> Tokens(string s, bool commas = false) {
            var res = new List<string>();
            var sb = new StringBuilder();
            int depth = 0; bool quoted = false;
            foreach (char ch in s) {
                if (ch == '"') quoted = !quoted;
                else if (!quoted && (ch == '(' || ch == '[')) depth++;
                else if (!quoted && (ch == ')' || ch == ']')) depth--;
                else if (!quoted && depth == 0 && (char.IsWhiteSpace(ch) || commas && ch == ',')) {
                    if (sb.Length > 0) { res.Add(sb.ToString()); sb.Clear(); }
                    continue;
                }
                sb.Append(ch);
            }
            if (sb.Length > 0) res.Add(sb.ToString());
            return res;
        }

        static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;

        internal static Type FindType(string name) {
            if (types.TryGetValue(name, out Type t)) return t;
            var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => {
                try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); }
            }).Where(x => x.Name == name).ToList();
            t = all.FirstOrDefault(x => typeof(Object).IsAssignableFrom(x)) ?? all.FirstOrDefault();
            if (t != null) types[name] = t;
            return t;
        }

        static void Set(Component c, string member, string value, List<GameObject> roots, string where) {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = c.GetType(); t != null; t = t.BaseType) {
                FieldInfo f = t.GetField(member, all | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(c, Value(value, f.FieldType, roots, where)); return; }
                PropertyInfo p = t.GetProperty(member, all | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) { p.SetValue(c, Value(value, p.PropertyType, roots, where)); return; }
            }
            throw new FormatException(where + ": " + c.GetType().Name + " has no field or property " + member);
        }

        static object Value(string s, Type type, List<GameObject> roots, string where) {
            if (s.StartsWith("@")) return Link(s.Substring(1), type, roots, where);
            if (s.StartsWith("[")) {
                string inner = s.Substring(1, s.Length - 2);
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = Split(inner).Select(v => Value(v, elem, roots, where)).ToList();
                if (type.IsArray) {
                    var arr = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var v in items) list.Add(v);
                return list;
            }
            if (s.StartsWith("(")) {
                float[] n = Split(s.Substring(1, s.Length - 2)).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                float N(int i) => i < n.Length ? n[i] : 0f;
                if (type == typeof(Vector2)) return new Vector2(N(0), N(1));
                if (type == typeof(Vector3)) return new Vector3(N(0), N(1), N(2));
                if (type == typeof(Vector4)) return new Vector4(N(0), N(1), N(2), N(3));
                if (type == typeof(Color)) return new Color(N(0), N(1), N(2), n.Length > 3 ? n[3] : 1f);
                if (type == typeof(Quaternion)) return Quaternion.Euler(N(0), N(1), N(2));
                if (type == typeof(Rect)) return new Rect(N(0), N(1), N(2), N(3));
                throw new FormatException(where + ": a tuple for " + type.Name);
            }
            if (type == typeof(string) || type == typeof(object)) return Unquote(s);
            if (type.IsEnum) return Enum.Parse(type, s);
            if (s == "null") return null;
            return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }

        static List<string> Split(string s) => Tokens(s, true);

        static object Link(string path, Type type, List<GameObject> roots, string where) {
            string typeName = null;
            int colon = path.LastIndexOf(':');
            if (colon >= 0) { typeName = path.Substring(colon + 1); path = path.Substring(0, colon); }
            string[] parts = path.Split(new[] { '/' }, 2);
            GameObject root = roots.FirstOrDefault(r => r.name == parts[0]);
            Transform t = root == null ? null : parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
            if (t == null) throw new FormatException(where + ": no object at @" + path);
            if (typeName != null) {
                Type ct = FindType(typeName) ?? throw new FormatException(where + ": unknown type " + typeName);
                return t.gameObject.GetComponent(ct) ?? throw new FormatException(where + ": no " + typeName + " on @" + path);
            }
            if (type.IsAssignableFrom(typeof(GameObject))) return t.gameObject;
            return t.gameObject.GetComponent(type);
        }
    }

    public static class Resources {
        internal static readonly Dictionary<string, Object> templates = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type) {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".layout");
            string last = path.Substring(path.LastIndexOf('/') + 1);
            // When no .layout file exists, a request for Object, GameObject or a Component type
            // does not give null: it makes a new GameObject named after the path, with a
            // SpriteRenderer and a 1×1 sprite. A request for AudioClip, Texture2D or Sprite gets a
            // blank asset. Unity's Resources.Load returns null when nothing is at the path.
            bool asset = !File.Exists(file) && !type.IsAssignableFrom(typeof(GameObject)) && !typeof(Component).IsAssignableFrom(type);
            string key = asset ? path + "|" + type.Name : path;
            if (!templates.TryGetValue(key, out Object res) || !res) {
                if (asset) {
                    if (type == typeof(AudioClip)) res = new AudioClip();
                    else if (type == typeof(Texture2D)) res = new Texture2D(1, 1);
                    else if (type == typeof(Sprite)) res = BlankSprite();
                    else return null;
                    res.name = last;
                } else {
                    GameObject go;
                    if (File.Exists(file)) go = Layout.Build(file).FirstOrDefault();
                    else {
                        go = new GameObject(last);
                        go.AddComponent<SpriteRenderer>().sprite = BlankSprite();
                    }
                    if (go == null) return null;
                    go.template = true;
                    res = go;
                }
                templates[key] = res;
            }
            if (res is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return type.IsInstanceOfType(res) ? res : null;
        }

        static Sprite BlankSprite() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        // Destroys what is not DontDestroyOnLoad and builds Assets/Scenes/<name>.layout; during a frame, at its end.
        public static void LoadScene(string sceneName) {
            if (Engine.stepping) { Engine.pendingScene = sceneName; return; }
            // Outside a frame, the old objects are destroyed and the new scene is built within
            // this call. Unity always finishes a LoadScene on the next frame.
            string file = Path.Combine(Application.dataPath, "Scenes", sceneName + ".layout");
            // A missing scene file throws here, while Unity logs an error and loads nothing.
            if (!File.Exists(file)) throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded: no " + file);
            foreach (var go in Engine.objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroy && !go.template) Engine.DestroyNow(go);
            foreach (var root in Layout.Build(file)) Engine.Activate(root);
        }
    }
}
