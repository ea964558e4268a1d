using RecyclableListView;
using UnityEngine;
using meldenex.industry.transport;

namespace meldenex.ui.components {
    public class UICargoStop: RecyclableListItemBase {
        public delegate void StopSelected(UICargoStop stop);

        public StopSelected stopSelected;
        public TrainStop trainStop;
        public GameObject checkMark;

        public void Setup(TrainStop stop, Train train) {
            throw new System.NotImplementedException();
        }

        public void TickUpdate() {
            throw new System.NotImplementedException();
        }
    }
}
