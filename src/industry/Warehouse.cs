using System.Collections.Generic;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry.buildings;

namespace meldenex.industry
{
	public class Warehouse : Building
	{
		public Dictionary<ResourceType, Storage> storages;
		public List<ResourceType> storageTypes;

		public Warehouse(Tile tile) : base(tile)
		{
			throw new System.NotImplementedException();
		}

		public void AddDirectCargo(Building target)
		{
			throw new System.NotImplementedException();
		}

		public Storage GetStorage(ResourceType type)
		{
			throw new System.NotImplementedException();
		}
	}
}
