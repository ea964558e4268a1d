// Stand-in for Unity's Object, Component, Behaviour and MonoBehaviour (the engine is not available here).
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
    public class Object {
        public virtual string name { get; set; }

        // A GameObject is copied as a new GameObject with the same component types (and active state);
        // a Component as the matching component of its copied GameObject.
        public static T Instantiate<T>(T original) where T: Object {
            var component = original as Component;
            var source = component != null ? component.gameObject : (GameObject)(Object)original;
            var copy = new GameObject(source.name + "(Clone)");
            copy.SetActive(false);
            // Only component types are copied, not field values or children, unlike Unity, which
            // clones the whole hierarchy with its serialized values.
            for (int i = 1; i < source.components.Count; i++) {
                copy.AddComponent(source.components[i].GetType());
            }
            copy.SetActive(source.activeSelf);
            if (component == null) return (T)(Object)copy;
            return (T)(Object)copy.components[source.components.IndexOf(component)];
        }

        /// <summary>
        /// Acts at once, and the object never compares equal to null, where Unity destroys at the
        /// end of the frame and then reports the object as null.
        /// </summary>
        public static void Destroy(Object obj) {
            var go = obj as GameObject;
            if (go != null) {
                go.transform.SetParent(null);
                go.SetActive(false);
            } else {
                ((Component)obj).gameObject.components.Remove((Component)obj);
            }
        }
    }

    public class Component: Object {
        private GameObject _gameObject;
        internal bool awakePending;

        public GameObject gameObject {
            get { return _gameObject; }
        }

        public Transform transform {
            get { return _gameObject.transform; }
        }

        public override string name {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        internal void Attach(GameObject go) {
            _gameObject = go;
            awakePending = true;
        }

        public T GetComponent<T>() {
            return _gameObject.GetComponent<T>();
        }

        // Calls the named method (any visibility, no arguments) on every component of this GameObject.
        public void SendMessage(string methodName) {
            _gameObject.SendMessage(methodName);
        }

        internal void RunAwake() {
            if (!awakePending) return;
            awakePending = false;
            Call("Awake");
        }

        internal void Call(string methodName) {
            for (var t = GetType(); t != null; t = t.BaseType) {
                var method = t.GetMethod(methodName, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method == null) continue;
                try {
                    method.Invoke(this, null);
                } catch (TargetInvocationException e) {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                return;
            }
        }
    }

    public class Behaviour: Component {
    }

    public class MonoBehaviour: Behaviour {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField: Attribute {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector: Attribute {
    }
}
