/*
 * Welcome-back window showing time away and offline earnings, with a button to watch an ad that
 * rewards ResumePlay.
 */
using UnityEngine;
using UnityEngine.UI;

using meldenex.control.platforms;
using meldenex.data;
using TMPro;
using meldenex.utils;
using meldenex.control;

namespace meldenex.ui.panels {
	public class UIResume: UIWindow {
		public Button watchAd;
		public Button close;

		public TextMeshProUGUI TimeLabel;
		public TextMeshProUGUI EarningLabel;

		public double amount;
		void Start() {
			close.onClick.AddListener(CloseWindow);
			watchAd.onClick.AddListener(OnDouble);
		}

		private void OnDouble() {
			if(AndroidAdsControl.ads.AdAvailable) {
				AndroidAdsControl.ads.ShowAd(AdRewardType.ResumePlay);
			}
			// Disabled even when no ad was shown, so the button works once per opening.
			watchAd.interactable = false;
		}

		public void Open(double seconds, double amount) {
			OpenWindow();
			// Whole minutes, at least two digits: 125 s gives "02", and 6000 s gives "100".
			TimeLabel.text = "You were away for " + Mathf.Floor((float)seconds / 60).ToString("00") + " minutes";
			EarningLabel.text = Formater.FormatNumber(amount, false);

			this.amount = amount;
			// With a zero amount there is nothing to double.
			watchAd.interactable = amount > 0 && AndroidAdsControl.ads.AdAvailable;
			GameControl.game.PlayFantastic();

			gameObject.SetActive(true);
		}

		/// <summary>
		/// Only redraws the label at twice the stored amount; amount itself is unchanged.
		/// </summary>
		public void DoubleAmount() {
			EarningLabel.text = Formater.FormatNumber(2*amount, false);
		}

		public override void CloseWindow() {
			base.CloseWindow();
			gameObject.SetActive(false);
		}
	}
}
