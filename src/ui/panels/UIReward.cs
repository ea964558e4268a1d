using TMPro;
using UnityEngine.UI;
using meldenex.ui.components;

namespace meldenex.ui.panels {
    public class UIReward: UIWindow {
        public UITaskReward Reward1;
        public TextMeshProUGUI WatchAdLabel;
        public Button WatchAd;

        public virtual void OnCloseWindow() {
            throw new System.NotImplementedException();
        }

        protected virtual void OnWatchAd() {
            throw new System.NotImplementedException();
        }
    }
}
