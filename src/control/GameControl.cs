using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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

        public UIExtractor uiExtractor;
        public UIFactory uiFactory;
        public UIFabricator uiFabricator;
        public UITrain uiTrain;
        public UIConfirm uiConfirm;
        public UIWelcome uiWelcome;
        public UIResume uiResume;
        public UIDailyReward uiDailyReward;
        public UIOptions uiOptions;
        public UIHelp uiHelp;
        public UIMassDelete uiMassDelete;
        public UITVPanel uiTVPanel;
        public UIZeppelinReward uiZeppelinReward;
        public UICreateBuildingPanel uiCreateBuildingPanel;
        public UIResetPanel uiResetPanel;
        public UIRenameBuilding uiRenameBuilding;

        public Map map;
        public GameData gameData;
        public PlayerCards cards;
        public Tile currentTile;
        public int buyAmount;

        public bool deleteMode;

        private float tickTime;

        private string SavePath {
            get { return Path.Combine(Application.persistentDataPath, "save.json"); }
        }

        void Awake() {
            game = this;
            gameData = new GameData();
            cards = new PlayerCards();
            buyAmount = 1;

            uiRenameBuilding.confirmed += OnRenameBuilding;
        }

        void Start() {
            if (File.Exists(SavePath)) {
                Load();
                int seconds = Mathf.Min(map.LastSaveSeconds(), GameData.Max_Seconds);
                map.TickUpdate();
                double amount = seconds * map.moneyPS;
                map.AddCash(amount, false);
                uiResume.Open(seconds, amount);
            } else {
                NewGame();
            }
            gameSparks.CheckDailyReward(false);
        }

        void Update() {
            tickTime += Time.deltaTime;
            while (tickTime >= 1) {
                tickTime -= 1;
                map.TickUpdate();
                map.AddCash(map.moneyPS, true);
                gameData.DecreaseTVBoost(1);
                map.UpdateTrainStops();

                if (uiExtractor.gameObject.activeSelf) uiExtractor.TickUpdate();
                if (uiFactory.gameObject.activeSelf) uiFactory.TickUpdate();
                if (uiFabricator.gameObject.activeSelf) uiFabricator.TickUpdate();
                if (uiTrain.gameObject.activeSelf) uiTrain.TickUpdate();
                if (uiTVPanel.gameObject.activeSelf) uiTVPanel.TickUpdate();
                if (uiCreateBuildingPanel.gameObject.activeSelf) uiCreateBuildingPanel.TickUpdate();
            }
        }

        // The levels one buy adds: up to the next multiple of buyAmount.
        public int GetBuyAmount(int level) {
            return buyAmount - level % buyAmount;
        }

        public bool InScreen(Coords coords) {
            return touchCamera.Sees(HexMap.GetPosition(coords.row, coords.col));
        }

        public void AddDirectMovingCargo(ExtractorBuilding source, Building target, ResourceType type, long amount) {
            throw new System.NotImplementedException();
        }

        public void SelectNone() {
            currentTile = null;
            uiExtractor.Clear();
            uiExtractor.gameObject.SetActive(false);
            uiFactory.Clear();
            uiFactory.gameObject.SetActive(false);
            uiFabricator.gameObject.SetActive(false);
            if (uiTrain.gameObject.activeSelf) uiTrain.CloseWindow();
        }

        public void OnSelectTile(Tile tile) {
            if (deleteMode) {
                uiMassDelete.OnSelectTile(tile);
                return;
            }

            SelectNone();
            currentTile = tile;
            if (tile == null || !tile.hasBuilding) return;

            Building building = tile.building;
            switch (building.type) {
                case BuildingType.Extractor:
                    uiExtractor.gameObject.SetActive(true);
                    uiExtractor.Setup(building as ExtractorBuilding);
                    break;
                case BuildingType.Factory:
                    uiFactory.gameObject.SetActive(true);
                    uiFactory.Setup(building as ExtractorBuilding);
                    break;
                case BuildingType.Fabricator:
                    uiFabricator.gameObject.SetActive(true);
                    uiFabricator.Setup(building as Fabricator);
                    break;
                case BuildingType.Station:
                    foreach (Train train in map.trains) {
                        if (train.station == building) {
                            uiTrain.Open(train);
                            break;
                        }
                    }
                    break;
                case BuildingType.LaunchPad:
                    Confirm("Launch the rockets?", delegate { Launch(building as LaunchPad); });
                    break;
                case BuildingType.Unlock:
                    Confirm("Explore this area for a key?", (building as UnlockBuilding).Explore);
                    break;
            }
        }

        private void Confirm(string title, UIConfirm.Confirmed confirmed) {
            uiConfirm.title.text = title;
            uiConfirm.confirmed = confirmed;
            uiConfirm.OpenWindow();
        }

        private void Launch(LaunchPad pad) {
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
            currentTile.building.name = uiRenameBuilding.newName.text;
            uiRenameBuilding.gameObject.SetActive(false);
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
            map.lastTimeStamp = DateTime.Now;
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[Fields.GameData] = gameData.Serialize();
            data[Fields.Map] = map.Serialize();
            File.WriteAllText(SavePath, JsonConvert.SerializeObject(data));
        }

        private void Load() {
            JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            Dictionary<string, object> data = Plain(JsonConvert.DeserializeObject<JToken>(File.ReadAllText(SavePath), settings)) as Dictionary<string, object>;
            gameData.Deserialize(data[Fields.GameData] as Dictionary<string, object>);
            Dictionary<string, object> mapData = data[Fields.Map] as Dictionary<string, object>;
            map = new StoryMap(Convert.ToInt32(mapData[Fields.Seed]), gameData.mapArea);
            map.Deserialize(mapData);
        }

        // JSON objects and arrays as the Deserialize methods read them.
        private static object Plain(JToken token) {
            switch (token.Type) {
                case JTokenType.Object:
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    foreach (JProperty property in (token as JObject).Properties()) {
                        data[property.Name] = Plain(property.Value);
                    }
                    return data;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in token) {
                        list.Add(Plain(item));
                    }
                    return list;
                default:
                    return (token as JValue).Value;
            }
        }

        public void SaveRemote() {
            Save();
            gameSparks.server.Save(File.ReadAllText(SavePath));
        }

        public void NewGame() {
            SelectNone();
            map = new StoryMap(UnityEngine.Random.Range(1, int.MaxValue), MapAreaType.Earth);
            map.InitMap();
            map.cash = values.StartCash;
            gameData.mapArea = MapAreaType.Earth;
            uiWelcome.gameObject.SetActive(true);
            Save();
        }

        public void UpdateTrain(Train train) {
            throw new System.NotImplementedException();
        }

        public void RemoveTrain(Train train) {
            throw new System.NotImplementedException();
        }

        public void PlayFantastic() {
            SoundManager.PlaySound("Fantastic");
        }

        // The task of the newest city: loaded, and the camera on it.
        public void LoadCurrentTask() {
            Metropolis city = map.GetAreaByLevel(map.unlockedAreas).metropolis;
            city.LoadTask(false);
            touchCamera.MoveCameraTo(HexMap.GetPosition(city.tile.coords.row, city.tile.coords.col));
        }
    }
}
