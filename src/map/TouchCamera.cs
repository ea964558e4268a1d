using UnityEngine;

namespace meldenex.map {
    public class TouchCamera: MonoBehaviour {
        // The part of the map the screen shows, around the position the camera looks at.
        public float viewWidth = 24f;
        public float viewHeight = 14f;

        public void MoveCameraTo(Vector3 position, bool animate = true) {
            transform.position = position;
        }

        public bool Sees(Vector3 position) {
            Vector3 offset = position - transform.position;
            return System.Math.Abs(offset.x) <= viewWidth / 2 && System.Math.Abs(offset.y) <= viewHeight / 2;
        }
    }
}
