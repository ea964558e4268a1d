/*
 * Holds one player's saved progress and settings: currency, tech points, TV boost time, card pack
 * counts, map position and drill counts for each map area. The constructor sets up a new game with
 * drill tables for Earth and Mars only, and the drill methods act only on the current mapArea.
 * Serialize and Deserialize turn the state into a string-keyed dictionary and back, using the
 * global GameControl.game for card lists and for each area's raw material list. Deserialize must
 * run on an instance whose constructor has already created both drill tables.
 */
using UnityEngine;
using System.Collections.Generic;
using meldenex.data;
using meldenex.serialize;

namespace meldenex.control {
    public class GameData: ISerializable {
        public const int Max_Seconds = 43200;

        public CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble techPoints = new CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble();
        public double boostTVTime;
        public int freePacks;
        public int normalPacks;
        public int epicPacks;
        public int legendaryPacks;

        public int boostMultiplier;
        public int boostGoldMultiplier;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt crystals = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt();
        public System.DateTime startTimeStamp;
        public Rect mapBounds = new Rect();
        public MapType mapType;
        public MapAreaType mapArea;
        public MapAreaType maxMapArea;

        /// <summary>
        /// Outer key is the map area and inner key the resource type, giving the number of drills;
        /// only Earth and Mars get tables.
        /// </summary>
        public Dictionary<MapAreaType, Dictionary<ResourceType, int>> drills;

        public bool tvBoost = false;
        public int cola;
        public System.DateTime lastPauseTime;

        public bool showIcons;
        public bool showNumbers;

        public GameData() {
            startTimeStamp = System.DateTime.Now;
            mapType = MapType.Story;
            maxMapArea = MapAreaType.Earth;
            drills = new Dictionary<MapAreaType, Dictionary<ResourceType, int>>();
            drills[MapAreaType.Earth] = new Dictionary<ResourceType, int>();
            drills[MapAreaType.Mars] = new Dictionary<ResourceType, int>();
            freePacks = 0; normalPacks = 0; epicPacks = 0; legendaryPacks = 0;
            boostMultiplier = 1;
            boostGoldMultiplier = 1;
            showIcons = true; showNumbers = false;
        }

        public void ReduceCrystals(int value) {
            // Clamps at zero, so with 5 crystals ReduceCrystals(8) leaves 0; a negative value adds
            // crystals.
            crystals = Mathf.Max(0, (int)crystals - value);
        }

        /// <summary>
        /// Time adds up over calls, and every call sets the gold multiplier to 2 whatever it was
        /// before.
        /// </summary>
        public void AddTVBoost(double amount) {
            boostTVTime += amount;
            tvBoost = true;
            boostGoldMultiplier = 2;
        }

        /// <summary>
        /// Overshoot is clamped: with 30 seconds left, DecreaseTVBoost(45) gives -15, which is
        /// reset to 0, turning the boost off and the gold multiplier back to 1.
        /// </summary>
        public void DecreaseTVBoost(double seconds) {
            boostTVTime -= seconds;
            if (boostTVTime <= 0) {
                tvBoost = false;
                boostTVTime = 0;
                boostGoldMultiplier = 1;
            }
        }

        public long PlaySeconds() {
            long seconds = 0;
            // The range check skips default and extreme stamps (default DateTime is MinValue), so
            // such a stamp returns 0 rather than a huge count.
            if (startTimeStamp > System.DateTime.MinValue && startTimeStamp < System.DateTime.MaxValue) {
                seconds = (long)System.DateTime.Now.Subtract(startTimeStamp).TotalSeconds;
            }

            return seconds;
        }

        /// <summary>
        /// Looks only at the current mapArea and returns 0 when the area or resource has no entry.
        /// </summary>
        public int GetDrills(ResourceType type) {
            if (drills.ContainsKey(mapArea) && drills[mapArea].ContainsKey(type)) {
                return drills[mapArea][type];
            }
            return 0;
        }

        public int CardPackNum(CardPackType type) {
            // Counts come from the shared instance at GameControl.game.gameData, not from this
            // object's fields; unknown pack types give 0.
            switch (type) {
                case CardPackType.FreePack: return GameControl.game.gameData.freePacks;
                case CardPackType.NormalPack: return GameControl.game.gameData.normalPacks;
                case CardPackType.EpicPack: return GameControl.game.gameData.epicPacks;
                case CardPackType.LegendaryPack: return GameControl.game.gameData.legendaryPacks;
            }
            return 0;
        }


        public void AddDrill(ResourceType type) {
            // Areas without a table are ignored, so only Earth and Mars can gain drills; a first
            // drill of a type starts at 1.
            if (drills.ContainsKey(mapArea)) {
                if (drills[mapArea].ContainsKey(type)) {
                    drills[mapArea][type]++;
                } else {
                    drills[mapArea][type] = 1;
                }
            }
        }


        public void UseDrill(ResourceType type) {
            if (drills.ContainsKey(mapArea)) {
                if (drills[mapArea].ContainsKey(type)) {
                    // Never goes below zero; a type with no entry gets one set to 0.
                    drills[mapArea][type] = Mathf.Max(0, drills[mapArea][type] - 1);
                } else {
                    drills[mapArea][type] = 0;
                }
            }
        }

