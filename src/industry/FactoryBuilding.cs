/*
 * Extends the extractor so that output comes from using up ingredient stock instead of a tile
 * deposit. Each ingredient of the FactoryResource gets its own Storage in factoryStorages, filled
 * by AddResource from upstream transfers. Each tick, Produce asks CalculateBaseProduction how many
 * batches, up to the level, the stock allows. It then removes that many batches of ingredients and
 * adds the boosted result to produced, which the inherited TickUpdate stores, sells or forwards.
 * UpdateValues keeps the per-tick crafting amounts and ingredient storage limits in step with the
 * level and the Materials card.
 */
using System.Collections.Generic;
using UnityEngine;
using meldenex.assets;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry.buildings;
using meldenex.industry.cards;
using meldenex.resources;

namespace meldenex.industry
{
	public class FactoryBuilding : ExtractorBuilding
	{
		public Dictionary<ResourceType, Storage> factoryStorages;
		public FactoryResource factoryResource;
		public long craftingAmount1;
		public long craftingAmount2;
		/// <summary>
		/// Multiplier from a Materials card on how many ingredient units each batch uses.
		/// </summary>
		private float materialBoost = 1;

		public FactoryBuilding(Tile tile, Resource resource) : base(tile, resource)
		{
			factoryResource = (FactoryResource)resource;
			tile.CraftingResource(resource.type);

			// A NULL resource type leaves factoryStorages null and keeps the name the base
			// constructor set.
			if (resource.type != ResourceType.NULL)
			{
				factoryStorages = new Dictionary<ResourceType, Storage>();
				// The dictionary must exist before InitializeCrafting, which adds the ingredient
				// storages and then runs UpdateValues to size them.
				InitializeCrafting();

				string newName = resource.type.ToString();

				if (newName.Length > 7)
				{
					newName = newName.Substring(0, 7);
				}

				name = newName + id;
			}

			// Factories are never treated as depleted, whatever the base constructor read from the
			// tile.
			depleted = false;
			materialBoost = 1;
			type = BuildingType.Factory;
		}

		// CARDS

		public override void ActivateCard(Card card)
		{
			// The base call handles the output storage and the shared boosts; this part extends a
			// Storage card to the ingredient storages.
			base.ActivateCard(card);

			if (card.cardData.boostType == CardBoostType.Storage)
			{
				if (card.cardData.amount == -1)
				{
					factoryStorages[factoryResource.ingredient1.type].unlimited = true;

					if (factoryResource.doubleIngredients)
					{
						factoryStorages[factoryResource.ingredient2.type].unlimited = true;
					}
				}
				else
				{
					factoryStorages[factoryResource.ingredient1.type].SetLimitBoost(card.multiplier);

					if (factoryResource.doubleIngredients)
					{
						factoryStorages[factoryResource.ingredient2.type].SetLimitBoost(card.multiplier);
					}
				}
			}
			else if (card.cardData.boostType == CardBoostType.Materials)
			{
				materialBoost = card.multiplier;
				// Only the crafting amounts are recomputed here; the ingredient storage limits
				// follow on the next UpdateValues.
				UpdateAmounts();
			}
		}

		public override void DeactivateCard(Card card)
		{
			base.DeactivateCard(card);

			if (card.cardData.boostType == CardBoostType.Storage)
			{
				if (card.cardData.amount == -1)
				{
					factoryStorages[factoryResource.ingredient1.type].unlimited = false;

					if (factoryResource.doubleIngredients)
					{
						factoryStorages[factoryResource.ingredient2.type].unlimited = false;
					}
				}
				else
				{
					factoryStorages[factoryResource.ingredient1.type].SetLimitBoost(1f);

					if (factoryResource.doubleIngredients)
					{
						factoryStorages[factoryResource.ingredient2.type].SetLimitBoost(1f);
					}
				}
			}
			else if (card.cardData.boostType == CardBoostType.Materials)
			{
				materialBoost = 1;
				UpdateAmounts();
			}
		}

