using UnityEngine;
using meldenex.industry;
using meldenex.industry.transport;

namespace meldenex.ui.components {
    public class UITrainCargoHex: MonoBehaviour {
        public void Setup(TrainStop stop, Building building) {
            throw new System.NotImplementedException();
        }

        public void UpdateIcons(TrainStop stop) {
            throw new System.NotImplementedException();
        }

        public void Clear() {
            throw new System.NotImplementedException();
        }
    }
}
