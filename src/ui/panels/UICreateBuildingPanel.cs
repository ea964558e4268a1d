/*
 * Builds the building-type chooser. Open records the building type and rebuilds the list. For
 * factories, the list gets one pooled slot per resource available on the map, and a chosen
 * resource is passed on to the resourceSelected delegate. For other types, the list shows three
 * fixed buttons for warehouse, fabricator and launch pad, each priced from how many of that
 * building already exist. TickUpdate then hands the current cash to whichever entries are shown.
 * Slots are never destroyed: Clear sends them back to a hidden pool, and GetSlot draws from it.
 */
using System.Collections.Generic;

using meldenex.ui.components;
using meldenex.data;
using meldenex.data.location;
using meldenex.control;
using meldenex.utils;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using TMPro;
using DG.Tweening;

namespace meldenex.ui.panels {
	public class UICreateBuildingPanel: UIVisible {

        public TextMeshProUGUI Title;

		public UICreateBuildingType.ResourceSelected resourceSelected;

		public UI_ScrollRectOcclusion occlusion;
		public GameObject CellTemplate;

		public UICreateBuildingType CreateWarehouse, CreateFabricator, CreateLauncher;

		public ScrollRect ItemsScroll;
		public VerticalLayoutGroup VList;
		public Button Close;

		/// <summary>
		/// Inactive slots waiting for reuse; _items holds the slots currently shown in the list.
		/// </summary>
		private List<UICreateBuildingType> _pool;
		private List<UICreateBuildingType> _items;
        /// <summary>
        /// An inactive child object: parenting a slot or fixed button here hides it without
        /// destroying it.
        /// </summary>
        private Transform _poolStorage;

		/// <summary>
		/// Shared loop counter and the count of shown entries; UpdateItems sets len and TickUpdate
		/// reads it, so it stays zero until the first UpdateItems.
		/// </summary>
		int i;
		int len;
		BuildingType type;
        public void Awake() {
            _pool = new List<UICreateBuildingType>();
			_items = new List<UICreateBuildingType>();
            _poolStorage = new GameObject("PoolStorage").transform;
            _poolStorage.SetParent(transform, false);
            _poolStorage.gameObject.SetActive(false);

            // The three fixed buttons keep ResourceType.NULL, and their handlers ignore the value
            // they receive anyway.
            CreateWarehouse.resourceSelected += OnCreateWarehouse;
			CreateWarehouse.type = ResourceType.NULL;

            CreateFabricator.resourceSelected += OnCreateFabricator;
			CreateFabricator.type = ResourceType.NULL;

            CreateLauncher.resourceSelected += OnCreateLauncher;
			CreateLauncher.type = ResourceType.NULL;

			Close.onClick.AddListener(CloseWindow);
		}

		public void Open(BuildingType type) {
			OpenWindow();
			gameObject.SetActive(true);
			this.type = type;
			if(type == BuildingType.Factory) {
				Title.text = "Factory Type";
			} else {
				Title.text = "Special Type";
			}
            UpdateItems();
		}

		public override void CloseWindow() {
			gameObject.SetActive(false);
			base.CloseWindow();
		}

		public void TickUpdate() {
			double cash = GameControl.game.map.cash;
			if(type == BuildingType.Factory) {
				// Factory mode ticks only the pooled slots, so len must match _items; UpdateItems
				// has to run again after any change to the list.
				for (i = 0; i < len; i++) {
					_items[i].TickUpdate(cash);
				}
			} else {
				CreateWarehouse.TickUpdate(cash);
				CreateFabricator.TickUpdate(cash);
				CreateLauncher.TickUpdate(cash);
			}
		}

