/*
 * Reports its type through drillSelected when clicked. The type is never set here, so it must be
 * assigned before a click, and the click is ignored when no handler is set.
 */
using UnityEngine;
using UnityEngine.UI;
using meldenex.data;

namespace meldenex.ui.components {
    // One drill the fabricator can make.
    public class UIFabricatorSlot: MonoBehaviour {
        public delegate void DrillSelected(ResourceType type);

        public DrillSelected drillSelected;
        public ResourceType type;
        public Button select;

        private void Awake() {
            select.onClick.AddListener(OnSelect);
        }

        private void OnSelect() {
            if (drillSelected != null) {
                drillSelected(type);
            }
        }
    }
}
