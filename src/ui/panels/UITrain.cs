/*
 * Edits one train's route and cargo stops while the panel is open. Open copies train.route into a
 * local list, places one pooled hex marker per map train station on mapUI, and fills the station
 * rows. Marker and reorder events edit that local copy, and CreatePath pushes it back to the train
 * before UpdateStops redraws. Cargo stops come from train.stops: each source and target building
 * gets a map marker, and the recyclable list asks this panel, as its pool, for UICargoStop rows.
 * CloseWindow calls Clear, which returns markers to their pools and clears the route line.
 */
using System.Collections.Generic;
using DG.Tweening;
using RecyclableListView;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using meldenex.control;
using meldenex.data.location;
using meldenex.industry;
using UnityEngine.Events;
using meldenex.industry.transport;
using meldenex.map;
using meldenex.map.moving;
using meldenex.ui.building;
using meldenex.ui.components;
using meldenex.utils;
using UICargoStop = meldenex.ui.components.UICargoStop;
using TMPro;

namespace meldenex.ui.panels {
    public class UITrain : UIVisible, ITickable, IListItemPool {
        [SerializeField]
        public List<UITrainStop> TrainStationItems;
        public Button buttonCards;
        public GameObject CellTrackTemplate;
        public GameObject StopHexTemplate;
        public GameObject CargoHexTemplate;
        public TrainLine trainLine;
        public ReorderableList StationsList;

        public RecyclableList RList;
        

        public RouteEvent routeEvent;

        [HideInInspector]
        public Train train;
        public RectTransform StationsPanel;
        public RectTransform AdvancedPanel;
        public RectTransform mapUI;
        public Button toggleStations;
        public TextMeshProUGUI Name;
        public TextMeshProUGUI Stations;
        public Button View;
        public Button closeStations;
        public UIResourceStorage storage;
        public TextMeshProUGUI labelUpdateCost;
        public TextMeshProUGUI labelStorageGain;
        public Button buttonUpdateTrain;
        public Button toggleAdvanced;
        public Toggle AutoAdd;
        public Button deleteTrain;
        public Button toggleOn;
        public Button toggleOff;
        public Button closeAdvanced;

        /// <summary>
        /// Station-to-marker lookup used when a route entry must update its own hex; the parallel
        /// list is what ClearStations and UpdateStops iterate.
        /// </summary>
        private Dictionary<TrainStation, UITrainStopHex> _hexStations;
        private List<UITrainStopHex> _hexStationList;

        /// <summary>
        /// One marker per building: a building shared by several stops, as source or target, reuses
        /// its marker and only gets its icons updated.
        /// </summary>
        private Dictionary<Building, UITrainCargoHex> _hexCargoStop;
        private List<UITrainCargoHex> _hexCargoStopList;

        /// <summary>
        /// Free instances kept for reuse; GetStopHex, GetCargoHex and CreateItem take from index 0
        /// before instantiating a template.
        /// </summary>
        private List<UICargoStop> _poolCargoStop;
        private List<UITrainStopHex> _poolStopsHex;
        private List<UITrainCargoHex> _poolCargoStopHex;
        private GameObject _poolStorage;

        /// <summary>
        /// Working copy of the train's station order; a station may appear more than once, and a
        /// deletion collapses any entries that become adjacent duplicates.
        /// </summary>
        private List<TrainStation> route;
        private bool stationSelect = false;

        public static string TargetFull = "Target storage is Full!";
        public static string TargetAlmostFull = "Target storage is almost Full!";
        public static string NoMaterialsAvailable = "No materials available in storage!";
        public static string DisabledStop = "Cargo stop dissabled!";
        public static string TrainFull = "Train storage is full!";
        public static string TrainAlmostFull = "Train storage is almost full!";
        public static string OK = "OK!";
        public static string ERROR = "ERROR!";

        public delegate void RouteEvent(TrainEventType type);

