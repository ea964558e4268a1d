/*
 * Smoke-tests a new game's start area, the task-and-key loop that explores the next area, and a
 * save/load round trip with offline earnings. Each test starts a game through GameTest.Start,
 * drives it through map calls, UI button onClick handlers and Scene.Frame ticks, then asserts on
 * map, area and UI state. The save test writes to its own folder. It back-dates the saved
 * timestamp, loads that folder into a second game, and compares both games through the Snapshot
 * text.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.example;
using meldenex.industry;
using meldenex.map;
using meldenex.ui.panels;
using meldenex.utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace meldenex.tests {
    public class StartTests {
        [Fact]
        public void NewGameMakesTheStartArea() {
            GameControl game = GameTest.Start();
            StoryMap map = (StoryMap)game.map;
            Area start = map.GetArea(0, 0);

            Assert.True(start.explored);
            Assert.Equal(StoryMap.AREA_WIDTH * StoryMap.AREA_HEIGHT, start.tiles.Count);
            // Each start tile must rest on one of the earth raw materials, so no start tile is
            // generated from another resource set.
            Assert.All(start.tiles, t => Assert.Contains(t.baseResource.type, game.values.earthValues.rawMaterials));
            // Access is expected to follow exactly one rule: a tile is open when its friendliness
            // level is 2 or lower, or when it sits one step from the metropolis, whatever its
            // level.
            Assert.All(start.tiles, t => Assert.Equal(t.friendlinessLevel <= 2 || AStar.Distance(t, start.metropolis.tile) == 1, t.hasAccess));
            Assert.Same(start.metropolis, map.GetTile(0, 0).building);
            // The start area plus the four unexplored areas around it make the count of five.
            Assert.Equal(5, map.idAreas.Count);
            foreach (Area area in map.idAreas.Values.Where(a => a != start)) {
                Assert.False(area.explored);
                // Each neighbouring area needs exactly one real unlock building, placed on its own
                // tile inside that area, so the player has a way to explore it.
                Assert.Single(area.unlockBuildings, u => u != null && u.tile.building == u && u.tile.area == area);
            }
            Assert.Equal(game.values.StartCash, (double)map.cash);
            Assert.True(game.uiWelcome.gameObject.activeSelf);
            Assert.False(game.uiResume.gameObject.activeSelf);

            game.uiWelcome.Close.onClick.Invoke();
            Assert.False(game.uiWelcome.gameObject.activeSelf);
            // Row 0, column 13 is expected to lie outside the view once the welcome panel is
            // closed, while the origin stays inside it.
            Assert.True(game.InScreen(new Coords(0, 0)));
            Assert.False(game.InScreen(new Coords(0, 13)));
        }

        [Fact]
        public void DeliveriesCompleteACityTaskAndItsKeyExploresAnArea() {
            GameControl game = GameTest.Start();
            StoryMap map = (StoryMap)game.map;
            Metropolis city = map.GetArea(0, 0).metropolis;
            // The city's current task is its first ingredient, so an extractor of that resource
            // next door feeds the task directly.
            ResourceType task = city.factoryResource.ingredient1.type;
            Tile tile = map.Neighboor(city.tile, Direction.E);
            map.mapValues.SetBaseResource(tile, task);
            ExtractorBuilding extractor = new ExtractorBuilding(tile, map.mapValues.techValues.resources[task]);
            map.AddBuilding(tile, extractor);
            game.touchCamera.MoveCameraTo(HexMap.GetPosition(0, 40), false);

            // Up to 200 one-second frames are allowed; the loop stops early as soon as the first
            // key is earned.
            for (int i = 0; i < 200 && map.keys == 0; i++) Scene.Frame(1f);

            Assert.Equal(1, map.keys);
            Assert.Equal(3, city.friendliness);
            // After one completed task, the next task's quantity is expected to be three times the
            // base amount, and its storage to start empty.
            Assert.Equal(3 * Metropolis.TaskAmount, city.factoryResource.ingredient1.quantity);
            Assert.Equal(0, city.factoryStorages[city.factoryResource.ingredient1.type].stored);
            // The extractor should keep sending straight to the city only while the city still
            // needs that resource.
            Assert.Equal(city.HasCraftingRequirement(task), extractor.directTransfer.Contains(city));

            Area east = map.GetArea(0, 1), west = map.GetArea(0, -1);
            // Unlocking spends the single key through the confirm dialog, so the area is explored
            // only after confirming.
            game.OnSelectTile(west.unlockBuildings[1].tile);
            Assert.True(game.uiConfirm.gameObject.activeSelf);
            game.uiConfirm.confirm.onClick.Invoke();
            Assert.True(west.explored);
            Assert.Equal(0, map.keys);
            Assert.Same(west.metropolis, map.GetTile(0, -13).building);
            Assert.Equal(StoryMap.AREA_WIDTH * StoryMap.AREA_HEIGHT, west.tiles.Count);
            // Exploring the west area adds its neighbours, which takes the count from five to
            // eight.
            Assert.Equal(8, map.idAreas.Count);
            Assert.Equal(3, east.level);

            game.OnSelectTile(east.unlockBuildings[0].tile);
            game.uiConfirm.confirm.onClick.Invoke();
            // With no keys left, confirming the east unlock building must leave that area closed.
            Assert.False(east.explored);
        }

        [Fact]
        public void SavedGameLoadsBackWithOfflineEarningsThatAnAdDoubles() {
            string folder = GameTest.NewFolder();
            GameControl game = GameTest.Start(folder);
            Map map = game.map;
            Metropolis city = map.GetArea(0, 0).metropolis;
            // The game is given varied state before saving: task stock, a levelled extractor on
            // hold, a planks factory set to sell with some stored wood, extra cash, crystals and
            // raised friendliness. The snapshot comparison then covers every one of these.
            city.AddResource(city.factoryResource.ingredient1.type, 40);
            Tile tile = map.Neighboor(city.tile, Direction.W);
            ExtractorBuilding extractor = new ExtractorBuilding(tile, map.mapValues.techValues.resources[tile.resource.type]);
            map.AddBuilding(tile, extractor);
            extractor.IncreaseLevel(2);
            extractor.mode = BuildingMode.Hold;
            Tile planks = map.GetArea(0, 0).tiles.First(t => t.hasAccess && !t.hasBuilding && t != tile);
            game.OnSelectTile(planks);
            game.Create(BuildingType.Factory, ResourceType.Planks);
            (planks.building as FactoryBuilding).factoryStorages[ResourceType.RawWood].stored = 2;
            planks.building.mode = BuildingMode.Sell;
            map.AddCash(1234.5, false);
            game.gameData.crystals = 7;
            for (int i = 0; i < 6; i++) map.Neighboor(city.tile, (Direction)i).friendlinessLevel = 5;
            game.Save();
            // Both the snapshot and the cash are taken after saving, so they describe exactly what
            // was written.
            string before = Snapshot(game);
            double cash = map.cash;

            string file = Path.Combine(folder, "save.json");
            JObject save = JObject.Parse(File.ReadAllText(file));
            // The saved timestamp is moved 20 hours back, stored as a tick count string, to
            // simulate time spent away.
            save["Map"]["LastTimeStamp"] = DateTime.Now.AddHours(-20).Ticks.ToString();
            File.WriteAllText(file, save.ToString());

            GameControl loaded = GameTest.Start(folder);
            Assert.NotSame(map, loaded.map);
            Assert.Equal(before, Snapshot(loaded));
            Assert.False(loaded.uiWelcome.gameObject.activeSelf);
            UIResume resume = loaded.uiResume;
            Assert.True(resume.gameObject.activeSelf);
            // Twenty hours would be 1200 minutes, so the 720 shown means the test expects the away
            // time to be capped, and the earnings to use Max_Seconds.
            Assert.Equal("You were away for 720 minutes", resume.TimeLabel.text);
            Assert.Equal(GameData.Max_Seconds * loaded.map.moneyPS, resume.amount, 3);
            Assert.True(resume.amount > 0);
            Assert.Equal(resume.amount.FormatNumber(false), resume.EarningLabel.text);
            // Offline earnings are expected to be credited during load, before the player touches
            // the resume panel.
            Assert.Equal(cash + resume.amount, (double)loaded.map.cash, 3);

            resume.watchAd.onClick.Invoke();
            // Watching the ad adds the amount a second time and updates the label to the doubled
            // figure. It is expected to work once only, since the button is then disabled.
            Assert.Equal(cash + 2 * resume.amount, (double)loaded.map.cash, 3);
            Assert.Equal((2 * resume.amount).FormatNumber(false), resume.EarningLabel.text);
            Assert.False(resume.watchAd.interactable);

            // the city's neighbours stay reachable whatever their level
            Tile next = loaded.map.Neighboor(loaded.map.GetTile(0, 0), Direction.E);
            loaded.OnSelectTile(next);
            loaded.Create(BuildingType.Station, ResourceType.NULL);
            Assert.True(next.hasBuilding);
        }

        /// <summary>
        /// Builds a text fingerprint of a game: the serialized game data, the keys, the seed, every
        /// area and tile, including any building on a tile, and each metropolis's task state. Areas
        /// and tiles are ordered by id, so two games with equal contents give equal strings
        /// whatever their dictionary order.
        /// </summary>
        private static string Snapshot(GameControl game) {
            Map map = game.map;
            StringBuilder sb = new StringBuilder(JsonConvert.SerializeObject(game.gameData.Serialize()));
            sb.Append(map.keys + " " + map.seed);
            foreach (Area a in map.idAreas.Values.OrderBy(a => a.id))
                sb.Append(string.Join(",", "\nA", a.id, a.type, a.level, a.explored, a.coords.row, a.coords.col, a.tiles.Count, a.boost));
            foreach (Tile t in map.idTiles.Values.OrderBy(t => t.id)) {
                sb.Append(string.Join(",", "\nT", t.id, t.type, t.coords.row, t.coords.col, t.area.id, t.friendlinessLevel, t.hasAccess, t.resource.type, t.resource.remainingDeposits));
                if (t.hasBuilding)
                    sb.Append(string.Join(",", "", t.building.type, t.building.level, t.building.mode, t.building.warningType));
            }
            foreach (Metropolis m in map.metropolisBuildings) {
                ResourceType task = m.factoryResource.ingredient1.type;
                sb.Append(string.Join(",", "\nM", m.friendliness, task, m.factoryResource.ingredient1.quantity, m.factoryStorages[task].stored));
            }
            return sb.ToString();
        }
    }
}
