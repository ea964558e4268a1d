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

        public UIResume resume;
        public UITVPanel tvPanel;
        public UIDailyReward dailyReward;
        public UIZeppelinReward zeppelinReward;
        public UIMassDelete massDelete;
        public UIRenameBuilding renameBuilding;
        public bool deleteMode;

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
            currentTile = tile;
        }

        public void DeleteSelectMode() {
            deleteMode = true;
        }

        public void TileSelectMode() {
            deleteMode = false;
        }

        void OnRenameBuilding() {
            currentTile.building.name = renameBuilding.newName.text;
            renameBuilding.gameObject.SetActive(false);
        }

        public void OpenCards(ICardReceiver receiver) {
            throw new System.NotImplementedException();
        }

        public void ActivateBooster(BoosterType type) {
            throw new System.NotImplementedException();
        }

        public void Create(BuildingType type, ResourceType resource) {
            throw new System.NotImplementedException();
        }

        public void Save() {
            throw new System.NotImplementedException();
        }

        public void SaveRemote() {
            gameSparks.UpdatePlayer();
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
    }
}
