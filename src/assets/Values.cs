using UnityEngine;
using meldenex.assets.values;

namespace meldenex.assets {
	public class Values : MonoBehaviour {
		public MapValues earthValues;
		public MapValues marsValues;
		public CardValues cards;
		public ResourceIcons resourceIcons;
		public IGraphicAssets graphicAssets;

		public long ExtractorStorageBase;
		public long ExtractorStorageIncrease;
		public long FactoryCraftingBuffer;

		public static double CalculateValueBulk(double baseCost, double multiplier, int buyAmount, int level) {
			throw new System.NotImplementedException();
		}

		public long GetStorageLimit(int level) {
			throw new System.NotImplementedException();
		}

		public double GetStorageUpdateCost(int buyAmount, int level) {
			throw new System.NotImplementedException();
		}

		public double GetWarehouseBaseCost(int count) {
			throw new System.NotImplementedException();
		}

		public double GetFabricatorBaseCost(int count) {
			throw new System.NotImplementedException();
		}

		public double GetLaunchPadBaseCost(int count) {
			throw new System.NotImplementedException();
		}

		public long GetTrainLimit(int level) {
			throw new System.NotImplementedException();
		}
	}
}
