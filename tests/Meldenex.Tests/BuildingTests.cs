/*
 * Plays the building flows end to end through GameControl and its UI panels. Each test starts a
 * fresh game with GameTest.Start and calls Scene.Frame(1f) between checks. The helpers make a tile
 * reachable and build on it by selecting the tile and calling Create, so a refused build leaves no
 * building and Build returns null. The tests follow production, selling, goods passing between
 * buildings, a save and reload, and a launch that replaces the map.
 */
using System.Linq;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.example;
using meldenex.industry;
using meldenex.ui;
using meldenex.ui.components;
using meldenex.ui.panels;
using meldenex.utils;
using UnityEngine;
using Xunit;

namespace meldenex.tests {
    public class BuildingTests {
        // A tile of the start area, reachable, with the raw resource asked for.
        private static Tile Reachable(GameControl game, int row, int col, ResourceType resource = ResourceType.NULL) {
            Tile tile = game.map.GetTile(row, col);
            tile.hasAccess = true;
            if (resource != ResourceType.NULL) game.map.mapValues.SetBaseResource(tile, resource);
            return tile;
        }

        /// <summary>
        /// The cast uses as, so a refused build, or a building of another type, gives null.
        /// </summary>
        private static T Build<T>(GameControl game, Tile tile, BuildingType type, ResourceType resource = ResourceType.NULL) where T: Building {
            game.OnSelectTile(tile);
            game.Create(type, resource);
            return tile.building as T;
        }

        [Fact]
        public void ExtractorProducesStoresSellsTheOverflowAndRunsDry() {
            GameControl game = GameTest.Start();
            Map map = game.map;
            Tile tile = Reachable(game, 3, 0, ResourceType.RawWood);
            double cost = map.mapValues.techValues.resources[ResourceType.RawWood].baseCost;

            // The price is the resource's baseCost: one short is refused, and exactly enough
            // builds and leaves cash at 0.
            map.cash = cost - 1;
            Assert.Null(Build<Building>(game, tile, BuildingType.Extractor));
            map.cash = cost;
            // Enough cash but no access is refused too.
            tile.hasAccess = false;
            Assert.Null(Build<Building>(game, tile, BuildingType.Extractor));
            tile.hasAccess = true;
            ExtractorBuilding extractor = Build<ExtractorBuilding>(game, tile, BuildingType.Extractor);
            Assert.Equal(0, (double)map.cash);

            game.OnSelectTile(tile);
            Scene.Frame(1f);
            // One frame with free storage stores 1 unit and sells nothing.
            Assert.Equal(1, extractor.storage.stored);
            Assert.Equal(0, map.moneyPS);

            // With storage full, the frame's output is sold instead: stored stays at the limit,
            // moneyPS turns positive, and cash, which was 0, now equals one second of it.
            extractor.storage.stored = extractor.storage.limit;
            Scene.Frame(1f);
            Assert.Equal(extractor.storage.limit, extractor.storage.stored);
            Assert.True(map.moneyPS > 0);
            Assert.Equal(map.moneyPS, (double)map.cash, 9);

            UIExtractor ui = game.uiExtractor;
            Assert.False(ui.DepletedGO.activeSelf);
            // "1" per second matches the single unit each frame produced.
            Assert.Equal("1", ui.labelProductionPS.text);
            Assert.Equal(map.moneyPS.FormatNumber(true), ui.labelMoneyPS.text);
            Assert.Equal(extractor.storage.limit.FormatNumber(true), ui.mainStorage.stored.text);
            Assert.True(ui.mainStorage.full.activeSelf);
            Assert.Equal(tile.resource.remainingDeposits.FormatNumber(true), ui.Deposits.text);

            // The tile is deselected, and with 1 deposit left the frame uses it up, so the
            // extractor turns depleted with a red warning.
            game.SelectNone();
            tile.resource.remainingDeposits = 1;
            Scene.Frame(1f);
            Assert.True(extractor.depleted);
            Assert.Equal(WarningType.Red, extractor.warningType);
        }