		public void UpdateItems() {
			Clear();
			if(type == BuildingType.Factory) {
				// Factory mode hides the fixed buttons by moving them under the inactive pool
				// storage.
				CreateWarehouse.transform.SetParent(_poolStorage, false);
				CreateFabricator.transform.SetParent(_poolStorage, false);
				CreateLauncher.transform.SetParent(_poolStorage, false);

				UICreateBuildingType slot;
				foreach(ResourceType res in GameControl.game.map.mapValues.resourcesAvailable) {
					slot = GetSlot();
					slot.Setup(res);
					// ReturnSlot removes this subscription again, so a reused slot never ends up
					// with the handler attached twice.
					slot.resourceSelected += OnResourceSelected;
					_items.Add(slot);
				}
				len = _items.Count;
			} else {
				CreateWarehouse.transform.SetParent(VList.transform);
				CreateFabricator.transform.SetParent(VList.transform);
				CreateLauncher.transform.SetParent(VList.transform);

				// The price depends on the current count of that building; for example, with two
				// warehouses already built, GetWarehouseBaseCost receives 2.
				CreateWarehouse.baseCost = GameControl.game.values.GetWarehouseBaseCost(GameControl.game.map.warehouseBuildings.Count);
				CreateWarehouse.cost.text = Formater.FormatNumber(CreateWarehouse.baseCost, true);

				CreateFabricator.baseCost = GameControl.game.values.GetFabricatorBaseCost(GameControl.game.map.fabricatorBuildings.Count);
				CreateFabricator.cost.text = Formater.FormatNumber(CreateFabricator.baseCost, true);

				CreateLauncher.baseCost = GameControl.game.values.GetLaunchPadBaseCost(GameControl.game.map.launchBuildings.Count);
				CreateLauncher.cost.text = Formater.FormatNumber(CreateLauncher.baseCost, true);

				len = 3;
			}

			// Scrolls back to the top; layout and occlusion are redone 0.1 s later through
			// DOTween, once the rebuilt entries are in place.
			ItemsScroll.verticalNormalizedPosition = 1;
			DOVirtual.DelayedCall(0.1f, delegate {
				VList.CalculateLayoutInputVertical();
				this.occlusion.Init();
			});
		}

		public void Clear() {
			if(_items != null) {
				int i, len = _items.Count;
				for(i = 0; i < len; i++) {//возвращаем в пул
					ReturnSlot(_items[i]);
				}
				_items.Clear();
			}
		}

		private void OnCreateWarehouse(ResourceType type) {
			CloseWindow();
			GameControl.game.Create(BuildingType.Warehouse, ResourceType.NULL);
		}

		private void OnCreateFabricator(ResourceType type) {
			CloseWindow();
			GameControl.game.Create(BuildingType.Fabricator, ResourceType.NULL);
		}

		private void OnCreateLauncher(ResourceType type) {
			CloseWindow();
			GameControl.game.Create(BuildingType.LaunchPad, ResourceType.NULL);
		}

		private void OnResourceSelected(ResourceType type) {
			if(resourceSelected != null) {
				// If nothing is subscribed, selecting a resource does nothing; otherwise the panel
				// is hidden directly, without CloseWindow, before the delegate runs.
				gameObject.SetActive(false);
				resourceSelected(type);
			}
		}

        /* 
		 * Для экономии памяти, будем переиспользовать доступные элементы
         ************************************/
        private UICreateBuildingType GetSlot() {
            UICreateBuildingType item = null;
            if (_pool.Count > 0) {
                // Takes the oldest pooled slot first and reactivates it under the list.
                item = _pool[0];
                _pool.RemoveAt(0);
                item.gameObject.transform.SetParent(VList.transform);
                item.gameObject.SetActive(true);
                return item;
            } else {
                // With an empty pool, a new slot is cloned from CellTemplate, which must carry a
                // UICreateBuildingType component.
                var cell = Object.Instantiate(CellTemplate);
                cell.transform.SetParent(VList.transform, false);
                return cell.GetComponent<UICreateBuildingType>();
            }
        }

        private void ReturnSlot(UICreateBuildingType item) {
			item.resourceSelected -= OnResourceSelected;
            item.transform.SetParent(_poolStorage, false);
            item.gameObject.SetActive(false);
            _pool.Add(item);
        }
	}
}
