using UnityEngine;

namespace meldenex.map {
    public class TouchCamera: MonoBehaviour {
        public void MoveCameraTo(Vector3 position, bool animate = true) {
            throw new System.NotImplementedException();
        }
    }
}
