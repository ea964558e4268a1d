using UnityEngine;
using meldenex.industry.transport;
using meldenex.ui.building;

namespace meldenex.ui.components {
    public class UITrainStopHex: MonoBehaviour {
        public delegate void StopSelected(TrainEventType type, UITrainStopHex stop);

        public StopSelected stopSelected;
        public TrainStation station;

        public void Setup(TrainStation station) {
            throw new System.NotImplementedException();
        }

        public void Clear() {
            throw new System.NotImplementedException();
        }

        public void ShowWarning(bool show = true) {
            throw new System.NotImplementedException();
        }

        public void UpdateButtons(string label, TrainEventType type) {
            throw new System.NotImplementedException();
        }
    }
}
