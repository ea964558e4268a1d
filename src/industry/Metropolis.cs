using System;
using System.Collections.Generic;
using meldenex.data;
using meldenex.data.location;
using meldenex.resources;

namespace meldenex.industry
{
	public class Metropolis : TaskBuilding
	{
		public const int TaskAmount = 100;

		// The engineers waiting in the city for fabricators.
		public long engineers
		{
			get { return storage.stored; }
		}

		public Metropolis(Tile tile) : base(tile, new FactoryResource(ResourceType.Engineer, 1, 1, 1, 1))
		{
			type = BuildingType.Metropolis;
		}

		// A new task asks for a plain resource, more the friendlier the city is; the current one is only loaded.
		public void LoadTask(bool newTask = true)
		{
			if (newTask)
			{
				factoryResource.SetIngredients(tile.area.map.mapValues.GetRandomPlainResource(), TaskAmount * friendliness);
				factoryStorages.Clear();
			}

			if (factoryStorages.Count == 0)
			{
				InitializeCrafting();
			}
		}

		public override void AddResource(ResourceType type, long amount)
		{
			base.AddResource(type, amount);
			if (factoryStorages[type].stored >= factoryResource.ingredient1.quantity)
			{
				CompleteTask();
			}
		}

		// The reward: a key and a friendlier city; then the next task, which the neighbours deliver for.
		private void CompleteTask()
		{
			Map map = tile.area.map;
			map.AddKey();
			friendliness++;
			tile.area.AreaUpdated();
			LoadTask();
			map.RemoveDirectNeighboors(tile, this);
			map.UpdateDirectTransfers(tile, this);
		}

		// The city gains engineers with its friendliness and hands them to neighbouring fabricators.
		public override void TickUpdate()
		{
			if (storage.stored < storage.limit)
			{
				storage.StoreAmount(Math.Min(friendliness, storage.limit - storage.stored));
			}

			SendDirectTransfers();
		}

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = base.Serialize();
			data.Add(Fields.Friendliness, friendliness);
			data.Add(Fields.Type1, (int)factoryResource.ingredient1.type);
			data.Add(Fields.Quantity1, factoryResource.ingredient1.quantity);
			return data;
		}

		public override void Deserialize(Dictionary<string, object> data)
		{
			object obj = null;
			if (data.TryGetValue(Fields.Friendliness, out obj))
			{
				friendliness = Convert.ToInt32(obj);
			}

			if (data.TryGetValue(Fields.Type1, out obj))
			{
				factoryResource.SetIngredients((ResourceType)Convert.ToInt32(obj), Convert.ToInt32(data[Fields.Quantity1]));
				LoadTask(false);
			}

			base.Deserialize(data);
		}
	}
}
