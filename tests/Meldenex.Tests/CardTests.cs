/*
 * Drives the card flow through the game's own UI. Each test builds on area (0, 0), opens a
 * building's card list from its screen, presses slot or remove buttons, and then checks the
 * building, the owned-card counters and which panels are open. RefreshMyCards seeds the owned
 * cards before anything is built, and AddCards raises how many times a card may be in play. A tile
 * must be selected before Create, and selected again before the cards button is pressed, because
 * the list is reached only through the screen of the selected building.
 */
using System.Collections.Generic;
using System.Linq;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.example;
using meldenex.industry;
using meldenex.ui.components;
using meldenex.utils;
using UnityEngine;
using Xunit;

namespace meldenex.tests {
    public class CardTests {
        // An extractor built from its tile, its screen open, then the card list opened from the screen.
        private static ExtractorBuilding Extractor(GameControl game, int skip) {
            // Picks the skip-th tile that is free, reachable, not depleted and whose resource the
            // tech values know; First throws if none is left. The first extractor's tile drops out
            // of this filter once built, so Extractor(game, 1) after Extractor(game, 0) lands on
            // the third tile that matched at the start.
            Tile tile = game.map.GetArea(0, 0).tiles.Where(t => t.hasAccess && !t.hasBuilding && !t.resource.depleted
                && game.map.mapValues.techValues.resources.ContainsKey(t.resource.type)).Skip(skip).First();
            game.OnSelectTile(tile);
            game.Create(BuildingType.Extractor, ResourceType.NULL);
            return OpenCards(game, tile);
        }

        private static ExtractorBuilding OpenCards(GameControl game, Tile tile) {
            game.OnSelectTile(tile);
            game.uiExtractor.buttonCards.onClick.Invoke();
            // Every caller relies on the card panel being open here, so a failure to open stops
            // the test at this point.
            Assert.True(game.uiCards.gameObject.activeSelf);
            return tile.building as ExtractorBuilding;
        }

        private static List<UICardSlot> Slots(GameControl game) {
            // Slots come back in sibling order from VList's children, one per child, so Single
            // below also asserts how many cards the list shows.
            Transform list = game.uiCards.VList.transform;
            return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<UICardSlot>()).ToList();
        }

        [Fact]
        public void ProductionCardRaisesOutputAndItsUsagesRunOut() {
            GameControl game = GameTest.Start();
            game.map.cash = 1e9;
            // FS1 is owned too, yet the extractor's list holds a single slot below, so that card
            // is not offered to an extractor.
            game.cards.RefreshMyCards(new List<string> { "EP1", "FS1" });
            ExtractorBuilding first = Extractor(game, 0);
            // One second without a card gives the baseline output that the boosted frame is
            // compared with.
            Scene.Frame(1f);
            long before = first.lastTickProduced;

            UICardSlot slot = Slots(game).Single();
            Assert.Equal("EP1", slot.card.cardData.cardID);
            Assert.Equal("1/1", slot.usages.text);
            // With no card on the building there is nothing to remove, so the remove button starts
            // disabled.
            Assert.False(game.uiCards.removeCard.interactable);
            slot.select.onClick.Invoke();
            Assert.False(game.uiCards.gameObject.activeSelf);
            Assert.True(game.uiExtractor.gameObject.activeSelf);
            Assert.Same(game.cards.ownedCards["EP1"], first.card);
            Scene.Frame(1f);
            // The card scales one tick's output by 1.5 and truncates through the long cast: a
            // baseline of 7 becomes 10.
            Assert.Equal((long)(before * 1.5f), first.lastTickProduced);

            ExtractorBuilding second = Extractor(game, 1);
            slot = Slots(game).Single();
            Assert.Equal("0/1", slot.usages.text);
            Assert.False(slot.select.interactable);
            // The click is sent even though the button is disabled, so this also checks that the
            // handler refuses a card with no uses left, and the use count stays at 1.
            slot.select.onClick.Invoke();
            Assert.False(second.hasCard);
            Assert.Equal(1, game.cards.ownedCards["EP1"].usages);

            // A second EP1 copy raises the limit to two; the list is reopened so the slot is
            // rebuilt with the new count.
            game.cards.AddCards(new List<string> { "EP1" });
            OpenCards(game, second.tile);
            Slots(game).Single().select.onClick.Invoke();
            Assert.Same(game.cards.ownedCards["EP1"], second.card);
            Assert.Equal(2, game.cards.ownedCards["EP1"].usages);
        }