        void Awake() {
            _hexStations = new Dictionary<TrainStation, UITrainStopHex>();
            _hexStationList = new List<UITrainStopHex>();

            _hexCargoStop = new Dictionary<Building, UITrainCargoHex>();
            _hexCargoStopList = new List<UITrainCargoHex>();

            _poolCargoStop = new List<UICargoStop>();
            _poolStopsHex = new List<UITrainStopHex>();
            _poolCargoStopHex = new List<UITrainCargoHex>();

            // Parenting to the panel keeps the holder with it, and deactivating the holder hides
            // every pooled child without changing the children's own active flags.
            _poolStorage = new GameObject("PoolStorage");
            _poolStorage.transform.SetParent(transform, false);
            _poolStorage.SetActive(false);

            View.onClick.AddListener(delegate () {
                FocusOnCoords(train.currenTile.coords);
            });

            buttonUpdateTrain.onClick.AddListener(OnUpdate);

            route = new List<TrainStation>();

            buttonCards.onClick.AddListener(delegate {
                GameControl.game.OpenCards(this.train);
            });

            deleteTrain.onClick.AddListener(OnDelete);
            toggleStations.onClick.AddListener(OnShowStations);
            toggleAdvanced.onClick.AddListener(OnShowAdvanced);
            toggleOn.onClick.AddListener(OnToggleOn);
            toggleOff.onClick.AddListener(OnToggleOff);
            closeStations.onClick.AddListener(OnCloseStations);
            closeAdvanced.onClick.AddListener(OnCloseAdvanced);

            stationSelect = false;
            // Both side panels start at x 0, the closed position; the show handlers slide them out
            // to 256.
            StationsPanel.anchoredPosition = new Vector2(0, StationsPanel.anchoredPosition.y);
            AdvancedPanel.anchoredPosition = new Vector2(0, AdvancedPanel.anchoredPosition.y);

            AutoAdd.onValueChanged.AddListener(OnToggleAuto);

            RList.onItemLoaded += OnItemLoaded;

            StationsList.OnElementDropped.AddListener(OnStationReorder);

            // Each row is subscribed once here and parked in the hidden holder; UpdateStops later
            // moves the first route.Count rows into the list.
            for (int c = TrainStationItems.Count - 1; c >= 0; c--) {
                TrainStationItems[c].stopSelected += OnTrainStationEvent;

                TrainStationItems[c].transform.SetParent(_poolStorage.transform, false);
            }
        }

        public void Open(Train train) {
            OpenWindow();

            this.train = train;

            Name.text = train.name;

            // A copy, so edits made in the panel reach the train only through CreatePath.
            route = new List<TrainStation>(train.route);
            // Assigning isOn fires onValueChanged when the value changes, so this.train is set
            // first for OnToggleAuto; a true value there re-enables every stop.
            AutoAdd.isOn = train.autoStops;

            // Markers must exist before UpdateStops, which looks up _hexStations for every route
            // entry.
            UpdateStationHexTiles();
            UpdateStops();
            TickUpdate();
        }

        public UITrainStopHex GetTrainStopHex(TrainStation station) {
            // Throws KeyNotFoundException for a station that has no marker, for example before
            // Open has placed them.
            return _hexStations[station];
        }

        void FocusOnCoords(Coords coords) {
            GameControl.game.touchCamera.MoveCameraTo(HexMap.GetPosition(coords.row, coords.col));
        }

        private void OnUpdate() {
            GameControl.game.UpdateTrain(train);
            TickUpdate();
        }

        public override void CloseWindow() {
            base.CloseWindow();
            Clear();
            gameObject.SetActive(false);
        }

