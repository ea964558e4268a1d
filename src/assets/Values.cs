/*
 * Holds game-wide tuning numbers and the per-planet value sets, and turns them into level-based
 * limits and costs. Storage and train limits grow linearly with level. Warehouse, fabricator and
 * launch pad prices multiply by CountCostMultiplier for each one already built. Storage upgrades
 * use a geometric bulk sum.
 */
using UnityEngine;
using meldenex.assets.values;

namespace meldenex.assets {
	public class Values : MonoBehaviour {
		public MapValues earthValues;
		public MapValues marsValues;
		public CardValues cards;
		public ResourceIcons resourceIcons;
		public IGraphicAssets graphicAssets;

		public long ExtractorStorageBase = 50;
		public long ExtractorStorageIncrease = 10;
		public long FactoryCraftingBuffer = 10;
		public double StartCash = 100;

		public long StorageLimitBase = 100;
		public long StorageLimitIncrease = 100;
		public double StorageCostBase = 100;
		public double StorageCostMultiplier = 1.1;

		public double WarehouseCost = 1000;
		public double FabricatorCost = 5000;
		public double LaunchPadCost = 20000;
		public double CountCostMultiplier = 2;

		public long TrainLimitBase = 100;
		public long TrainLimitIncrease = 50;

		// Sum of buyAmount steps: baseCost * multiplier^(level + i), i = 0 .. buyAmount - 1
		public static double CalculateValueBulk(double baseCost, double multiplier, int buyAmount, int level) {
			// A multiplier of 1 would divide by zero below, so each step costs baseCost instead.
			// For base 100, multiplier 1.1, buyAmount 2 and level 0, the formula below gives 100 ×
			// 1 × (1.21 − 1) / 0.1 = 210, which is 100 + 110.
			if (multiplier == 1)
				return baseCost * buyAmount;
			return baseCost * System.Math.Pow(multiplier, level) * (System.Math.Pow(multiplier, buyAmount) - 1) / (multiplier - 1);
		}

		public long GetStorageLimit(int level) {
			// Level 1 gives the base, 100; level 3 gives 100 + 100 × 2 = 300.
			return StorageLimitBase + StorageLimitIncrease * (level - 1);
		}

		public double GetStorageUpdateCost(int buyAmount, int level) {
			return CalculateValueBulk(StorageCostBase, StorageCostMultiplier, buyAmount, level);
		}

		public double GetWarehouseBaseCost(int count) {
			// The count is how many already exist: the first costs 1000, the second 2000, the
			// third 4000.
			return WarehouseCost * System.Math.Pow(CountCostMultiplier, count);
		}

		public double GetFabricatorBaseCost(int count) {
			return FabricatorCost * System.Math.Pow(CountCostMultiplier, count);
		}

		public double GetLaunchPadBaseCost(int count) {
			return LaunchPadCost * System.Math.Pow(CountCostMultiplier, count);
		}

		public long GetTrainLimit(int level) {
			// Level 1 gives 100; level 3 gives 100 + 50 × 2 = 200.
			return TrainLimitBase + TrainLimitIncrease * (level - 1);
		}
	}
}
