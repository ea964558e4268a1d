/*
 * Setup stores the stop and its train, writes the route label and check mark, then sets the
 * status. TickUpdate refreshes only the status, so the check mark follows enabled only when Setup
 * runs again. Clear drops both references when the item is recycled.
 */
using RecyclableListView;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldenex.industry.transport;
using meldenex.ui.panels;

namespace meldenex.ui.components {
    // A cargo stop in the train screen's list: from where to where, switched on or off, and how it goes.
    public class UICargoStop: RecyclableListItemBase {
        public delegate void StopSelected(UICargoStop stop);

        public StopSelected stopSelected;
        public TrainStop trainStop;
        public GameObject checkMark;
        public Button button;
        public TextMeshProUGUI label;
        public TextMeshProUGUI status;

        private Train train;

        void Awake() {
            // A click is ignored when no handler is set.
            button.onClick.AddListener(delegate {
                if (stopSelected != null)
                    stopSelected(this);
            });
        }

        public void Setup(TrainStop stop, Train train) {
            trainStop = stop;
            this.train = train;
            label.text = stop.source.name + " > " + stop.target.name;
            checkMark.SetActive(stop.enabled);
            TickUpdate();
        }

        /// <summary>
        /// Checks run in order and the first match wins, so a disabled stop reads as disabled even
        /// when the train is full or the source is empty.
        /// </summary>
        public void TickUpdate() {
            if (!trainStop.enabled)
                status.text = UITrain.DisabledStop;
            else if (train.weight >= train.weightLimit)
                status.text = UITrain.TrainFull;
            else if (trainStop.source.storage.stored == 0)
                status.text = UITrain.NoMaterialsAvailable;
            else
                status.text = UITrain.OK;
        }

        public override void Clear() {
            trainStop = null;
            train = null;
        }
    }
}
