using System.Collections.Generic;
using UnityEngine;
using meldenex.assets;
using meldenex.control.platforms;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;
using meldenex.industry.cards;
using meldenex.industry.transport;
using meldenex.map;
using meldenex.ui;
using meldenex.ui.building;
using meldenex.ui.panels;

namespace meldenex.control {
    public class GameControl: MonoBehaviour {
        public static GameControl game;

        public GameSparksControl gameSparks;
        public Values values;
        public UIGame uiGame;
        public TouchCamera touchCamera;
        public UITrain uiTrain;

        public Map map;
        public GameData gameData;
        public PlayerCards cards;
        public Tile currentTile;
        public int buyAmount;

        void Awake() {
            uiTrain.routeEvent += OnRouteEvent;
        }

        public int GetBuyAmount(int level) {
            throw new System.NotImplementedException();
        }

        public bool InScreen(Coords coords) {
            throw new System.NotImplementedException();
        }

        public void AddDirectMovingCargo(ExtractorBuilding source, Building target, ResourceType type, long amount) {
            throw new System.NotImplementedException();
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
            throw new System.NotImplementedException();
        }

        public void Create(BuildingType type, ResourceType resource) {
            switch (type) {
                case BuildingType.Station:
                    map.AddBuilding(currentTile, new TrainStation(currentTile));
                    break;
                case BuildingType.Tracks:
                    map.AddBuilding(currentTile, new TrainTracks(currentTile));
                    break;
                case BuildingType.Train:
                    if (currentTile.building is TrainStation) {
                        Train train = new Train();
                        train.CreatePath(new List<TrainStation>() { currentTile.building as TrainStation });
                        map.AddTrain(train);
                    }
                    break;
            }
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
            if (train.updateCost <= map.cash) {
                map.cash -= train.updateCost;
                train.level += GetBuyAmount(train.level);
                train.UpdateValues();
            }
        }

        public void RemoveTrain(Train train) {
            map.RemoveTrain(train);
            if (uiTrain.train == train)
                uiTrain.CloseWindow();
        }

        private void OnRouteEvent(TrainEventType type) {
            if (type == TrainEventType.Delete)
                RemoveTrain(uiTrain.train);
        }

        public void PlayFantastic() {
            throw new System.NotImplementedException();
        }

        public void LoadCurrentTask() {
            throw new System.NotImplementedException();
        }
    }
}