		public override void Produce()
		{
			if (depleted || mode == BuildingMode.Hold || mode == BuildingMode.Off)
			{
				return;
			}

			// ticks is the number of batches the stock supports, at most level; zero means an
			// ingredient has run out, and the building shows red.
			long ticks = CalculateBaseProduction(level);

			if (ticks == 0)
			{
				SetWarning(WarningType.Red);
				return;
			}

			ResourceQuantity transferItem1 = factoryResource.ingredient1;
			Storage storage1 = factoryStorages[transferItem1.type];

			if (factoryResource.doubleIngredients)
			{
				ResourceQuantity transferItem2 = factoryResource.ingredient2;
				Storage storage2 = factoryStorages[transferItem2.type];
				// Each ingredient loses ticks × quantity × materialBoost units, e.g. 6 batches of
				// 3 with a boost of 1 remove 18.
				storage1.RemoveAmount((long)(ticks * transferItem1.quantity * materialBoost));
				storage2.RemoveAmount((long)(ticks * transferItem2.quantity * materialBoost));

				// Running fewer batches than the level means partial supply, shown in yellow; full
				// supply clears the warning.
				if (ticks < level)
				{
					SetWarning(WarningType.Yellow);
				}
				else
				{
					SetWarning(WarningType.None);
				}
			}
			else
			{
				storage1.RemoveAmount((long)(ticks * transferItem1.quantity * materialBoost));

				if (ticks < level)
				{
					SetWarning(WarningType.Yellow);
				}
				else
				{
					SetWarning(WarningType.None);
				}
			}

			produced += CalculateFinalProduction(ticks);
		}

		public long CalculateFinalProduction(long baseProduction)
		{
			// Unlike the extractor, output here is also scaled by the resource's baseProduction,
			// on top of Management and the global, map and area boosts.
			return (long)(resource.baseProduction * management.CalculateProduction(baseProduction) * GameControl.game.gameData.boostMultiplier * tile.area.map.boost * tile.area.productionBoost);
		}

		/// <summary>
		/// The ticks parameter scales the full-supply threshold; Produce uses the default of one.
		/// </summary>
		public long CalculateBaseProduction(long baseProduction, int ticks = 1)
		{
			ResourceQuantity transferItem1 = factoryResource.ingredient1;
			Storage storage1 = factoryStorages[transferItem1.type];

			if (storage1.stored == 0)
			{
				return 0;
			}

			long ticksCurrent = baseProduction;

			// With too little stock for a full run, the batch count falls to stored divided by
			// quantity. For level 10 and quantity 3 the crafting amount is 30, so 20 stored gives
			// 6 batches.
			if (storage1.stored < craftingAmount1 * ticks)
			{
				ticksCurrent = storage1.stored / transferItem1.quantity;

				if (ticksCurrent == 0)
				{
					return 0;
				}
			}

			if (factoryResource.doubleIngredients)
			{
				ResourceQuantity transferItem2 = factoryResource.ingredient2;
				Storage storage2 = factoryStorages[transferItem2.type];

				if (storage2.stored == 0)
				{
					return 0;
				}

				long ticks2 = baseProduction;

				if (storage2.stored < craftingAmount2 * ticks)
				{
					ticks2 = storage2.stored / transferItem2.quantity;

					if (ticks2 == 0)
					{
						return 0;
					}
				}

				if (ticksCurrent == baseProduction && ticks2 == baseProduction)
				{
					return baseProduction;
				}

				// With two ingredients the scarcer one decides, e.g. 6 and 9 possible batches give
				// 6.
				if (ticksCurrent < ticks2)
				{
					return ticksCurrent;
				}
				else
				{
					return ticks2;
				}
			}
			else
			{
				if (ticksCurrent == baseProduction)
				{
					return baseProduction;
				}
				else
				{
					return ticksCurrent;
				}
			}
		}

		public override void AddResource(ResourceType type, long amount)
		{
			// Only ingredient types have a storage here, so the type must be one of them.
			factoryStorages[type].StoreAmount(amount);
		}

