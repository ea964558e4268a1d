/*
 * Rename dialog: Open fills the input with the current name, and the confirm button stays enabled
 * only while the input is non-empty. Clicking confirm calls the confirmed delegate set by the
 * owner, and close only hides the dialog.
 */
using meldenex.data;
using meldenex.data.building;
using meldenex.utils;
using meldenex.ui.components;
using meldenex.control;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using DG.Tweening;
using TMPro;

namespace meldenex.ui.panels {
	public class UIRenameBuilding: MonoBehaviour {

		public delegate void Confirmed();

		public Confirmed confirmed;

		public InputField newName;
		public Button confirm;
		public Button close;

		void Awake() {
			if(confirm != null) {
				confirm.onClick.AddListener(() => {
					confirmed();
				});
			}

			if(close != null) {
				close.onClick.AddListener(()=> {
					OnClose();
				});
			}

			newName.onValueChanged.AddListener(OnChange);
		}

		void OnChange(string text) {
			confirm.interactable = text.Length > 0;
		}

		public void Open(string name) {
			// Setting text runs OnChange when the value differs, which updates the confirm button.
			newName.text = name;
		}

		void OnClose() {
			gameObject.SetActive(false);
		}
	}
}
