/*
 * Runs the game. It holds the current map, player data and every screen, and at Start it either
 * loads save.json or builds a new Earth map. After that, it advances the economy once per whole
 * second of frame time. Tile taps route to the matching building screen or to a confirmation.
 * Building, upgrade, train and launch actions spend map cash only when it covers the cost. Save
 * writes game data and the map as JSON, and Load turns that JSON back into dictionaries and lists
 * before the map and game data read it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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
using meldenex.ui.building;
using meldenex.ui.panels;

namespace meldenex.control {
    public class GameControl: MonoBehaviour {
        /// <summary>
        /// Set in Awake and read by MapValues, AndroidAdsControl and the host.
        /// </summary>
        public static GameControl game;

        public GameSparksControl gameSparks;
        public Values values;
        public UIGame uiGame;
        public TouchCamera touchCamera;
        public Zeppelin zeppelin;
        public UICards uiCards;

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
        /// <summary>
        /// The upgrade step size, starting at 1; upgrades round levels up to its multiples.
        /// </summary>
        public int buyAmount;

        // The template of the cargo shown moving between neighbours, and its copies
        public MovingCargo movingCargo;
        /// <summary>
        /// A pool of copies; inactive ones are reused before new ones are made.
        /// </summary>
        private List<MovingCargo> movingCargos = new List<MovingCargo>();

        /// <summary>
        /// While set, tile taps go to the mass delete screen instead of selecting.
        /// </summary>
        public bool deleteMode;

        /// <summary>
        /// Carries fractional seconds from frame to frame.
        /// </summary>
        private float tickTime;

        private string SavePath {
            get { return Path.Combine(Application.persistentDataPath, "save.json"); }
        }

        /// <summary>
        /// Wires the screens' events, so the screens must be assigned before this component wakes.
        /// </summary>
        void Awake() {
            game = this;
            gameData = new GameData();
            cards = new PlayerCards();
            buyAmount = 1;
            RegisterBuildingEvents();
            uiTrain.routeEvent += OnRouteEvent;
            uiRenameBuilding.confirmed += OnRenameBuilding;
        }

        void Start() {
            if (File.Exists(SavePath)) {
                Load();
                // Offline time is capped at GameData.Max_Seconds. The tick runs first so moneyPS
                // reflects the loaded buildings: 100 seconds at 5 per second adds 500 and shows it
                // on the resume panel.
                int seconds = Mathf.Min(map.LastSaveSeconds(), GameData.Max_Seconds);
                map.TickUpdate();
                double amount = seconds * map.moneyPS;
                map.AddCash(amount, false);
                uiResume.Open(seconds, amount);
            } else {
                NewGame();
            }
            // The daily reward and the zeppelin are set up on both the load and the new-game path.
            gameSparks.CheckDailyReward(false);
            zeppelin.SetOff();
        }

        void Update() {
            tickTime += Time.deltaTime;
            // A 2.5 second frame runs two ticks and keeps 0.5 for later; shorter frames run no
            // tick until their time adds up.
            while (tickTime >= 1) {
                tickTime -= 1;
                map.TickUpdate();
                map.AddCash(map.moneyPS, true);
                gameData.DecreaseTVBoost(1);
                map.UpdateTrainStops();

                // Open screens refresh once per tick, after the map has ticked.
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
            // With buyAmount 10, level 23 gives 10 − 3 = 7, reaching 30; level 30 gives a full 10.
            // With buyAmount 1 the result is always 1.
            return buyAmount - level % buyAmount;
        }

        public bool InScreen(Coords coords) {
            return touchCamera.Sees(HexMap.GetPosition(coords.row, coords.col));
        }

        public void AddDirectMovingCargo(ExtractorBuilding source, Building target, ResourceType type, long amount) {
            MovingCargo cargo = null;
            // Takes the first inactive copy; the template is instantiated only when all copies are
            // active, so the pool only grows.
            for (int i = 0; cargo == null && i < movingCargos.Count; i++) {
                if (!movingCargos[i].gameObject.activeSelf) cargo = movingCargos[i];
            }
            if (cargo == null) {
                cargo = Instantiate(movingCargo);
                movingCargos.Add(cargo);
            }
            cargo.Move(HexMap.GetPosition(source.tile.coords.row, source.tile.coords.col), HexMap.GetPosition(target.tile.coords.row, target.tile.coords.col), values.resourceIcons.ResolveType(type));
        }

        public void SelectNone() {
            currentTile = null;
            uiExtractor.Clear();
            uiExtractor.gameObject.SetActive(false);
            uiFactory.Clear();
            uiFactory.gameObject.SetActive(false);
            uiFabricator.gameObject.SetActive(false);
            // The train screen is closed only when it is open.
            if (uiTrain.gameObject.activeSelf) uiTrain.CloseWindow();
        }

        public void OnSelectTile(Tile tile) {
            // In delete mode the current selection stays unchanged.
            if (deleteMode) {
                uiMassDelete.OnSelectTile(tile);
                return;
            }

            SelectNone();
            currentTile = tile;
            // An empty tile still becomes currentTile, which Create later builds on.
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
                    // Opens the first train whose station is this building; with none, nothing
                    // opens.
                    foreach (Train train in map.trains) {
                        if (train.station == building) {
                            uiTrain.Open(train);
                            break;
                        }
                    }
                    break;
                case BuildingType.LaunchPad:
                    // The pad is captured here, and the launch happens only when the player
                    // confirms.
                    Confirm("Launch the rockets?", delegate { Launch(building as LaunchPad); });
                    break;
                case BuildingType.Unlock:
                    Confirm("Explore this area for a key?", (building as UnlockBuilding).Explore);
                    break;
            }
        }

        /// <summary>
        /// Title and callback are set before the window opens, so it shows this request.
        /// </summary>
        private void Confirm(string title, UIConfirm.Confirmed confirmed) {
            uiConfirm.title.text = title;
            uiConfirm.confirmed = confirmed;
            uiConfirm.OpenWindow();
        }

        // A launch is the prestige reset: its colonists raise the boost of a new map, lifetime figures stay.
        private void Launch(LaunchPad pad) {
            Map old = map;
            // Read from the old map before NewGame replaces it: 10 × 2 × 2 × 3 rockets = 120
            // colonists.
            double colonists = old.mapValues.SpecialCashPerRocket * pad.launchBoost * pad.launchBoost * pad.rockets;
            uiResetPanel.Open(pad);
            // NewGame saves the fresh map, so the carried-over figures below are written by the
            // second Save at the end.
            NewGame();
            map.lifeTimeCash = old.lifeTimeCash;
            map.keys = old.keys;
            map.resets = old.resets + 1;
            map.rocketsLaunched = old.rocketsLaunched + pad.rockets;
            map.specialCash = old.specialCash + colonists;
            // Only whole colonists add boost levels: 120.7 gives 120.
            map.boostLevels = old.boostLevels + (int)colonists;
            map.UpdateBoost();
            map.ResetPrestigeTime();
            Save();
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

        // The building screen's name button: the rename window with the selected building's name.
        public void OpenRenameBuilding() {
            uiRenameBuilding.gameObject.SetActive(true);
            // Needs currentTile to hold a building.
            uiRenameBuilding.Open(currentTile.building.name);
        }

        void OnRenameBuilding() {
            currentTile.building.name = uiRenameBuilding.newName.text;
            uiRenameBuilding.gameObject.SetActive(false);
            // Open building screens are set up again so they show the new name.
            if (uiExtractor.gameObject.activeSelf) uiExtractor.Setup(uiExtractor.buildingData);
            if (uiFactory.gameObject.activeSelf) uiFactory.Setup(uiFactory.buildingData);
        }

        public void OpenCards(ICardReceiver receiver) {
            uiCards.Open(receiver);
        }

        public void ActivateBooster(BoosterType type) {
            if (type == BoosterType.InstaReplenish) {
                // Works on the selected tile, so an extractor's tile must be selected.
                ExtractorBuilding extractor = currentTile.building as ExtractorBuilding;
                currentTile.ReplenishDepletedResource();
                extractor.depleted = false;
                extractor.SetWarning(WarningType.None);
            }
        }

        public void Create(BuildingType type, ResourceType resource) {
            Tile tile = currentTile;
            // A train needs a station on the selected tile, starts with a route of that single
            // station, and costs nothing here.
            if (type == BuildingType.Train) {
                if (tile != null && tile.building is TrainStation) {
                    Train train = new Train();
                    train.CreatePath(new List<TrainStation>() { tile.building as TrainStation });
                    map.AddTrain(train);
                }
                return;
            }
            // Every other type needs an empty tile that has access.
            if (tile == null || tile.hasBuilding || !tile.hasAccess) {
                return;
            }

            Resource res = null;
            double cost = 0;
            switch (type) {
                case BuildingType.Extractor:
                    // An extractor mines the tile's own resource, and nothing is built if the
                    // table lacks it.
                    if (!map.mapValues.techValues.resources.TryGetValue(tile.resource.type, out res)) return;
                    cost = res.baseCost;
                    break;
                case BuildingType.Factory:
                    // A factory makes the chosen resource; the dictionary indexer throws if it is
                    // missing.
                    res = map.mapValues.techValues.resources[resource];
                    cost = res.baseCost;
                    break;
                case BuildingType.Warehouse:
                    // Priced by how many warehouses already exist.
                    cost = values.GetWarehouseBaseCost(map.warehouseBuildings.Count);
                    break;
                case BuildingType.Fabricator:
                    cost = values.GetFabricatorBaseCost(map.fabricatorBuildings.Count);
                    break;
                case BuildingType.LaunchPad:
                    cost = values.GetLaunchPadBaseCost(map.launchBuildings.Count);
                    break;
            }
            // Station and Tracks leave the cost at 0, so they pass this check with any cash.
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
                // Other types build nothing and spend nothing.
                default: return;
            }
            // Cash is taken only once the building exists, and its values are set before it joins
            // the map.
            map.cash -= cost;
            building.UpdateValues();
            map.AddBuilding(tile, building);
        }

        public void Save() {
            // Stamped before serializing, so the saved map carries the save time.
            map.lastTimeStamp = DateTime.Now;
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[Fields.GameData] = gameData.Serialize();
            data[Fields.Map] = map.Serialize();
            File.WriteAllText(SavePath, JsonConvert.SerializeObject(data));
        }

        private void Load() {
            // Keeps date strings as strings instead of letting Newtonsoft turn them into DateTime.
            JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            Dictionary<string, object> data = Plain(JsonConvert.DeserializeObject<JToken>(File.ReadAllText(SavePath), settings)) as Dictionary<string, object>;
            gameData.Deserialize(data[Fields.GameData] as Dictionary<string, object>);
            Dictionary<string, object> mapData = data[Fields.Map] as Dictionary<string, object>;
            // The map is rebuilt from its saved seed and the game data's area before its state is
            // read, so game data must be read first.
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
            // Saving first makes the file read here match the current state.
            gameSparks.server.Save(File.ReadAllText(SavePath));
        }

        public void NewGame() {
            SelectNone();
            // The seed runs from 1 to int.MaxValue − 1, since the upper bound is excluded, and the
            // map is always Earth.
            map = new StoryMap(UnityEngine.Random.Range(1, int.MaxValue), MapAreaType.Earth);
            map.InitMap();
            // Offers the products of the new map's starting tech level.
            map.mapValues.UpdateUnlocked(map.techLevel);
            map.cash = values.StartCash;
            gameData.mapArea = MapAreaType.Earth;
            uiWelcome.gameObject.SetActive(true);
            // Saved at once, so a restart resumes this map instead of making another.
            Save();
        }

        public void UpdateTrain(Train train) {
            if (train.updateCost <= map.cash) {
                map.cash -= train.updateCost;
                // The same rounding to buyAmount applies as for buildings.
                train.level += GetBuyAmount(train.level);
                train.UpdateValues();
            }
        }

        public void RemoveTrain(Train train) {
            map.RemoveTrain(train);
            // The train screen closes only when it shows the removed train.
            if (uiTrain.train == train)
                uiTrain.CloseWindow();
        }

        private void OnRouteEvent(TrainEventType type) {
            if (type == TrainEventType.Delete)
                RemoveTrain(uiTrain.train);
        }

        public void PlayFantastic() {
            SoundManager.PlaySound("Fantastic");
        }

        // The task of the newest city: loaded, and the camera on it.
        public void LoadCurrentTask() {
            // The newest city is the one in the area whose level equals the count of unlocked
            // areas.
            Metropolis city = map.GetAreaByLevel(map.unlockedAreas).metropolis;
            city.LoadTask(false);
            touchCamera.MoveCameraTo(HexMap.GetPosition(city.tile.coords.row, city.tile.coords.col));
        }

        // The building screens' events and the factory chosen on the create panel
        private void RegisterBuildingEvents() {
            // Each handler rereads the screen's building and mode, acts, then calls Setup to show
            // the result.
            uiExtractor.buildingEvent += delegate (BuildingEventType type) { OnBuildingEvent(type, uiExtractor.buildingData, uiExtractor.mode); uiExtractor.Setup(uiExtractor.buildingData); };
            uiFactory.buildingEvent += delegate (BuildingEventType type) { OnBuildingEvent(type, uiFactory.buildingData, uiFactory.mode); uiFactory.Setup(uiFactory.buildingData); };
            uiCreateBuildingPanel.resourceSelected += delegate (ResourceType type) { Create(BuildingType.Factory, type); };
        }

        private void OnBuildingEvent(BuildingEventType type, ExtractorBuilding building, BuildingMode mode) {
            switch (type) {
                case BuildingEventType.UpdateBuilding:
                    // With too little cash nothing changes, though the handler still refreshes the
                    // screen.
                    if (map.cash < building.updateCost) {
                        return;
                    }
                    map.cash -= building.updateCost;
                    // Levels are added by GetBuyAmount of the base level, and the tile is then
                    // told about the upgrade.
                    building.IncreaseLevel(GetBuyAmount(building.baseLevel));
                    building.tile.OnBuildingUpgrade();
                    break;
                case BuildingEventType.Produce:
                    building.Produce();
                    break;
                case BuildingEventType.UpdateMode:
                    building.mode = mode;
                    // Switching to Sell sells the stored output right away.
                    if (mode == BuildingMode.Sell) building.SellAllStorage();
                    break;
            }
        }
    }
}
