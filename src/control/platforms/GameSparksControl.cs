using System;
using UnityEngine;

namespace meldenex.control.platforms {
    public class GameSparksControl: MonoBehaviour {
        public void LogError(string message, string stackTrace) {
            throw new NotImplementedException();
        }

        public void CheckDailyReward(bool collect) {
            throw new NotImplementedException();
        }

        public void LoginGooglePlay() {
            throw new NotImplementedException();
        }

        public void CheckZeppelinReward(bool collect, Action<bool, string, int> callback) {
            throw new NotImplementedException();
        }

        public void UpdatePlayer() {
            throw new NotImplementedException();
        }
    }
}