        [Fact]
        public void UpgradeIsPaidOrRefusedAndTheModesFollowTheSlider() {
            GameControl game = GameTest.Start();
            Map map = game.map;
            Tile tile = Reachable(game, 3, 0, ResourceType.RawWood);
            ExtractorBuilding extractor = Build<ExtractorBuilding>(game, tile, BuildingType.Extractor);
            game.OnSelectTile(tile);
            UIExtractor ui = game.uiExtractor;

            // updateCost is the price of the next level; paying exactly that moves the level to 2,
            // leaves cash at 0 and raises the next price.
            double cost = extractor.updateCost;
            Assert.True(cost > 0);
            map.cash = cost;
            ui.buttonUpdate.onClick.Invoke();
            Assert.Equal(2, extractor.level);
            Assert.Equal(0, (double)map.cash, 9);
            Assert.True(extractor.updateCost > cost);
            Assert.Equal(extractor.updateCost.FormatNumber(true), ui.labelUpdateCost.text);
            Assert.Equal(2.FormatNumber(true), ui.Level.text);
            // The upgrade emptied the cash; after a frame the button is not interactable and a
            // click leaves the level at 2.
            Scene.Frame(1f);
            Assert.False(ui.buttonUpdate.interactable);
            ui.buttonUpdate.onClick.Invoke();
            Assert.Equal(2, extractor.level);

            long stored = extractor.storage.stored;
            Assert.True(stored > 0);
            // Setting the slider's value is enough to switch the mode, and Sell empties the
            // storage at once.
            ui.buildingModeSlider.value = (int)BuildingMode.Sell;
            Assert.Equal(BuildingMode.Sell, extractor.mode);
            Assert.Equal(0, extractor.storage.stored);
            Scene.Frame(1f);
            Assert.Equal(0, extractor.storage.stored);
            // This frame's moneyPS equals SellAmount for the emptied stock plus the frame's own
            // output.
            Assert.Equal(extractor.management.SellAmount(stored + extractor.lastTickProduced), map.moneyPS, 6);

            // In Hold, neither a press of buttonProduce nor a frame takes deposits, and nothing is
            // earned.
            ui.buildingModeSlider.value = (int)BuildingMode.Hold;
            long deposits = tile.resource.remainingDeposits;
            ui.buttonProduce.onClick.Invoke();
            Scene.Frame(1f);
            Assert.Equal(deposits, tile.resource.remainingDeposits);
            Assert.Equal(0, map.moneyPS);

            // In Store, one press takes 2 deposits at once, without a frame, and adds them to
            // produced.
            ui.buildingModeSlider.value = (int)BuildingMode.Store;
            ui.buttonProduce.onClick.Invoke();
            Assert.Equal(deposits - 2, tile.resource.remainingDeposits);
            Assert.Equal(2, extractor.produced);
            // Off shows offIcon, and a frame then takes no deposits.
            ui.buildingModeSlider.value = (int)BuildingMode.Off;
            Assert.True(ui.offIcon.activeSelf);
            Scene.Frame(1f);
            Assert.Equal(deposits - 2, tile.resource.remainingDeposits);
        }

        [Fact]
        public void FactoryChosenOnThePanelCraftsWhatItsNeighbourHandsIt() {
            GameControl game = GameTest.Start();
            // Plenty of cash, so no build below is refused for its price.
            game.map.cash = 1e6;
            ExtractorBuilding extractor = Build<ExtractorBuilding>(game, Reachable(game, 3, 0, ResourceType.RawWood), BuildingType.Extractor);
            Tile tile = Reachable(game, 3, 1);
            game.OnSelectTile(tile);
            UICreateBuildingPanel panel = game.uiCreateBuildingPanel;
            panel.Open(BuildingType.Factory);
            Transform list = panel.VList.transform;
            // Finds the Planks card among the children of the panel's list; the card shows its
            // baseCost formatted.
            UICreateBuildingType planks = Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<UICreateBuildingType>()).First(c => c.type == ResourceType.Planks);
            Assert.Equal(planks.baseCost.FormatNumber(true), planks.cost.text);
            // Choosing the card builds the factory on the selected tile, closes the panel and adds
            // the factory to the extractor's directTransfer.
            planks.select.onClick.Invoke();

            FactoryBuilding factory = tile.building as FactoryBuilding;
            Assert.Equal(ResourceType.Planks, factory.resource.type);
            Assert.False(panel.gameObject.activeSelf);
            Assert.Contains(factory, extractor.directTransfer);

            game.OnSelectTile(tile);
            UIFactory ui = game.uiFactory;
            // One upgrade click raises craftingAmount1 to 4, which MaterialAmount1 shows.
            ui.buttonUpdate.onClick.Invoke();
            Assert.Equal(4, factory.craftingAmount1);
            Assert.Equal(4L.FormatNumber(true), ui.MaterialAmount1.text);
            // Two frames in, the warning is red; after the third, one plank was made in that
            // frame, the warning is yellow and the stored wood shows on storage1.
            Scene.Frame(1f);
            Scene.Frame(1f);
            Assert.Equal(WarningType.Red, factory.warningType);
            Assert.True(ui.WarningRed.activeSelf);

