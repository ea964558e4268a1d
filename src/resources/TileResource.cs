/*
 * Tracks a tile's resource deposit: its type, how much remains, and whether it is unlimited or
 * depleted. Mining lowers the deposit, and a card scales it up and back down. The saved form keeps
 * the type, the remaining amount and the depleted flag.
 */
using System;
using System.Collections.Generic;
using meldenex.data;
using meldenex.serialize;

namespace meldenex.resources {
    public class TileResource: ISerializable {
        public ResourceType type;
        public bool depleted;
        public bool unlimited;
        public long remainingDeposits;

        // deposits -1: unlimited (crafting tiles)
        public TileResource(ResourceType type, long deposits = 0) {
            this.type = type;
            remainingDeposits = deposits;
            unlimited = deposits == -1;
        }

        /// <summary>
        /// Clamps at zero: 5 left with 8 taken gives 0 and true. An unlimited tile keeps its
        /// deposit and always answers false.
        /// </summary>
        public bool DepleteResource(int amount) {
            if (unlimited)
                return false;

            remainingDeposits -= amount;
            if (remainingDeposits <= 0) {
                remainingDeposits = 0;
                depleted = true;
            }
            return depleted;
        }

        public void IncreaseDepositsCard(float multiplier) {
            // Truncates to a whole number: 100 times 1.5 gives 150, and removing the same card
            // divides it back to 100.
            if (!unlimited)
                remainingDeposits = (long)(remainingDeposits * multiplier);
        }

        public void RemoveDepositsCard(float multiplier) {
            if (!unlimited)
                remainingDeposits = (long)(remainingDeposits / multiplier);
        }

        public Dictionary<string, object> Serialize() {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add(Fields.Type, (int)type);
            data.Add(Fields.Value, remainingDeposits);
            data.Add(Fields.IsFull, depleted);
            return data;
        }

        public void Deserialize(Dictionary<string, object> data) {
            object obj = null;
            if (data.TryGetValue(Fields.Type, out obj))
                type = (ResourceType)Convert.ToInt32(obj);
            if (data.TryGetValue(Fields.Value, out obj)) {
                remainingDeposits = Convert.ToInt64(obj);
                // Unlimited is not saved on its own; it is read back from a deposit value of -1.
                unlimited = remainingDeposits == -1;
            }
            if (data.TryGetValue(Fields.IsFull, out obj))
                depleted = Convert.ToBoolean(obj);
        }
    }
}
