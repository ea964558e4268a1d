using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldenex.industry.transport;
using meldenex.ui.building;

namespace meldenex.ui.components {
    // A station of the route in the train screen's list: its name, a warning when the path does not reach it, a view button.
    public class UITrainStop: MonoBehaviour {
        public delegate void StopSelected(TrainEventType type, UITrainStop stop);

        public StopSelected stopSelected;
        public TrainStation station;
        public TextMeshProUGUI label;
        public GameObject warning;
        public Button view;

        void Awake() {
            view.onClick.AddListener(delegate {
                if (stopSelected != null)
                    stopSelected(TrainEventType.ViewStation, this);
            });
        }

        public void Setup(TrainStation station) {
            this.station = station;
            label.text = station.name;
            ShowWarning(false);
        }

        public void Clear() {
            station = null;
            ShowWarning(false);
        }

        public void ShowWarning(bool show = true) {
            warning.SetActive(show);
        }
    }
}
