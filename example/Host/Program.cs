using System;
using System.IO;
using meldenex.control;
using meldenex.data.location;
using meldenex.utils;

namespace meldenex.example {
    // Plays Unity's part: makes the scene, starts the game and runs its frames.
    public static class Program {
        public static void Main(string[] args) {
            GameControl game = Scene.Build(Path.Combine(Path.GetTempPath(), "Meldenex"));

            if (game.uiResume.gameObject.activeSelf) {
                Console.WriteLine("Loaded the save. " + game.uiResume.TimeLabel.text + " (" + game.uiResume.amount.FormatNumber(false) + " offline earnings: cash " + game.uiResume.EarningLabel.text + ")");
            } else {
                Console.WriteLine("New game. Welcome panel shown: " + game.uiWelcome.gameObject.activeSelf);
                foreach (Area area in game.map.idAreas.Values) {
                    Console.WriteLine("Area " + area.type + " at " + area.coords.row + "," + area.coords.col + " level " + area.level + (area.explored ? ", explored, city at " + area.metropolis.tile.coords.row + "," + area.metropolis.tile.coords.col : ", unexplored"));
                }
                Console.WriteLine(game.map.idTiles.Count + " tiles");
            }

            for (int second = 1; second <= 5; second++) {
                Scene.Frame(1f);
                Console.WriteLine(second + " s: cash " + ((double)game.map.cash).FormatNumber(false) + ", " + game.map.moneyPS.FormatNumber(false) + "/s, buildings: " + Buildings(game.map));
            }

            game.Save();
            Console.WriteLine("Saved under " + UnityEngine.Application.persistentDataPath);
        }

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