        public Dictionary<string, object> Serialize() {
            var data = new Dictionary<string, object>();
            // Ticks are stored as a string and read back with Convert.ToInt64 in Deserialize.
            data[Fields.StartTimeStamp] = startTimeStamp.Ticks.ToString();
            data[Fields.Crystals] = (int)crystals;
            data[Fields.BoostTime] = boostTVTime;
            data[Fields.BoostMultiplier] = boostMultiplier;
            data[Fields.MapType] = (int)mapType;
            data[Fields.MapArea] = (int)mapArea;
            data[Fields.MaxMapArea] = (int)maxMapArea;
            data[Fields.TechPoints] = (double)techPoints;
            data[Fields.ShowIcons] = showIcons;
            data[Fields.ShowNumbers] = showNumbers;
            // Cards are written only when the list exists and is not empty, so a save with no
            // cards has no Card key.
            if (GameControl.game.cards.myCards != null && GameControl.game.cards.myCards.Count > 0) {
                data[Fields.Card] = GameControl.game.cards.myCards.ToArray();
            }
            // The pause stamp is left out while it still has its default value.
            if (lastPauseTime != default(System.DateTime)) {
                data[Fields.LastTimeStamp] = lastPauseTime.Ticks.ToString();
            }
            // Indexes Earth and Mars directly, so both tables from the constructor must still
            // exist.
            data[Fields.Earth] = SerializeDrills(drills[MapAreaType.Earth], GameControl.game.values.earthValues.rawMaterials);
            data[Fields.Mars] = SerializeDrills(drills[MapAreaType.Mars], GameControl.game.values.marsValues.rawMaterials);
            return data;
        }

        /// <summary>
        /// Saves only resource types listed in rawResources that have an entry, with the enum's
        /// integer value as key.
        /// </summary>
        Dictionary<int, int> SerializeDrills(Dictionary<ResourceType, int> drills, List<ResourceType> rawResources) {
            var data = new Dictionary<int, int>();
            for (int i = rawResources.Count - 1; i >= 0; i--) {
                if (drills.ContainsKey(rawResources[i])) {
                    data[(int)rawResources[i]] = drills[rawResources[i]];
                }
            }
            return data;
        }

        void DeserializeDrills(Dictionary<string, object> objs, Dictionary<ResourceType, int> drills, List<ResourceType> rawResources) {
            for (int i = rawResources.Count - 1; i >= 0; i--) {
                // Keys are read as strings of the enum value, so a type whose value is 3 is looked
                // up under "3"; types missing from the data keep their current count.
                string key = ((int)rawResources[i]).ToString();
                if (objs.ContainsKey(key)) {
                    drills[rawResources[i]] = System.Convert.ToInt32(objs[key]);
                }
            }
        }


		public void Deserialize(Dictionary<string, object> data) {

            object obj = null;
            if (data.TryGetValue(Fields.StartTimeStamp, out obj)) {
                startTimeStamp = new System.DateTime(System.Convert.ToInt64(obj));
            }
            if (data.TryGetValue(Fields.Crystals, out obj)) {
                crystals = System.Convert.ToInt32(obj);
            }
            if (data.TryGetValue(Fields.BoostTime, out obj)) {
                boostTVTime = System.Convert.ToDouble(obj);
            }
            if (data.TryGetValue(Fields.BoostMultiplier, out obj)) {
                boostMultiplier = System.Convert.ToInt32(obj);
            }
            // Saved cards are applied only when cards were not loaded online. The list is built
            // from the end, so it holds the saved order reversed.
            if (!GameControl.game.cards.loadedOnLine && data.TryGetValue(Fields.Card, out obj)) {

                List<string> list = new List<string>();
                List<object> savedCards = obj as List<object>;
                for (int i = savedCards.Count - 1; i >= 0; i--) {
                    list.Add(savedCards[i].ToString());

                }
                if (list != null) {
                    GameControl.game.cards.RefreshMyCards(list);
                }

            }
            if (data.TryGetValue(Fields.MapType, out obj)) {
                mapType = (MapType)System.Convert.ToInt32(obj);
            } else {
                // An old save without MapType is loaded as Unlimited, not the Story default that
                // the constructor sets.
                mapType = MapType.Unlimited;
            }
            if (data.TryGetValue(Fields.MapArea, out obj)) {
                mapArea = (MapAreaType)System.Convert.ToInt32(obj);
            } else {
                mapArea = MapAreaType.Earth;
            }
            if (data.TryGetValue(Fields.MaxMapArea, out obj)) {
                maxMapArea = (MapAreaType)System.Convert.ToInt32(obj);
            }
            if (data.TryGetValue(Fields.TechPoints, out obj)) {
                techPoints = System.Convert.ToDouble(obj);
            }
            if (data.TryGetValue(Fields.ShowIcons, out obj)) {
                showIcons = System.Convert.ToBoolean(obj);
            }
            if (data.TryGetValue(Fields.ShowNumbers, out obj)) {
                showNumbers = System.Convert.ToBoolean(obj);
            }
            if (data.TryGetValue(Fields.Earth, out obj)) {
                DeserializeDrills( obj as Dictionary<string, object>, drills[MapAreaType.Earth], GameControl.game.values.earthValues.rawMaterials);
            }
            if (data.TryGetValue(Fields.Mars, out obj)) {
                DeserializeDrills( obj as Dictionary<string, object>, drills[MapAreaType.Mars], GameControl.game.values.marsValues.rawMaterials);
            }
            if (data.TryGetValue(Fields.LastTimeStamp, out obj)) {
                lastPauseTime = new System.DateTime(System.Convert.ToInt64(obj));
            }
            // The boost flag and gold multiplier are not saved; they are rebuilt from the
            // remaining boost time, so any time left gives a multiplier of 2.
            tvBoost = boostTVTime > 0;
            boostGoldMultiplier = tvBoost ? 2 : 1;
        }
    }
}
