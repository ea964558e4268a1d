/*
 * Checks the Earth map values, the player's GameData and the art lookups against a freshly started
 * game. The first test walks the tech catalogue: no factory product needs an ingredient of a
 * higher tech level, and SetBuilding widens resourcesAvailable as ingredient sources get built.
 * The second test changes GameData counters, saves, and starts again on the same folder to see
 * what persists. The third test matches enum values and card entries to the sprite fields of
 * EarthGraphicAssets and CardValues.
 */
using System.Collections.Generic;
using meldenex.assets.values;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.resources;
using UnityEngine;
using Xunit;

namespace meldenex.tests {
    public class DataTests {
        [Fact]
        public void EarthCatalogueLeadsToRocketAndUnlocksWhatIsBuilt() {
            MapValues earth = GameTest.Start().values.earthValues;
            // Each of the 12 raw materials must have a drill entry.
            Assert.Equal(12, earth.rawMaterials.Count);
            foreach (ResourceType raw in earth.rawMaterials)
                Assert.NotNull(earth.drillValues.GetEntry(raw));
            foreach (Resource resource in earth.techValues.resources.Values) {
                FactoryResource product = resource as FactoryResource;
                // Only factory products have ingredients, so other resources are skipped.
                if (product == null) continue;
                Assert.True(earth.techValues.resources[product.ingredient1.type].techLevel <= product.techLevel);
                // The second ingredient is checked only when the product takes two.
                Assert.True(!product.doubleIngredients || earth.techValues.resources[product.ingredient2.type].techLevel <= product.techLevel);
            }
            FactoryResource rocket = (FactoryResource)earth.techValues.resources[ResourceType.Rocket];
            Assert.Equal(ResourceType.Engine, rocket.ingredient1.type);
            Assert.Equal(ResourceType.Circuit, rocket.ingredient2.type);

            // Before anything is built, exactly these two products are available, in this order.
            Assert.Equal(new List<ResourceType> { ResourceType.Planks, ResourceType.CopperWire }, earth.resourcesAvailable);
            earth.SetBuilding(ResourceType.IronOre);
            // Iron ore alone does not unlock iron plates; once coal is built as well, they appear.
            Assert.DoesNotContain(ResourceType.IronPlate, earth.resourcesAvailable);
            earth.SetBuilding(ResourceType.Coal);
            Assert.Contains(ResourceType.IronPlate, earth.resourcesAvailable);
        }

        [Fact]
        public void GameDataChangesAndSurvivesSaveAndLoad() {
            string folder = GameTest.NewFolder();
            GameControl game = GameTest.Start(folder);
            GameData data = game.gameData;
            data.crystals = 10;
            // Crystals fall from 10 to 6.
            data.ReduceCrystals(4);
            data.AddTVBoost(120);
            // The boost time falls from 120 to 100.
            data.DecreaseTVBoost(20);
            data.AddDrill(ResourceType.Gold);
            data.AddDrill(ResourceType.Gold);
            // Two drills added and one used leave 1.
            data.UseDrill(ResourceType.Gold);
            data.normalPacks = 2;
            // Moving the start back an hour makes PlaySeconds about 3600; the upper bound of 3700
            // allows for the time the test itself takes.
            data.startTimeStamp = System.DateTime.Now.AddHours(-1);
            Assert.Equal(2, data.CardPackNum(CardPackType.NormalPack));
            // While the TV boost is running, gold is doubled.
            Assert.Equal(2, data.boostGoldMultiplier);
            game.Save();

            data = GameTest.Start(folder).gameData;
            Assert.Equal(6, (int)data.crystals);
            Assert.Equal(100, data.boostTVTime);
            Assert.Equal(2, data.boostGoldMultiplier);
            Assert.Equal(1, data.GetDrills(ResourceType.Gold));
            Assert.InRange(data.PlaySeconds(), 3600, 3700);
            // Spending the remaining 100 ends the boost, and the multiplier drops back to 1.
            data.DecreaseTVBoost(100);
            Assert.Equal(1, data.boostGoldMultiplier);
        }

        [Fact]
        public void EarthGraphicAssetsGiveTheSpriteOfEachThing() {
            GameControl game = GameTest.Start();
            EarthGraphicAssets art = (EarthGraphicAssets)game.values.graphicAssets;
            // The lookup through the base asset reference gives the same sprite as the concrete
            // field.
            Assert.Same(art.spriteDrillGold, game.values.graphicAssets.GetDrill(ResourceType.Gold));
            // Rocket is not drilled, so there is no drill sprite for it.
            Assert.Null(art.GetDrill(ResourceType.Rocket));
            Assert.Same(art.spriteTileSnowHills2, art.GetSprite(TileType.SnowHills, 2));
            // Zeppelin frame 1 maps to the SE sprite.
            Assert.Same(art.ZeppelinSE, art.GetZeppelin(1));
            Assert.Same(art.spriteTrainEW, art.GetTrain(Direction.W));
            // A train in the middle of its path facing SW uses the sprite shared by SE and NW.
            Assert.Same(art.spriteTrainSENW, art.GetTrainMid(Direction.SW));
            SpriteRenderer building = new SpriteRenderer(), tile = new SpriteRenderer();
            // A level-3 metropolis gets its level sprite on the building renderer and the generic
            // building sprite on the tile renderer.
            art.SetTile(BuildingType.Metropolis, building, tile, 3);
            Assert.Same(art.spriteTileMetropolisLevel3, building.sprite);
            Assert.Same(art.spriteTileBuilding, tile.sprite);

            CardValues cards = game.values.cards;
            CardEntry unlimited = cards.GetCard("ES2");
            // Each card entry resolves to both a picture and a rarity frame.
            Assert.Same(cards.SmarteXBuildingUnlimitedStorage, cards.CardEntryToSprite(unlimited));
            Assert.Same(cards.SmartexLegendary, cards.CardEntryToRarity(unlimited));
            Assert.Same(cards.SmarteXLaunchPadInstantRelaunch, cards.CardEntryToSprite(cards.GetCard("LT2")));
            Assert.Same(cards.SmarteXTrainSpeed, cards.CardEntryToSprite(cards.GetCard("TP1")));
        }
    }
}
