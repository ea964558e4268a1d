using System.IO;
using meldenex.assets.values;
using meldenex.data;
using UnityEngine;
using Xunit;

namespace meldenex.tests {
    public class DataFileTests {
        private static TextAsset Data(string name) {
            return new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "assets", "data", name)));
        }

        [Fact]
        public void CardAndDrillValuesReadTheShippedFiles() {
            GameObject values = new GameObject("Values");
            values.SetActive(false);
            CardValues cards = values.AddComponent<CardValues>();
            DrillValues drills = values.AddComponent<DrillValues>();
            cards.cardData = Data("cards.csv");
            drills.drillData = Data("drills.csv");
            values.SetActive(true);

            CardEntry unlimited = cards.GetCard("ES2");
            Assert.Equal(BuildingType.Extractor, unlimited.buildingType);
            Assert.Same(cards.SmarteXBuildingUnlimitedStorage, cards.CardEntryToSprite(unlimited));
            Assert.Same(cards.SmartexLegendary, cards.CardEntryToRarity(unlimited));
            Assert.Same(cards.SmarteXLaunchPadInstantRelaunch, cards.CardEntryToSprite(cards.GetCard("LT2")));
            Assert.Same(cards.SmarteXTrainSpeed, cards.CardEntryToSprite(cards.GetCard("TP1")));
            Assert.Equal(CardBoostType.UpdateTech, cards.GetCard("EU1").boostType);

            meldenex.resources.FabricatorResource gold = drills.GetEntry(ResourceType.Gold);
            Assert.Equal(30, gold.GetEngineers());
            Assert.Equal(ResourceType.Circuit, gold.GetIngredient1Type());
            Assert.Equal(150, gold.GetIngredient2Quantity());
            Assert.Null(drills.GetEntry(ResourceType.Engineer));
        }
    }
}
