// Stand-in for UnityEngine.GameObject, Component, Behaviour: components, activation, tags, lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true, dontDestroy, template;
        /// <summary>
        /// Any string is accepted, where Unity throws when the tag isn't defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;

        public GameObject(string name) {
            this.name = name;
            components.Add(new Transform { gameObjectField = this });
            Engine.objects.Add(this);
        }

        public bool activeSelf { get => activeSelfField; internal set => activeSelfField = value; }
        public bool activeInHierarchy {
            get {
                if (destroyed) return false;
                for (Transform t = transform; t != null; t = t.parentField)
                    if (!t.gameObjectField.activeSelfField || t.gameObjectField.template) return false;
                return true;
            }
        }
        public void SetActive(bool value) {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Engine.Activate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// RequireComponent and DisallowMultipleComponent aren't honoured: no required components
        /// are added and duplicates are allowed, unlike Unity.
        /// </summary>
        public Component AddComponent(Type type) {
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectField = this;
            if (c is RectTransform rt) {
                if (transform is RectTransform) return transform;
                rt.ReplaceTransform(transform);
                components[0] = rt;
                return rt;
            }
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            if (Engine.building == 0) Engine.Refresh(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            var res = new List<T>();
            Collect(transform, includeInactive, res);
            return res.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> res) {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            res.AddRange(t.gameObject.GetComponents<T>());
            foreach (var c in t.children) Collect(c, includeInactive, res);
        }

        // Scene roots, then "a/b/c" under them; active objects only.
        public static GameObject Find(string name) {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            foreach (var go in Engine.objects.ToArray()) {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i > 0 && t.parent != null && t.parent.name == parts[i - 1]) { t = t.parent; i--; }
                if (i == 0 && (!rooted || t.parent == null)) return go;
            }
            return null;
        }
        /// <summary>
        /// An unknown tag simply finds nothing and gives null here, where Unity throws for a tag
        /// that isn't defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object {
        internal GameObject gameObjectField;
        public GameObject gameObject => gameObjectField;
        public Transform transform => gameObjectField.transform;
        public override string name { get => gameObjectField.name; set => gameObjectField.name = value; }
        public bool CompareTag(string t) => gameObjectField.tag == t;
        public T GetComponent<T>() => gameObjectField.GetComponent<T>();
        public T[] GetComponents<T>() => gameObjectField.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => gameObjectField.GetComponentsInChildren<T>(false);
    }

    public class Behaviour : Component {
        internal bool enabledField = true;
        public bool enabled {
            get => enabledField;
            set { if (enabledField == value) return; enabledField = value; Engine.Refresh(this); }
        }
        public bool isActiveAndEnabled => enabledField && gameObjectField != null && gameObjectField.activeInHierarchy;
    }
}
