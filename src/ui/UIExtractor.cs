/*
 * Drives the panel for one selected extractor building. Setup binds an ExtractorBuilding and fills
 * the labels that only change on rebind, and TickUpdate refreshes cash, production, storage and
 * deposit state while hasBuilding is set. The update and produce buttons and the mode slider
 * forward BuildingEventType values through the buildingEvent delegate, so the owner assigns that
 * delegate before those controls are used. Clear unbinds the building, and the drill buttons spend
 * a drill, request an ad, or move the camera to a fabricator.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using meldenex.industry;
using meldenex.control;
using meldenex.data;
using meldenex.data.building;
using meldenex.control.platforms;
using DG.Tweening;
using meldenex.map;
using meldenex.ui.building;
using meldenex.utils;
using meldenex.ui.components;

namespace meldenex.ui
{
	public class UIExtractor : MonoBehaviour, ITickable, IUIBuilding
	{
		public delegate void BuildingEvent(BuildingEventType type);
		
		public BuildingEvent buildingEvent;
		
		public Button buttonCards;
		public TextMeshProUGUI labelMoneyPS;
		
		public UIProductionLine productionLine;
		
		public Slider buildingModeSlider;
		public TextMeshProUGUI Level;
		public TextMeshProUGUI labelProductionPS;
		
		public TextMeshProUGUI labelUpdateCost;
		public TextMeshProUGUI labelUpdateProduction;
		
		public Image icon;
		public GameObject offIcon;
	
		public Button buttonUpdate;
		public Button buttonProduce;
		
		public UIResourceStorage mainStorage;
		
		public TextMeshProUGUI Name;
		public TextMeshProUGUI Deposits;
		public GameObject DepletedGO;
		
		public GameObject NoDrill;
		public GameObject Drill;
		
		public UnityEngine.UI.Button UseDrill;
		public UnityEngine.UI.Button Fabricator;
		public UnityEngine.UI.Button AdReplenish;
		
		/// <summary>
		/// Bound building; null until Setup, and reset to null by Clear.
		/// </summary>
		public ExtractorBuilding buildingData { get; set; }		

		private const string Unlimited = "UNLIMITED!";
		
		/// <summary>
		/// Set by Setup and reset by Clear; TickUpdate tests this flag rather than buildingData, so
		/// the two must change together.
		/// </summary>
		public bool hasBuilding;
		public GameObject RedWarning;

		/// <summary>
		/// Casts the slider's float through int, so 2.0 gives the BuildingMode with underlying
		/// value 2, and any fraction is truncated.
		/// </summary>
		public BuildingMode mode
		{
			get { return (BuildingMode)(int)buildingModeSlider.value; }
		}
		
		private void Awake()
		{
			buildingModeSlider.onValueChanged.AddListener(OnChangeMode);
			buttonUpdate.onClick.AddListener(() => buildingEvent(BuildingEventType.UpdateBuilding));
			buttonProduce.onClick.AddListener(() => buildingEvent(BuildingEventType.Produce));
			buttonCards.onClick.AddListener(() => GameControl.game.OpenCards(buildingData));
			// Both start hidden; the red warning is toggled later only when the depletion state
			// changes.
			RedWarning.SetActive(false);
			offIcon.SetActive(false);
			Fabricator.onClick.AddListener(OnShowFabricator);
			AdReplenish.onClick.AddListener(OnInstaReplenish);
			UseDrill.onClick.AddListener(OnUseDrill);
		}

		private void OnChangeMode(float value)
		{
			if(buildingEvent != null) buildingEvent(BuildingEventType.UpdateMode);
			// Follows buildingData.mode rather than the slider value, so the icon shows whatever
			// mode the UpdateMode handler has stored.
			offIcon.SetActive(buildingData.mode == BuildingMode.Off);
		}

		public void TickUpdate()
		{
			if(hasBuilding)
			{
				double cash = GameControl.game.map.cash;
				
				//Money per second
				labelMoneyPS.text = buildingData.management.lastMoneyPS.FormatNumber(true);
				// The update button is enabled only when current map cash covers the building's
				// upgrade cost.
				bool canUpdate = cash >= buildingData.updateCost;
				
				switch (GameControl.game.map.mapArea)
				{
					case MapAreaType.Mars:
						// Only on Mars, and only when the upgrade is affordable, the shared
						// NoSpecialCash indicator turns on when buyAmount exceeds specialCash;
						// other areas leave it unchanged, and Clear hides it.
						if (canUpdate) GameControl.game.uiGame.NoSpecialCash.SetActive(GameControl.game.buyAmount > GameControl.game.map.specialCash);
						break;	
				}
				    
				
				buttonUpdate.interactable = canUpdate;
				

				mainStorage.TickUpdate(buildingData.lastTickProduced, buildingData.storage);
				
				labelProductionPS.text = buildingData.lastTickProduced.FormatNumber(true);
				productionLine.UpdateProduction(buildingData.lastTickProduced);
				
				//Off icon
				offIcon.SetActive(buildingData.mode == BuildingMode.Off);
				
				//Buidling Data
				if(buildingData.tile.resource.unlimited)
				{
					// Unlimited deposits never show the red warning.
					Deposits.text = Unlimited;
					RedWarning.SetActive(false);
                }
				else if (!buildingData.tile.resource.depleted)
				{
					Deposits.text = buildingData.tile.resource.remainingDeposits.FormatNumber(true);
					// Runs only when the warning was showing, so the warning and depleted marker
					// are hidden once per change back to not depleted.
					if (RedWarning.activeSelf)
					{
						RedWarning.SetActive(false);
						DepletedGO.SetActive(false);
					}
				}
				else if(!RedWarning.activeSelf)
				{
					RedWarning.SetActive(true);
					DepletedGO.SetActive(true);
					AdReplenish.interactable = AndroidAdsControl.ads.AdAvailable;
				}
			}
		}
		
		public void Clear()
		{
			if (hasBuilding)
			{
				buildingData = null;
				hasBuilding = false;
			}
			// Hidden even when no building was bound, so the indicator never outlives the panel.
			GameControl.game.uiGame.NoSpecialCash.SetActive(false);
		}

		public void Setup(ExtractorBuilding buildingData)
		{
			this.buildingData = buildingData;
			hasBuilding = true;
			Name.text = buildingData.name;
			
			// Assigning a different value raises onValueChanged, so OnChangeMode and an UpdateMode
			// event can fire here; buildingData is already assigned by this point.
			buildingModeSlider.value = (int)buildingData.mode;
			
			//Off icon
			offIcon.SetActive(buildingData.mode == BuildingMode.Off);
			
			//Resource icon
			icon.sprite = GameControl.game.values.resourceIcons.ResolveType(buildingData.resource.type);
									
		
			//Update cost, gain and level
			labelUpdateCost.text = buildingData.updateCost.FormatNumber(true);
			// Shows the gain for the next purchase at this level, prefixed with a plus sign.
			labelUpdateProduction.text = "+" + GameControl.game.GetBuyAmount(buildingData.level).FormatNumber(true);
			Level.text = buildingData.level.FormatNumber(true);
			
			productionLine.SetIcon(icon.sprite);
			productionLine.UpdateProduction(buildingData.lastTickProduced);

			// Chooses the drill or no-drill panel from the stock of drills for this resource; the
			// Fabricator button is set only in the no-drill branch.
			if (GameControl.game.gameData.GetDrills(buildingData.resource.type) > 0)
			{
				Drill.SetActive(true);
				NoDrill.SetActive(false);
			}
			else
			{
				Drill.SetActive(false);
				NoDrill.SetActive(true);
				Fabricator.gameObject.SetActive(buildingData.tile.area.map.fabricatorBuildings.Count > 0);
			}
				
			
			

		}

		private void OnInstaReplenish()
		{
			if (AndroidAdsControl.ads.AdAvailable)
			{
				AndroidAdsControl.ads.ShowAd(AdRewardType.Drill);
			}

			// Disabled even when no ad was shown; it is re-enabled only when TickUpdate next sees
			// the deposit become depleted.
			AdReplenish.interactable = false;
		}

		private void OnShowFabricator()
		{
			if (buildingData.tile.area.map.fabricatorBuildings.Count > 0)
			{
				// Only the first fabricator in the map's list is targeted.
				var building = buildingData.tile.area.map.fabricatorBuildings[0];
				GameControl.game.touchCamera.MoveCameraTo(HexMap.GetPosition(building.tile.coords.row, building.tile.coords.col), false);
			}
		}
		private void OnUseDrill()
		{
			if (GameControl.game.gameData.GetDrills(buildingData.resource.type) > 0)
			{
				GameControl.game.gameData.UseDrill(buildingData.resource.type);
				GameControl.game.ActivateBooster(BoosterType.InstaReplenish);
			}
			else
			{
				// With no drill left, switches to the no-drill panel without changing the
				// Fabricator button.
				Drill.SetActive(false);
				NoDrill.SetActive(true);	
			}
		}

	}
}
