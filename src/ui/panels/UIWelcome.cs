/*
 * A one-button panel: its Close click asks GameControl to load the current task, then hides the
 * panel's GameObject.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;

namespace meldenex.ui.panels {
    public class UIWelcome : MonoBehaviour {
        public Button Close;

        public UIWelcome() {
        }

        public void Awake() {
            Close.onClick.AddListener(this.OnClose);
        }

        private void OnClose() {
            GameControl.game.LoadCurrentTask();
            gameObject.SetActive(false);
        }

    }
}
