using UnityEngine;
using meldenex.data;

namespace meldenex.ui.components {
    public class UIFabricatorSlot: MonoBehaviour {
        public delegate void DrillSelected(ResourceType type);

        public DrillSelected drillSelected;
    }
}
