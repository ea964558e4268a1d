/*
 * Holds the state of one playable map: tiles indexed both by row and column and by id, buildings
 * grouped into per-type lists, the trains, and the player's cash, keys, tech level and prestige
 * timer. Buildings enter through AddBuilding and leave through DeleteBuilding, which also create
 * or drop direct cargo links with the up to six neighbouring tiles and tell the trains about track
 * changes. TickUpdate runs one simulation step over trains and buildings, using cached list counts
 * that the add, delete and train methods keep current. Loading must call Deserialize, which builds
 * tiles and then buildings, before DeserializeFinalize, which loads trains, rebuilds neighbour
 * links and restores scalar values, because trains and cargo look up buildings in an id table that
 * exists only between those two calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using meldenex.assets.values;
using meldenex.industry;
using meldenex.industry.transport;
using meldenex.resources;
using meldenex.utils;
using meldenex.control;
using meldenex.serialize;

namespace meldenex.data.location
{
    /// <summary>
    /// Base map: the area lookups and InitMap are empty virtual members that return null or do
    /// nothing here, so any area-dependent path, such as loading tiles, needs an override that
    /// returns real areas.
    /// </summary>
    public class Map : ITickable, ISerializable
    {

        /// <summary>
        /// The constructor does not assign this; CreateTile, AddBuilding for extractors and
        /// factories, IncreaseTechLevel, Serialize and DeserializeFinalize all call into it, so it
        /// has to be set before any of them run.
        /// </summary>
        public MapValues mapValues;
        #region PUBLIC VARS
        /// <summary>
        /// These lists are the authoritative building registry; AddBuilding and DeleteBuilding are
        /// the only methods here that change them, and they keep the matching cached counts in
        /// step.
        /// </summary>
        public List<LaunchPad> launchBuildings;
        public List<Warehouse> warehouseBuildings;
        public List<Fabricator> fabricatorBuildings;
        public List<ExtractorBuilding> extractorsBuildings;
        public List<Metropolis> metropolisBuildings;
        public List<FactoryBuilding> factoryBuildings;
        public List<TrainTracks> trainTracks;
        public List<TrainStation> trainStations;
        public List<Train> trains;

        /// <summary>
        /// Row number, then column number, then tile. GetRow creates an empty inner dictionary for
        /// any row it is asked about, so even plain lookups can add rows to this outer dictionary.
        /// </summary>
        public Dictionary<int, Dictionary<int, Tile>> tiles;
        /// <summary>
        /// The same tiles keyed by tile id; saved buildings, tracks, train routes, paths and cargo
        /// refer to tiles only through these ids.
        /// </summary>
        public Dictionary<int, Tile> idTiles;

        public Dictionary<int, Dictionary<int, Area>> areas;
        /// <summary>
        /// Read by unlockedAreas; no method in this class adds entries to it.
        /// </summary>
        public Dictionary<int, Area> idAreas;

        public double rocketsLaunched;
        public double lifeTimeCash;
        /// <summary>
        /// Both cash values use the anti-cheat library's ObscuredDouble; AddCash adds plain doubles
        /// to them and Serialize casts them back to double before writing.
        /// </summary>
        public ObscuredDouble cashSession;
        public ObscuredDouble cash;
        public double specialCash;
        public double lastSpecialLimit;
        /// <summary>
        /// Derived value, recomputed by UpdateBoost from boostLevels, never set directly.
        /// </summary>
        public float boost;
        public int keys;
        public int keysSession;
        /// <summary>
        /// Stays at the default DateTime.MinValue until a save is loaded or LastSaveSeconds runs;
        /// it is saved as a string of ticks.
        /// </summary>
        public DateTime lastTimeStamp;

        public int TechPerRocket = 75;
        public int seed;
        public int techLevel;
        public int resets;
        /// <summary>
        /// Saved and loaded under the BoostMultiplier key; changing it has no effect on boost until
        /// UpdateBoost runs.
        /// </summary>
        public int boostLevels;

        /// <summary>
        /// Reset to zero at the start of every TickUpdate and rebuilt from factory and extractor
        /// management values during that tick.
        /// </summary>
        public double moneyPS;
        public MapAreaType mapArea;

        public DateTime lastPrestige;
        #endregion

        /// <summary>
        /// Building id to building, filled by the Load methods for factories, fabricators,
        /// warehouses, launch pads and extractors only; train cargo and stops resolve their source
        /// and target ids through it, and DeserializeFinalize sets it back to null.
        /// </summary>
        protected Dictionary<int, Building> idBuildings;

        /// <summary>
        /// Round-robin cursor into trains used by UpdateTrainStops, so that successive calls visit
        /// different trains.
        /// </summary>
        private int trainIdx;
        /// <summary>
        /// fbL, fL, eL, sL, mL and wL hold the Count of their building lists so the tick loops skip
        /// the property call; AddBuilding, DeleteBuilding and the recovery step in TickUpdate
        /// refresh them. Tracks and launch pads have no cached count.
        /// </summary>
        protected int fbL;
        protected int fL;
        protected int eL;
        protected int sL;
        protected int mL;
        /// <summary>
        /// Unlike the other counts this holds the last valid index, Count - 1, so it is -1 with no
        /// trains and every train loop runs from trL down to 0.
        /// </summary>
        protected int trL;
        protected int wL;

        /// <summary>
        /// Path finder built over this map in the constructor; FindPath delegates to it.
        /// </summary>
        protected AStar astar;

        /// <summary>
        /// Set through SetLoading: true from the start of Deserialize until DeserializeFinalize
        /// finishes loading trains.
        /// </summary>
        protected bool loading;

        /// <summary>
        /// Counts the areas in idAreas whose explored flag is set; it is recomputed on each read,
        /// and an empty idAreas gives 0.
        /// </summary>
        public int unlockedAreas
        {
            get
            {
                int count = 0;
                foreach (KeyValuePair<int, Area> pair in idAreas)
                {
                    if (pair.Value.explored)
                        count++;
                }
                return count;
            }
        }

        #region INIT & DESERIALIZE THE MAP

        /*
         * This function is in charge of setting the initial value of a map but required the map to be already
         * serialized. The initial deserialization may change the base game variables and give a map the proper initial boost. 
         */ 
        public Map(int seed, MapAreaType mapArea)
        {
            // Creates empty containers and starting values only; no tiles or buildings exist until
            // a subclass or Deserialize adds them.
            this.seed = seed;
            this.mapArea = mapArea;

            tiles = new Dictionary<int, Dictionary<int, Tile>>();
            idTiles = new Dictionary<int, Tile>();
            idAreas = new Dictionary<int, Area>();
            areas = new Dictionary<int, Dictionary<int, Area>>();

            launchBuildings = new List<LaunchPad>();
            fabricatorBuildings = new List<Fabricator>();
            warehouseBuildings = new List<Warehouse>();
            extractorsBuildings = new List<ExtractorBuilding>();
            metropolisBuildings = new List<Metropolis>();
            factoryBuildings = new List<FactoryBuilding>();
            trainTracks = new List<TrainTracks>();
            trainStations = new List<TrainStation>();
            trains = new List<Train>();
            astar = new AStar(this);

            lifeTimeCash = 0d;
            cashSession = 0d;
            cash = 0d;
            // Starts one day in the past, so the prestige timer already has a day elapsed on a
            // fresh map.
            lastPrestige = DateTime.Now - TimeSpan.FromDays(1);
            
            techLevel = 1;
            boostLevels = 1;
            
            trainIdx = 0;
            // No trains yet, so the train loops in TickUpdate and elsewhere run zero times.
            trL = -1;

            // With boostLevels at 1 this sets boost to 1.001.
            UpdateBoost();
        }

        /// <summary>
        /// Empty in this class; it does nothing unless overridden.
        /// </summary>
        public virtual void InitMap()
        {

        }
        #endregion

        /// <summary>
        /// The same amount goes into cash, cashSession and lifeTimeCash. With useTVBoost, 100 and a
        /// boostGoldMultiplier of 2 adds 200 to each of the three; a negative amount lowers all
        /// three, including lifetime cash.
        /// </summary>
        public void AddCash(double amount, bool useTVBoost)
        {
            if (useTVBoost)
                amount *= GameControl.game.gameData.boostGoldMultiplier;
            cash += amount;
            cashSession += amount;
            lifeTimeCash += amount;
        }

        /// <summary>
        /// Returns the whole seconds since lastTimeStamp and then moves lastTimeStamp to now, so
        /// two calls in a row return the elapsed time and then about 0. The fraction is dropped by
        /// the int cast.
        /// </summary>
        public int LastSaveSeconds()
        {
            double result = 0;
            // The default DateTime.MinValue fails this test, so a map that was never stamped
            // reports 0 seconds rather than a huge span.
            if (lastTimeStamp > DateTime.MinValue && lastTimeStamp < DateTime.MaxValue) { //in case is not initialized
                result = DateTime.Now.Subtract(lastTimeStamp).TotalSeconds;
            }
            lastTimeStamp = DateTime.Now;
            return (int)result;
        }

        public void SetLoading(bool value)
        {
            loading = value;
        }

        public void UpdateBoost()
        {
            // Each boost level adds one tenth of a percent: boostLevels 250 gives 1.0 + 0.25 =
            // 1.25.
            boost = 1.0f + (boostLevels * 0.001f);
        }
        /*
         * Used if you want to boost the map by a certain amoutn of seconds
         */ 
        public void ReducePrestigeTime(int seconds)
        {
            // Moving the prestige time earlier makes it look as if that many more seconds have
            // passed since the last prestige.
            lastPrestige -= TimeSpan.FromSeconds(seconds);
        }
        /*
         * Used if you want to reset your prestige (i.e after a rocket launch)
         */ 
        public void ResetPrestigeTime()
        {
            lastPrestige = DateTime.Now;
        }

        #region UPDATE & TICK
        /// <summary>
        /// One simulation step in three independent phases: train departures and unloading, then
        /// building ticks, then train movement. Each phase has its own catch that logs locally and
        /// to gameSparks, so a failure in one phase does not stop the others.
        /// </summary>
        public void TickUpdate()
        {
            moneyPS = 0;

            try
            {
                // A train that has stopped but has a path is restarted before unloading is
                // checked. A throw here skips the rest of this loop for the remaining lower-index
                // trains in this tick.
                for (int i = trL; i >= 0; --i)
                {
                    Train train = trains[i];

                    if (train.stopped && train.hasPath)
                        train.StartTrip();

                    train.CheckForUnloadCargo();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Error in CheckForUnloadCargo");
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }

            // Buildings tick in a fixed order: warehouses, fabricators, metropolis buildings,
            // factories, extractors. Each loop runs from the last cached index down to 0.
            try
            {
                for (int i = wL - 1; i >= 0; --i)
                {
                    warehouseBuildings[i].TickUpdate();
                }

                for (int i = fbL - 1; i >= 0; --i)
                {
                    fabricatorBuildings[i].TickUpdate();
                }

                for (int i = mL - 1; i >= 0; --i)
                {
                    metropolisBuildings[i].TickUpdate();
                }


                // Only factories and extractors add to moneyPS; if a building throws, moneyPS
                // holds only the sum reached before the failure.
                for (int i = fL - 1; i >= 0; --i)
                {
                    factoryBuildings[i].TickUpdate();
                    moneyPS += factoryBuildings[i].management.GetMoneyPS();
                }

                for (int i = eL - 1; i >= 0; --i)
                {
                    extractorsBuildings[i].TickUpdate();
                    moneyPS += extractorsBuildings[i].management.GetMoneyPS();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Error in buildings update");
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);

                // After a failure the cached counts are reloaded from the lists, so if they had
                // drifted from the list sizes the next tick uses the correct bounds.
                wL = warehouseBuildings.Count;
                fbL = fabricatorBuildings.Count;
                mL = metropolisBuildings.Count;
                fL = factoryBuildings.Count;
                eL = extractorsBuildings.Count;
            }
            // Movement runs after the buildings, so trains act on the cargo state the buildings
            // produced in this same tick.
            try
            {
                for (int i = trL; i >= 0; --i)
                {
                    trains[i].TickUpdate();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Error in Train Tick");
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }

        }

        /// <summary>
        /// Calls OnTileUpdate on every tile in the row/column map, including empty rows created by
        /// GetRow, which simply contribute nothing.
        /// </summary>
        public void UpdateTiles()
        {
            foreach (KeyValuePair<int, Dictionary<int, Tile>> rows in tiles)
            {
                foreach (KeyValuePair<int, Tile> pair in rows.Value)
                {
                    pair.Value.OnTileUpdate();
                }
            }
        }

        /// <summary>
        /// Refreshes only trains that have a path and whose first route station is the given
        /// station; other trains are left untouched.
        /// </summary>
        public void UpdateTrainValues(TrainStation station)
        {
            Train t;
            for (int i = trL; i >= 0; --i)
            {
                t = trains[i];
                if (t.hasPath && t.route[0] == station)
                {
                    t.UpdateValues();
                }
            }
        }
        /// <summary>
        /// Spreads the stop updates over calls: each call advances the cursor, wrapping past trL to
        /// 0, and runs UpdateStops on the first train flagged updateTrainStops, then stops. At most
        /// 10 slots are checked per call, so with 3 trains the same trains can be seen more than
        /// once.
        /// </summary>
        public void UpdateTrainStops()
        {
            if (trL == -1)
                return;

            Train t;
            int ignores = 0;
            try
            {
                do
                {
                    // Example: with 3 trains (trL 2) and trainIdx 2, the increment gives 3, which
                    // is past trL, so the cursor wraps to index 0.
                    if (++trainIdx > trL)
                        trainIdx = 0;
                    t = trains[trainIdx];
                    if (t.updateTrainStops)
                    {
                        t.UpdateStops();
                        break;
                    }
                    ignores++;
                } while (ignores < 10);
            }
            catch (Exception)
            {
                // Any exception, such as the cursor being past the end after trains were removed,
                // puts the cursor back at the first train for the next call.
                trainIdx = 0;
                //Ignore the problem in case it exists
            }
        }

        #endregion

        #region BUILDINGS


        /// <summary>
        /// The area methods below are empty in this class and return null.
        /// </summary>
        public virtual void SetArea(Area area)
        {

        }

        public virtual Area GetAreaByLevel(int level)
        {
            return null;
        }

        public virtual Area GetArea(int row, int col)
        {
            return null;
        }

        public virtual Area GetAreaById(int aid)
        {
            return null;
        }

        /// <summary>
        /// Does nothing if the tile already holds a building. Otherwise the tile takes the
        /// building, it joins the list for its type with that list's count refreshed, and
        /// extractors and factories also register their resource type with mapValues.
        /// </summary>
        public virtual void AddBuilding(Tile tile, Building building, bool updateDirects = true)
        {
            if (tile.hasBuilding == false)
            {
                tile.AddBuilding(building);
                switch (building.type)
                {
                    case BuildingType.Extractor:
                        extractorsBuildings.Add(building as ExtractorBuilding);
                        eL = extractorsBuildings.Count;
                        mapValues.SetBuilding((building as ExtractorBuilding).resource.type);
                        break;
                    case BuildingType.Factory:
                        factoryBuildings.Add(building as FactoryBuilding);
                        fL = factoryBuildings.Count;
                        mapValues.SetBuilding((building as FactoryBuilding).resource.type);
                        break;
                    case BuildingType.Station:
                        trainStations.Add(building as TrainStation);
                        sL = trainStations.Count;
                        break;
                    case BuildingType.Tracks:
                        trainTracks.Add(building as TrainTracks);
                        break;
                    case BuildingType.Metropolis:
                        metropolisBuildings.Add(building as Metropolis);
                        mL = metropolisBuildings.Count;
                        break;
                    case BuildingType.Fabricator:
                        fabricatorBuildings.Add(building as Fabricator);
                        fbL = fabricatorBuildings.Count;
                        break;
                    case BuildingType.LaunchPad:
                        launchBuildings.Add(building as LaunchPad);
                        break;
                    case BuildingType.Warehouse:
                        warehouseBuildings.Add(building as Warehouse);
                        wL = warehouseBuildings.Count;
                        break;

                }
                // Loading passes false, because neighbours may not exist yet; DeserializeFinalize
                // later rebuilds all links through UpdateNeighboors.
                if (updateDirects)
                    UpdateDirectTransfers(tile, building);
            }
        }

        /// <summary>
        /// Wires direct cargo links between a newly placed building and each occupied neighbour in
        /// all six directions, in both directions, and tells trains about adjacent tracks. It first
        /// refreshes the building's own tile.
        /// </summary>
        public void UpdateDirectTransfers(Tile tile, Building building)
        {
            tile.OnTileUpdate();        //Update the tile to show highlighted graphs if something changed

            Tile tile2;
            Building b;
            ResourceType r;

            for (int i = 0; i < 6; ++i)
            {
                tile2 = Neighboor(tile, (Direction)i);
                if (tile2 != null && tile2.hasBuilding)
                {
                    b = tile2.building;
                    r = b.GetProductionType();

                    // A new warehouse chooses links by the neighbour's type, based on which
                    // resource types its storages hold.
                    if (building is Warehouse)
                    {
                        ResourceType ir;
                        Warehouse w = building as Warehouse;
                        switch (tile2.building.type)
                        {
                            case BuildingType.Metropolis:
                            case BuildingType.LaunchPad:
                                // Metropolis and launch pad neighbours get supplied from the
                                // warehouse only if it stores their first ingredient.
                                ir = (tile2.building as FactoryBuilding).factoryResource.ingredient1.type;
                                if (w.storages.ContainsKey(ir))
                                    w.AddDirectCargo(tile2.building);
                                break;
                            case BuildingType.Fabricator:
                                w.AddDirectCargo(tile2.building);
                                break;
                            case BuildingType.Factory:
                                // A factory neighbour is supplied if the warehouse stores either
                                // of its ingredients, the second only when doubleIngredients is
                                // set; separately, the factory delivers into the warehouse if the
                                // warehouse stores what the factory produces.
                                if (w.storages.ContainsKey((tile2.building as FactoryBuilding).factoryResource.ingredient1.type))
                                    w.AddDirectCargo(tile2.building);
                                else if (((tile2.building as FactoryBuilding).factoryResource.doubleIngredients) && w.storages.ContainsKey((tile2.building as FactoryBuilding).factoryResource.ingredient2.type))
                                    w.AddDirectCargo(tile2.building);
                                if (w.storages.ContainsKey(tile2.building.GetProductionType()))
                                    (tile2.building as ExtractorBuilding).AddDirectCargo(w);
                                break;
                            case BuildingType.Warehouse:
                                // Two adjacent warehouses link each way independently: this one
                                // feeds the neighbour if the neighbour stores any of this one's
                                // types, and the neighbour feeds this one if this one stores any
                                // of the neighbour's. Each loop stops at the first match, so each
                                // direction is linked at most once per pass.
                                for (int iz = w.storageTypes.Count - 1; iz >= 0; --iz)
                                {
                                    ir = w.storageTypes[iz];
                                    if ((tile2.building as Warehouse).storages.ContainsKey(ir))
                                    {
                                        w.AddDirectCargo(tile2.building);
                                        break;
                                    }
                                }
                                for (int iz = (tile2.building as Warehouse).storageTypes.Count - 1; iz >= 0; --iz)
                                {
                                    ir = (tile2.building as Warehouse).storageTypes[iz];
                                    if (w.storages.ContainsKey(ir))
                                    {
                                        (tile2.building as Warehouse).AddDirectCargo(w);
                                        break;
                                    }
                                }

                                break;
                            // An extractor neighbour delivers into the warehouse only if the
                            // warehouse stores the extractor's production type.
                            case BuildingType.Extractor:
                                if (w.storages.ContainsKey(tile2.building.GetProductionType()))
                                    (tile2.building as ExtractorBuilding).AddDirectCargo(w);
                                break;
                        }
                    }
                    else if (building is ExtractorBuilding && b.HasCraftingRequirement(building.GetProductionType()))
                    {
                        (building as ExtractorBuilding).AddDirectCargo(b);
                    }

                    // Reverse direction: a neighbouring warehouse always adds the new building as
                    // a direct cargo target, and a neighbouring extractor feeds it only if the new
                    // building needs the extractor's product r.
                    if (b is Warehouse)
                    {
                        (b as Warehouse).AddDirectCargo(building);
                    }
                    else if (b is ExtractorBuilding && building.HasCraftingRequirement(r))
                    {
                        (b as ExtractorBuilding).AddDirectCargo(building);
                    }


                    // Every train is told about the neighbouring track tile so it can take the new
                    // building into account, and that track tile is redrawn.
                    if (tile2.building is TrainTracks)
                    {
                        for (int m = trL; m >= 0; --m)
                        {
                            trains[m].TrackNeighboorAdded(tile2);
                        }
                        tile2.OnTileUpdate();
                    }

                    // A new track beside an existing track redraws the neighbour tile again so the
                    // two connect visually.
                    if (building is TrainTracks && tile2.building is TrainTracks)
                        tile2.OnTileUpdate();

                }
            }
        }


        /// <summary>
        /// The tile is cleared first, then the building leaves its type list and its neighbours
        /// lose their links to it. An empty tile does nothing.
        /// </summary>
        public virtual void DeleteBuilding(Tile tile)
        {
            if (tile.hasBuilding)
            {
                Building building = tile.building;
                tile.DeleteBuilding();
                switch (building.type)
                {
                    case BuildingType.Extractor:
                        DeleteTrackNeighboors(tile);
                        extractorsBuildings.Remove(building as ExtractorBuilding);
                        eL = extractorsBuildings.Count;
                        RemoveDirectNeighboors(tile, building);
                        break;
                    case BuildingType.Factory:
                        DeleteTrackNeighboors(tile);
                        factoryBuildings.Remove(building as FactoryBuilding);
                        fL = factoryBuildings.Count;
                        RemoveDirectNeighboors(tile, building);
                        break;
                    case BuildingType.Station:
                        Train t;
                        // Trains based at the removed station are removed through the game
                        // controller; walking from the highest index down keeps the remaining
                        // lower indexes valid while trains leave the list.
                        for (int i = trL; i >= 0; --i)
                        {
                            t = trains[i];
                            if (t.station == building)
                            {
                                GameControl.game.RemoveTrain(t);
                            }
                        }

                        trainStations.Remove(building as TrainStation);
                        sL = trainStations.Count;
                        // Every train is then told that the tracks on the station's tile are gone.
                        DeleteTracks(building as TrainTracks, building.tile);
                        break;
                    case BuildingType.Tracks:
                        trainTracks.Remove(building as TrainTracks);
                        DeleteTracks(building as TrainTracks, building.tile);
                        break;
                    case BuildingType.LaunchPad:
                        DeleteTrackNeighboors(tile);
                        launchBuildings.Remove(building as LaunchPad);
                        RemoveDirectNeighboors(tile, building);
                        break;
                    case BuildingType.Fabricator:
                        DeleteTrackNeighboors(tile);
                        fabricatorBuildings.Remove(building as Fabricator);
                        fbL = fabricatorBuildings.Count;
                        RemoveDirectNeighboors(tile, building);
                        break;
                    case BuildingType.Warehouse:
                        DeleteTrackNeighboors(tile);
                        warehouseBuildings.Remove(building as Warehouse);
                        wL = warehouseBuildings.Count;
                        RemoveDirectNeighboors(tile, building);
                        break;
                }
            }
        }

        /// <summary>
        /// Only neighbouring extractors and warehouses hold direct cargo links, so only they are
        /// told to drop the removed building.
        /// </summary>
        public void RemoveDirectNeighboors(Tile tile, Building building)
        {
            Tile tile2;
            for (int i = 0; i < 6; ++i)
            {
                tile2 = Neighboor(tile, (Direction)i);
                if (tile2 != null && tile2.hasBuilding && tile2.building is ExtractorBuilding)
                {
                    (tile2.building as ExtractorBuilding).RemoveDirectCargo(building);
                }
                else if (tile2 != null && tile2.hasBuilding && tile2.building is Warehouse)
                {
                    (tile2.building as Warehouse).RemoveDirectCargo(building);
                }
            }
        }

        /// <summary>
        /// For each adjacent track tile, every train is told the track lost this neighbour, and
        /// that track tile is redrawn.
        /// </summary>
        public void DeleteTrackNeighboors(Tile tile)
        {
            Tile tile2;
            for (int i = 0; i < 6; ++i)
            {
                tile2 = Neighboor(tile, (Direction)i);
                if (tile2 != null && tile2.hasBuilding && tile2.building is TrainTracks)
                {
                    for (int m = trL; m >= 0; --m)
                    {
                        trains[m].TrackNeighboorDeleted(tile2.building.tile, tile);
                    }
                    tile2.OnTileUpdate();
                }
            }
        }
        #endregion

        /// <summary>
        /// Both the persistent and the per-session key totals go up by one.
        /// </summary>
        public void AddKey()
        {
            keys++;
            keysSession++;
        }

        /// <summary>
        /// The level is raised by one and then passed through NormalizeTechLevel, which writes the
        /// adjusted value back into techLevel before the unlocked content is updated for it.
        /// </summary>
        public void IncreaseTechLevel()
        {
            techLevel++;
            mapValues.NormalizeTechLevel(techLevel, out techLevel);
            mapValues.UpdateUnlocked(techLevel);
        }

        /// <summary>
        /// Lets each train react to the removed tracks at the given tile.
        /// </summary>
        public void DeleteTracks(TrainTracks tracks, Tile tile)
        {
            for (int i = trL; i >= 0; --i)
            {
                trains[i].TracksDeleted(tile, tracks);
            }
        }
        /// <summary>
        /// Rebuilds direct links for every extractor, factory, fabricator, warehouse and metropolis
        /// building, in that order; it is used after loading, when buildings were added without
        /// link updates.
        /// </summary>
        public virtual void UpdateNeighboors()
        {
            int e = eL - 1;
            for (; e >= 0; --e)
            {
                UpdateNeighboor(extractorsBuildings[e]);
            }
            int f = fL - 1;
            for (; f >= 0; --f)
            {
                UpdateNeighboor(factoryBuildings[f]);
            }
            int fb = fbL - 1;
            for (; fb >= 0; --fb)
            {
                UpdateNeighboor(fabricatorBuildings[fb]);
            }

            int w = wL - 1;
            for (; w >= 0; --w)
            {
                UpdateNeighboor(warehouseBuildings[w]);
            }

            int m = mL - 1;
            for (; m >= 0; --m)
            {
                UpdateNeighboor(metropolisBuildings[m]);
            }
        }

        /// <summary>
        /// Link pass for one existing building over its six neighbours. The warehouse rules match
        /// UpdateDirectTransfers; the other branches only cover extractor-to-factory,
        /// factory-from-extractor, fabricator-from-factory and train notification for tracks. Every
        /// occupied neighbour tile is redrawn.
        /// </summary>
        public virtual void UpdateNeighboor(Building building)
        {
            Tile tile = building.tile;
            Tile tile2;
            ResourceType r;
            FactoryBuilding fb;
            ExtractorBuilding eb;
            for (int i = 0; i < 6; ++i)
            {
                tile2 = Neighboor(tile, (Direction)i);
                if (tile2 != null && tile2.hasBuilding)
                {
                    if (building is Warehouse)
                    {
                        Warehouse w = building as Warehouse;
                        switch (tile2.building.type)
                        {
                            case BuildingType.Metropolis:
                            case BuildingType.LaunchPad:
                                r = (tile2.building as FactoryBuilding).factoryResource.ingredient1.type;
                                if (w.storages.ContainsKey(r))
                                    w.AddDirectCargo(tile2.building);
                                break;
                            case BuildingType.Fabricator:
                                w.AddDirectCargo(tile2.building);
                                break;
                            case BuildingType.Factory:
                                if (w.storages.ContainsKey((tile2.building as FactoryBuilding).factoryResource.ingredient1.type))
                                    w.AddDirectCargo(tile2.building);
                                else if (((tile2.building as FactoryBuilding).factoryResource.doubleIngredients) && w.storages.ContainsKey((tile2.building as FactoryBuilding).factoryResource.ingredient2.type))
                                    w.AddDirectCargo(tile2.building);
                                if (w.storages.ContainsKey(tile2.building.GetProductionType()))
                                    (tile2.building as ExtractorBuilding).AddDirectCargo(w);
                                break;
                            case BuildingType.Warehouse:
                                for (int iz = w.storageTypes.Count - 1; iz >= 0; --iz)
                                {
                                    r = w.storageTypes[iz];
                                    if ((tile2.building as Warehouse).storages.ContainsKey(r))
                                    {
                                        w.AddDirectCargo(tile2.building);
                                        break;
                                    }
                                }
                                for (int iz = (tile2.building as Warehouse).storageTypes.Count - 1; iz >= 0; --iz)
                                {
                                    r = (tile2.building as Warehouse).storageTypes[iz];
                                    if (w.storages.ContainsKey(r))
                                    {
                                        (tile2.building as Warehouse).AddDirectCargo(w);
                                        break;
                                    }
                                }

                                break;
                            case BuildingType.Extractor:
                                if (w.storages.ContainsKey(tile2.building.GetProductionType()))
                                    (tile2.building as ExtractorBuilding).AddDirectCargo(w);
                                break;

                        }
                    }
                    else if (building is ExtractorBuilding)
                    {
                        // An extractor feeds a neighbouring factory only if that factory needs the
                        // extractor's resource type.
                        if (tile2.building is FactoryBuilding)
                        {
                            fb = tile2.building as FactoryBuilding;
                            if (fb.HasCraftingRequirement((building as ExtractorBuilding).resource.type))
                                (building as ExtractorBuilding).AddDirectCargo(fb);
                        }

                        if (building is FactoryBuilding && tile2.building is ExtractorBuilding)
                        {
                            eb = tile2.building as ExtractorBuilding;
                            if ((building as FactoryBuilding).HasCraftingRequirement(eb.resource.type))
                                eb.AddDirectCargo(building as FactoryBuilding);
                        }

                    }
                    else if (building is Fabricator)        //Is fabricator
                    {
                        // A neighbouring factory delivers into the fabricator when the fabricator
                        // needs the factory's resource type.
                        if (tile2.building is FactoryBuilding)
                        {
                            fb = tile2.building as FactoryBuilding;
                            if (building.HasCraftingRequirement(fb.resource.type))
                                fb.AddDirectCargo(building);
                        }
                    }
                    else if (building is TrainTracks)
                    {

                        // A track building notifies the trains with its own tile once per occupied
                        // neighbour, so a track with three built neighbours notifies each train
                        // three times.
                        for (int m = trL; m >= 0; --m)
                        {
                            trains[m].TrackNeighboorAdded(building.tile);
                        }
                    }

                    // The neighbour is redrawn whether or not a link was made.
                    tile2.OnTileUpdate();
                }
            }
        }

        /// <summary>
        /// Train additions and removals must go through these methods so that trL stays at Count -
        /// 1.
        /// </summary>
        public virtual void AddTrain(Train train)
        {
            trains.Add(train);
            trL = trains.Count - 1;
        }

        public virtual void RemoveTrain(Train train)
        {
            trains.Remove(train);
            trL = trains.Count - 1;
        }

        /// <summary>
        /// If no resource is supplied, mapValues generates one for the tile; a supplied resource is
        /// used as it stands.
        /// </summary>
        public virtual Tile CreateTile(TileType type, Coords coords, TileResource manualResource = null)
        {
            Tile tile = new Tile(type, coords, manualResource);
            if (manualResource == null)
                mapValues.CreateResource(tile);

            return tile;
        }

        public List<Tile> FindPath(Tile start, Tile end)
        {
            return astar.FindPath(start, end);
        }

        /// <summary>
        /// Moves a copy of the coordinates one step in the given direction and looks that up; it
        /// returns null when the map has no tile there.
        /// </summary>
        public Tile Neighboor(Tile tile, Direction direction)
        {
            int row = tile.coords.row;
            int col = tile.coords.col;
            Coords.Neighboor(ref row, ref col, direction);

            return GetTile(row, col);
        }

        /// <summary>
        /// Returns null for a missing column; a missing row is created empty by GetRow, so that
        /// lookup also yields null.
        /// </summary>
        public Tile GetTile(int row, int col)
        {
            Dictionary<int, Tile> colTiles = GetRow(row);
            if (colTiles.ContainsKey(col) == false)
                return null;
            return GetRow(row)[col];
        }

        public Tile GetTileById(int id)
        {
            if (idTiles.ContainsKey(id))
            {
                return idTiles[id];
            }
            return null;
        }

        /// <summary>
        /// Only fills an empty or null slot and then indexes the tile by id. An occupied slot is
        /// kept, only a log line is written, and the new tile is not added to idTiles here.
        /// </summary>
        public void SetTile(Tile tile)
        {
            if (GetRow(tile.coords.row).ContainsKey(tile.coords.col) == false || GetRow(tile.coords.row)[tile.coords.col] == null)
            {
                GetRow(tile.coords.row)[tile.coords.col] = tile;

                idTiles[tile.id] = tile;
            }
            else
            if ((GetRow(tile.coords.row)[tile.coords.col] != null))
                Debug.Log("Tile already exists!");
        }


        /// <summary>
        /// Creates and stores an empty row on first access, so callers never get null back.
        /// </summary>
        protected Dictionary<int, Tile> GetRow(int row)
        {
            if (tiles.ContainsKey(row) == false)
                tiles[row] = new Dictionary<int, Tile>();
            return tiles[row];
        }

        #region Serialize

        /// <summary>
        /// Builds a dictionary of plain values for saving. Static id counters, timestamps as tick
        /// strings, money, keys and tech level come first, then one list per building type, tracks
        /// as compact strings, trains, and finally the tiles.
        /// </summary>
        public virtual Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> serialized = new Dictionary<string, object>()
            {
                { Fields.TIIDC, Tile.IDCOUNT},
                { Fields.TRIDC, Train.IDCOUNT},
                { Fields.BIIDC, Building.IDCOUNT},
                { Fields.LastTimeStamp, lastTimeStamp.Ticks.ToString()},
                { Fields.LastPrestigeTime, lastPrestige.Ticks.ToString()},
                { Fields.Seed, seed},
                { Fields.Resets, resets},
                { Fields.LifeTimeCash, lifeTimeCash },
                { Fields.RocketsLaunched, rocketsLaunched},
                { Fields.CashSession, (double)cashSession},
                { Fields.Cash, (double)cash},
                { Fields.LastCashSpecial, lastSpecialLimit },
                { Fields.CashSpecial, specialCash },
                { Fields.BoostMultiplier, boostLevels},
                { Fields.Keys, keys},
                { Fields.KeysSession, keysSession }          
            };
            // This also writes the normalized level back into the techLevel field, so saving can
            // change the live value.
            mapValues.NormalizeTechLevel(techLevel, out techLevel);
            serialized.Add(Fields.TechLevel, techLevel);

            int len = extractorsBuildings.Count;
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>(len);

            int i;
            for (i = 0; i < len; ++i)
            {
                list.Add(extractorsBuildings[i].Serialize());
            }
            serialized.Add(Fields.Extractors, list);


            len = factoryBuildings.Count;
            list = new List<Dictionary<string, object>>(len);
            for (i = 0; i < len; ++i)
            {
                list.Add(factoryBuildings[i].Serialize());
            }
            serialized.Add(Fields.Factories, list);


            len = fabricatorBuildings.Count;
            list = new List<Dictionary<string, object>>(len);
            for (i = 0; i < len; ++i)
            {
                list.Add(fabricatorBuildings[i].Serialize());
            }
            serialized.Add(Fields.Fabricators, list);

            len = warehouseBuildings.Count;
            list = new List<Dictionary<string, object>>(len);
            for (i = 0; i < len; ++i)
            {
                list.Add(warehouseBuildings[i].Serialize());
            }
            serialized.Add(Fields.Warehouses, list);

            len = launchBuildings.Count;
            list = new List<Dictionary<string, object>>(len);
            for (i = 0; i < len; ++i)
            {
                list.Add(launchBuildings[i].Serialize());
            }
            serialized.Add(Fields.LaunchPad, list);

            string[] trainTracksArr;

            len = trainTracks.Count;

            trainTracksArr = new string[len];
            for (i = 0; i < len; ++i)
            {
                // Each track is saved as "tileId,trackId", for example "42,17"; LoadTracks splits
                // on the comma and reads the two numbers in that order.
                trainTracksArr[i] = trainTracks[i].tile.id + "," + trainTracks[i].id;
            }
            serialized.Add(Fields.TrainTracks, trainTracksArr);

            len = trainStations.Count;
            list = new List<Dictionary<string, object>>(len);
            for (i = 0; i < len; ++i)
            {
                list.Add(trainStations[i].Serialize());
            }
            serialized.Add(Fields.TrainStations, list);


            len = trains.Count;
            list = new List<Dictionary<string, object>>(len);
            for (i = 0; i < len; ++i)
            {
                list.Add(trains[i].Serialize());
            }
            serialized.Add(Fields.Trains, list);

            // Tiles flagged modified are saved as full dictionaries; all the others are written
            // into one string as eight fields each.
            List<object> proceduralTiles = new List<object>();
            StringBuilder sb = new StringBuilder(string.Empty);

            Tile tile;
            foreach (KeyValuePair<int, Tile> pair in idTiles)
            {
                tile = pair.Value;
                if (tile.modified)//Has heavy data modified
                {
                    proceduralTiles.Add(tile.Serialize());
                }
                else            //No heavy data (procedural based), only modified tiles will have heavy data
                {
                    // Field order is id, area id, type, graphic variation, resource type, row,
                    // col, friendliness level; LoadRawTiles reads the same order. A tile with id
                    // 5, area 2, type 1, variation 0, resource 3, row 4, col 7 and friendliness 0
                    // becomes "5,2,1,0,3,4,7,0,".
                    sb.Append(tile.id + ",");
                    sb.Append(tile.area.id + ","); //Current area where the tile exists
                    sb.Append((int)tile.type + ",");   //Type is related to the graphics of the tile (texture mostly)
                    sb.Append(tile.graphicVariation + ",");    //Allows for differents textures of the same tile type
                    sb.Append((int)tile.resource.type + ","); //What type of resource is in the tile (iron,gold,...)
                    sb.Append(tile.coords.row + ",");          //tile coordenates
                    sb.Append(tile.coords.col + ",");          //tile coordenates
                    sb.Append(tile.friendlinessLevel + ",");   //Used for aliens to secure some tiles first                    
                }
            }
            //Save raw tiles in a string in order to decrease a lot the amount of heap memory requested. Android GC has problems with that
            if (sb != null && sb.Length > 2)
            {
                // Drops the trailing comma so the split on load produces exactly eight entries per
                // tile; with no unmodified tiles the RawTiles key is left out.
                sb.Remove(sb.Length - 1, 1);
                serialized.Add(Fields.RawTiles, sb.ToString());
            }
            serialized.Add(Fields.Tiles, proceduralTiles);

            return serialized;
        }

        /// <summary>
        /// First loading phase: a fresh building id table is created, then tiles and buildings are
        /// rebuilt. Tiles must come before buildings because every building finds its tile by id in
        /// idTiles; trains and scalar values wait for DeserializeFinalize.
        /// </summary>
        public virtual void Deserialize(Dictionary<string, object> data)
        {
            idBuildings = new Dictionary<int, Building>();
            SetLoading(true);

            object obj;

            //For non procedural tiles 
            if (data.TryGetValue(Fields.Tiles, out obj))
                LoadTiles(obj as List<object>);

            if (data.TryGetValue(Fields.RawTiles, out obj))
                LoadRawTiles(obj as string);

            // Buildings are placed without link updates; factories, fabricators, warehouses,
            // launch pads and extractors are recorded in idBuildings for trains to resolve, while
            // tracks and stations are not.
            if (data.TryGetValue(Fields.Factories, out obj))
                LoadFactories(obj as List<object>);

            if (data.TryGetValue(Fields.Fabricators, out obj))
                LoadFabricators(obj as List<object>);

            if (data.TryGetValue(Fields.Warehouses, out obj))
                LoadWarehouses(obj as List<object>);

            if (data.TryGetValue(Fields.LaunchPad, out obj))
                LoadLaunchPads(obj as List<object>);

            if (data.TryGetValue(Fields.Extractors, out obj))
                LoadExtractors(obj as List<object>);

            if (data.TryGetValue(Fields.TrainTracks, out obj))
                LoadTracks(obj as List<object>);

            if (data.TryGetValue(Fields.TrainStations, out obj))
                LoadStations(obj as List<object>);
        }

        //Deserialize stuff than depend on the loading of several buildings at the same time
        public virtual void DeserializeFinalize(Dictionary<string, object> data)
        {
            // Second loading phase; it relies on Deserialize having created idBuildings and the
            // buildings.
            object obj;

            // Trains are only loaded when at least one station exists; otherwise the saved trains
            // are left out.
            if (trainStations.Count > 0 && data.TryGetValue(Fields.Trains, out obj))
                LoadTrains(obj as List<object>);

            trainIdx = 0;
            SetLoading(false);

            // Runs after loading is switched off, so the links skipped while placing buildings are
            // created now for the whole map.
            UpdateNeighboors();

            // The static counters are written after every tile, building and train of this load
            // has been created, so they end at the saved values whatever construction did to them.
            if (data.TryGetValue(Fields.TIIDC, out obj)) Tile.IDCOUNT = Convert.ToInt32(obj);
            if (data.TryGetValue(Fields.TRIDC, out obj)) Train.IDCOUNT = Convert.ToInt32(obj);
            if (data.TryGetValue(Fields.BIIDC, out obj)) Building.IDCOUNT = Convert.ToInt32(obj);

            if (data.TryGetValue(Fields.Seed, out obj)) seed = Convert.ToInt32(obj);

            if (data.TryGetValue(Fields.Resets, out obj)) resets = Convert.ToInt32(obj);

            if (data.TryGetValue(Fields.LastTimeStamp, out obj)) lastTimeStamp = new DateTime(Convert.ToInt64(obj));

            if (data.TryGetValue(Fields.LastPrestigeTime, out obj)) lastPrestige = new DateTime(Convert.ToInt64(obj));

            // A save without a tech level starts at 1, and the value is normalized by mapValues
            // either way.
            if (data.TryGetValue(Fields.TechLevel, out obj)) techLevel = Convert.ToInt32(obj);
            else techLevel = 1;//old version saved file
            mapValues.NormalizeTechLevel(techLevel, out techLevel);

            if (data.TryGetValue(Fields.LifeTimeCash, out obj)) lifeTimeCash = Convert.ToDouble(obj);
            if (data.TryGetValue(Fields.RocketsLaunched, out obj)) rocketsLaunched = Convert.ToDouble(obj);
            if (data.TryGetValue(Fields.CashSession, out obj)) cashSession = Convert.ToDouble(obj);
            if (data.TryGetValue(Fields.Cash, out obj)) cash = Convert.ToDouble(obj);
            if (data.TryGetValue(Fields.LastCashSpecial, out obj)) lastSpecialLimit = Convert.ToDouble(obj);
            if (data.TryGetValue(Fields.CashSpecial, out obj)) specialCash = Convert.ToDouble(obj);
            if (data.TryGetValue(Fields.BoostMultiplier, out obj))
            {
                boostLevels = Convert.ToInt32(obj);
                UpdateBoost();
            }

            // Saved tech points are added to the game data total rather than replacing it.
            if (data.TryGetValue(Fields.TechPoints, out obj))
            {
                GameControl.game.gameData.techPoints += Convert.ToDouble(obj);
            }

            if (data.TryGetValue(Fields.Keys, out obj))
                keys = Convert.ToInt32(obj);

            if (data.TryGetValue(Fields.KeysSession, out obj))
                keysSession = Convert.ToInt32(obj);
           
            // The id table is released here, so any lookup that needs it must happen before this
            // point.
            if (idBuildings != null)
            {
                idBuildings.Clear();
                idBuildings = null;
            }
            mapValues.UpdateUnlocked(techLevel);

        }

        /// <summary>
        /// Each entry is a full tile dictionary. Its area id, stored under AreaType, is resolved
        /// with GetAreaById, so that method must return a real area.
        /// </summary>
        private void LoadTiles(List<object> objList)
        {
            int l = objList.Count;
            for (int i = 0; i < l; ++i)
            {
                Dictionary<string, object> objData = objList[i] as Dictionary<string, object>;
                TileType tileType = (TileType)Convert.ToInt32(objData[Fields.TileType]);
                int row = Convert.ToInt32(objData[Fields.Row]);
                int col = Convert.ToInt32(objData[Fields.Col]);
                Tile tile;
                // A resource dictionary, stored under the Type key, carries its own type; the tile
                // then uses it as a manual resource, so CreateTile does not generate a new one.
                if (objData.ContainsKey(Fields.Type))//Has resource
                {
                    Dictionary<string, object> objResource = objData[Fields.Type] as Dictionary<string, object>;
                    ResourceType resourceType = (ResourceType)Convert.ToInt32(objResource[Fields.Type]);

                    TileResource r = new TileResource(resourceType, 0);
                    r.Deserialize(objResource);
                    tile = CreateTile(tileType, new Coords(row, col), r);
                }
                else
                {
                    tile = CreateTile(tileType, new Coords(row, col), null);
                }

                tile.Deserialize(objData);

                SetTile(tile);

                // The tile is indexed by id again after SetTile, so even a tile whose slot was
                // already taken can still be found by its id.
                GetAreaById(Convert.ToInt32(objData[Fields.AreaType])).AddTile(tile);
                idTiles[tile.id] = tile; //Add tile into map
            }
        }

        /// <summary>
        /// Reads the compact string written by Serialize, eight comma-separated fields per tile.
        /// </summary>
        private void LoadRawTiles(string rawTiles)
        {
            string[] arrRaws = rawTiles.Split(',');
            // Integer division drops any incomplete group: 17 entries give 2 tiles, and the 17th
            // entry is ignored.
            int tilesAmount = arrRaws.Length / 8;
            int offset;

            int id;
            int areaId;
            TileType type;
            int graphVar;
            ResourceType resource;
            int row;
            int col;
            int frLevel;
            Tile tile;

            for (int i = 0; i < tilesAmount; ++i)
            {
                offset = i * 8;
                id = int.Parse(arrRaws[offset]);
                areaId = int.Parse(arrRaws[offset + 1]);
                type = (TileType)Convert.ToInt32(arrRaws[offset + 2]);
                graphVar = int.Parse(arrRaws[offset + 3]);
                resource = (ResourceType)Convert.ToInt32(arrRaws[offset + 4]);
                row = int.Parse(arrRaws[offset + 5]);
                col = int.Parse(arrRaws[offset + 6]);
                frLevel = int.Parse(arrRaws[offset + 7]);

                tile = CreateTile(type, new Coords(row, col), null);
                // CreateTile first generates a resource, and SetBaseResource then replaces it with
                // the saved type. The id, graphic variation and friendliness level are overwritten
                // after construction.
                mapValues.SetBaseResource(tile, resource);
                tile.id = id;
                tile.graphicVariation = graphVar;
                tile.friendlinessLevel = frLevel;

                SetTile(tile);

                GetAreaById(areaId).AddTile(tile);
                idTiles[tile.id] = tile; //Add tile into map
            }
        }

        /// <summary>
        /// Rebuilds factories from last to first. One catch wraps the whole loop, so an entry that
        /// throws, for example for an unknown tile id, ends the load of the entries still to come
        /// and is only logged remotely.
        /// </summary>
        private void LoadFactories(List<object> objs)
        {
            if (objs == null)
                return;

            try
            {
                Dictionary<string, object> facData;
                Tile tile;
                ResourceType resourceType;
                Building building;
                for (int i = objs.Count - 1; i >= 0; --i)
                {
                    facData = objs[i] as Dictionary<string, object>;

                    tile = idTiles[Convert.ToInt32(facData[Fields.TileId])];

                    resourceType = (ResourceType)Convert.ToInt32(facData[Fields.Type]);

                    // The production data comes from the tech values for the saved resource type;
                    // a type missing there throws and ends the loop.
                    building = new FactoryBuilding(tile, mapValues.techValues.resources[resourceType]);

                    building.Deserialize(facData);
                    AddBuilding(tile, building, false);
                    // Marks the tile as crafting this resource after the building has been placed.
                    tile.CraftingResource(resourceType);

                    idBuildings[building.id] = building;
                }
            }
            catch(Exception e)
            {
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Same pattern as LoadFactories: find the tile by id, build, deserialize, place without
        /// links and record the id.
        /// </summary>
        private void LoadFabricators(List<object> objs)
        {
            if (objs == null)
                return;
            try
            {
                Dictionary<string, object> facData;
                Tile tile;
                Building building;
                for (int i = objs.Count - 1; i >= 0; --i)
                {
                    facData = objs[i] as Dictionary<string, object>;

                    tile = idTiles[Convert.ToInt32(facData[Fields.TileId])];


                    building = new Fabricator(tile);

                    building.Deserialize(facData);
                    AddBuilding(tile, building, false);


                    idBuildings[building.id] = building;
                }
            }
            catch (Exception e)
            {
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Same load pattern, for warehouses.
        /// </summary>
        private void LoadWarehouses(List<object> objs)
        {
            if (objs == null)
                return;
            try
            {
                Dictionary<string, object> facData;
                Tile tile;
                Building building;
                for (int i = objs.Count - 1; i >= 0; --i)
                {
                    facData = objs[i] as Dictionary<string, object>;

                    tile = idTiles[Convert.ToInt32(facData[Fields.TileId])];

                    building = new Warehouse(tile);

                    building.Deserialize(facData);
                    AddBuilding(tile, building, false);


                    idBuildings[building.id] = building;
                }
            }
            catch (Exception e)
            {
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Same load pattern, for launch pads.
        /// </summary>
        private void LoadLaunchPads(List<object> objs)
        {
            if (objs == null)
                return;
            try
            {
                Dictionary<string, object> facData;
                Tile tile;
                Building building;
                for (int i = objs.Count - 1; i >= 0; --i)
                {
                    facData = objs[i] as Dictionary<string, object>;

                    tile = idTiles[Convert.ToInt32(facData[Fields.TileId])];


                    building = new LaunchPad(tile);

                    building.Deserialize(facData);
                    AddBuilding(tile, building, false);


                    idBuildings[building.id] = building;
                }
            }
            catch (Exception e)
            {
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// The extractor's resource is taken from the resource already on its tile, so tiles must
        /// be loaded before this runs.
        /// </summary>
        private void LoadExtractors(List<object> objs)
        {
            if (objs == null)
                return;
            try
            {
                Tile tile;
                Dictionary<string, object> objData;
                ExtractorBuilding building;
                for (int i = objs.Count - 1; i >= 0; --i)
                {
                    objData = objs[i] as Dictionary<string, object>;
                    tile = idTiles[Convert.ToInt32(objData[Fields.TileId])];

                    //The type is already defined by the resource (TileResource serialization)
                    building = new ExtractorBuilding(tile, mapValues.techValues.resources[(tile.resource.type)]);

                    building.Deserialize(objData);

                    AddBuilding(tile, building, false);

                    idBuildings[building.id] = building;

                }
            }
            catch (Exception e)
            {
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Each entry is split as "tileId,trackId"; the track gets the saved id directly and is not
        /// added to idBuildings.
        /// </summary>
        private void LoadTracks(List<object> objs)
        {
            if (objs == null)
                return;
            try
            {
                Tile tile;
                Building building; ;
                string[] objData;
                for (int i = objs.Count - 1; i >= 0; --i)
                {
                    objData = objs[i].ToString().Split(',');
                    tile = idTiles[int.Parse(objData[0])];
                    building = new TrainTracks(tile);

                    building.id = int.Parse(objData[1]);

                    AddBuilding(tile, building, false);

                }
            }
            catch (Exception e)
            {
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Stations are placed but not recorded in idBuildings; LoadTrains reaches them through
        /// their tiles.
        /// </summary>
        private void LoadStations(List<object> objs)
        {
            if (objs == null)
                return;
            try
            {
                Tile tile;
                TrainStation building;
                Dictionary<string, object> objData;
                for (int i = objs.Count - 1; i >= 0; --i)
                {
                    objData = objs[i] as Dictionary<string, object>;
                    tile = idTiles[Convert.ToInt32(objData[Fields.TileId])];

                    building = new TrainStation(tile);

                    building.Deserialize(objData);

                    AddBuilding(tile, building, false);


                }
            }
            catch (Exception e)
            {
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }
        }


        /// <summary>
        /// Rebuilds each train from its route station tiles, path tiles, cargo, stops and own
        /// fields, then places it. Each train has its own catch, so one bad train is logged and
        /// skipped while the others still load.
        /// </summary>
        private void LoadTrains(List<object> objs)
        {
            if (objs == null)
                return;

            try
            {
                int i, j, l;
                Tile tile;
                List<object> objData;
                // These buffers are reused for every train; SetPath receives fresh copies so that
                // clearing them for the next train does not change earlier trains.
                List<TrainStation> stations = new List<TrainStation>();
                List<Tile> initPath = new List<Tile>();
                List<Cargo> cargos = new List<Cargo>();
                Dictionary<string, object> trainData;
                object obj;
                List<object> objs2;
                Cargo c;
                Train train;
                foreach (object o in objs)
                {
                    trainData = o as Dictionary<string, object>;

                    train = new Train();
                    try
                    {
                        stations.Clear();
                        if (trainData.TryGetValue(Fields.Route, out obj))
                        {
                            objData = obj as List<object>;
                            l = objData.Count;
                            for (i = 0; i < l; ++i)
                            {
                                try
                                {
                                    // Only route tiles that still hold a station count; an unknown
                                    // id or a tile without a station is skipped without error.
                                    tile = idTiles[Convert.ToInt32(objData[i])];
                                    if (tile.hasBuilding && tile.building is TrainStation)
                                        stations.Add(tile.building as TrainStation);
                                }
                                catch (Exception) { }
                            }
                        }

                        initPath.Clear();
                        if (trainData.TryGetValue(Fields.Path, out obj))
                        {
                            objData = obj as List<object>;
                            l = objData.Count;
                            for (i = 0; i < l; ++i)
                            {
                                try
                                {
                                    initPath.Add(idTiles[Convert.ToInt32(objData[i])]);
                                }
                                catch (Exception) { }
                            }
                        }

                        // A path is only set when there is at least one path tile and one station;
                        // otherwise the train is placed by the fallback below.
                        if (initPath.Count >= 1 && stations.Count >= 1)
                        {
                            train.SetPath(new List<Tile>(initPath), new List<TrainStation>(stations));
                        }

                        if (trainData.TryGetValue(Fields.Cargo, out obj))
                        {
                            cargos.Clear();
                            objs2 = obj as List<object>;
                            l = objs2.Count;
                            for (i = 0; i < l; ++i)
                            {
                                try
                                {
                                    Dictionary<string, object> d = objs2[i] as Dictionary<string, object>;
                                    c = new Cargo();
                                    c.Deserialize(d);
                                    // Cargo needs its target track tile and its source and target
                                    // buildings to resolve by id; if any lookup fails, that cargo
                                    // item is dropped.
                                    c.targetTracks = idTiles[Convert.ToInt32(d[Fields.TargetTracks])];
                                    c.source = idBuildings[Convert.ToInt32(d[Fields.Source])];
                                    c.target = idBuildings[Convert.ToInt32(d[Fields.Target])];
                                    cargos.Add(c);
                                }
                                catch (Exception)
                                {
                                    Debug.Log("Error");        //ignore error
                                }
                            }
                            train.cargo.AddRange(cargos);
                        }


                        // Runs after route and cargo have been set up, so the saved train fields
                        // are applied last and win over values set before.
                        train.Deserialize(trainData);

                        // Saved stops switch the train to manual stops: all stops are disabled,
                        // autoStops is cleared and the saved pairs go into tempStops.
                        if (trainData.TryGetValue(Fields.Stops, out obj))
                        {
                            train.DisableAllStops();
                            train.autoStops = false;
                            train.tempStops = new List<TrainStop>();
                            string[] stops = (obj as string).Split(',');
                            TrainStop stop;
                            // Stops come in source,target id pairs: "11,20,12,21" gives 2 stops,
                            // 11→20 and 12→21. A source that is not an extractor becomes null, and
                            // an unknown id skips that pair.
                            l = stops.Length / 2;
                            for (j = 0; j < l; ++j)
                            {
                                try
                                {
                                    stop = new TrainStop();
                                    stop.source = idBuildings[int.Parse(stops[j * 2])] as ExtractorBuilding;
                                    stop.target = idBuildings[int.Parse(stops[j * 2 + 1])];
                                    train.tempStops.Add(stop);
                                }
                                catch (Exception) { }
                            }
                        }

                        // A train without a path is parked at the first station, or on the first
                        // track tile if no station exists. A train with a path is placed at its
                        // current path index, or at its station when that index is out of range.
                        if (train.hasPath == false)
                        {
                            if (trainStations.Count > 0)
                            {
                                train.SetPath(null, new List<TrainStation>() { trainStations[0] });
                                train.currenTile = train.station.tile;
                            }
                            else
                            {
                                if (trainTracks.Count > 0)
                                    train.currenTile = trainTracks[0].tile;
                            }
                        }
                        else
                        {
                            if (train.pathI != -1 && train.path.Count > train.pathI)
                                train.currenTile = train.path[train.pathI];
                            else
                                if (train.station != null)
                                train.currenTile = train.station.tile;
                        }

                        // A train that found no tile to stand on is not added, so it is not
                        // restored by this load.
                        if (train.currenTile != null)
                            AddTrain(train);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.StackTrace);
                        GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
                        Debug.Log(e.Message);
                        Debug.LogError(e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
            }
        }

        #endregion
    }
}
