using UnityEngine;

namespace meldenex.ui.components {
    public class UIDailyRewardSlot: MonoBehaviour {
        public void Setup(Sprite sprite, string day, string reward) {
            throw new System.NotImplementedException();
        }
    }
}
