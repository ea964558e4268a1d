/*
 * A reusable yes/no dialog: the confirm button calls whatever handler the owner placed in the
 * confirmed delegate and then closes the window, while the close button only closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace meldenex.ui.panels {
	public class UIConfirm: UIWindow {

		public delegate void Confirmed();

		public Confirmed confirmed;

		public TextMeshProUGUI title;

		public Button confirm;
		public Button close;

		void Awake() {
			if(confirm != null) {
				confirm.onClick.AddListener(OnConfirm);
			}

			if(close != null) {
				close.onClick.AddListener(CloseWindow);
			}
		}

		public override void OpenWindow() {
			base.OpenWindow();
			gameObject.SetActive(true);
		}

		private void OnConfirm() {
			if(confirmed != null) {
				confirmed();
			}
			CloseWindow();
		}

		public override void CloseWindow() {
			base.CloseWindow();
			gameObject.SetActive(false);
		}
	}
}
