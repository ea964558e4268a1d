/*
 * Turns an extractor's output into money and applies production boosts. Sold value builds up in
 * moneyPS until GetMoneyPS reads it and resets it to zero.
 */
using meldenex.control;
using meldenex.data;
using meldenex.resources;

namespace meldenex.industry.buildings
{
    public class Management
    {
        public ExtractorBuilding building;
        public double moneyPS;
        public double lastMoneyPS;
        public Resource resource;

        public float sellBoost;
        public float upgradeSellBoost;
        public float productionBoost;

        public Management(ExtractorBuilding building, Resource resource)
        {
            this.building = building;
            this.resource = resource;

            sellBoost = 1;
            upgradeSellBoost = 1;
            productionBoost = 1;
        }

        public void SetLevel(int level)
        {
            // Each level adds 0.5%, e.g. level 10 gives 1.05.
            upgradeSellBoost = 1 + (level * 0.005f);
        }

        public double SellAmount(long amount)
        {
            // Example: 100 units at base value 2 with upgrade boost 1.05 and area boost 1.5 gives
            // 315.
            return amount * resource.baseValue * upgradeSellBoost * building.tile.area.boost;
        }

        public void SellProduct(long productionPS)
        {
            moneyPS += SellAmount(productionPS) * sellBoost;
        }

        /// <summary>
        /// Returns the amount built up since the last call and resets it to zero, so each sale is
        /// counted once.
        /// </summary>
        public double GetMoneyPS()
        {
            lastMoneyPS = moneyPS;
            moneyPS = 0;

            return lastMoneyPS;
        }

        public long CalculateProduction(long productionPS)
        {
            // The cast truncates, e.g. 7 × 1.5 = 10.5 becomes 10.
            return (long)(productionPS * productionBoost);
        }
    }
}
