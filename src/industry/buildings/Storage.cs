/*
 * Tracks how much of one resource is held against a level-based limit scaled by limitBoost, and
 * the cost to raise the level. The level comes from the game's value tables through SetLevel,
 * which also resets the limit.
 */
using System;
using System.Collections.Generic;
using meldenex.control;
using meldenex.data;
using meldenex.serialize;

namespace meldenex.industry.buildings
{
    public class Storage : ISerializable
    {
        public ResourceType type;

        public int level;
        public double updateCost;

        public float limitBoost;
        public long baselimit;
        public long limit;
        public long stored;
        public bool isFull;

        public bool unlimited;

        public Storage(ResourceType type)
        {
            this.type = type;

            baselimit = 0;
            limit = 0;
            stored = 0;
            limitBoost = 1;

            // Sets the initial limit from the level-1 value in the game's tables, so
            // GameControl.game.values must exist at construction.
            SetLevel(1);
        }

        public void SetLevel(int level)
        {
            this.level = level;
            SetLimit(GameControl.game.values.GetStorageLimit(level));
        }

        public void SetLimitBoost(float boost)
        {
            limitBoost = boost;
            if(boost > 1)
            {
                SetLimit(baselimit);
            }
            else
            {
                SetLimit(baselimit);
            }
        }

        /// <summary>
        /// The unboosted limit is kept so that a later boost change can rescale it. E.g. 1000 with
        /// a boost of 1.25 gives a limit of 1250. isFull is cleared until the next store.
        /// </summary>
        public void SetLimit(long limit)
        {
            isFull = false;
            this.baselimit = limit;
            this.limit = (long)(limit * limitBoost);
        }

        public void UpdateValues(float costBoost)
        {
            updateCost = GameControl.game.values.GetStorageUpdateCost(GameControl.game.GetBuyAmount(level), level);
            // A negative cost from the tables is replaced with long.MaxValue. A costBoost of 1
            // leaves the cost unchanged.
            if(updateCost < 0)
            {
                updateCost = long.MaxValue;
            }

            if (costBoost != 1)
            {
                updateCost *= costBoost;
            }
        }

        public void IncreaseLevel(int buyAmount)
        {
            SetLevel(level + buyAmount);
        }

        /// <summary>
        /// The full flag is set once stored reaches the limit, and stored is not capped at the
        /// limit. Negative amounts can lower the total, which is floored at 0.
        /// </summary>
        public void StoreAmount(long amount)
        {
            stored += amount;
            if(stored >= limit)
            {
                isFull = true;
            }

            if(stored < 0)
            {
                stored = 0;
            }
        }

        public void RemoveAmount(long amount)
        {
            isFull = false;
            stored -= amount;

            if (stored < 0)
            {
                stored = 0;
            }
        }

        public Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add(Fields.Level, level);
            data.Add(Fields.Value, stored);
            data.Add(Fields.Type, (int)type);
            return data;
        }

        public void Deserialize(Dictionary<string, object> data)
        {
            object obj = null;
            // SetLevel resets the limit and clears isFull before stored is restored, so isFull
            // stays false until the next StoreAmount.
            if(data.TryGetValue(Fields.Level, out obj))
                SetLevel(Convert.ToInt32(obj));
            if (data.TryGetValue(Fields.Value, out obj))
                stored = Convert.ToInt64(obj);
            if (data.TryGetValue(Fields.Type, out obj))
                type = (ResourceType)Convert.ToInt32(obj);
        }
    }
}
