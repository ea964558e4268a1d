/*
 * Drives the game from a console. It builds the scene with its save under the temp folder, then
 * reports either the loaded save's offline earnings or the new map's areas. It collects the daily
 * reward if one is offered, runs five one-second frames while printing cash and buildings, taps
 * the zeppelin if shown, and saves. The save path is the same on every run, so a later run finds
 * save.json and takes the resume branch.
 */
using System;
using System.IO;
using meldenex.control;
using meldenex.data.location;
using meldenex.industry;
using meldenex.utils;

namespace meldenex.example {
    // Plays Unity's part: makes the scene, starts the game and runs its frames.
    public static class Program {
        public static void Main(string[] args) {
            GameControl game = Scene.Build(Path.Combine(Path.GetTempPath(), "Meldenex"));

            // Start has already run inside Build, so the resume panel's state shows whether it
            // loaded a save or began a new game.
            if (game.uiResume.gameObject.activeSelf) {
                Console.WriteLine("Loaded the save. " + game.uiResume.TimeLabel.text + ", offline earnings: " + game.uiResume.EarningLabel.text);
            } else {
                Console.WriteLine("New game, welcome panel shown: " + game.uiWelcome.gameObject.activeSelf + ", " + game.map.idTiles.Count + " tiles");
                foreach (Area area in game.map.idAreas.Values) {
                    Console.Write("Area " + area.type + " at " + area.coords.row + "," + area.coords.col + ", level " + area.level);
                    if (area.explored) {
                        Metropolis city = area.metropolis;
                        int reachable = 0;
                        // Counts the tiles whose hasAccess is set; unexplored areas skip this
                        // count and the city details.
                        foreach (Tile tile in area.tiles) {
                            if (tile.hasAccess) reachable++;
                        }
                        Console.WriteLine(", explored: " + reachable + " of " + area.tiles.Count + " tiles reachable, city at " + city.tile.coords.row + "," + city.tile.coords.col + " asks for " + city.factoryResource.ingredient1.quantity + " " + city.factoryResource.ingredient1.type);
                    } else {
                        Console.WriteLine(", unexplored");
                    }
                }
            }

            if (game.uiDailyReward.gameObject.activeSelf) {
                Console.WriteLine("Daily reward offered for day " + game.uiDailyReward.currentReward.day.text + ": collected");
                game.uiDailyReward.Collect.onClick.Invoke();
            } else {
                Console.WriteLine("Daily reward already collected today");
            }

            // Each Frame adds exactly one second to GameControl's tickTime, so each pass runs one
            // economy tick, five in all.
            for (int second = 1; second <= 5; second++) {
                Scene.Frame(1f);
                Console.WriteLine(second + " s: cash " + ((double)game.map.cash).FormatNumber(false) + ", " + game.map.moneyPS.FormatNumber(false) + "/s, buildings: " + Buildings(game.map));
            }

            if (game.zeppelin.gameObject.activeSelf) {
                // Calls the zeppelin's OnMouseDown handler by name, as a click would.
                game.zeppelin.SendMessage("OnMouseDown");
                Console.WriteLine("Tapped the zeppelin: " + game.uiZeppelinReward.Reward1.label.text + " gold, spin offered: " + game.uiZeppelinReward.WatchAd.interactable);
            }

            game.Save();
            Console.WriteLine("Saved under " + UnityEngine.Application.persistentDataPath);
        }

        /// <summary>
        /// Lists the type and coordinates of each tile holding a building, space-separated, in
        /// idTiles order; the result is empty when there are none.
        /// </summary>
        private static string Buildings(Map map) {
            string list = "";
            foreach (Tile tile in map.idTiles.Values) {
                if (tile.hasBuilding) {
                    list += tile.building.type + " (" + tile.coords.row + "," + tile.coords.col + ") ";
                }
            }
            return list;
        }
    }
}