        public void TickUpdate() {
            storage.SetStorage(train.weight, train.weightLimit);
            labelUpdateCost.text = Formater.FormatNumber(train.updateCost, true);
            // The gain shown is the weight limit at the level reached after GetBuyAmount more
            // levels, minus the current baseWeightLimit.
            labelStorageGain.text = "+" + Formater.FormatNumber(GameControl.game.values.GetTrainLimit(train.level + GameControl.game.GetBuyAmount(train.level)) - train.baseWeightLimit, true);
            buttonUpdateTrain.interactable = train.updateCost <= GameControl.game.map.cash;
            // The cargo rows and markers are rebuilt only when the train reports its stops
            // changed; otherwise the loaded rows just refresh themselves below.
            if (train.stopsUpdated) {
                UpdateCargoStop();
            }
            if (RList.itemsList != null) {
                for (int c = RList.itemsList.Count - 1; c >= 0; c--) {
                    (RList.itemsList[c] as UICargoStop).TickUpdate();
                }
            }
        }

        private void UpdateStops() {
            var len = route.Count;
            int c;
            // Row c shows route[c], and that station's marker gets the 1-based position, with the
            // first entry offering Delete and later ones DeleteStation. A station listed twice
            // ends up with the label of its last occurrence. route.Count must not exceed
            // TrainStationItems.Count.
            for (c = 0; c < len; c++) {
                TrainStationItems[c].Setup(route[c]);
                _hexStations[route[c]].UpdateButtons((c + 1) + string.Empty, c > 0 ? TrainEventType.DeleteStation : TrainEventType.Delete);
                TrainStationItems[c].transform.SetParent(StationsList.ContentLayout.transform, false);
                TrainStationItems[c].transform.SetSiblingIndex(c);
            }
            // Surplus rows are cleared and parked in the hidden holder.
            if (len < TrainStationItems.Count) {
                for (c = len; c < TrainStationItems.Count; c ++) {
                    TrainStationItems[c].Clear();
                    TrainStationItems[c].transform.SetParent(_poolStorage.transform, false);
                }
            }


            Stations.text = "Stations " + route.Count + " / 5";

            // Five entries is the cap shown in the label. When full, stations outside the route
            // offer Change instead of Create, and route markers keep the buttons set above.
            bool isFull = len >= 5;
            var hexCount = _hexStationList.Count;
            for (c = hexCount - 1; c >= 0; c--) {
                bool isContain = route.Contains(_hexStationList[c].station);

                if (isFull) {
                    if (!isContain) {
                        _hexStationList[c].UpdateButtons(string.Empty, TrainEventType.Change);
                    }
                } else {
                    // Example with route A, B, C: the first loop gives A 1, B 2 and C 3 with
                    // delete buttons, then A and B are switched to Create so they can be appended
                    // again. Deletion is left only on C, the last entry.
                    if (isContain) {
                        if (len > 1) {
                            int ind = route.LastIndexOf(_hexStationList[c].station);
                            if (ind != len - 1) {
                                _hexStationList[c].UpdateButtons((ind + 1) + string.Empty, TrainEventType.Create);
                            }
                        } else {
                            // With a single entry, its marker offers Change rather than Delete or
                            // Create.
                            _hexStationList[c].UpdateButtons(string.Empty, TrainEventType.Change);
                        }
                    } else {
                        _hexStationList[c].UpdateButtons(string.Empty, TrainEventType.Create);
                    }
                }

            }

            trainLine.Show(train);

            UpdateCargoStop();
        }

        private void UpdateCargoStop() {
            UpdateCargoStopHexTiles();
            ClearTrackStops();
            // Creates train.stops.Count rows; the rows come from CreateItem and are bound in
            // OnItemLoaded.
            RList.Create(train.stops.Count, this);
        }

        public void Clear() {
            trainLine.Clear();
            ClearStations();
            ClearTrackStops();
            ClearCargoStopHex();
        }

        public void ClearTrackStops() {
            RList.Clear();
        }

        void OnCargoHexEvent(TrainEventType type, Cargo cargo) {}


