/*
 * Shows one buildable type with its base cost, name and icon, and reports clicks through
 * resourceSelected. Setup reads baseCost from the current map's tech values, so it needs a loaded
 * game. TickUpdate enables the button only when cash covers that cost.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.utils;

namespace meldenex.ui.components {
    // One building (or factory product) offered by the create panel.
    public class UICreateBuildingType: MonoBehaviour {
        public delegate void ResourceSelected(ResourceType type);

        public ResourceSelected resourceSelected;
        public ResourceType type;
        public double baseCost;
        public TextMeshProUGUI cost;
        public TextMeshProUGUI title;
        public Image icon;
        public Button select;

        private void Awake() {
            select.onClick.AddListener(OnSelect);
        }

        public void Setup(ResourceType type) {
            this.type = type;
            baseCost = GameControl.game.map.mapValues.techValues.resources[type].baseCost;
            cost.text = baseCost.FormatNumber(true);
            title.text = type.ToString().GetTypeString();
            icon.sprite = GameControl.game.values.resourceIcons.ResolveType(type);
        }

        public void TickUpdate(double cash) {
            // Cash 999 against a cost of 1000 disables the button; exactly 1000 enables it.
            select.interactable = cash >= baseCost;
        }

        private void OnSelect() {
            if (resourceSelected != null) {
                resourceSelected(type);
            }
        }
    }
}
