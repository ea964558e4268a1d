/*
 * Collects engineers and two ingredients toward building one drill of a chosen type, then adds
 * that drill to the game data. StartCreate picks the drill, loads its FabricatorResource and
 * registers direct transfer links. Neighbours then call CraftingRequiredAmount and AddResource
 * until every amount is met, and at that point CheckIfReady stops gathering. CreateDrill uses up
 * the finished set and removes the links, while CancelCreate abandons it.
 */
using System.Collections.Generic;
using UnityEngine;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.resources;

namespace meldenex.industry
{
	public class Fabricator : Building
	{
		public ResourceType drillType;
		public FabricatorResource resource;

		public bool isGathering;
		public bool isReady;
		public long engineers;
		public long requirement1;
		public long requirement2;

		/// <summary>
		/// Ingredient types cached from the current FabricatorResource; they keep their previous
		/// values when no resource is found.
		/// </summary>
		private ResourceType type1, type2;

		public Fabricator(Tile tile) : base(tile)
		{
			type = BuildingType.Fabricator;
			name = "Fabricator";
		}

		public void StartCreate(ResourceType type)
		{
			isGathering = true;
			SetDrillType(type);
			engineers = 0;
			requirement1 = 0;
			requirement2 = 0;
		}

		public void CancelCreate()
		{
			isGathering = false;
			isReady = false;
			ClearTransfers();
			drillType = ResourceType.NULL;
			resource = null;
		}

		private void SetDrillType(ResourceType type)
		{
			drillType = type;

			if (drillType == ResourceType.NULL)
			{
				return;
			}

			// The recipe comes from the map's drill values; if no FabricatorResource matches, no
			// links are registered and the cached types stay unchanged.
			resource = tile.area.map.mapValues.drillValues.GetEntry(drillType) as FabricatorResource;

			if (resource != null)
			{
				type1 = resource.GetIngredient1Type();
				type2 = resource.GetIngredient2Type();

				tile.area.map.UpdateDirectTransfers(tile, this);
			}
		}

		private void ClearTransfers()
		{
			tile.area.map.RemoveDirectNeighboors(tile, this);
			tile.area.map.DeleteTrackNeighboors(tile);
		}

		public void CreateDrill()
		{
			// Does nothing until every requirement is met. Afterwards the counters restart at zero
			// and the links are dropped, so StartCreate is needed before gathering again.
			if (isReady)
			{
				engineers = 0;
				requirement1 = 0;
				requirement2 = 0;
				isReady = false;
				GameControl.game.gameData.AddDrill(drillType);
				ClearTransfers();
			}
		}

		public override void AddResource(ResourceType type, long amount)
		{
			if (!isGathering)
			{
				return;
			}

			if (type == ResourceType.Engineer)
			{
				// Each counter is clamped to its requirement, e.g. 8 of 10 engineers plus 5
				// arriving gives 10, and the surplus is discarded.
				engineers += amount;
				if (engineers >= resource.GetEngineers())
				{
					engineers = resource.GetEngineers();
					CheckIfReady();
				}
			}
			else if (type == type1)
			{
				requirement1 += amount;
				if (requirement1 >= resource.GetIngredient1Quantity())
				{
					requirement1 = resource.GetIngredient1Quantity();
					CheckIfReady();
				}
			}
			else if (type == type2)
			{
				requirement2 += amount;
				if (requirement2 >= resource.GetIngredient2Quantity())
				{
					requirement2 = resource.GetIngredient2Quantity();
					CheckIfReady();
				}
			}
		}

		public override bool HasCraftingRequirement(ResourceType type)
		{
			if (!isGathering)
			{
				return false;
			}
			else if (resource == null)
			{
				return false;
			}

			return resource.HasRequirement(type);
		}

		public override long CraftingRequiredAmount(ResourceType type)
		{
			if (!isGathering)
			{
				return 0;
			}

			if (type == ResourceType.Engineer)
			{
				// Returns only what is still missing, which is the cap
				// ExtractorBuilding.DirectTransferAmount puts on transfers to a Fabricator.
				return resource.GetEngineers() - engineers;
			}
			else if (type == type1)
			{
				return resource.GetIngredient1Quantity() - requirement1;
			}
			else if (type == type2)
			{
				return resource.GetIngredient2Quantity() - requirement2;
			}

			return 0;
		}

		private void CheckIfReady()
		{
			// Ready needs all three amounts; once ready, gathering stops and AddResource ignores
			// further deliveries.
			isReady = engineers >= resource.GetEngineers() && requirement1 >= resource.GetIngredient1Quantity() && requirement2 >= resource.GetIngredient2Quantity();

			if (isReady)
			{
				isGathering = false;
			}
		}

		public override Dictionary<string, object> Serialize()
		{
			// The save holds only the id, tile, drill type, counters and the two flags, stored
			// under generic field keys.
			Dictionary<string, object> data = new Dictionary<string, object>();

			data.Add(Fields.Id, id);
			data.Add(Fields.TileId, tile.id);
			data.Add(Fields.Value, (int)drillType);
			data.Add(Fields.Value2, engineers);
			data.Add(Fields.Quantity1, requirement1);
			data.Add(Fields.Quantity2, requirement2);
			data.Add(Fields.Type1, isGathering);
			data.Add(Fields.Type2, isReady);

			return data;
		}

		public override void Deserialize(Dictionary<string, object> data)
		{
			object tempObj = null;

			if (data.TryGetValue(Fields.Id, out tempObj))
			{
				id = System.Convert.ToInt32(tempObj);
			}

			if (data.TryGetValue(Fields.Value, out tempObj))
			{
				// Restoring the drill type also reloads the recipe and registers the links again,
				// before the counters and flags are read.
				SetDrillType((ResourceType)System.Convert.ToInt32(tempObj));
			}

			if (data.TryGetValue(Fields.Value2, out tempObj))
			{
				engineers = System.Convert.ToInt64(tempObj);
			}

			if (data.TryGetValue(Fields.Quantity1, out tempObj))
			{
				requirement1 = System.Convert.ToInt64(tempObj);
			}

			if (data.TryGetValue(Fields.Quantity2, out tempObj))
			{
				requirement2 = System.Convert.ToInt64(tempObj);
			}

			if (data.TryGetValue(Fields.Type1, out tempObj))
			{
				isGathering = System.Convert.ToBoolean(tempObj);
			}

			if (data.TryGetValue(Fields.Type2, out tempObj))
			{
				isReady = System.Convert.ToBoolean(tempObj);
			}
		}
	}
}
