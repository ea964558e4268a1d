using UnityEngine;
using meldenex.industry.transport;

namespace meldenex.map {
    public class TrainLine: MonoBehaviour {
        public void Show(Train train) {
            throw new System.NotImplementedException();
        }

        public void Clear() {
            throw new System.NotImplementedException();
        }
    }
}
