using UnityEngine;
using meldenex.industry.buildings;

namespace meldenex.ui.components {
    public class UIResourceStorage: MonoBehaviour {
        public void TickUpdate(long produced, Storage storage) {
            throw new System.NotImplementedException();
        }

        public void SetStorage(long stored, long limit) {
            throw new System.NotImplementedException();
        }
    }
}
