using UnityEngine;
using meldenex.industry;
using meldenex.industry.transport;

namespace meldenex.ui.components {
    // A building of the train's cargo stops on the map: marked where the train loads (source) and unloads (target).
    public class UITrainCargoHex: MonoBehaviour {
        public GameObject sourceIcon;
        public GameObject targetIcon;

        private Building building;

        public void Setup(TrainStop stop, Building building) {
            this.building = building;
            sourceIcon.SetActive(false);
            targetIcon.SetActive(false);
            UpdateIcons(stop);
        }

        public void UpdateIcons(TrainStop stop) {
            if (stop.source == building)
                sourceIcon.SetActive(true);
            if (stop.target == building)
                targetIcon.SetActive(true);
        }

        public void Clear() {
            building = null;
        }
    }
}
