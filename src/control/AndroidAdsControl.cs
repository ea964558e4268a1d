/*
 * Shows an ad and grants the requested reward through GameControl, but only when the ad plays to
 * its end. Awake stores the instance in the static ads field for other code to call.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using meldenex.data;

namespace meldenex.control {
    public class AndroidAdsControl: MonoBehaviour {
        public static AndroidAdsControl ads;

        // Gold x2 for two hours per TV ad.
        const double TVBoostSeconds = 7200;

        public bool AdAvailable {
            get { return Advertisement.IsReady(); }
        }

        void Awake() {
            ads = this;
        }

        public void ShowAd(AdRewardType type) {
            // Skipped or failed ads grant nothing.
            Advertisement.Show((ShowResult result) => {
                if (result == ShowResult.Finished) {
                    GiveReward(type);
                }
            });
        }

        void GiveReward(AdRewardType type) {
            GameControl game = GameControl.game;
            switch (type) {
                case AdRewardType.Drill:
                    // Replenishes the selected tile's extractor, so a tile holding one must be
                    // selected.
                    game.ActivateBooster(BoosterType.InstaReplenish);
                    break;
                case AdRewardType.ResumePlay:
                    // Adds the resume panel's amount a second time, doubling the offline payout.
                    game.map.AddCash(game.uiResume.amount, false);
                    game.uiResume.DoubleAmount();
                    break;
                case AdRewardType.TVBoost:
                    // Each finished ad adds 7200 seconds of boost.
                    game.gameData.AddTVBoost(TVBoostSeconds);
                    game.uiTVPanel.BoostTimer();
                    break;
                case AdRewardType.Zeppelin:
                    game.uiZeppelinReward.GetSecondReward();
                    break;
            }
        }
    }
}