            Scene.Frame(1f);
            Assert.Equal(WarningType.Yellow, factory.warningType);
            Assert.True(ui.WarningYellow.activeSelf);
            Assert.Equal(1, factory.lastTickProduced);
            Assert.Equal(1, factory.storage.stored);
            Assert.Equal(factory.factoryStorages[ResourceType.RawWood].stored.FormatNumber(true), ui.buildingCrafting.storage1.stored.text);
        }

        [Fact]
        public void WarehousePassesGoodsOnToTheNeighboursThatNeedThem() {
            GameControl game = GameTest.Start();
            game.map.cash = 1e6;
            Build<ExtractorBuilding>(game, Reachable(game, 3, 0, ResourceType.RawWood), BuildingType.Extractor);
            Tile tile = Reachable(game, 3, 1);
            game.OnSelectTile(tile);
            UICreateBuildingPanel panel = game.uiCreateBuildingPanel;
            panel.Open(BuildingType.Warehouse);
            // The warehouse card shows GetWarehouseBaseCost(0) as its price.
            Assert.Equal(game.values.GetWarehouseBaseCost(0).FormatNumber(true), panel.CreateWarehouse.cost.text);
            panel.CreateWarehouse.select.onClick.Invoke();
            Warehouse warehouse = tile.building as Warehouse;
            // Extractor, warehouse and planks factory sit at columns 0, 1 and 2 of row 3, and the
            // frames below move the goods one building on each time.
            FactoryBuilding factory = Build<FactoryBuilding>(game, Reachable(game, 3, 2), BuildingType.Factory, ResourceType.Planks);

            Scene.Frame(1f);
            Assert.Equal(1, warehouse.GetStorage(ResourceType.RawWood).stored);
            Scene.Frame(1f);
            Assert.Equal(1, factory.factoryStorages[ResourceType.RawWood].stored);
            // On the third frame the factory uses the wood, and the plank goes back to the
            // warehouse.
            Scene.Frame(1f);
            Assert.Equal(0, factory.factoryStorages[ResourceType.RawWood].stored);
            Assert.Equal(1, warehouse.GetStorage(ResourceType.Planks).stored);
        }

        [Fact]
        public void FabricatorMakesADrillThatReplenishesADepletedExtractor() {
            // A folder of its own, so the game can be saved and started again from it.
            string folder = GameTest.NewFolder();
            GameControl game = GameTest.Start(folder);
            game.map.cash = 1e6;
            Tile tile = Reachable(game, 0, 1);
            FactoryBuilding planks = Build<FactoryBuilding>(game, Reachable(game, 0, 2), BuildingType.Factory, ResourceType.Planks);
            FactoryBuilding wire = Build<FactoryBuilding>(game, Reachable(game, 1, 1), BuildingType.Factory, ResourceType.CopperWire);
            game.OnSelectTile(tile);
            game.uiCreateBuildingPanel.Open(BuildingType.Fabricator);
            game.uiCreateBuildingPanel.CreateFabricator.select.onClick.Invoke();

            game.OnSelectTile(tile);
            UIFabricator ui = game.uiFabricator;
            // Picking the RawWood slot starts gathering, and the stocks set below feed it.
            ui.slots.First(s => s.type == ResourceType.RawWood).select.onClick.Invoke();
            Assert.True((tile.building as Fabricator).isGathering);
            planks.storage.stored = 40;
            wire.storage.stored = 20;
            Scene.Frame(1f);
            // After one frame the planks show Ready! while engineers and the second ingredient
            // still show numbers; two more frames bring engineers to Ready! as well.
            Assert.Equal("3", ui.Engineers.text);
            Assert.Equal("Ready!", ui.Ingredients1Quantity.text);
            Assert.Equal("20", ui.Ingredients2Quantity.text);
            Scene.Frame(1f);
            Scene.Frame(1f);
            Assert.Equal("Ready!", ui.Engineers.text);
            Metropolis city = game.map.GetArea(0, 0).metropolis;
            // Saved with the city full; the next Start reads this folder back.
            city.storage.stored = city.storage.limit;
            game.Save();

            // Loaded, the fabricator still gathers from its factories; the full city stores no more engineers.
            game = GameTest.Start(folder);
            ui = game.uiFabricator;
            Fabricator fabricator = game.map.GetTile(0, 1).building as Fabricator;
            wire = game.map.GetTile(1, 1).building as FactoryBuilding;
            city = game.map.GetArea(0, 0).metropolis;
            // Wire is restocked after loading, and one frame makes the fabricator ready.
            wire.storage.stored = 20;
            game.OnSelectTile(fabricator.tile);
            Scene.Frame(1f);
            Assert.Equal(city.storage.limit, city.engineers);
            Assert.True(fabricator.isReady);
            Assert.Equal("Press Create!", ui.ScreenStatus.text);

            // Back cancels the ready state and returns to the slot selection page.
            ui.Back.onClick.Invoke();
            Assert.False(fabricator.isReady);
            game.OnSelectTile(fabricator.tile);
            Assert.True(ui.SelectPage.activeSelf);
            ui.slots.First(s => s.type == ResourceType.RawWood).select.onClick.Invoke();
            (game.map.GetTile(0, 2).building as FactoryBuilding).storage.stored = 40;
            wire.storage.stored = 40;
            Scene.Frame(1f);
            Assert.True(fabricator.isReady);
            // Create turns the gathered goods into one RawWood drill and removes the fabricator
            // from the wire factory's directTransfer.
            ui.Create.onClick.Invoke();
            Assert.Equal(1, game.gameData.GetDrills(ResourceType.RawWood));
            Assert.DoesNotContain(fabricator, wire.directTransfer);

            // A new wood extractor with 1 deposit left runs dry in one frame; using the drill
            // clears the depletion and the warning, spends the drill, and the next frame produces
            // again.
            Tile wood = Reachable(game, 3, 0, ResourceType.RawWood);
            ExtractorBuilding extractor = Build<ExtractorBuilding>(game, wood, BuildingType.Extractor);
            wood.resource.remainingDeposits = 1;
            Scene.Frame(1f);
            Assert.Equal(WarningType.Red, extractor.warningType);
            game.OnSelectTile(wood);
            Assert.True(game.uiExtractor.Drill.activeSelf);
            game.uiExtractor.UseDrill.onClick.Invoke();
            Assert.False(extractor.depleted || wood.resource.depleted);
            Assert.Equal(WarningType.None, extractor.warningType);
            Assert.Equal(0, game.gameData.GetDrills(ResourceType.RawWood));
            Scene.Frame(1f);
            Assert.Equal(1, extractor.lastTickProduced);
        }

