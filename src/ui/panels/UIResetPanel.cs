/*
 * Shows the launch summary for a launch pad: the rocket count and a reward. On Earth, the reward
 * per rocket is SpecialCashPerRocket times the launch boost squared; for example, 100 × 2 × 2 =
 * 400, so 5 rockets give 2000 colonists. On Mars, it is a fixed amount per rocket. The panel
 * appears after a one-second DOTween delay.
 */
using meldenex.data;
using meldenex.control;
using meldenex.industry;
using meldenex.utils;

using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.panels {
	public class UIResetPanel: MonoBehaviour {
		public TextMeshProUGUI rocketsAmount;
		public TextMeshProUGUI techpointsAmount;

		public Button Close;

		public void Awake() {
			Close.onClick.AddListener(OnClose);
		}

		public void Open(LaunchPad launchPad) {
			double rewardPerRocket = 0;
			// Any other map area leaves the reward text unchanged.
			switch(GameControl.game.map.mapArea) {
				//зависит от количества ракет и от бустеров
				case MapAreaType.Earth: 
					rewardPerRocket = GameControl.game.map.mapValues.SpecialCashPerRocket * launchPad.launchBoost * launchPad.launchBoost;
					techpointsAmount.text = "Colonists: " + Formater.FormatNumber(rewardPerRocket * launchPad.rockets, true);
					break;
				//зависит от номера рокеты
				case MapAreaType.Mars: 
					rewardPerRocket = 12340;
					techpointsAmount.text = "TechPoints: " + Formater.FormatNumber(rewardPerRocket * launchPad.rockets, true);
					break;
			}
			rocketsAmount.text = Formater.FormatNumber(launchPad.rockets, true);
			DOVirtual.DelayedCall(1, delegate {
				gameObject.SetActive(true);
			});
		}

		void OnClose() {
			gameObject.SetActive(false);
		}
	}
}
