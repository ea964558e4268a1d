/*
 * Bulk-delete mode. Open switches the game into delete selection and locks the open control. A
 * selected tile with a deletable building is highlighted, then removed at once if AutoDelete is
 * on, or after the confirm dialog otherwise. Each deletion saves the game. Closing restores tile
 * selection, reselects the last tile picked and unlocks the control.
 */
using meldenex.control;
using meldenex.data.location;
using meldenex.utils;

using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.panels {
	public class UIMassDelete: UIWindow {

		public Toggle AutoDelete;
		public Button close;
		public UIConfirm deleteConfirm;

		Tile _tile;
		void Awake() {
			deleteConfirm.confirmed += OnDeleteConfirm;
			close.onClick.AddListener(CloseWindow);
		}

		public void Open() {
			if(!gameObject.activeSelf) {
				gameObject.SetActive(true);
				GameControl.game.SelectNone();
				GameControl.game.DeleteSelectMode();
				GameControl.game.uiGame.openControl.interactable = false;
				OpenWindow();
			} else {
				CloseWindow();
			}
		}

		public void OnSelectTile(Tile tile) {
			// Stored before CanDelete, which reads _tile; it is also kept for reselection on
			// close.
			_tile = tile;
			if(tile.hasBuilding && CanDelete()) {
				GameControl.game.OnHighlightTile(tile);
				if(AutoDelete.isOn) {
					DeleteBuilding();
				} else {
					deleteConfirm.gameObject.SetActive(true);
				}
			}
		}

		private bool CanDelete() {
			// Metropolis and Unlock buildings are never deleted.
			switch(_tile.building.type) {
				case BuildingType.Metropolis:
				case BuildingType.Unlock:
					return false;
				default:
					return true;
			}
		}

		private void OnDeleteConfirm() {
			deleteConfirm.gameObject.SetActive(false);
			DeleteBuilding();
		}

		private void DeleteBuilding() {
			GameControl.game.map.DeleteBuilding(_tile);
			GameControl.game.Save();
		}

		public override void CloseWindow() {
			base.CloseWindow();
			gameObject.SetActive(false);
			GameControl.game.TileSelectMode();
			if(_tile != null) {
				GameControl.game.OnSelectTile(_tile);
			}
			_tile = null;
			GameControl.game.uiGame.openControl.interactable = true;
		}
	}
}
