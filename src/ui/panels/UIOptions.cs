/*
 * Options window. Awake wires the sound and display toggles, the save, new-game and sign-in
 * buttons, and the contact links. Open refreshes the stats text, toggle states and sign-in status
 * before showing the window. Starting a new game goes through the hidden newGameConfirm dialog,
 * which calls OnNewGame only after the player confirms.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using meldenex.utils;
using meldenex.control;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

namespace meldenex.ui.panels {
	public class UIOptions: UIWindow {

		public Toggle toggleSFX;
		public Toggle toggleMusic;
		public Toggle showIcons;
		public Toggle showNumbers;

		public Button GPConnect;
		public TextMeshProUGUI GPStatus;

		public Button Close;
		public Button NewGame;
		public Button SaveGame;
		public TextMeshProUGUI LastSaveLabel;
		public TextMeshProUGUI Stats;
		public TextMeshProUGUI version;

		public UIConfirm newGameConfirm;
        public PressHandler Contact, Twitter, FB;

        public void Awake() {
			Close.onClick.AddListener(CloseWindow);
			NewGame.onClick.AddListener(OnConfirm);//открывает окно с подтверждением
			SaveGame.onClick.AddListener(OnSaveGame);

			Contact.OnPress.AddListener(OnContact);
            Twitter.OnPress.AddListener(OnTwitter);
            FB.OnPress.AddListener(OnFB);

            version.text = "Rocket Valley Tycoon " + 0.62f;
			toggleSFX.onValueChanged.AddListener(OnSFXToggle);
			toggleMusic.onValueChanged.AddListener(OnMusicToggle);
			showIcons.onValueChanged.AddListener(OnShowIcons);
			showNumbers.onValueChanged.AddListener(OnShowNumbers);
			GPConnect.onClick.AddListener(OnGPConnect);

			newGameConfirm.confirmed += OnNewGame;
			// The confirm dialog starts hidden; OnConfirm shows it.
			newGameConfirm.gameObject.SetActive(false);
		}

        private void OnSaveGame() {
            GameControl.game.SaveRemote();
        }

        private void OnGPConnect() {
			if(!Social.localUser.authenticated) {
				// Authentication finishes in a callback; on failure the button and status stay as
				// they were.
				Social.localUser.Authenticate((bool success) => {
					Debug.Log("Auth: success: " + success);
					if(success) {
						// On success, the gameSparks object is also logged in through Google Play,
						// and the button is disabled.
						GameControl.game.gameSparks.LoginGooglePlay();
						GPConnect.interactable = false;
						GPStatus.text = Social.localUser.userName;
					}
				});
			}
		}

		private void OnConfirm() {
			newGameConfirm.gameObject.SetActive(true);
		}

		private void OnShowIcons(bool value) {
			GameControl.game.gameData.showIcons = value;
		}

		private void OnShowNumbers(bool value) {
			GameControl.game.gameData.showNumbers = value;
		}

		private void OnSFXToggle(bool value) {
			// A checked toggle means muted, matching the muted values Open loads into the toggles.
			SoundManager.SetSoundMuted(value);
		}

		private void OnMusicToggle(bool value) {
			SoundManager.SetMusicMuted(value);
		}

		public void Open() {
			OpenWindow();
			Stats.text = "Resets: " + GameControl.game.map.resets + 
				"\nLife time cash:" + Formater.FormatNumber(GameControl.game.map.lifeTimeCash, true) +
				"\nCash Session:" + Formater.FormatNumber(GameControl.game.map.cashSession, true);

			// Assigning isOn fires the listeners added in Awake, which write the same values
			// straight back.
			toggleSFX.isOn = SoundManager.GetSoundMuted();
			toggleMusic.isOn = SoundManager.GetMusicMuted();
			showIcons.isOn = GameControl.game.gameData.showIcons;
			showNumbers.isOn = GameControl.game.gameData.showNumbers;

			if(Social.localUser.authenticated) {
				GPConnect.interactable = false;
				GPStatus.text = Social.localUser.userName;
			} else {
				GPConnect.interactable = true;
				GPStatus.text = "Disconnected";
			}

			gameObject.SetActive(true);
		}

		/// <summary>
		/// Each link handler passes a fixed mail or web link to Application.OpenURL.
		/// </summary>
		void OnContact() {
			Application.OpenURL("mailto:info@studio.example?subject=Rocket%20Valley%20Tycoon");
		}
		void OnTwitter() {
            Application.OpenURL("https://twitter.example/studio");
        }
        void OnFB() {
            Application.OpenURL("https://facebook.example/studio/");
        }

		void OnNewGame() {
			// Hides the dialog, resets through NewGame, then closes the options window.
			newGameConfirm.gameObject.SetActive(false);
			GameControl.game.NewGame();
			CloseWindow();
		}

		public override void CloseWindow() {
			base.CloseWindow();
			gameObject.SetActive(false);
		}
	}
}
