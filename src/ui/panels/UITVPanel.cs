/*
 * Shows the state of a TV boost and offers a rewarded ad that adds to it. Open activates the
 * window and calls BoostTimer, which starts the "play" animation only while gameData.tvBoost is
 * set and then refreshes the labels. TickUpdate writes the remaining boostTVTime into Time while
 * the boost lasts and stops the animation once it has ended. Both paths end in CheckLabels, where
 * the ad button's interactable state is recomputed.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.control.platforms;
using meldenex.data;
using meldenex.utils;

namespace meldenex.ui.panels {
    public class UITVPanel : UIWindow, ITickable {
        public Button Close;
        public Button WatchAd;
        public bool visible = false;
        public Animator animator;

        public TextMeshProUGUI Time;
        public TextMeshProUGUI AddLabel;
        public TextMeshProUGUI MaxLabel;

        const int MAXLIMIT = 14400;

        void Awake() {
            Close.onClick.AddListener(OnCloseWindow);
            WatchAd.onClick.AddListener(OnWatchAd);
        }

        public void Open() {
            gameObject.SetActive(true);
            OpenWindow();
            visible = true;
            BoostTimer();
        }

        void CheckLabels() {
            if (GameControl.game.gameData.tvBoost) {
                // Once boostTVTime is above MAXLIMIT, the add label gives way to the max label and
                // the ad button stays disabled even if an ad is loaded; at exactly MAXLIMIT it is
                // still enabled.
                var max = GameControl.game.gameData.boostTVTime > MAXLIMIT;
                AddLabel.gameObject.SetActive(!max);
                MaxLabel.gameObject.SetActive(max);
                WatchAd.interactable = !max && AndroidAdsControl.ads.AdAvailable;
            } else {
                AddLabel.gameObject.SetActive(false);
                MaxLabel.gameObject.SetActive(false);
                WatchAd.interactable = AndroidAdsControl.ads.AdAvailable;
            }
        }

        public void BoostTimer() {
            if (GameControl.game.gameData.tvBoost) {
                animator.SetBool("play", true);
                TickUpdate();
            }
            CheckLabels();
        }

        protected void OnWatchAd() {
            // Disabled before the ad is shown so a second tap cannot request another ad; the next
            // CheckLabels call sets it again.
            WatchAd.interactable = false;
            AndroidAdsControl.ads.ShowAd(AdRewardType.TVBoost);
        }

        public void TickUpdate() {
            if (GameControl.game.gameData.tvBoost) {
                Time.text = Formater.FormatTimeSingle(GameControl.game.gameData.boostTVTime);
                CheckLabels();
            } else {
                animator.SetBool("play", false);
                CheckLabels();
            }
        }

        public void OnCloseWindow() {
            CloseWindow();
            gameObject.SetActive(false);
            visible = false;
            animator.SetBool("play", false);
        }
    }
}