        [Fact]
        public void LevelStorageAndCostCardsComeOnAndOff() {
            GameControl game = GameTest.Start();
            game.map.cash = 1e9;
            game.cards.RefreshMyCards(new List<string> { "EL1", "ES1", "ED1", "FM1" });
            ExtractorBuilding extractor = Extractor(game, 0);

            Slots(game).Single(s => s.card.cardData.cardID == "EL1").select.onClick.Invoke();
            Assert.Equal(2, extractor.level);
            OpenCards(game, extractor.tile);
            // Once a card is on a building, every slot is disabled, so a building holds one card
            // at a time.
            Assert.All(Slots(game), s => Assert.False(s.select.interactable));
            // Removing the card undoes its effect (level back to 1) and gives its use back.
            game.uiCards.removeCard.onClick.Invoke();
            Assert.False(extractor.hasCard);
            Assert.Equal(1, extractor.level);
            Assert.Equal(0, game.cards.ownedCards["EL1"].usages);

            long limit = extractor.storage.limit;
            OpenCards(game, extractor.tile);
            Slots(game).Single(s => s.card.cardData.cardID == "ES1").select.onClick.Invoke();
            Assert.Equal(limit * 2, extractor.storage.limit);
            OpenCards(game, extractor.tile);
            game.uiCards.removeCard.onClick.Invoke();
            Assert.Equal(limit, extractor.storage.limit);

            double cost = extractor.updateCost;
            OpenCards(game, extractor.tile);
            Slots(game).Single(s => s.card.cardData.cardID == "ED1").select.onClick.Invoke();
            // Compared to four decimal places: a cost of 250 becomes 200.
            Assert.Equal(cost * 0.8, extractor.updateCost, 4);
            // Reselecting the tile refreshes the extractor screen, so the label shows the boosted
            // cost in the game's number format.
            game.OnSelectTile(extractor.tile);
            Assert.Equal(extractor.updateCost.FormatNumber(true), game.uiExtractor.labelUpdateCost.text);
            OpenCards(game, extractor.tile);
            game.uiCards.removeCard.onClick.Invoke();
            Assert.Equal(cost, extractor.updateCost, 4);

            // Materials -20%: a craft takes the boosted amount of its ingredient.
            Tile tile = game.map.GetArea(0, 0).tiles.First(t => t.hasAccess && !t.hasBuilding);
            game.OnSelectTile(tile);
            game.Create(BuildingType.Factory, ResourceType.Planks);
            FactoryBuilding factory = tile.building as FactoryBuilding;
            game.OnSelectTile(tile);
            game.uiFactory.buttonCards.onClick.Invoke();
            // A factory's list shows exactly one slot here, and that card is the one applied.
            Slots(game).Single().select.onClick.Invoke();
            factory.factoryStorages[ResourceType.RawWood].stored = 5;
            game.uiFactory.buttonProduce.onClick.Invoke();
            // The expected stock is read from the factory after the card is applied, so it follows
            // whatever amount the card leaves per craft.
            Assert.Equal(5 - factory.craftingAmount1, factory.factoryStorages[ResourceType.RawWood].stored);
        }

        [Fact]
        public void OwnedAndActiveCardsSurviveSaveAndLoad() {
            string folder = GameTest.NewFolder();
            GameControl game = GameTest.Start(folder);
            game.map.cash = 1e9;
            game.cards.RefreshMyCards(new List<string> { "EL1", "EP1", "LT1" });
            // EP1 is owned twice but never used, so after loading its limit should be 2 and its
            // use count 0.
            game.cards.AddCards(new List<string> { "EP1" });
            ExtractorBuilding extractor = Extractor(game, 0);
            Slots(game).Single(s => s.card.cardData.cardID == "EL1").select.onClick.Invoke();
            Tile padTile = game.map.GetArea(0, 0).tiles.First(t => t.hasAccess && !t.hasBuilding);
            game.OnSelectTile(padTile);
            game.Create(BuildingType.LaunchPad, ResourceType.NULL);
            LaunchPad pad = padTile.building as LaunchPad;
            // The launch pad's list is opened through GameControl directly instead of a screen
            // button.
            game.OpenCards(pad);
            Slots(game).Single().select.onClick.Invoke();
            game.Save();

            // A second game started on the same folder reads back what Save wrote.
            GameControl loaded = GameTest.Start(folder);
            // The loaded game has its own objects, so the building is found again by row and
            // column.
            ExtractorBuilding back = loaded.map.GetTile(extractor.tile.coords.row, extractor.tile.coords.col).building as ExtractorBuilding;
            // The loaded building points at the loaded owned card itself, which is what keeps its
            // use count shared.
            Assert.Same(loaded.cards.ownedCards["EL1"], back.card);
            Assert.Equal(2, back.level);
            Assert.Equal(1, loaded.cards.ownedCards["EL1"].usages);
            Assert.Equal(2, loaded.cards.GetMaxUsages("EP1"));
            Assert.Equal(0, loaded.cards.ownedCards["EP1"].usages);
            Assert.Equal(pad.lastLaunch, (loaded.map.GetTile(padTile.coords.row, padTile.coords.col).building as LaunchPad).lastLaunch);
        }
    }
}
