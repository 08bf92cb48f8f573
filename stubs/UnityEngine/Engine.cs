// Stand-in for Unity's player loop (Engine is stand-in only), MonoBehaviour, coroutines and their yield instructions, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction {
        public abstract bool keepWaiting { get; }
    }
    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(c => c.owner == this);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(c => c == routine);
        public void Invoke(string method, float time) => Engine.AddInvoke(this, method, time, -1f);
        public void InvokeRepeating(string method, float time, float repeatRate) => Engine.AddInvoke(this, method, time, repeatRate);
        public void CancelInvoke(string method) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == method);
        public static void print(object message) => Debug.Log(message);
    }

    public static class Time {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Counts from the Time class's own first initialization rather than from application start
        /// as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    public static class Engine {
        internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int building;
        internal static bool stepping;
        internal static string pendingScene;

        // Raised once a frame after Update, coroutines and Invokes, with Time.deltaTime (DOTween runs on it).
        public static event Action<float> Tick;

        // Runs one frame of deltaTime seconds (scaled by Time.timeScale).
        public static void Step(float deltaTime) {
            stepping = true;
            try {
                Time.frameCount++;
                // Unity caps the unscaled frame time at Time.maximumDeltaTime, a third of a second
                // by default; here any deltaTime passes through, so Step(2f) at timeScale 0.5
                // advances Time.time by 1.
                Time.deltaTime = deltaTime * Time.timeScale;
                Time.time += Time.deltaTime;
                foreach (var b in Live()) if (!b.started && b.live) { b.started = true; Call(b, "Start"); }
                // FixedUpdate runs exactly once per Step with the frame's deltaTime, where Unity
                // runs it zero or more times per frame on its own fixed timestep; Step(0.1f) gives
                // one FixedUpdate here, about five in Unity at the default 0.02 s step.
                Each("FixedUpdate");
                Each("Update");
                RunCoroutines(false);
                foreach (var i in invokes.ToArray()) {
                    if (i.at > Time.time || !invokes.Contains(i)) continue;
                    if (i.repeat > 0f) i.at += i.repeat; else invokes.Remove(i);
                    // If the owner has no method of that name, Send returns quietly, where Unity
                    // logs an error that the method couldn't be called.
                    if (i.owner) Send(i.owner, i.method, null);
                }
                Tick?.Invoke(Time.deltaTime);
                Each("LateUpdate");
                // OnGUI is called once per Step, where Unity may call it several times a frame,
                // once for each GUI event.
                Each("OnGUI");
                RunCoroutines(true);
                FlushDestroys();
                Input.EndFrame();
            } finally { stepping = false; }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; SceneManagement.SceneManager.LoadScene(s); }
        }

        public static void SendApplicationPause(bool paused) {
            foreach (var b in Live()) Send(b, "OnApplicationPause", paused);
        }

        // Destroys every object (templates too) and clears time and engine state.
        public static void Reset() {
            foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parentField == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear();
            building = 0; stepping = false; pendingScene = null; Tick = null;
            Time.deltaTime = Time.time = 0f;
            Time.timeScale = 1f; Time.frameCount = 0;
            Resources.templates.Clear();
            Input.Reset();
            Application.quitRequested = false;
            Application.openedUrls.Clear();
        }

        static MonoBehaviour[] Live() => behaviours.Where(b => b.live).ToArray();
        static void Each(string message) {
            foreach (var b in Live()) if (b.started && b.live) Call(b, message);
        }

        // Brings a component in line with its object's state: Awake once active, OnEnable/OnDisable on changes.
        internal static void Refresh(Component c) {
            if (building > 0 || !(c is MonoBehaviour b) || b.destroyed) return;
            GameObject go = b.gameObject;
            if (!b.awoken && go.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
            bool want = !b.destroyed && b.enabledField && go.activeInHierarchy;
            if (want && !b.live) { b.live = true; Call(b, "OnEnable"); }
            else if (!want && b.live) { b.live = false; Call(b, "OnDisable"); }
            if (!go.activeInHierarchy) StopCoroutines(co => co.owner == b);
        }

        internal static void Activate(GameObject go) {
            if (building > 0) return;
            foreach (var c in go.components.ToArray()) Refresh(c);
            foreach (var t in go.transform.children.ToArray()) Activate(t.gameObject);
        }

        static MethodInfo Method(Type type, string name) {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        internal static void Call(MonoBehaviour b, string name) => Send(b, name, null);

        // Calls a message (any visibility); an IEnumerator result runs as a coroutine; exceptions are logged as Unity does.
        internal static void Send(MonoBehaviour b, string name, object arg) {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null) return;
            try {
                object r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e) StartCoroutine(b, e);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which) {
            foreach (var c in coroutines.Where(c => which(c)).ToArray()) { c.done = true; coroutines.Remove(c); }
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        static void Advance(Coroutine co) {
            co.frame = Time.frameCount;
            while (!co.done) {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); } catch (Exception e) {
                    Debug.LogException(e);
                    more = false; co.stack.Clear();
                }
                if (co.done) return;
                if (!more) {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) {
                        co.done = true; coroutines.Remove(co);
                        foreach (var waiter in coroutines.Where(c => c.wait == co).ToArray()) Advance(waiter);
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame) {
            foreach (var co in coroutines.ToArray()) {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) continue;
                object w = co.wait;
                bool ready;
                if (endOfFrame) ready = w is WaitForEndOfFrame;
                else if (w is WaitForEndOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= co.resumeAt;
                else if (w is CustomYieldInstruction cy) ready = !cy.keepWaiting;
                else if (w is Coroutine other) ready = other.done;
                else ready = co.frame < Time.frameCount;
                if (ready) Advance(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat) =>
            invokes.Add(new Invocation { owner = b, method = method, at = Time.time + time, repeat = repeat });

        internal static void ScheduleDestroy(Object obj, float t) {
            if (obj is Transform) { Debug.LogError("Destroying the Transform component is not permitted."); return; }
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void FlushDestroys() {
            foreach (var d in destroys.ToArray()) {
                if (d.Value > Time.time) continue;
                destroys.Remove(d);
                if (d.Key) DestroyNow(d.Key);
            }
        }

        // OnDisable and OnDestroy (children first for a GameObject), then the object counts as null.
        internal static void DestroyNow(Object obj) {
            if (obj is GameObject go) {
                foreach (var t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
                foreach (var c in go.components.ToArray()) DestroyComponent(c);
                go.transform.parentField?.children.Remove(go.transform);
                go.transform.parentField = null;
                go.destroyed = true;
                objects.Remove(go);
            } else if (obj is Component c) {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            } else obj.destroyed = true;
        }

        static void DestroyComponent(Component c) {
            if (c is MonoBehaviour b) {
                if (b.live) { b.live = false; Call(b, "OnDisable"); }
                StopCoroutines(co => co.owner == b);
                invokes.RemoveAll(i => i.owner == b);
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }
    }
}