		public override bool HasCraftingRequirement(ResourceType type)
		{
			if (factoryResource.ingredient1 == null)
			{
				return false;
			}

			if (factoryResource.ingredient1.type == type)
			{
				return true;
			}

			if (factoryResource.doubleIngredients)
			{
				if (factoryResource.ingredient2.type == type)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Suppliers base their 1.5× transfer amounts on this per-tick crafting amount.
		/// </summary>
		public override long CraftingRequiredAmount(ResourceType type)
		{
			if (factoryResource.ingredient1 == null)
			{
				return 0;
			}

			if (factoryResource.ingredient1.type == type)
			{
				return craftingAmount1;
			}

			if (factoryResource.doubleIngredients)
			{
				if (factoryResource.ingredient2.type == type)
				{
					return craftingAmount2;
				}
			}

			return 0;
		}

		protected void InitializeCrafting()
		{
			if (factoryResource.ingredient1 != null)
			{
				AddCraftingStorage(factoryResource.ingredient1.type);

				if (factoryResource.doubleIngredients)
				{
					AddCraftingStorage(factoryResource.ingredient2.type);
				}

				UpdateValues();
			}
		}

		protected void AddCraftingStorage(ResourceType type)
		{
			factoryStorages[type] = new Storage(type);
		}

		protected void UpdateAmounts()
		{
			if (factoryResource.ingredient1 == null)
			{
				return;
			}

			// For example, level 10, quantity 3 and a materialBoost of 0.5 give 15.
			craftingAmount1 = (long)(level * factoryResource.ingredient1.quantity * materialBoost);

			if (factoryResource.doubleIngredients)
			{
				craftingAmount2 = (long)(level * factoryResource.ingredient2.quantity * materialBoost);
			}
		}

		public override void UpdateValues()
		{
			// The base call sizes the output storage and the cost; the crafting amounts are then
			// recomputed so the ingredient limits below use current values.
			base.UpdateValues();
			UpdateAmounts();

			if (factoryResource.ingredient1 == null)
			{
				return;
			}

			Storage ingredientStorage = factoryStorages[factoryResource.ingredient1.type];
			// Ingredient storage holds a buffer of several ticks of input, e.g. a crafting amount
			// of 30 and a buffer of 5 give a limit of 150.
			ingredientStorage.SetLimit(craftingAmount1 * GameControl.game.values.FactoryCraftingBuffer);
			if (factoryResource.doubleIngredients)
			{
				ingredientStorage = factoryStorages[factoryResource.ingredient2.type];
				ingredientStorage.SetLimit(craftingAmount2 * GameControl.game.values.FactoryCraftingBuffer);
			}
		}

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = base.Serialize();
			data.Add(Fields.Type, (int)resource.type);

			if (factoryResource.ingredient1 != null)
			{
				data.Add(Fields.Crafted1, factoryStorages[factoryResource.ingredient1.type].Serialize());

				if (factoryResource.doubleIngredients)
				{
					data.Add(Fields.Crafted2, factoryStorages[factoryResource.ingredient2.type].Serialize());
				}
			}

			return data;
		}

		public override void Deserialize(Dictionary<string, object> data)
		{
			base.Deserialize(data);

			object tempObj = null;

			if (data.TryGetValue(Fields.Crafted1, out tempObj))
			{
				// Stored amounts go into the storages built by the constructor; a saved type that
				// the factory lacks is ignored.
				CreateStorageFromData(tempObj as Dictionary<string, object>, craftingAmount1);
			}

			if (factoryResource.doubleIngredients && data.TryGetValue(Fields.Crafted2, out tempObj))
			{
				CreateStorageFromData(tempObj as Dictionary<string, object>, craftingAmount2);
			}
		}

		private void CreateStorageFromData(Dictionary<string, object> data, long craftingAmount)
		{
			object value = null;

			if (data.TryGetValue(Fields.Type, out value))
			{
				ResourceType type = (ResourceType)System.Convert.ToInt32(value);

				if (factoryStorages.ContainsKey(type))
				{
					if (data.TryGetValue(Fields.Value, out value))
					{
						factoryStorages[type].stored = System.Convert.ToInt64(value);
					}
				}
			}
		}
	}
}
