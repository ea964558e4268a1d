using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using meldenex.assets;
using meldenex.assets.values;
using meldenex.control;
using meldenex.data;
using meldenex.ui;
using meldenex.ui.components;
using meldenex.ui.panels;

namespace meldenex.example {
    // Unity's part: the scene that holds the game, its Awake and Start, and each frame.
    public static class Scene {
        public static GameControl Build(string persistentDataPath) {
            Application.persistentDataPath = persistentDataPath;
            DOTween.KillAll();

            GameObject root = new GameObject("GameControl");
            root.SetActive(false);
            GameControl game = root.AddComponent<GameControl>();

            Values values = game.values;
            values.cards.cardData = Data("cards.csv");
            values.earthValues.resourceData = Data("earth.csv");
            values.earthValues.drillValues.drillData = Data("drills.csv");
            values.marsValues.resourceData = Data("mars.csv");
            values.marsValues.drillValues.drillData = Data("drills.csv");

            // The scene's art holder for the tile, building and drill sprites
            values.graphicAssets = values.gameObject.AddComponent<EarthGraphicAssets>();

            // The train screen's five route rows and the prefabs of its cargo stops and map hexes
            game.uiTrain.TrainStationItems = new List<UITrainStop>();
            for (int i = 0; i < 5; i++) {
                game.uiTrain.TrainStationItems.Add(new GameObject("TrainStop").AddComponent<UITrainStop>());
            }
            game.uiTrain.CellTrackTemplate = new GameObject("CargoStop").AddComponent<UICargoStop>().gameObject;
            game.uiTrain.StopHexTemplate = new GameObject("StopHex").AddComponent<UITrainStopHex>().gameObject;
            game.uiTrain.CargoHexTemplate = new GameObject("CargoHex").AddComponent<UITrainCargoHex>().gameObject;

            // A fabricator slot for each drill, the factory product cell, the extractor's depleted notice hidden
            List<UIFabricatorSlot> slots = new List<UIFabricatorSlot>();
            fgCSVReader.LoadFromString(Data("drills.csv").text, delegate (int index, List<string> line) {
                UIFabricatorSlot slot = new GameObject("Slot").AddComponent<UIFabricatorSlot>();
                slot.type = (ResourceType)Enum.Parse(typeof(ResourceType), line[0]);
                slot.transform.SetParent(game.uiFabricator.SelectPage.transform, false);
                slots.Add(slot);
            });
            game.uiFabricator.slots = slots.ToArray();
            game.uiCreateBuildingPanel.CellTemplate.AddComponent<UICreateBuildingType>();
            game.uiExtractor.DepletedGO.SetActive(false);

            // The building screens' name buttons, wired to the rename window
            game.uiExtractor.Name.gameObject.AddComponent<Button>().onClick.AddListener(game.OpenRenameBuilding);
            game.uiFactory.Name.gameObject.AddComponent<Button>().onClick.AddListener(game.OpenRenameBuilding);

            // The ad network's object, the game server beside the save, and the daily reward's eight slots in a row, the current one among them.
            root.AddComponent<AndroidAdsControl>();
            game.gameSparks.server = new Server(persistentDataPath);
            UIDailyReward daily = game.uiDailyReward;
            GameObject row = new GameObject("Rewards");
            row.transform.SetParent(daily.transform, false);
            daily.currentReward.transform.SetParent(row.transform, false);
            daily.rewards = new List<UIDailyRewardSlot> { daily.currentReward };
            for (int i = 1; i < 8; i++) {
                GameObject slot = new GameObject("Slot");
                slot.transform.SetParent(row.transform, false);
                daily.rewards.Add(slot.AddComponent<UIDailyRewardSlot>());
            }

            root.SetActive(true);

            HideWindows(root.transform, true);
            root.SendMessage("Start");
            return game;
        }

        public static void Frame(float deltaTime) {
            Time.deltaTime = deltaTime;
            GameControl.game.SendMessage("Update");
            DOTween.ManualUpdate(deltaTime, deltaTime);
        }

        // The windows start hidden, their Awake and Start done: the screens under the game and every window within.
        private static void HideWindows(Transform parent, bool screens) {
            for (int i = 0; i < parent.childCount; i++) {
                GameObject child = parent.GetChild(i).gameObject;
                HideWindows(child.transform, false);
                MonoBehaviour window = child.GetComponent<MonoBehaviour>();
                if (window is UIWindow || window is UIVisible || screens && window != null && window.GetType().Namespace.StartsWith("meldenex.ui") && !(window is UIGame)) {
                    child.SendMessage("Start");
                    child.SetActive(false);
                }
            }
        }

        private static TextAsset Data(string name) {
            return new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "assets", "data", name)));
        }
    }
}