        /// <summary>
        /// Only ViewStation is handled: it moves the camera to the station's tile.
        /// </summary>
        void OnTrainStationEvent(TrainEventType type, UITrainStop stop) {
            switch (type) {
                case TrainEventType.ViewStation:
                    FocusOnCoords(stop.station.tile.coords);
                    break;
            }
        }

        void OnTrainStationHexEvent(TrainEventType type, UITrainStopHex stop) {
            var updatePath = false;
            switch (type) {
                case TrainEventType.Create:
                    // Appends the station when it is absent or when its first occurrence is not
                    // the final entry, so tapping the last station of a route that holds it once
                    // does nothing and CreatePath is skipped.
                    var ind = route.IndexOf(stop.station);
                    if (ind == -1 || ind != route.Count - 1) {
                        route.Add(stop.station);
                        updatePath = true;
                    }
                    break;

                case TrainEventType.DeleteStation:
                    // Removes the last occurrence, then collapses neighbours that became equal,
                    // scanning from the end: A, B, A minus B gives A, A and then A. The path is
                    // rebuilt even when the station was not in the route.
                    var last = route.LastIndexOf(stop.station);
                    if (last != -1) {
                        route.RemoveAt(last);
                        if (route.Count > 1) {
                            for (int c = route.Count - 1; c >= 1; c--) {
                                if (route[c] == route[c - 1]) {
                                    route.RemoveAt(c);
                                }
                            }
                        }
                    }
                    updatePath = true;
                    break;
            }
            if (updatePath) {
                CreatePath();
            }
        }

        private void CreatePath() {
            // The train gets the new route first; UpdateStops then redraws from the local list.
            train.CreatePath(route);

            var routeCount = route.Count;
            var stationItemCount = TrainStationItems.Count;
            // Warnings from the previous check are cleared on every row and on the markers of rows
            // that hold a station.
            for (int c = 0; c < stationItemCount; c ++) {
                TrainStationItems[c].ShowWarning(false);
                if (TrainStationItems[c].station != null)
                    _hexStations[TrainStationItems[c].station].ShowWarning(false);
            }
            // With zero or one station there is no leg to check, and UpdateStops already rebuilds
            // the cargo stops.
            if (routeCount <= 1) {
                UpdateStops();
                return;
            }

            UpdateStops();
            // The leg check runs only when the train has a path that does not end on the tile of
            // its last route station.
            if (train.hasPath && train.path[train.pathL - 1] != train.route[train.route.Count - 1].tile ) {
                TrainStation from = route[0];
                List<Tile> path;
                // from stays route[0], so each later station is tested for a path from the first
                // one. The first unreachable station that has a row gets warnings on the row and
                // its marker, and the method returns without the final cargo refresh.
                for (int b = 1; b < routeCount; b++) {
                    TrainStation to = route[b];
                    path = GameControl.game.map.FindPath(from.tile, to.tile);
                    if (path == null || path.Count == 0) {
                        for (int c = 0; c < stationItemCount; c ++) {
                            if (TrainStationItems[c].station == to) {
                                TrainStationItems[c].ShowWarning();
                                _hexStations[to].ShowWarning();
                                return;
                            }
                        }
                    }
                }

            }

            UpdateCargoStop();
        }

        private void OnToggleOn() {
            SetAllStops(true);
        }

        private void OnToggleOff() {
            SetAllStops(false);
        }

        private void SetAllStops(bool state) {
            // Setting isOn can fire OnToggleAuto; with state true that calls back here, and the
            // second isOn assignment no longer changes the value, so the recursion stops.
            AutoAdd.isOn = state;
            train.autoStops = state;
            for (int c = train.stops.Count - 1; c >= 0; c--) {
                train.stops[c].enabled = state;
            }
        }

        private void OnShowStations() {
            // Only one side panel is out at a time: showing one slides the other back.
            OnCloseAdvanced();
            StationsPanel.gameObject.SetActive(true);
            StationsPanel.DOAnchorPosX(256, 1f).SetEase(Ease.OutExpo);
        }

