/*
 * Shows the daily-reward streak window. It moves the current-reward slot to the streak position,
 * then labels each slot by its place in the hierarchy, marking earlier days collected and today's
 * gold day with a bonus amount. Collect asks the gameSparks object to grant the reward, then
 * closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

using meldenex.ui.components;
using meldenex.utils;
using meldenex.control;
using System.Collections.Generic;

namespace meldenex.ui.panels {
	public class UIDailyReward : UIWindow {

        public Sprite RewardGold;
        public Sprite RewardCrystal;
        public Sprite RewardCola;

        [SerializeField]
		public List<UIDailyRewardSlot> rewards;

		public Button Close;
        public Button Collect;

		public UIDailyRewardSlot currentReward;

        public void Awake() {
			Close.onClick.AddListener(CloseWindow);
            Collect.onClick.AddListener(OnCollect);
		}

        private void OnCollect() {
			GameControl.game.gameSparks.CheckDailyReward(true);

			CloseWindow();
        }

		public void ShowDailyReward(int daysInARow) {
			base.OpenWindow();

			gameObject.SetActive(true);

			// Moving this slot shifts the sibling indexes of the others, so the day numbers below
			// come from hierarchy order, not list order.
			currentReward.transform.SetSiblingIndex(daysInARow);

			// The bonus is session cash times the fixed factor; for example, cashSession 1000
			// gives a label for 123.
			string bonusString = Formater.FormatNumber(GameControl.game.map.cashSession * 0.123f, true);

			Sprite sprite;
			string dayString, reward;
			bool isBonus;
			UIDailyRewardSlot item;

			int i;
			// Expects at least eight entries in rewards.
			for (i = 0; i < 8; i++) {
				item = rewards[i];
				int ix = item.transform.GetSiblingIndex();
				if(ix==2 || ix==5) {
					sprite = RewardCrystal;
					reward = ix==2?"x 1":"x 2";
					isBonus = false;
				} else if(ix==7) {
					sprite = RewardCola;
					reward = "10";
					isBonus = false;
				} else {
					sprite = RewardGold;
					reward = "Bonus!";
					isBonus = true;
				}
				dayString = (ix + 1).ToString();
				if(ix < daysInARow) {
					item.Setup(sprite, dayString, "Collected!");
				} else if(ix == daysInARow && isBonus != false) {
					item.Setup(sprite, dayString, bonusString);
				} else {
					item.Setup(sprite, dayString, reward);
				}
			}
		}

		public override void CloseWindow() {
			base.CloseWindow();
			gameObject.SetActive(false);
		}
	}
}
