using System.Collections.Generic;
using meldenex.data;
using meldenex.serialize;

namespace meldenex.resources {
    public class TileResource: ISerializable {
        public ResourceType type;
        public bool depleted;
        public bool unlimited;
        public long remainingDeposits;

        public TileResource(ResourceType type, long deposits = 0) {
            throw new System.NotImplementedException();
        }

        public bool DepleteResource(int amount) {
            throw new System.NotImplementedException();
        }

        public void IncreaseDepositsCard(float percent) {
            throw new System.NotImplementedException();
        }

        public void RemoveDepositsCard(float percent) {
            throw new System.NotImplementedException();
        }

        public Dictionary<string, object> Serialize() {
            throw new System.NotImplementedException();
        }

        public void Deserialize(Dictionary<string, object> data) {
            throw new System.NotImplementedException();
        }
    }
}
