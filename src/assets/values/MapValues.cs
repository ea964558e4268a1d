using System.Collections.Generic;
using UnityEngine;
using meldenex.data;
using meldenex.data.location;

namespace meldenex.assets.values {
	public class MapValues : MonoBehaviour {
		public TechValues techValues;
		public DrillValues drillValues;
		public List<ResourceType> rawMaterials;
		public List<ResourceType> resourcesAvailable;
		public double TechGoldCost;
		public double SpecialCashPerRocket;

		public void SetBuilding(ResourceType type) {
			throw new System.NotImplementedException();
		}

		public void SetBaseResource(Tile tile, ResourceType type) {
			throw new System.NotImplementedException();
		}

		public void NormalizeTechLevel(int techLevel, out int normalized) {
			throw new System.NotImplementedException();
		}

		public void UpdateUnlocked(int techLevel) {
			throw new System.NotImplementedException();
		}

		public void CreateResource(Tile tile) {
			throw new System.NotImplementedException();
		}

		public ResourceType GetRandomPlainResource() {
			throw new System.NotImplementedException();
		}

		public TileType RandomAreaTileType(int seed, int row, int col) {
			throw new System.NotImplementedException();
		}
	}
}
