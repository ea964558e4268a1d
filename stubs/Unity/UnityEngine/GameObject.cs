// Stand-in for Unity's GameObject (the engine is not available here); AddComponent plays the scene's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public sealed class GameObject: Object {
        private const int MaxDepth = 6;
        internal readonly List<Component> components = new List<Component>();
        private readonly RectTransform _transform = new RectTransform();
        private bool _active = true;

        public GameObject() : this("GameObject") {
        }

        public GameObject(string name) {
            this.name = name;
            _transform.Attach(this);
            _transform.awakePending = false;
            components.Add(_transform);
        }

        public Transform transform {
            get { return _transform; }
        }

        public GameObject gameObject {
            get { return this; }
        }

        public bool activeSelf {
            get { return _active; }
        }

        public bool activeInHierarchy {
            get { return _active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            _active = value;
            RunPendingAwake();
        }

        public T AddComponent<T>() where T: Component {
            return (T)AddComponent(typeof(T));
        }

        // Creates the component, fills its null GameObject, Component and Sprite fields as a scene would,
        // then calls Awake (now if active in hierarchy, else when it becomes active).
        public Component AddComponent(Type type) {
            var component = Add(type, 0);
            RunPendingAwake();
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// A method name that no component has is skipped silently here, where Unity's default
        /// SendMessage logs an error for a message with no receiver.
        /// </summary>
        public void SendMessage(string methodName) {
            foreach (var component in components.ToArray()) {
                component.Call(methodName);
            }
        }

        internal void RunPendingAwake() {
            if (activeInHierarchy) Awaken();
        }

        private void Awaken() {
            if (!_active) return;
            foreach (var component in components.ToArray()) {
                component.RunAwake();
            }
            foreach (var child in _transform.children.ToArray()) {
                child.gameObject.Awaken();
            }
        }

        private Component Add(Type type, int depth) {
            if (typeof(Transform).IsAssignableFrom(type)) return _transform;
            var component = (Component)Activator.CreateInstance(type);
            component.Attach(this);
            components.Add(component);
            // Past six levels, the components made by this filling keep null fields.
            if (depth < MaxDepth) Fill(component, depth + 1);
            return component;
        }

        private void Fill(Component component, int depth) {
            for (var t = component.GetType(); t != typeof(Component); t = t.BaseType) {
                foreach (var field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                    if (field.IsInitOnly || field.GetValue(component) != null) continue;
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
                    var type = field.FieldType;
                    object value = null;
                    if (type == typeof(GameObject)) {
                        value = Child(field.Name);
                    } else if (type == typeof(Sprite)) {
                        value = new Sprite { name = field.Name };
                    } else if (typeof(Component).IsAssignableFrom(type)) {
                        // An abstract field type gets the first non-abstract subclass found in
                        // this stub's assembly, so only types declared there can fill it; if there
                        // is none, the field stays null.
                        var concrete = type.IsAbstract ? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(x => !x.IsAbstract && type.IsAssignableFrom(x)) : type;
                        if (concrete != null) value = Child(field.Name).Add(concrete, depth);
                    }
                    if (value != null) field.SetValue(component, value);
                }
            }
        }

        private GameObject Child(string childName) {
            var child = new GameObject(childName);
            child._transform.SetParent(_transform, false);
            return child;
        }
    }
}
