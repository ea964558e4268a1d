using TMPro;
using UnityEngine;
using meldenex.data;

namespace meldenex.ui.components {
    public class UICreateBuildingType: MonoBehaviour {
        public delegate void ResourceSelected(ResourceType type);

        public ResourceSelected resourceSelected;
        public ResourceType type;
        public double baseCost;
        public TextMeshProUGUI cost;

        public void Setup(ResourceType type) {
            throw new System.NotImplementedException();
        }

        public void TickUpdate(double cash) {
            throw new System.NotImplementedException();
        }
    }
}