        private void OnCloseStations() {
            if (StationsPanel.gameObject.activeSelf) {
                // Deactivation waits for the 0.5 s slide back to finish; an already inactive panel
                // is left alone.
                StationsPanel.DOAnchorPosX(0, 0.5f).SetEase(Ease.OutExpo).OnComplete(()=>StationsPanel.gameObject.SetActive(false));
            }
        }

        private void OnShowAdvanced() {
            OnCloseStations();
            AdvancedPanel.gameObject.SetActive(true);
            AdvancedPanel.DOAnchorPosX(256, 1f).SetEase(Ease.OutExpo);
        }

        private void OnCloseAdvanced() {
            if (AdvancedPanel.gameObject.activeSelf) {
                AdvancedPanel.DOAnchorPosX(0, 0.5f).SetEase(Ease.OutExpo).OnComplete(()=>AdvancedPanel.gameObject.SetActive(false));
            }
        }

        private void OnStationReorder(ReorderableList.ReorderableListEventStruct reorderEvent) {
            // Indices are clamped into the route's range. Example: route A, B, C with FromIndex 0
            // and ToIndex 2 removes A, leaving B, C, then inserts at 2 to give B, C, A.
            if (reorderEvent.FromIndex == reorderEvent.ToIndex) {
                return;
            }
            int from = Mathf.Max(0, Mathf.Min(route.Count, reorderEvent.FromIndex));

            TrainStation moved = route[from];
            route.RemoveAt(from);

            int to = Mathf.Max(0, Mathf.Min(route.Count, reorderEvent.ToIndex));
            route.Insert(to, moved);

            CreatePath();
        }

        private void UpdateStationHexTiles() {
            // Places one marker per train station on the map at its hex position under mapUI and
            // registers it in both the list and the lookup.
            List<TrainStation> stations = GameControl.game.map.trainStations;
            var len = stations.Count;
            for (int c = 0; c < len; c++) {
                TrainStation station = stations[c];
                var stopHex = GetStopHex();
                stopHex.transform.SetParent(mapUI, false);
                stopHex.Setup(station);
                stopHex.transform.position = HexMap.GetPosition(station.tile.coords.row, station.tile.coords.col);
                _hexStationList.Add(stopHex);
                _hexStations[station] = stopHex;
            }
        }

        private void ClearStations() {
            var len = _hexStationList.Count;
            for (int c = len - 1; c >= 0; c--) {
                ReturnStopHex(_hexStationList[c]);
            }
            _hexStationList.Clear();
        }

        private void UpdateCargoStopHexTiles() {
            // Starts from an empty set each time, so a building that no longer appears in any stop
            // loses its marker.
            ClearCargoStopHex();
            List<TrainStop> stops = train.stops;
            var len = stops.Count;
            for (int c = 0; c < len; c++) {
                TrainStop stop = stops[c];
                if (_hexCargoStop.ContainsKey(stop.source)) {
                    _hexCargoStop[stop.source].UpdateIcons(stop);
                } else {
                    _hexCargoStop[stop.source] = CreateCargoHex(stop, stop.source);
                }

                if (_hexCargoStop.ContainsKey(stop.target)) {
                    _hexCargoStop[stop.target].UpdateIcons(stop);
                } else {
                    _hexCargoStop[stop.target] = CreateCargoHex(stop, stop.target);
                }
            }
        }

        private UITrainCargoHex CreateCargoHex(TrainStop stop, Building building) {
            var cargoHex = GetCargoHex();
            // Setup gives a new marker the first stop's icons, and it is placed at the building's
            // hex position.
            cargoHex.Setup(stop, building);
            cargoHex.transform.position = HexMap.GetPosition(building.tile.coords.row, building.tile.coords.col);
            _hexCargoStop[building] = cargoHex;
            if (!_hexCargoStopList.Contains(cargoHex)) {
                _hexCargoStopList.Add(cargoHex);
            }
            return _hexCargoStop[building];
        }

