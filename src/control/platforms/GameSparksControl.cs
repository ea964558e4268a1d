/*
 * Connects the game to its server for daily and zeppelin rewards, error logs, login and saves. The
 * server decides the timing and records what was collected. Each method reads the static
 * GameControl.game to find what it pays into. The daily reward pays first and then records the
 * collection. The zeppelin check asks how long it has been since the last spin before drawing one.
 */
using System;
using UnityEngine;
using GameServer;

namespace meldenex.control.platforms {
    public class GameSparksControl: MonoBehaviour {
        /// <summary>
        /// Seconds between wheel spins; the zeppelin also waits out the rest of this interval
        /// before it flies again.
        /// </summary>
        public const int ZeppelinSeconds = 480;

        // The game server, which the host connects.
        public Server server;

        public void LogError(string message, string stackTrace) {
            server.LogError(message, stackTrace);
        }

        // The day's slot: crystals on days 3 and 6, cola on day 8, else a bonus of the session's cash.
        public void CheckDailyReward(bool collect) {
            if (server.DailyCollectedToday()) {
                return;
            }
            GameControl game = GameControl.game;
            // Position in an eight-day cycle: a streak of 10 days gives slot 2, which pays one
            // crystal.
            int day = server.DaysInARow() % 8;
            // Without collect it only shows the slot; nothing is paid and nothing is recorded.
            if (!collect) {
                game.uiDailyReward.ShowDailyReward(day);
                return;
            }
            switch (day) {
                case 2:
                    game.gameData.crystals = game.gameData.crystals + 1;
                    break;
                case 5:
                    game.gameData.crystals = game.gameData.crystals + 2;
                    break;
                case 7:
                    game.gameData.cola += 10;
                    break;
                default:
                    // For example, a session cash of 1000 pays about 123.
                    game.map.AddCash(game.map.cashSession * 0.123f, false);
                    break;
            }
            server.CollectDaily();
        }

        public void LoginGooglePlay() {
            server.Login(Social.localUser.userName);
        }

        // A spin every ZeppelinSeconds; the server draws the reward, the game pays it.
        public void CheckZeppelinReward(bool collect, Action<bool, string, int> callback) {
            int elapsed = server.SecondsSinceSpin();
            // A negative elapsed counts as due, the same as reaching ZeppelinSeconds.
            if (elapsed >= 0 && elapsed < ZeppelinSeconds) {
                callback(false, null, elapsed);
                return;
            }
            if (!collect) {
                // Due but not collecting: it reports that a spin is available without spinning.
                callback(true, null, 0);
                return;
            }
            GameControl game = GameControl.game;
            string reward = server.Spin();
            double gold = game.map.cashSession * 0.07f;
            // The callback hears the reward before the game pays it.
            callback(true, reward, 0);
            switch (reward) {
                case "TC1":
                    game.gameData.crystals = game.gameData.crystals + 1;
                    break;
                case "COLA10":
                    game.gameData.cola += 10;
                    break;
                default:
                    game.map.AddCash(gold, false);
                    break;
            }
        }

        // The player's record on the server follows the game: its save.
        public void UpdatePlayer() {
            GameControl.game.SaveRemote();
        }
    }
}
