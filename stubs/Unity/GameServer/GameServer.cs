// Stand-in for the game server (the online back end, not available here): keeps one player's state in
// server.json, in the folder it is given, reads it back when it is made, and answers; what an answer does
// is the game's business.
using System;
using System.IO;
using Newtonsoft.Json;

namespace GameServer {
    public class Server {
        // The server's clock; a test may move it on.
        [JsonIgnore]
        public Func<DateTime> clock = () => DateTime.Now;

        public int daysInARow;
        public DateTime lastDailyCollect;
        public DateTime lastSpin;
        public string lastSpinReward;
        public string save;
        public string userName;

        private readonly Random random = new Random();
        private readonly string file;

        public Server(string folder) {
            file = Path.Combine(folder, "server.json");
            if (File.Exists(file)) {
                JsonConvert.PopulateObject(File.ReadAllText(file), this);
            }
        }

        private void Store() {
            File.WriteAllText(file, JsonConvert.SerializeObject(this));
        }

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
            Store();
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
            Store();
            return lastSpinReward;
        }

        public void Login(string name) {
            userName = name;
            Store();
        }

        public void Save(string data) {
            save = data;
            Store();
        }

        // The server's log of the game's errors.
        public void LogError(string message, string stackTrace) {
            Console.Error.WriteLine(message + "\n" + stackTrace);
        }
    }
}
