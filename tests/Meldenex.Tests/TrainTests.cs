/*
 * Tests the train line: building stations, tracks and a train, setting routes through the train
 * screen, and checking the cargo stops, paths, warnings, upgrades, deletion and save/load. Most
 * tests start from Line, which lays out a fixed two-station layout. Route then opens the train
 * screen for the train at station A and toggles stations by clicking their hexes. Scene.Frame
 * ticks the simulation between each step and the assertions that follow it.
 */
using System.Collections.Generic;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.example;
using meldenex.industry;
using meldenex.industry.transport;
using meldenex.ui.components;
using Xunit;

namespace meldenex.tests {
    public class TrainTests {
        // Stations A (2,0) and B (2,3) joined by tracks, a wood extractor by A, a planks factory by B, a train made at A.
        private static GameControl Line(string folder = null) {
            GameControl game = GameTest.Start(folder);
            // Setting the tile to raw wood before the extractor is built makes it produce the
            // planks factory's input.
            game.map.mapValues.SetBaseResource(game.map.GetTile(3, 0), ResourceType.RawWood);
            Build(game, 3, 0, BuildingType.Extractor);
            Build(game, 3, 3, BuildingType.Factory, ResourceType.Planks);
            Build(game, 2, 0, BuildingType.Station);
            Build(game, 2, 1, BuildingType.Tracks);
            Build(game, 2, 2, BuildingType.Tracks);
            Build(game, 2, 3, BuildingType.Station);
            // The train is built after the station at (2,0), because it is created on that
            // station's tile.
            Build(game, 2, 0, BuildingType.Train);
            return game;
        }

        private static Tile Build(GameControl game, int row, int col, BuildingType type, ResourceType product = ResourceType.NULL) {
            Tile tile = game.map.GetTile(row, col);
            // Forcing access lets the tests build on any tile, whatever the area's friendliness
            // rules say.
            tile.hasAccess = true;
            game.OnSelectTile(tile);
            game.Create(type, product);
            return tile;
        }

        private static TrainStation Station(GameControl game, int row, int col) {
            return game.map.GetTile(row, col).building as TrainStation;
        }

        // Opens the train screen by selecting its station and adds the stations to its route by their map hexes.
        private static Train Route(GameControl game, params TrainStation[] stations) {
            // Selecting station A's tile is what opens the train screen, so Route always works on
            // the train based there. Calling it with no stations just reopens or refreshes the
            // screen. Clicking a hex that is already on the route takes that station off again.
            game.OnSelectTile(game.map.GetTile(2, 0));
            foreach (TrainStation station in stations)
                game.uiTrain.GetTrainStopHex(station).button.onClick.Invoke();
            return game.uiTrain.train;
        }

        [Fact]
        public void TrainCarriesTheExtractorsOutputToTheFactory() {
            GameControl game = Line();
            Map map = game.map;
            ExtractorBuilding extractor = map.GetTile(3, 0).building as ExtractorBuilding;
            FactoryBuilding factory = map.GetTile(3, 3).building as FactoryBuilding;
            // The route starts at the home station A; clicking B's hex makes it A, B.
            Train train = Route(game, Station(game, 2, 3));

            Assert.True(game.uiTrain.gameObject.activeSelf);
            Assert.Same(map.trains[0], train);
            Assert.Equal(new List<TrainStation>() { Station(game, 2, 0), Station(game, 2, 3) }, train.route);
            Assert.True(train.hasPath);
            // Along the track the path runs through columns 0 to 3: station, track, track,
            // station.
            Assert.Equal(new[] { 0, 1, 2, 3 }, train.path.ConvertAll(t => t.coords.col));
            // The text expects the route count shown against a limit of five stations.
            Assert.Equal("Stations 2 / 5", game.uiTrain.Stations.text);

            Scene.Frame(1f);
            // One frame is enough for a single stop to appear by itself, from the extractor to the
            // factory. The extractor's direct transfer then stays empty, so its wood goes by
            // train.
            TrainStop stop = Assert.Single(train.stops);
            Assert.Same(extractor, stop.source);
            Assert.Same(factory, stop.target);
            Assert.True(stop.enabled);
            UICargoStop item = game.uiTrain.RList.itemsList[0] as UICargoStop;
            Assert.Same(stop, item.trainStop);
            Assert.Empty(extractor.directTransfer);

            long carried = 0;
            for (int i = 0; i < 30 && factory.storage.stored == 0; i++) {
                Scene.Frame(1f);
                // The peak weight is recorded because the train may unload before the loop ends. A
                // carried value above zero shows that the goods travelled on the train.
                carried = System.Math.Max(carried, train.weight);
            }
            Assert.True(carried > 0);
            Assert.True(factory.storage.stored > 0);
            Assert.Equal(game.values.GetTrainLimit(1), train.weightLimit);

            // Clicking the cargo item switches the stop off and also turns off automatic stops.
            // Its status text only changes after the next frame.
            item.button.onClick.Invoke();
            Assert.False(stop.enabled);
            Assert.False(train.autoStops);
            Scene.Frame(1f);
            Assert.Equal(meldenex.ui.panels.UITrain.DisabledStop, item.status.text);
        }

