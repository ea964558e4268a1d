// Stand-in for Unity's Sprite, SpriteRenderer, TextAsset and Animator (the engine is not available here).
using System.Collections.Generic;

namespace UnityEngine {
    // Blank placeholder art.
    public sealed class Sprite: Object {
    }

    public sealed class SpriteRenderer: Component {
        public Sprite sprite { get; set; }
    }

    public class TextAsset: Object {
        private readonly string _text;

        public TextAsset(string text) {
            _text = text;
        }

        public string text {
            get { return _text; }
        }
    }

    // Keeps the parameters it is given.
    public class Animator: Behaviour {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) {
            bools[name] = value;
        }

        public bool GetBool(string name) {
            bool value;
            bools.TryGetValue(name, out value);
            return value;
        }
    }
}
