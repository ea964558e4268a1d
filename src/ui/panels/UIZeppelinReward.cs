/*
 * Shows a fixed reward plus a wheel spin that a rewarded ad can unlock. Open resets the wheel and
 * asks gameSparks whether a spin is available; OnRewardAvailable either enables the ad button or
 * shows a countdown and schedules OnRefresh to ask again. GetSecondReward asks gameSparks to
 * collect the spin. OnRewardCollected turns the reward code into a sector and spins the wheel and
 * light, and ShowReward reveals the second reward when the spin ends.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.control.platforms;
using meldenex.data;
using meldenex.ui.components;
using meldenex.utils;

namespace meldenex.ui.panels {
    public class UIZeppelinReward : UIReward {
        public Sprite SpriteColas;
        public Sprite SpriteCrystal;
        public Sprite SpriteGold;

        public Animator animator;
        public RectTransform Panel;
        public UITaskReward Reward2;
        public GameObject ClickBlock;
        public GameObject Wheel;
        public GameObject Light;

        private int fullCircles = 3;
        private Tween refresh;

        public void Open(string amount) {
            gameObject.SetActive(true);
            OpenWindow();
            animator.SetBool("popup", true);
            Reward1.label.text = amount;
            GameControl.game.PlayFantastic();
            Reward2.gameObject.SetActive(false);
            ClickBlock.SetActive(false);
            Light.SetActive(false);
            Wheel.transform.rotation = Quaternion.identity;
            WatchAd.interactable = false;
            GameControl.game.gameSparks.CheckZeppelinReward(false, OnRewardAvailable);
        }

        public override void OnCloseWindow() {
            CloseWindow();
            this.gameObject.SetActive(false);
            animator.SetBool("popup", false);
        }

        public void OnRewardAvailable(bool available, string reward, int elapsedLast = 0) {
            if (available && AndroidAdsControl.ads.AdAvailable) {
                WatchAdLabel.text = "Watch Video\nTo Spin";
                WatchAd.interactable = true;
            } else {
                // An elapsedLast of 0 shows no countdown, and the recheck is then scheduled after
                // the full ZeppelinSeconds.
                if (elapsedLast == 0) {
                    WatchAdLabel.text = "Spin Not\nAvailable";
                } else {
                    WatchAdLabel.text = "Next Spin\nin " + Formater.FormatTimeSingle(GameSparksControl.ZeppelinSeconds - elapsedLast);
                }
                WatchAd.interactable = false;
                // Any earlier pending recheck is killed so only one is scheduled.
                if (refresh != null) refresh.Kill();
                refresh = DOVirtual.DelayedCall(GameSparksControl.ZeppelinSeconds - elapsedLast, OnRefresh);
            }
        }

        private void OnRefresh() {
            // A recheck that fires after the panel was hidden is dropped.
            if (!gameObject.activeInHierarchy) {
                return;
            }
            GameControl.game.gameSparks.CheckZeppelinReward(false, OnRewardAvailable);
        }

        public void GetSecondReward() {
            GameControl.game.gameSparks.CheckZeppelinReward(true, OnRewardCollected);
        }

        public void OnRewardCollected(bool available, string reward, int elapsedLast = 0) {
            // The wheel has eight 45-degree sectors: TC1 always lands on sector 2, COLA10 on
            // sector 6, and any other code on a random sector other than those two.
            int sector = 0;
            if (available) {
                switch (reward) {
                    case "TC1":
                        Reward2.icon.sprite = SpriteCrystal;
                        Reward2.label.text = "+1";
                        sector = 2;
                        break;
                    case "COLA10":
                        Reward2.icon.sprite = SpriteColas;
                        Reward2.label.text = "+10";
                        sector = 6;
                        break;
                    default :
                        Reward2.icon.sprite = SpriteGold;
                        // The gold amount is 7% of map.cashSession.
                        Reward2.label.text = Formater.FormatNumber(GameControl.game.map.cashSession * 0.07f, true);
                        do {
                            sector = UnityEngine.Random.Range(0, 8);
                        } while (sector == 2 || sector == 6);
                        break;
                }
                // Example for sector 2: three full turns give 1080, plus 90, plus 5, plus 10 to
                // 30, so the wheel stops between 1185 and 1205 degrees; FastBeyond360 keeps the
                // full turns.
                var angle = fullCircles*360 + sector*45 + 5 + UnityEngine.Random.Range(10f,30f);
                Wheel.transform.DORotate(new Vector3(0, 0, angle), 5f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad).OnComplete(ShowReward);
                // The light runs backwards to -1065 degrees in 4.9 s, ending just before the 5 s
                // wheel tween, and ClickBlock blocks input until ShowReward.
                DOVirtual.Float(0, -fullCircles*355, 4.9f, OnLightTurn).SetEase(Ease.Linear);
                Light.SetActive(true);
                ClickBlock.SetActive(true);
            } else {
                Reward2.gameObject.SetActive(false);
                WatchAdLabel.text = "Not Available";
            }
        }

        private void OnLightTurn(float angle) {
            // Snaps to whole 21.17-degree steps, rounding toward negative: -50 gives factor -3 and
            // a rotation of -63.51.
            int factor = Mathf.FloorToInt(angle / 21.17f);
            Light.transform.rotation = Quaternion.Euler(0,0, factor * 21.17f);
        }

        private void ShowReward() {
            Reward2.gameObject.SetActive(true);
            // From() makes the reward grow from scale 0 to its current scale.
            Reward2.transform.DOScale(0, 1).From().SetEase(Ease.OutBounce);
            GameControl.game.gameSparks.UpdatePlayer();
            ClickBlock.SetActive(false);
            Light.transform.rotation = Quaternion.identity;
        }

        protected override void OnWatchAd() {
            WatchAd.interactable = false;
            AndroidAdsControl.ads.ShowAd(AdRewardType.Zeppelin);
        }
    }
}
