using System.Collections.Generic;
using System.IO;
using meldenex.assets;
using meldenex.assets.values;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.resources;
using meldenex.utils;
using UnityEngine;
using Xunit;

namespace meldenex.tests {
    public class DataTests {
        private static MapValues Earth() {
            GameObject obj = new GameObject("Earth");
            obj.SetActive(false);
            MapValues earth = obj.AddComponent<MapValues>();
            earth.resourceData = new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "assets", "data", "earth.csv")));
            earth.drillValues.drillData = new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "assets", "data", "drills.csv")));
            obj.SetActive(true);
            return earth;
        }

        [Fact]
        public void EarthCatalogueLeadsToRocketAndBulkPriceIsTheSumOfItsSteps() {
            MapValues earth = Earth();
            Assert.Equal(12, earth.rawMaterials.Count);
            foreach (ResourceType raw in earth.rawMaterials)
                Assert.NotNull(earth.drillValues.GetEntry(raw));
            foreach (Resource resource in earth.techValues.resources.Values) {
                FactoryResource product = resource as FactoryResource;
                if (product == null) continue;
                Assert.True(earth.techValues.resources[product.ingredient1.type].techLevel <= product.techLevel);
                Assert.True(!product.doubleIngredients || earth.techValues.resources[product.ingredient2.type].techLevel <= product.techLevel);
            }
            FactoryResource rocket = (FactoryResource)earth.techValues.resources[ResourceType.Rocket];
            Assert.Equal(ResourceType.Engine, rocket.ingredient1.type);
            Assert.Equal(ResourceType.Circuit, rocket.ingredient2.type);

            Assert.Equal(new List<ResourceType> { ResourceType.Planks, ResourceType.CopperWire }, earth.resourcesAvailable);
            earth.SetBuilding(ResourceType.IronOre);
            Assert.DoesNotContain(ResourceType.IronPlate, earth.resourcesAvailable);
            earth.SetBuilding(ResourceType.Coal);
            Assert.Contains(ResourceType.IronPlate, earth.resourcesAvailable);
            int level;
            earth.NormalizeTechLevel(9, out level);
            Assert.Equal(5, level);

            double steps = 0;
            for (int i = 0; i < 5; i++)
                steps += Values.CalculateValueBulk(rocket.baseCost, rocket.baseCostMultiplier, 1, 3 + i);
            Assert.Equal(steps, Values.CalculateValueBulk(rocket.baseCost, rocket.baseCostMultiplier, 5, 3), 6);
        }

        [Fact]
        public void TileResourceDepletesAndReplenishes() {
            Tile tile = GameTest.Start().map.GetTile(1, 1);
            Assert.Equal(10000, tile.resource.remainingDeposits);
            tile.resource.IncreaseDepositsCard(1.5f);
            Assert.Equal(15000, tile.resource.remainingDeposits);
            tile.resource.RemoveDepositsCard(1.5f);
            Assert.False(tile.DepleteResource(6000));
            Assert.True(tile.DepleteResource(6000));
            Assert.Equal(0, tile.resource.remainingDeposits);

            TileResource loaded = new TileResource(ResourceType.NULL);
            loaded.Deserialize(tile.baseResource.Serialize());
            Assert.True(loaded.depleted);
            Assert.Equal(tile.resource.type, loaded.type);

            tile.ReplenishDepletedResource();
            Assert.False(tile.DepleteResource(6000));
            TileResource crafting = new TileResource(ResourceType.Steel, -1);
            Assert.False(crafting.DepleteResource(int.MaxValue));
            Assert.True(crafting.unlimited);
        }

        [Fact]
        public void FormaterWritesShortNumbersTimesAndNames() {
            Assert.Equal("1.2K", 1234d.FormatNumber(true));
            Assert.Equal("3.4M", 3400000L.FormatNumber(false));
            Assert.Equal("5B", 5000000000d.FormatNumber(true));
            Assert.Equal("12.3", 12.34d.FormatNumber(true));
            Assert.Equal("12", 12.34d.FormatNumber(false));
            Assert.Equal("45s", Formater.FormatTimeSingle(45));
            Assert.Equal("8m", Formater.FormatTimeSingle(480));
            Assert.Equal("2h", Formater.FormatTimeSingle(7300));
            Assert.Equal("Copper Ore", "CopperOre".GetTypeString());
        }

        [Fact]
        public void TileTypesFollowSeedAndCoordinates() {
            MapValues earth = Earth();
            HashSet<TileType> seen = new HashSet<TileType>();
            for (int row = -6; row <= 6; row++) {
                for (int col = -6; col <= 6; col++) {
                    TileType type = earth.RandomAreaTileType(42, row, col);
                    Assert.Equal(type, earth.RandomAreaTileType(42, row, col));
                    Assert.Equal((int)earth.RandomAreaTileType(42, 0, 0) / 5, (int)type / 5);
                    seen.Add(type);
                }
            }
            Assert.True(seen.Count > 2);
        }

        [Fact]
        public void GameDataChangesAndSurvivesSaveAndLoad() {
            string folder = GameTest.NewFolder();
            GameControl game = GameTest.Start(folder);
            GameData data = game.gameData;
            data.crystals = 10;
            data.ReduceCrystals(4);
            data.AddTVBoost(120);
            data.DecreaseTVBoost(20);
            data.AddDrill(ResourceType.Gold);
            data.AddDrill(ResourceType.Gold);
            data.UseDrill(ResourceType.Gold);
            data.normalPacks = 2;
            data.startTimeStamp = System.DateTime.Now.AddHours(-1);
            Assert.Equal(2, data.CardPackNum(CardPackType.NormalPack));
            Assert.Equal(2, data.boostGoldMultiplier);
            game.Save();

            data = GameTest.Start(folder).gameData;
            Assert.Equal(6, (int)data.crystals);
            Assert.Equal(100, data.boostTVTime);
            Assert.Equal(2, data.boostGoldMultiplier);
            Assert.Equal(1, data.GetDrills(ResourceType.Gold));
            Assert.InRange(data.PlaySeconds(), 3600, 3700);
            data.DecreaseTVBoost(100);
            Assert.Equal(1, data.boostGoldMultiplier);
        }

        [Fact]
        public void EarthGraphicAssetsGiveTheSpriteOfEachThing() {
            GameControl game = GameTest.Start();
            EarthGraphicAssets art = (EarthGraphicAssets)game.values.graphicAssets;
            Assert.Same(art.spriteDrillGold, game.values.graphicAssets.GetDrill(ResourceType.Gold));
            Assert.Null(art.GetDrill(ResourceType.Rocket));
            Assert.Same(art.spriteTileSnowHills2, art.GetSprite(TileType.SnowHills, 2));
            Assert.Same(art.ZeppelinSE, art.GetZeppelin(1));
            Assert.Same(art.spriteTrainEW, art.GetTrain(Direction.W));
            Assert.Same(art.spriteTrainSENW, art.GetTrainMid(Direction.SW));
            SpriteRenderer building = new SpriteRenderer(), tile = new SpriteRenderer();
            art.SetTile(BuildingType.Metropolis, building, tile, 3);
            Assert.Same(art.spriteTileMetropolisLevel3, building.sprite);
            Assert.Same(art.spriteTileBuilding, tile.sprite);
        }
    }
}
