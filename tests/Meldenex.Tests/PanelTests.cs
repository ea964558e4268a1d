/*
 * Exercises the game's panels by invoking their buttons and toggles, then checks the map, GameData
 * and the local Server. The panels covered are TV boost, daily reward, zeppelin, options, help,
 * mass delete, rename and inventory item. Extractors are placed directly with the constructor and
 * Map.AddBuilding rather than through the build menu. Tests that restart start a second game on
 * the same folder, so only what Save or the server kept is carried over. The server's clock field
 * is replaced with a lambda to move time forward without waiting.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using meldenex.control;
using meldenex.control.platforms;
using meldenex.data;
using meldenex.data.location;
using meldenex.example;
using meldenex.industry;
using meldenex.resources;
using meldenex.ui;
using meldenex.ui.panels;
using meldenex.utils;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace meldenex.tests {
    public class PanelTests {
        /// <summary>
        /// The extractor takes the tech entry for its tile's resource. Its mode is set after it is
        /// added to the map, with Store as the default and Sell where income is counted.
        /// </summary>
        private static ExtractorBuilding Extractor(Map map, int row, int col, BuildingMode mode = BuildingMode.Store) {
            Tile tile = map.GetTile(row, col);
            ExtractorBuilding extractor = new ExtractorBuilding(tile, map.mapValues.techValues.resources[tile.resource.type]);
            map.AddBuilding(tile, extractor);
            extractor.mode = mode;
            return extractor;
        }

        [Fact]
        public void TVBoostDoublesGoldUntilItRunsOut() {
            GameControl game = GameTest.Start();
            UITVPanel tv = game.uiTVPanel;
            // A selling extractor gives the map the positive money per second that the boost can
            // double.
            Extractor(game.map, 0, 2, BuildingMode.Sell);
            tv.Open();
            Assert.True(tv.WatchAd.interactable);

            tv.WatchAd.onClick.Invoke();
            Assert.True(game.gameData.tvBoost);
            Assert.True(tv.animator.GetBool("play"));
            // One ad gives a two-hour boost.
            Assert.Equal("2h", tv.Time.text);
            // The first frame settles income, so the one-second frame after it can be measured
            // alone.
            Scene.Frame(1f);
            double cash = game.map.cash;
            Scene.Frame(1f);
            // With the boost, one second earns twice moneyPS: at 5 per second, the cash rises by
            // 10.
            Assert.Equal(2 * game.map.moneyPS, game.map.cash - cash, 6);
            Assert.True(game.map.moneyPS > 0);

            tv.WatchAd.onClick.Invoke();
            // Three ads reach the cap, which shows the max label and disables the button.
            tv.WatchAd.onClick.Invoke();
            Assert.True(tv.MaxLabel.gameObject.activeSelf);
            Assert.False(tv.WatchAd.interactable);

            // Only one second is left, so the next one-second frame runs the boost out and
            // re-enables the ad button.
            game.gameData.boostTVTime = 1;
            Scene.Frame(1f);
            Assert.False(game.gameData.tvBoost);
            Assert.False(tv.animator.GetBool("play"));
            Assert.True(tv.WatchAd.interactable);
            cash = game.map.cash;
            Scene.Frame(1f);
            // Without the boost, one second earns moneyPS once.
            Assert.Equal(game.map.moneyPS, game.map.cash - cash, 6);
        }

        [Fact]
        public void DailyRewardShownAtStartCollectedOnceADay() {
            string folder = GameTest.NewFolder();
            GameControl game = GameTest.Start(folder);
            UIDailyReward daily = game.uiDailyReward;
            // The reward panel opens on its own at start, on the first slot, day 1.
            Assert.True(daily.gameObject.activeSelf);
            Assert.Equal(0, daily.currentReward.transform.GetSiblingIndex());
            Assert.Equal("1", daily.currentReward.day.text);

            game.map.AddCash(1000, false);
            double cash = game.map.cash;
            daily.Collect.onClick.Invoke();
            Assert.False(daily.gameObject.activeSelf);
            // The first day's reward is 123 gold on top of the cash.
            Assert.Equal(123, game.map.cash - cash, 3);

            game.gameSparks.CheckDailyReward(false);
            // Further checks on the same day neither reopen the panel nor pay again.
            game.gameSparks.CheckDailyReward(true);
            Assert.False(daily.gameObject.activeSelf);
            Assert.Equal(cash + 123, game.map.cash, 3);

            // A restart the same day: the server remembers the collect.
            game = GameTest.Start(folder);
            // After the restart the panel stays closed, since the server has already counted the
            // day.
            daily = game.uiDailyReward;
            Server server = game.gameSparks.server;
            Assert.False(daily.gameObject.activeSelf);
            Assert.Equal(1, server.daysInARow);

            // The next day, the third in a row: a crystal.
            server.daysInARow = 2;
            // With two days already counted and the clock a day ahead, the third slot (index 2) is
            // current and pays one crystal, while the two earlier slots read as collected.
            server.clock = () => DateTime.Now.AddDays(1);
            game.gameSparks.CheckDailyReward(false);
            Assert.True(daily.gameObject.activeSelf);
            Assert.Equal(2, daily.currentReward.transform.GetSiblingIndex());
            Assert.Equal("x 1", daily.currentReward.reward.text);
            Assert.Equal(2, daily.rewards.Count(r => r.reward.text == "Collected!"));
            daily.Collect.onClick.Invoke();
            Assert.Equal(1, (int)game.gameData.crystals);
            Assert.Equal(3, server.daysInARow);
        }

        [Fact]
        public void ZeppelinTappedPaysGoldAndItsSpinThenWaits() {
            string folder = GameTest.NewFolder();
            GameControl game = GameTest.Start(folder);
            UIZeppelinReward zeppelin = game.uiZeppelinReward;
            game.map.AddCash(1000, false);
            double cash = game.map.cash;
            Assert.True(game.zeppelin.gameObject.activeSelf);
            // A tap on the zeppelin is simulated by sending the mouse message. It pays 70, in line
            // with 7% of the 1000 cash.
            game.zeppelin.SendMessage("OnMouseDown");
            Assert.Equal(70, game.map.cash - cash, 3);
            Assert.False(game.zeppelin.gameObject.activeSelf);
            Assert.True(zeppelin.gameObject.activeSelf);
            Assert.Equal("70", zeppelin.Reward1.label.text);
            Assert.True(zeppelin.WatchAd.interactable);

            cash = game.map.cash;
            zeppelin.WatchAd.onClick.Invoke();
            // The spin result is drawn by the server, so each check expects its amount only when
            // that prize was drawn. For gold, 7% of 1070 is 74.9.
            string drawn = game.gameSparks.server.lastSpinReward;
            Assert.Equal(drawn == "TC1" ? 1 : 0, (int)game.gameData.crystals);
            Assert.Equal(drawn == "COLA10" ? 10 : 0, game.gameData.cola);
            Assert.Equal(drawn == "GOLD" ? 1070 * 0.07f : 0, game.map.cash - cash, 3);
            // After six one-second frames, the second reward is shown.
            for (int i = 0; i < 6; i++) Scene.Frame(1f);
            Assert.True(zeppelin.Reward2.gameObject.activeSelf);

            // A restart: the server remembers the spin, so the zeppelin waits.
            game = GameTest.Start(folder);
            zeppelin = game.uiZeppelinReward;
            Server server = game.gameSparks.server;
            Assert.Equal(drawn, server.lastSpinReward);
            // The restart keeps the server's copy of the save and the last spin, so the zeppelin
            // stays hidden.
            Assert.NotNull(server.save);
            Assert.False(game.zeppelin.gameObject.activeSelf);
            // One hundred seconds after the spin, the wait is shown rounded to minutes, and asking
            // for the reward early gives Not Available.
            server.clock = () => DateTime.Now.AddSeconds(100);
            zeppelin.Open("1");
            Assert.False(zeppelin.WatchAd.interactable);
            Assert.Equal("Next Spin\nin 6m", zeppelin.WatchAdLabel.text);
            zeppelin.GetSecondReward();
            Assert.Equal("Not Available", zeppelin.WatchAdLabel.text);

            // Once ZeppelinSeconds have passed, closing and reopening the panel enables the spin
            // again.
            server.clock = () => DateTime.Now.AddSeconds(GameSparksControl.ZeppelinSeconds);
            zeppelin.Close.onClick.Invoke();
            zeppelin.Open("1");
            Assert.True(zeppelin.WatchAd.interactable);
        }

        [Fact]
        public void OptionsTogglesNewGameRemoteSaveAndSignIn() {
            string folder = GameTest.NewFolder();
            GameControl game = GameTest.Start(folder);
            UIOptions options = game.uiOptions;
            Map map = game.map;
            options.Open();
            Assert.StartsWith("Resets: 0", options.Stats.text);
            // Turning the toggles on mutes sound and music.
            options.toggleSFX.isOn = true;
            options.toggleMusic.isOn = true;
            options.showIcons.isOn = false;
            options.showNumbers.isOn = true;
            Assert.True(SoundManager.GetSoundMuted() && SoundManager.GetMusicMuted());
            Assert.False(game.gameData.showIcons);
            Assert.True(game.gameData.showNumbers);
            // Turning them back off leaves the static SoundManager unmuted for later tests in the
            // same run.
            options.toggleSFX.isOn = false;
            options.toggleMusic.isOn = false;

            options.SaveGame.onClick.Invoke();
            // A remote save uploads exactly the text of the local save.json.
            Assert.Equal(File.ReadAllText(Path.Combine(folder, "save.json")), game.gameSparks.server.save);

            // Signing in copies the platform user name to the status label and to the server, then
            // disables the button.
            options.GPConnect.onClick.Invoke();
            Assert.Equal(Social.localUser.userName, options.GPStatus.text);
            Assert.Equal(Social.localUser.userName, game.gameSparks.server.userName);
            Assert.False(options.GPConnect.interactable);

            options.Contact.OnPress.Invoke();
            Assert.StartsWith("mailto:", Application.lastURL);

            // NewGame only asks for confirmation; the map is replaced only on confirm, which also
            // closes the options.
            options.NewGame.onClick.Invoke();
            Assert.Same(map, game.map);
            Assert.True(options.newGameConfirm.gameObject.activeSelf);
            options.newGameConfirm.confirm.onClick.Invoke();
            Assert.NotSame(map, game.map);
            Assert.False(options.gameObject.activeSelf);

            // A restart keeps the uploaded save and the user name on the server.
            Server server = GameTest.Start(folder).gameSparks.server;
            Assert.Equal(game.gameSparks.server.save, server.save);
            Assert.Equal(Social.localUser.userName, server.userName);
        }

        [Fact]
        public void HelpShowsTheTopicsPage() {
            GameControl game = GameTest.Start();
            UIHelp help = game.uiHelp;
            // Opening on a topic shows that page alone, and switching a toggle swaps pages.
            help.Open(HelpType.Cities);
            Assert.True(help.gameObject.activeSelf);
            Assert.True(help.PageCities.activeSelf);
            Assert.False(help.PageHowToPlay.activeSelf);
            help.Factory.isOn = true;
            Assert.True(help.PageFactory.activeSelf);
            Assert.False(help.PageCities.activeSelf);
            // Calling Open with no topic while the panel is shown closes it.
            help.Open();
            Assert.False(help.gameObject.activeSelf);
        }

        [Fact]
        public void MassDeleteWithConfirmOrAtOnceButNoCity() {
            GameControl game = GameTest.Start();
            UIMassDelete delete = game.uiMassDelete;
            Map map = game.map;
            Warehouse warehouse = new Warehouse(map.GetTile(0, 3));
            map.AddBuilding(warehouse.tile, warehouse);
            // A warehouse at (0, 3), extractors at (0, 2) and (0, -2), and the city already
            // standing at (0, 0).
            Tile one = Extractor(map, 0, 2).tile, two = Extractor(map, 0, -2).tile, city = map.GetTile(0, 0);
            Building first = one.building;
            delete.Open();
            // Delete mode disables the control button until the panel is closed.
            Assert.False(game.uiGame.openControl.interactable);

            // Without auto-delete, selecting a building only asks for confirmation, and the
            // building stays until confirm is pressed.
            game.OnSelectTile(one);
            Assert.Same(one, game.currentTile);
            Assert.True(delete.deleteConfirm.gameObject.activeSelf);
            Assert.True(one.hasBuilding);
            delete.deleteConfirm.confirm.onClick.Invoke();
            Assert.False(one.hasBuilding);
            // A deleted extractor is also removed from the warehouse's direct-transfer list.
            Assert.DoesNotContain(first, warehouse.directTransfer);

            // With auto-delete on, a selection deletes at once, without the confirm dialog.
            delete.AutoDelete.isOn = true;
            game.OnSelectTile(two);
            Assert.False(two.hasBuilding);
            Assert.DoesNotContain(two.building, map.extractorsBuildings);
            // The city cannot be deleted, and no confirmation is offered for it.
            game.OnSelectTile(city);
            Assert.True(city.hasBuilding);
            Assert.False(delete.deleteConfirm.gameObject.activeSelf);

            delete.close.onClick.Invoke();
            Assert.False(game.deleteMode);
            Assert.True(game.uiGame.openControl.interactable);
            Assert.Empty(map.extractorsBuildings);
        }

        [Fact]
        public void RenameBuildingAndInventoryItem() {
            GameControl game = GameTest.Start();
            UIRenameBuilding rename = game.uiRenameBuilding;
            ExtractorBuilding extractor = Extractor(game.map, 0, 2);
            game.OnSelectTile(extractor.tile);
            Assert.Equal(extractor.name, game.uiExtractor.Name.text);
            game.OpenRenameBuilding();
            Assert.True(rename.gameObject.activeSelf);
            Assert.Equal(extractor.name, rename.newName.text);
            // An empty name disables confirm.
            rename.newName.text = "";
            Assert.False(rename.confirm.interactable);
            rename.newName.text = "Big Mine";
            Assert.True(rename.confirm.interactable);
            rename.confirm.onClick.Invoke();
            Assert.Equal("Big Mine", extractor.name);
            Assert.Equal("Big Mine", game.uiExtractor.Name.text);
            Assert.False(rename.gameObject.activeSelf);

            UIInventoryItem item = new GameObject().AddComponent<UIInventoryItem>();
            // A passenger item names its city by id.
            item.Setup(new BuildingResource { type = ResourceType.Passenger, id = 3 });
            Assert.Equal("Passenger", item.title.text);
            Assert.Equal("For City 3", item.description.text);
        }
    }
}
