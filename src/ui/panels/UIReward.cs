/*
 * A base for reward windows: Awake wires WatchAd to the subclass's OnWatchAd and Close to
 * OnCloseWindow, which subclasses can extend and which by default only closes.
 */
using TMPro;
using UnityEngine.UI;
using meldenex.ui.components;

namespace meldenex.ui.panels {
    public abstract class UIReward: UIWindow {
        public UITaskReward Reward1;
        public TextMeshProUGUI WatchAdLabel;
        public Button WatchAd;
        public Button Close;

        void Awake() {
            WatchAd.onClick.AddListener(OnWatchAd);
            Close.onClick.AddListener(OnCloseWindow);
        }

        public virtual void OnCloseWindow() {
            CloseWindow();
        }

        protected abstract void OnWatchAd();
    }
}