        private void ClearCargoStopHex() {
            var len = _hexCargoStopList.Count;
            // Markers are deactivated, cleared and pooled, and both the list and the lookup are
            // emptied.
            for (int c = len - 1; c >= 0; c--) {
                ReturnCargoHex(_hexCargoStopList[c]);
            }
            _hexCargoStopList.Clear();
            _hexCargoStop.Clear();
        }

        void OnDelete() {
            // The panel does not delete the train itself; it only raises Delete to whoever
            // subscribed to routeEvent.
            if (routeEvent != null) {
                routeEvent.Invoke(TrainEventType.Delete);
            }
        }

        void OnToggleAuto(bool value) {
            if (train != null) {
                train.autoStops = value;
                // Turning auto on enables every stop; turning it off only clears autoStops and
                // leaves each stop's flag as it is.
                if (value) {
                    SetAllStops(true);
                }
            }
        }

        /// <summary>
        /// item.Index selects the stop, so rows stay aligned with train.stops.
        /// </summary>
        void OnItemLoaded(RecyclableListItemBase item) {
            (item as UICargoStop).Setup(train.stops[item.Index], train);
        }

        void OnTrackStopSelected(UICargoStop stop) {
            // A manual choice switches auto mode off before flipping this stop; the toggle's
            // handler then only writes false to autoStops again.
            train.autoStops = false;
            AutoAdd.isOn = false;
            stop.trainStop.enabled = !stop.trainStop.enabled;
            stop.checkMark.SetActive(stop.trainStop.enabled);
        }

        public RecyclableListItemBase CreateItem() {
            UICargoStop instance = null;
            // Pooled rows are reused first; new rows are subscribed only when instantiated, so
            // reuse never adds a second handler.
            if (_poolCargoStop.Count > 0) {
                instance = _poolCargoStop[0];
                _poolCargoStop.RemoveAt(0);
            } else {
                var go = Instantiate(CellTrackTemplate);
                instance = go.GetComponent<UICargoStop>();
                instance.stopSelected += OnTrackStopSelected;
            }
            return instance;
        }

        public void StoreItem(RecyclableListItemBase item) {
            item.Clear();
            _poolCargoStop.Add(item as UICargoStop);
        }

        private UITrainStopHex GetStopHex() {
            UITrainStopHex stopHex = null;
            // Same reuse rule as CreateItem: a new marker subscribes OnTrainStationHexEvent once,
            // at creation, and a pooled one is only reactivated.
            if (_poolStopsHex.Count > 0) {
                stopHex = _poolStopsHex[0];
                _poolStopsHex.RemoveAt(0);
                stopHex.gameObject.SetActive(true);
            } else {
                var go = Instantiate(StopHexTemplate);
                stopHex = go.GetComponent<UITrainStopHex>();
                stopHex.stopSelected += OnTrainStationHexEvent;
            }
            return stopHex;
        }

        private void ReturnStopHex(UITrainStopHex item) {
            item.Clear();
            _poolStopsHex.Add(item);
        }

        private UITrainCargoHex GetCargoHex() {
            UITrainCargoHex cargo = null;
            if (_poolCargoStopHex.Count > 0) {
                cargo = _poolCargoStopHex[0];
                _poolCargoStopHex.RemoveAt(0);
                cargo.gameObject.SetActive(true);
            } else {
                // New cargo markers are parented to mapUI once; pooled ones keep that parent and
                // are only reactivated.
                var go = Instantiate(CargoHexTemplate);
                cargo = go.GetComponent<UITrainCargoHex>();
                cargo.transform.SetParent(mapUI, false);
            }
            return cargo;
        }

        private void ReturnCargoHex(UITrainCargoHex item) {
            item.gameObject.SetActive(false);
            item.Clear();
            _poolCargoStopHex.Add(item);
        }
    }
}
