// Stand-in for the game server (the online back end, not available here): keeps one player's state in
// memory and answers; what an answer does is the game's business.
using System;
using System.Collections.Generic;

namespace GameServer {
    public class Server {
        // The server's clock; a test may move it on.
        public Func<DateTime> clock = () => DateTime.Now;

        public int daysInARow;
        public DateTime lastDailyCollect;
        public DateTime lastSpin;
        public string lastSpinReward;
        public string save;
        public string userName;
        public readonly List<string> errors = new List<string>();

        private readonly Random random = new Random();

        public bool DailyCollectedToday() {
            return lastDailyCollect.Date == clock().Date;
        }

        // Days collected in a row up to yesterday; 0 when the row is broken.
        public int DaysInARow() {
            return lastDailyCollect.Date >= clock().Date.AddDays(-1) ? daysInARow : 0;
        }

        public void CollectDaily() {
            daysInARow = DaysInARow() + 1;
            lastDailyCollect = clock();
        }

        // Seconds since the last zeppelin spin, -1 before the first.
        public int SecondsSinceSpin() {
            return lastSpinReward == null ? -1 : (int)(clock() - lastSpin).TotalSeconds;
        }

        // Draws one of the wheel's eight fields: crystal, cola or gold.
        public string Spin() {
            int field = random.Next(8);
            lastSpinReward = field == 2 ? "TC1" : field == 6 ? "COLA10" : "GOLD";
            lastSpin = clock();
            return lastSpinReward;
        }

        public void Login(string name) {
            userName = name;
        }

        public void Save(string data) {
            save = data;
        }

        public void LogError(string message, string stackTrace) {
            errors.Add(message + "\n" + stackTrace);
        }
    }
}
