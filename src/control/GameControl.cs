using System.Collections.Generic;
using UnityEngine;
using meldenex.assets;
using meldenex.control.platforms;
using meldenex.data;
using meldenex.data.building;
using meldenex.data.location;
using meldenex.industry;
using meldenex.industry.cards;
using meldenex.industry.transport;
using meldenex.map;
using meldenex.map.moving;
using meldenex.resources;
using meldenex.ui;
using meldenex.ui.panels;

namespace meldenex.control {
    public class GameControl: MonoBehaviour {
        public static GameControl game;

        public GameSparksControl gameSparks;
        public Values values;
        public UIGame uiGame;
        public TouchCamera touchCamera;

        public Map map;
        public GameData gameData;
        public PlayerCards cards;
        public Tile currentTile;
        public int buyAmount;

        // Buildings at work
        public UIExtractor uiExtractor;
        public UIFactory uiFactory;
        public UICreateBuildingPanel uiCreateBuildingPanel;
        public UIResetPanel uiResetPanel;
        public MovingCargo movingCargo;
        private List<MovingCargo> movingCargos = new List<MovingCargo>();

        public int GetBuyAmount(int level) {
            throw new System.NotImplementedException();
        }

        public bool InScreen(Coords coords) {
            throw new System.NotImplementedException();
        }

        public void AddDirectMovingCargo(ExtractorBuilding source, Building target, ResourceType type, long amount) {
            MovingCargo cargo = movingCargos.Find(c => !c.gameObject.activeSelf);
            if (cargo == null) {
                cargo = Instantiate(movingCargo);
                movingCargos.Add(cargo);
            }
            cargo.Move(HexMap.GetPosition(source.tile.coords.row, source.tile.coords.col), HexMap.GetPosition(target.tile.coords.row, target.tile.coords.col), values.resourceIcons.ResolveType(type));
        }

        public void SelectNone() {
            throw new System.NotImplementedException();
        }

        public void OnSelectTile(Tile tile) {
            throw new System.NotImplementedException();
        }

        public void OnHighlightTile(Tile tile) {
            throw new System.NotImplementedException();
        }

        public void DeleteSelectMode() {
            throw new System.NotImplementedException();
        }

        public void TileSelectMode() {
            throw new System.NotImplementedException();
        }

        public void OpenCards(ICardReceiver receiver) {
            throw new System.NotImplementedException();
        }

        public void ActivateBooster(BoosterType type) {
            if (type == BoosterType.InstaReplenish) {
                ExtractorBuilding extractor = currentTile.building as ExtractorBuilding;
                currentTile.ReplenishDepletedResource();
                extractor.depleted = false;
                extractor.SetWarning(WarningType.None);
            }
        }

        public void Create(BuildingType type, ResourceType resource) {
            Tile tile = currentTile;
            if (tile == null || tile.hasBuilding || !tile.hasAccess) {
                return;
            }

            Resource res = null;
            double cost = 0;
            switch (type) {
                case BuildingType.Extractor:
                    if (!map.mapValues.techValues.resources.TryGetValue(tile.resource.type, out res)) return;
                    cost = res.baseCost;
                    break;
                case BuildingType.Factory:
                    res = map.mapValues.techValues.resources[resource];
                    cost = res.baseCost;
                    break;
                case BuildingType.Warehouse:
                    cost = values.GetWarehouseBaseCost(map.warehouseBuildings.Count);
                    break;
                case BuildingType.Fabricator:
                    cost = values.GetFabricatorBaseCost(map.fabricatorBuildings.Count);
                    break;
                case BuildingType.LaunchPad:
                    cost = values.GetLaunchPadBaseCost(map.launchBuildings.Count);
                    break;
                case BuildingType.Train:
                    throw new System.NotImplementedException();
            }
            if (cost > map.cash) {
                return;
            }

            Building building = null;
            switch (type) {
                case BuildingType.Extractor: building = new ExtractorBuilding(tile, res); break;
                case BuildingType.Factory: building = new FactoryBuilding(tile, res); break;
                case BuildingType.Warehouse: building = new Warehouse(tile); break;
                case BuildingType.Fabricator: building = new Fabricator(tile); break;
                case BuildingType.LaunchPad: building = new LaunchPad(tile); break;
                case BuildingType.Station: building = new TrainStation(tile); break;
                case BuildingType.Tracks: building = new TrainTracks(tile); break;
                default: return;
            }
            map.cash -= cost;
            map.AddBuilding(tile, building);
        }

        public void Save() {
            throw new System.NotImplementedException();
        }

        public void SaveRemote() {
            throw new System.NotImplementedException();
        }

        public void NewGame() {
            throw new System.NotImplementedException();
        }

        public void UpdateTrain(Train train) {
            throw new System.NotImplementedException();
        }

        public void RemoveTrain(Train train) {
            throw new System.NotImplementedException();
        }

        public void PlayFantastic() {
            throw new System.NotImplementedException();
        }

        public void LoadCurrentTask() {
            throw new System.NotImplementedException();
        }

        // Buildings at work: the screens' events, the factory choice and the launch
        private void RegisterBuildingEvents() {
            uiExtractor.buildingEvent += delegate (BuildingEventType type) { OnBuildingEvent(type, uiExtractor.buildingData, uiExtractor.mode); uiExtractor.Setup(uiExtractor.buildingData); };
            uiFactory.buildingEvent += delegate (BuildingEventType type) { OnBuildingEvent(type, uiFactory.buildingData, uiFactory.mode); uiFactory.Setup(uiFactory.buildingData); };
            uiCreateBuildingPanel.resourceSelected += delegate (ResourceType type) { Create(BuildingType.Factory, type); };
        }

        private void OnBuildingEvent(BuildingEventType type, ExtractorBuilding building, BuildingMode mode) {
            switch (type) {
                case BuildingEventType.UpdateBuilding:
                    if (map.cash < building.updateCost) {
                        return;
                    }
                    map.cash -= building.updateCost;
                    building.IncreaseLevel(GetBuyAmount(building.baseLevel));
                    building.tile.OnBuildingUpgrade();
                    break;
                case BuildingEventType.Produce:
                    building.Produce();
                    break;
                case BuildingEventType.UpdateMode:
                    building.mode = mode;
                    break;
            }
        }

        // A launch is the prestige reset: its colonists raise the boost of a new map, lifetime figures stay.
        private void Launch(LaunchPad pad) {
            Map old = map;
            double colonists = old.mapValues.SpecialCashPerRocket * pad.launchBoost * pad.launchBoost * pad.rockets;
            uiResetPanel.Open(pad);
            pad.SetLaunchDate();
            NewGame();
            map.lifeTimeCash = old.lifeTimeCash;
            map.keys = old.keys;
            map.resets = old.resets + 1;
            map.rocketsLaunched = old.rocketsLaunched + pad.rockets;
            map.specialCash = old.specialCash + colonists;
            map.boostLevels = old.boostLevels + (int)colonists;
            map.UpdateBoost();
            map.ResetPrestigeTime();
            pad.rockets = 0;
        }
    }
}
