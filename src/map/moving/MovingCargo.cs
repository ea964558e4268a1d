using UnityEngine;

namespace meldenex.map.moving {
    public class MovingCargo: MonoBehaviour {
        public void Move(Vector3 from, Vector3 to, Sprite icon) {
            throw new System.NotImplementedException();
        }
    }
}
