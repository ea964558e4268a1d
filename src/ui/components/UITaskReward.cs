/*
 * Holds the icon and label of one task reward entry.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.components {
    public class UITaskReward: MonoBehaviour {
        public Image icon;
        public TextMeshProUGUI label;
    }
}
