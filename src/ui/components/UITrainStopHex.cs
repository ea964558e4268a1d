using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldenex.industry.transport;
using meldenex.ui.building;

namespace meldenex.ui.components {
    // A station on the map while the train screen is open: its place in the route and the button that adds or removes it.
    public class UITrainStopHex: MonoBehaviour {
        public delegate void StopSelected(TrainEventType type, UITrainStopHex stop);

        public StopSelected stopSelected;
        public TrainStation station;
        public Button button;
        public TextMeshProUGUI label;
        public GameObject warning;

        private TrainEventType eventType;

        void Awake() {
            button.onClick.AddListener(delegate {
                if (stopSelected != null)
                    stopSelected(eventType, this);
            });
        }

        public void Setup(TrainStation station) {
            this.station = station;
            ShowWarning(false);
        }

        public void Clear() {
            station = null;
            gameObject.SetActive(false);
        }

        public void ShowWarning(bool show = true) {
            warning.SetActive(show);
        }

        public void UpdateButtons(string label, TrainEventType type) {
            this.label.text = label;
            eventType = type;
        }
    }
}