        [Fact]
        public void TrainDeliversRocketsToALaunchPad() {
            GameControl game = GameTest.Start();
            // The large cash balance covers the cost of the rocket factory and the launch pad.
            game.map.cash = 1e6;
            FactoryBuilding rockets = Build(game, 3, 0, BuildingType.Factory, ResourceType.Rocket).building as FactoryBuilding;
            LaunchPad pad = Build(game, 3, 3, BuildingType.LaunchPad).building as LaunchPad;
            for (int col = 0; col < 4; col++)
                Build(game, 2, col, col % 3 == 0 ? BuildingType.Station : BuildingType.Tracks);
            Build(game, 2, 0, BuildingType.Train);
            rockets.storage.StoreAmount(4);
            Route(game, Station(game, 2, 3));
            for (int i = 0; i < 15 && pad.rockets == 0; i++) Scene.Frame(1f);
            Assert.Equal(4, pad.rockets);

            // cargo for the city whose task another delivery completes leaves the train there and frees its weight
            Metropolis city = game.map.GetArea(0, 0).metropolis;
            ResourceType task = city.factoryResource.ingredient1.type;
            game.map.mapValues.SetBaseResource(game.map.GetTile(3, -1), task);
            Build(game, 3, -1, BuildingType.Extractor);
            Build(game, 1, 0, BuildingType.Station);
            // The train already runs A, B from the first Route call, so this click adds the
            // station at (1,0) to the end of its route.
            Train train = Route(game, Station(game, 1, 0));
            for (int i = 0; i < 30 && !train.cargo.Exists(c => c.type == task); i++) Scene.Frame(1f);
            city.AddResource(task, city.factoryResource.ingredient1.quantity);
            while (city.HasCraftingRequirement(task)) city.LoadTask();
            for (int i = 0; i < 30 && train.weight > 0; i++) Scene.Frame(1f);
            Assert.Equal(0, train.weight);
            Assert.Empty(train.cargo);
            rockets.storage.StoreAmount(train.weightLimit);
            for (int i = 0; i < 30 && train.weight == 0; i++) Scene.Frame(1f);
            // The whole weight limit must fit in one rocket load, which shows that the dropped
            // cargo no longer takes up space.
            Assert.Equal(train.weightLimit, Assert.Single(train.cargo).amount);
        }

        [Fact]
        public void UnjoinedStationsHaveNoPathUntilTracksJoinThem() {
            GameControl game = Line();
            Build(game, 2, 5, BuildingType.Station);
            TrainStation a = Station(game, 2, 0), b = Station(game, 2, 3), c = Station(game, 2, 5);
            // Column 4 has no tracks, so no path links A to C.
            Assert.Null(game.map.FindPath(a.tile, c.tile));

            Train train = Route(game, c);
            // An unreachable stop leaves the path as the home tile only, while C still counts
            // towards the route total and gets warning marks.
            Assert.Equal(new List<Tile>() { a.tile }, train.path);
            Assert.Equal("Stations 2 / 5", game.uiTrain.Stations.text);
            Assert.True(game.uiTrain.TrainStationItems[1].warning.activeSelf);
            Assert.True(game.uiTrain.GetTrainStopHex(c).warning.activeSelf);

            // C off the route leaves no warning; then B, C and back to A: the path stops at B and C is marked
            game.uiTrain.GetTrainStopHex(c).button.onClick.Invoke();
            Assert.False(game.uiTrain.TrainStationItems[1].warning.activeSelf);
            Assert.False(game.uiTrain.GetTrainStopHex(c).warning.activeSelf);
            Route(game, b, c, a);
            Assert.Equal(new List<TrainStation>() { a, b, c, a }, train.route);
            Assert.True(train.hasPath);
            // The path follows the route as far as it can reach: from B onwards C cannot be
            // reached, so it ends at B.
            Assert.Same(b.tile, train.path[train.pathL - 1]);
            Assert.True(game.uiTrain.TrainStationItems[2].warning.activeSelf);
            Assert.True(game.uiTrain.GetTrainStopHex(c).warning.activeSelf);
            Assert.Equal("Stations 4 / 5", game.uiTrain.Stations.text);

            Build(game, 2, 4, BuildingType.Tracks);
            Assert.Same(a.tile, train.path[train.pathL - 1]);
            // With column 4 joined, the path runs A to B to C and back to A over columns
            // 0,1,2,3,4,5,4,3,2,1,0, which gives 11 tiles.
            Assert.Equal(11, train.pathL);
            // Reopening the screen is needed to refresh the station list warnings after the track
            // change.
            Route(game);
            Assert.False(game.uiTrain.TrainStationItems[2].warning.activeSelf);
        }

