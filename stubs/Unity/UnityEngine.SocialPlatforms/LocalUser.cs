// Stand-in for Unity's social platform user (the engine is not available here): a local player who signs in.
using System;

namespace UnityEngine.SocialPlatforms {
    public interface ILocalUser {
        bool authenticated { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    internal class LocalUser: ILocalUser {
        public bool authenticated { get; private set; }
        public string userName { get; private set; }

        public void Authenticate(Action<bool> callback) {
            authenticated = true;
            userName = "Local Player";
            // Sign-in here always succeeds and calls back before Authenticate returns; on Unity's
            // platforms it may fail or answer later.
            callback(true);
        }
    }
}
