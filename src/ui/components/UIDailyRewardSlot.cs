/*
 * Fills one daily reward slot with a sprite and two ready-made strings for the day and the reward.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.components {
    public class UIDailyRewardSlot: MonoBehaviour {
        public Image icon;
        public TextMeshProUGUI day;
        public TextMeshProUGUI reward;

        public void Setup(Sprite sprite, string day, string reward) {
            icon.sprite = sprite;
            this.day.text = day;
            this.reward.text = reward;
        }
    }
}