        [Fact]
        public void DeletingTracksDropsThePathAndDeletingTheStationTheTrain() {
            GameControl game = Line();
            Train train = Route(game, Station(game, 2, 3));
            Scene.Frame(1f);
            Scene.Frame(1f);
            // After two frames the train is expected on the second track tile at (2,2).
            Assert.Same(game.map.GetTile(2, 2), train.currenTile);

            game.map.DeleteBuilding(game.map.GetTile(2, 2));
            // Removing a track it depends on shrinks the path to the home tile and puts the train
            // back at the station.
            Assert.Equal(new List<Tile>() { game.map.GetTile(2, 0) }, train.path);
            Assert.Same(game.map.GetTile(2, 0), train.currenTile);

            Build(game, 2, 2, BuildingType.Tracks);
            // Rebuilding the track restores the four-tile path A to B.
            Assert.Equal(4, train.pathL);

            game.OnSelectTile(game.map.GetTile(2, 0));
            Assert.True(game.uiTrain.gameObject.activeSelf);
            // Deleting the home station removes its train and closes the open train screen.
            game.map.DeleteBuilding(game.map.GetTile(2, 0));
            Assert.Empty(game.map.trains);
            Assert.False(game.uiTrain.gameObject.activeSelf);
        }

        [Fact]
        public void UpgradeRaisesTheLoadLimitAndDeleteRemovesTheTrain() {
            GameControl game = Line();
            Train train = Route(game);
            Scene.Frame(1f);
            // Without spare cash the upgrade button stays disabled. The frame after AddCash is
            // needed before the button becomes active.
            Assert.False(game.uiTrain.buttonUpdateTrain.interactable);

            game.map.AddCash(train.updateCost, false);
            Scene.Frame(1f);
            double cost = train.updateCost, cash = game.map.cash;
            Assert.True(game.uiTrain.buttonUpdateTrain.interactable);
            game.uiTrain.buttonUpdateTrain.onClick.Invoke();
            Assert.Equal(cash - cost, (double)game.map.cash, 6);
            Assert.Equal(2, train.level);
            Assert.Equal(game.values.GetTrainLimit(2), train.weightLimit);
            // The upgrade charges the cost shown before the click. It then raises the level and
            // the weight limit, and makes the next upgrade cost more.
            Assert.True(train.updateCost > cost);

            game.cards.AddCard("TS1");
            game.cards.ActivateCard(train, "TS1");
            // The activated card is expected to raise the level 2 limit by half.
            Assert.Equal((long)(game.values.GetTrainLimit(2) * 1.5f), train.weightLimit);

            game.uiTrain.deleteTrain.onClick.Invoke();
            Assert.Empty(game.map.trains);
            Assert.False(game.uiTrain.gameObject.activeSelf);
        }

        [Fact]
        public void TrainIsSavedAndLoadedBackOnItsRoute() {
            string folder = GameTest.NewFolder();
            GameControl game = Line(folder);
            Train train = Route(game, Station(game, 2, 3));
            for (int i = 0; i < 8; i++) Scene.Frame(1f);
            (game.uiTrain.RList.itemsList[0] as UICargoStop).button.onClick.Invoke();
            Assert.True(train.weight > 0);
            game.Save();

            GameControl loaded = GameTest.Start(folder);
            Train back = Assert.Single(loaded.map.trains);
            Assert.Equal(train.name, back.name);
            Assert.Equal(new List<TrainStation>() { Station(loaded, 2, 0), Station(loaded, 2, 3) }, back.route);
            Assert.True(back.hasPath);
            Assert.Equal(train.path.ConvertAll(t => t.id), back.path.ConvertAll(t => t.id));
            // one tick on its way already, the one that counts the offline earnings
            Assert.Equal(train.pathI + 1, back.pathI);
            Assert.Same(back.path[back.pathI], back.currenTile);
            Assert.Equal(train.weight, back.weight);
            Assert.False(back.autoStops);

            FactoryBuilding factory = loaded.map.GetTile(3, 3).building as FactoryBuilding;
            // The reloaded train still unloads its cargo into the factory within ten frames, even
            // though the stop stays disabled.
            for (int i = 0; i < 10 && factory.storage.stored == 0; i++) Scene.Frame(1f);
            Assert.True(factory.storage.stored > 0);
            Assert.False(Assert.Single(back.stops).enabled);
        }
    }
}
