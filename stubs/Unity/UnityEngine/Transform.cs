// Stand-in for Unity's Transform and RectTransform (the engine is not available here): a plain tree, no geometry.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform: Component {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent {
            get { return _parent; }
        }

        public int childCount {
            get { return children.Count; }
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        public void SetParent(Transform parent) {
            SetParent(parent, true);
        }

        /// <summary>
        /// Ignores worldPositionStays and never changes position or scale, while Unity keeps the
        /// world position when it is true.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays) {
            if (_parent != null) _parent.children.Remove(this);
            _parent = parent;
            if (parent != null) parent.children.Add(this);
            gameObject.RunPendingAwake();
        }

        public void SetSiblingIndex(int index) {
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(Math.Max(0, Math.Min(index, _parent.children.Count)), this);
        }

        public int GetSiblingIndex() {
            return _parent == null ? 0 : _parent.children.IndexOf(this);
        }
    }

    public sealed class RectTransform: Transform {
        public Vector2 anchoredPosition { get; set; }
    }
}
