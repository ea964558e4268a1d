/*
 * Shows one production line as an icon and a production number passed through FormatNumber.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.utils;

namespace meldenex.ui.components {
    public class UIProductionLine: MonoBehaviour {
        public Image icon;
        public TextMeshProUGUI production;

        public void UpdateProduction(long production) {
            this.production.text = production.FormatNumber(true);
        }

        public void SetIcon(Sprite sprite) {
            icon.sprite = sprite;
        }
    }
}
