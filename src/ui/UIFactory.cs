/*
 * Drives the panel for one selected factory, following the same bind, tick and clear pattern as
 * the extractor panel. Setup takes the building as an ExtractorBuilding and fills the labels that
 * only change on rebind, including the crafting slot and material amounts. TickUpdate refreshes
 * cash, storage and production each tick, casting the building to FactoryBuilding for maximum
 * output, crafting storage and warning markers, so only factory buildings should be bound. Button
 * and slider events go through buildingEvent, which the owner assigns before the update or produce
 * buttons are used.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldenex.industry;
using meldenex.control;
using meldenex.data;
using meldenex.data.building;
using meldenex.ui.building;
using meldenex.ui.components;
using meldenex.utils;

namespace meldenex.ui
{
	public class UIFactory : MonoBehaviour, ITickable, IUIBuilding
	{
		public delegate void BuildingEvent(BuildingEventType type);
		
		public BuildingEvent buildingEvent;
		
		public Button buttonCards;
		public TextMeshProUGUI labelMoneyPS;
		
		public UIProductionLine productionLine;
		
		public Slider buildingModeSlider;
		public TextMeshProUGUI Level;
		public TextMeshProUGUI labelProductionPS;
		public TextMeshProUGUI labelProductionMaxPS;
		
		public TextMeshProUGUI labelUpdateCost;
		public TextMeshProUGUI labelUpdateProduction;
		
		public Image icon;
		public GameObject offIcon;
	
		public Button buttonUpdate;
		public Button buttonProduce;
		
		public UIResourceStorage mainStorage;
		public UIBuildingCraftingStorage buildingCrafting;
			
		public TextMeshProUGUI Name;
		public TextMeshProUGUI MaterialAmount1;
		public TextMeshProUGUI MaterialAmount2;

		public GameObject WarningYellow;
		public GameObject WarningRed;
		
		public ExtractorBuilding buildingData { get; set; }
		
		/// <summary>
		/// Derived from buildingData, so Clear needs only to null the field.
		/// </summary>
		public bool hasBuilding
		{
			get { return buildingData != null; }
		}

		public BuildingMode mode
		{
			get { return (BuildingMode)(int)buildingModeSlider.value; }
		}
		
		private void Awake()
		{
			buildingModeSlider.onValueChanged.AddListener(OnChangeMode);
			buttonCards.onClick.AddListener(() => GameControl.game.OpenCards(buildingData));
			buttonUpdate.onClick.AddListener(() => buildingEvent(BuildingEventType.UpdateBuilding));
			buttonProduce.onClick.AddListener(() => buildingEvent(BuildingEventType.Produce));
		}
		
		private void OnChangeMode(float value)
		{
			if(buildingEvent != null) buildingEvent(BuildingEventType.UpdateMode);
			offIcon.SetActive(buildingData.mode == BuildingMode.Off);
		}

		public void TickUpdate()
		{
			if(hasBuilding)
			{
				double cash = GameControl.game.map.cash;
				
				bool canUpdate = cash >= buildingData.updateCost;
				
				switch (GameControl.game.map.mapArea)
				{
					case MapAreaType.Mars:
						// Only on Mars and only when affordable, NoSpecialCash turns on when
						// buyAmount exceeds specialCash; Clear hides it.
						if(canUpdate) GameControl.game.uiGame.NoSpecialCash.SetActive(GameControl.game.buyAmount > GameControl.game.map.specialCash);
						break;	
				}
				    
				buttonUpdate.interactable = canUpdate;
				
				mainStorage.TickUpdate(buildingData.lastTickProduced, buildingData.storage);

				labelMoneyPS.text = buildingData.management.lastMoneyPS.FormatNumber(true);
				// An as-cast gives null for a non-factory building, and the lines below use fact
				// directly.
				var fact = buildingData as FactoryBuilding;
				labelProductionPS.text = buildingData.lastTickProduced.FormatNumber(true);
				// Maximum output is base production times the level factor times the boost, e.g. 2
				// × 5 × 1.5 = 15.
				var max = fact.resource.baseProduction * fact.management.CalculateProduction(fact.level) * GameControl.game.gameData.boostMultiplier;
				labelProductionMaxPS.text = max.FormatNumber(true);
				productionLine.UpdateProduction(buildingData.lastTickProduced);
				buildingCrafting.TickUpdate(fact);
				
				// Both markers are reset each tick, so neither shows when the warning type is
				// neither Yellow nor Red.
				WarningYellow.SetActive(fact.warningType == WarningType.Yellow);
				WarningRed.SetActive(fact.warningType == WarningType.Red);
			}
		}

		public void Clear()
		{
			if (hasBuilding)
			{
				buildingData = null;	
			}
			
			GameControl.game.uiGame.NoSpecialCash.SetActive(false);
		}

		public void Setup(ExtractorBuilding buildingData)
		{
			this.buildingData = buildingData;
			Name.text = buildingData.name;

			// Assigning a different value raises onValueChanged, so OnChangeMode can run here with
			// buildingData already set.
			buildingModeSlider.value = (int)buildingData.mode;
			
			//Off icon
			offIcon.SetActive(buildingData.mode == BuildingMode.Off);
					
			icon.sprite = GameControl.game.values.resourceIcons.ResolveType(buildingData.resource.type);
			
			productionLine.SetIcon(icon.sprite);
			productionLine.UpdateProduction(buildingData.lastTickProduced);
		
			//Update cost, gain and level
			labelUpdateCost.text = buildingData.updateCost.FormatNumber(true);
			labelUpdateProduction.text = "+" + GameControl.game.GetBuyAmount(buildingData.level).FormatNumber(true);
			Level.text = buildingData.level.FormatNumber(true);
			
			//Set the Crafting Slot
			buildingCrafting.Setup(buildingData);
			
			
			// Material amounts are written only for crafted resources, and MaterialAmount2 only
			// when the resource uses two ingredients.
			if (buildingData.resource.crafted)
			{
				var factory = buildingData as FactoryBuilding;
				MaterialAmount1.text = factory.craftingAmount1.FormatNumber(true);
				if (factory.factoryResource.doubleIngredients)
				{
					MaterialAmount2.text = factory.craftingAmount2.FormatNumber(true);	
				}
			}
		}
	}
}