        [Fact]
        public void LaunchShowsItsColonistsAndResetsTheMap() {
            GameControl game = GameTest.Start();
            Map map = game.map;
            map.cash = 1e6;
            LaunchPad pad = Build<LaunchPad>(game, Reachable(game, 3, 0), BuildingType.LaunchPad);
            // The pad costs GetLaunchPadBaseCost(0).
            Assert.Equal(1e6 - game.values.GetLaunchPadBaseCost(0), (double)map.cash);
            Build<ExtractorBuilding>(game, Reachable(game, 3, 1, ResourceType.Quartz), BuildingType.Extractor);
            Build<ExtractorBuilding>(game, Reachable(game, 3, 2, ResourceType.Limestone), BuildingType.Extractor);
            // Quartz and limestone extractors make Glass available, which the launch takes away
            // again.
            Assert.Contains(ResourceType.Glass, map.mapValues.resourcesAvailable);
            // Three rockets, 500 cash added with false as the second argument, and one key; the
            // asserts on the new map show which of these carry over.
            pad.AddResource(ResourceType.Rocket, 3);
            map.AddCash(500, false);
            map.AddKey();

            game.OnSelectTile(pad.tile);
            // Selecting a pad with rockets and confirming in uiConfirm launches them and replaces
            // game.map with a new Map.
            game.uiConfirm.confirm.onClick.Invoke();
            Map next = game.map;
            // Colonists are SpecialCashPerRocket per rocket, and boostLevels is 1 plus the whole
            // colonists: 3 rockets at 2.5 each give 7.5, so 1 + 7 = 8.
            double colonists = map.mapValues.SpecialCashPerRocket * 3;
            Assert.NotSame(map, next);
            // Cash restarts at StartCash and session cash at 0, while lifetime cash and keys carry
            // over, and resets and rockets count up.
            Assert.Equal(game.values.StartCash, (double)next.cash);
            Assert.Equal(0, (double)next.cashSession);
            Assert.Equal(500, next.lifeTimeCash);
            Assert.Equal(1, next.keys);
            Assert.Equal(1, next.resets);
            Assert.Equal(3, next.rocketsLaunched);
            Assert.Equal(1 + (int)colonists, next.boostLevels);
            Assert.True(next.boost > map.boost);
            Assert.DoesNotContain(ResourceType.Glass, next.mapValues.resourcesAvailable);

            // After a frame the reset panel is open with the rocket count and the colonists
            // formatted like every other number.
            Scene.Frame(1f);
            UIResetPanel panel = game.uiResetPanel;
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(3L.FormatNumber(true), panel.rocketsAmount.text);
            Assert.Equal("Colonists: " + colonists.FormatNumber(true), panel.techpointsAmount.text);
        }
    }
}
