using System.Collections.Generic;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry.buildings;

namespace meldenex.industry
{
	// Stores what its neighbours hand it, one storage for each resource of the catalogue,
	// and passes it on to the neighbours that need it.
	public class Warehouse : Building
	{
		public Dictionary<ResourceType, Storage> storages;
		public List<ResourceType> storageTypes;
		public List<Building> directTransfer;

		public Warehouse(Tile tile) : base(tile)
		{
			type = BuildingType.Warehouse;
			name = "Warehouse" + id;
			storages = new Dictionary<ResourceType, Storage>();
			storageTypes = new List<ResourceType>();
			directTransfer = new List<Building>();

			foreach (ResourceType resourceType in tile.area.map.mapValues.techValues.resources.Keys)
			{
				storages[resourceType] = new Storage(resourceType);
				storageTypes.Add(resourceType);
			}
		}

		public void AddDirectCargo(Building target)
		{
			if (target != this && !directTransfer.Contains(target))
			{
				directTransfer.Add(target);
			}
		}

		public void RemoveDirectCargo(Building target)
		{
			directTransfer.Remove(target);
		}

		public Storage GetStorage(ResourceType type)
		{
			Storage storage;
			storages.TryGetValue(type, out storage);
			return storage;
		}

		public override bool HasCraftingRequirement(ResourceType type)
		{
			return storages.ContainsKey(type);
		}

		public override long CraftingRequiredAmount(ResourceType type)
		{
			Storage storage = GetStorage(type);
			return storage == null ? 0 : storage.limit - storage.stored;
		}

		public override void AddResource(ResourceType type, long amount)
		{
			Storage storage = GetStorage(type);
			if (storage != null)
			{
				storage.StoreAmount(amount);
			}
		}

		public override void TickUpdate()
		{
			for (int i = directTransfer.Count - 1; i >= 0; --i)
			{
				Building target = directTransfer[i];
				if (target.mode == BuildingMode.Hold)
				{
					continue;
				}

				for (int j = storageTypes.Count - 1; j >= 0; --j)
				{
					Storage storage = storages[storageTypes[j]];
					if (storage.stored > 0 && target.HasCraftingRequirement(storage.type))
					{
						long amount = TransferAmount(target, storage);
						if (amount > 0)
						{
							storage.RemoveAmount(amount);
							target.AddResource(storage.type, amount);
						}
					}
				}
			}
		}

		// What the target takes: warehouses even out their stocks, others get what they need and can hold.
		private long TransferAmount(Building target, Storage storage)
		{
			if (target is Warehouse)
			{
				return (storage.stored - (target as Warehouse).storages[storage.type].stored) / 2;
			}

			long amount = System.Math.Min(storage.stored, target.CraftingRequiredAmount(storage.type));
			FactoryBuilding factory = target as FactoryBuilding;
			if (factory != null && factory.factoryStorages != null && factory.factoryStorages.ContainsKey(storage.type))
			{
				Storage targetStorage = factory.factoryStorages[storage.type];
				amount = System.Math.Min(amount, targetStorage.limit - targetStorage.stored);
			}
			return amount;
		}

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = base.Serialize();
			List<object> list = new List<object>();
			for (int i = 0; i < storageTypes.Count; ++i)
			{
				list.Add(storages[storageTypes[i]].Serialize());
			}
			data.Add(Fields.Storage, list);
			return data;
		}

		public override void Deserialize(Dictionary<string, object> data)
		{
			base.Deserialize(data);

			object obj = null;
			if (data.TryGetValue(Fields.Storage, out obj))
			{
				foreach (object item in obj as List<object>)
				{
					Dictionary<string, object> storageData = item as Dictionary<string, object>;
					Storage storage = GetStorage((ResourceType)System.Convert.ToInt32(storageData[Fields.Type]));
					if (storage != null)
					{
						storage.Deserialize(storageData);
					}
				}
			}
		}
	}
}
