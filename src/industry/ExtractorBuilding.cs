/*
 * Draws a resource out of its tile's deposit each tick, turns it into output through its
 * Management, and then stores it, sells it or pushes it to linked buildings. TickUpdate drives the
 * cycle: Produce adds to produced, the mode decides what happens to that amount, and
 * SendDirectTransfers moves stored units to each building in directTransfer. Cards change the
 * Management boosts, the level, the Storage limit or the tile's deposits. UpdateValues must run
 * after any level change so that cost, Management level and storage limit follow it. Save data
 * adds only the stored amount to the base building fields.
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
	public class ExtractorBuilding : Building
	{
		public Resource resource;
		public Storage storage;
		public Management management;

		/// <summary>
		/// Output gathered during the current tick; TickUpdate hands it out, copies it to
		/// lastTickProduced and resets it to zero.
		/// </summary>
		public long produced;
		public long lastTickProduced;
		/// <summary>
		/// Flips on each SendDirectTransfers call so the walk over targets alternates direction.
		/// </summary>
		public bool reverseDirect;
		public bool depleted;
		public List<Building> directTransfer;
		/// <summary>
		/// Mirrors directTransfer.Count: AddDirectCargo and RemoveDirectCargo change both together,
		/// and SendDirectTransfers uses it as the loop bound.
		/// </summary>
		public int directs;
		/// <summary>
		/// TickUpdate refreshes this before sending transfers; when true, each transfer also shows
		/// a moving cargo on screen.
		/// </summary>
		public bool inScreen;

		public ExtractorBuilding(Tile tile, Resource resource) : base(tile)
		{
			this.resource = resource;
			// A tile that is already exhausted makes the building start depleted and flagged red,
			// so TickUpdate only drains its storage.
			depleted = tile.resource.depleted;
			if (depleted)
			{
				SetWarning(WarningType.Red);
			}

			storage = new Storage(resource.type);
			management = new Management(this, resource);
			directTransfer = new List<Building>();
			directs = 0;
			reverseDirect = false;
			string newName = resource.type.ToString();
			// The name is the resource type cut to its first 7 characters plus the id, so a
			// 10-letter type name keeps 7 letters.
			if (newName.Length > 7)
			{
				newName = newName.Substring(0, 7);
			}

			name = newName + id;
			type = BuildingType.Extractor;
		}

		public override void ActivateCard(Card card)
		{
			base.ActivateCard(card);

			if (card.cardData.boostType == CardBoostType.Production)
			{
				management.productionBoost = card.multiplier;
			}
			else if (card.cardData.boostType == CardBoostType.Level)
			{
				// The Level card multiplies the bought level instead of adding to it, e.g.
				// baseLevel 10 with amount 3 gives level 30; DeactivateCard restores baseLevel.
				level = baseLevel * card.cardData.amount;
				UpdateValues();
			}
			else if (card.cardData.boostType == CardBoostType.DecreaseCost)
			{
				UpdateValues();
			}
			else if (card.cardData.boostType == CardBoostType.CoinBoost)
			{
				management.sellBoost = card.multiplier;
			}
			else if (card.cardData.boostType == CardBoostType.Storage)
			{
				// A Storage card amount of -1 removes the limit entirely; any other amount scales
				// the limit by the card multiplier.
				if (card.cardData.amount == -1)
				{
					storage.unlimited = true;
				}
				else
				{
					storage.SetLimitBoost(card.multiplier);
				}
			}
			else if (card.cardData.boostType == CardBoostType.ResourcesIncrease)
			{
				tile.resource.IncreaseDepositsCard(card.multiplier);
			}
		}

		public override void DeactivateCard(Card card)
		{
			base.DeactivateCard(card);

			if (card.cardData.boostType == CardBoostType.Production)
			{
				management.productionBoost = 1f;
			}
			else if (card.cardData.boostType == CardBoostType.CoinBoost)
			{
				management.sellBoost = 1f;
			}
			else if (card.cardData.boostType == CardBoostType.Level)
			{
				level = baseLevel;
				UpdateValues();
			}
			else if (card.cardData.boostType == CardBoostType.DecreaseCost)
			{
				UpdateValues();
			}
			else if (card.cardData.boostType == CardBoostType.Storage)
			{
				if (card.cardData.amount == -1)
				{
					storage.unlimited = false;
				}
				else
				{
					storage.SetLimitBoost(1f);
				}
			}
			else if (card.cardData.boostType == CardBoostType.ResourcesIncrease)
			{
				tile.resource.RemoveDepositsCard(card.multiplier);
			}
		}

		public virtual void Produce()
		{
			if (depleted || mode == BuildingMode.Hold || mode == BuildingMode.Off)
			{
				return;
			}

			// The deposit loses baseProduction times level units each tick, e.g. 4 × 5 = 20.
			// DepleteResource reports whether the deposit is now exhausted, and this tick's output
			// is still counted.
			int resourcesToBeDepleted = resource.baseProduction * level;
			depleted = tile.resource.DepleteResource(resourcesToBeDepleted);
			if (depleted)
			{
				SetWarning(WarningType.Red);
			}

			// Calculate production
			produced += (long)(management.CalculateProduction(resourcesToBeDepleted) * GameControl.game.gameData.boostMultiplier * tile.area.map.boost * tile.area.productionBoost);
		}

		public override void IncreaseLevel(int buyAmount)
		{
			// With a Level card active, the purchase goes to baseLevel and the card multiplier is
			// applied again, e.g. baseLevel 10 plus 5 with amount 2 gives level 30.
			if (hasCard && card.cardData.boostType == CardBoostType.Level)
			{
				baseLevel += buyAmount;
				level = baseLevel * card.cardData.amount;
				UpdateValues();
			}
			else
			{
				base.IncreaseLevel(buyAmount);
			}
		}

		public override ResourceType GetProductionType()
		{
			return resource.type;
		}

		public void AddDirectCargo(Building targetBuilding)
		{
			// Self links and duplicates are ignored, so directs stays equal to the list length.
			if (targetBuilding != this && !directTransfer.Contains(targetBuilding))
			{
				directTransfer.Add(targetBuilding);
				directs++;
			}
		}

		public void RemoveDirectCargo(Building targetBuilding)
		{
			if (directTransfer.Contains(targetBuilding))
			{
				directTransfer.Remove(targetBuilding);
				directs--;
			}
		}

		public void SellAllStorage()
		{
			long amount = storage.stored;
			storage.RemoveAmount(amount);
			management.SellProduct(amount);
		}

		public override void TickUpdate()
		{
			// A depleted extractor still drains leftover stock to its targets but reports zero
			// production; inScreen is not refreshed on this path.
			if (depleted)
			{
				if (storage.stored > 0)
				{
					SendDirectTransfers();
				}

				lastTickProduced = produced = 0;
				return;
			}

			Produce();

			if (produced > 0)
			{
				switch (mode)
				{
					case BuildingMode.Store:
						// A full storage sells the whole tick's output. Otherwise the output is
						// stored, and if that pushes stored above the limit the excess is sold:
						// 950 stored, limit 1000 and 80 produced give 1030, so 30 are sold and
						// 1000 kept.
						if (storage.isFull)
						{
							management.SellProduct(produced);
						}
						else
						{
							storage.StoreAmount(produced);
							if (storage.stored > storage.limit)
							{
								long over = storage.stored - storage.limit;
								management.SellProduct(over);
								storage.stored = storage.limit;
							}
						}
						break;
					case BuildingMode.Sell:
						management.SellProduct(produced);
						break;
				}

				lastTickProduced = produced;
				produced = 0;
			}
			else
			{
				lastTickProduced = 0;
			}

			// Visibility is checked before the transfers so that SendDirectTransfer knows whether
			// to show cargo.
			inScreen = GameControl.game.InScreen(tile.coords);
			SendDirectTransfers();
		}

		public void SendDirectTransfers()
		{
			// Alternating the order stops earlier list entries from always getting first pick of
			// limited stock: with targets A, B, C the first call serves C, B, A and the next call
			// A, B, C.
			int i;
			if (reverseDirect)
			{
				i = 0;
				while (i < directs)
				{
					SendDirectTransfer(directTransfer[i]);
					i++;
				}

				reverseDirect = false;
			}
			else
			{
				i = directs - 1;
				while (i >= 0)
				{
					SendDirectTransfer(directTransfer[i]);
					i--;
				}

				reverseDirect = true;
			}
		}

		/// <summary>
		/// Gets the maximal transfer amount from this extractor to the target.
		/// </summary>
		/// <param name="target">Target.</param>
		public long DirectTransferAmount(Building target)
		{
			long transferAmount = 0;

			// Each target type caps the amount in its own way; a result of zero means nothing is
			// sent.
			switch (target.type)
			{
				case BuildingType.Metropolis:
					// A Metropolis target is read as a FactoryBuilding and takes at most its first
					// ingredient quantity.
					transferAmount = (long)Mathf.Min(storage.stored, (target as FactoryBuilding).factoryResource.ingredient1.quantity);
					break;
				case BuildingType.Fabricator:
					// When this building is itself a Metropolis, it supplies engineers instead of
					// stored goods, limited to what the Fabricator still needs.
					if (type == BuildingType.Metropolis)
					{
						transferAmount = (long)Mathf.Min((this as Metropolis).engineers, (target as Fabricator).CraftingRequiredAmount(ResourceType.Engineer));
					}
					else
					{
						transferAmount = (long)Mathf.Min(storage.stored, (target as Fabricator).CraftingRequiredAmount(resource.type));
					}
					break;
				case BuildingType.LaunchPad:
					transferAmount = storage.stored;
					break;
				case BuildingType.Warehouse:
					if ((target as Warehouse).HasCraftingRequirement(resource.type))
					{
						Storage warehouseStorage = (target as Warehouse).GetStorage(resource.type);

						if (warehouseStorage != null && !warehouseStorage.isFull)
						{
							// The target receives up to 1.5 times its per-tick crafting amount,
							// trimmed to its free room. For example, 500 stored and a crafting
							// amount of 100 give 150, and a target holding 900 of 1000 cuts that
							// to 100.
							transferAmount = (long)Mathf.Min(storage.stored, target.CraftingRequiredAmount(resource.type) * 1.5f);
							if (warehouseStorage.stored + transferAmount > warehouseStorage.limit)
							{
								transferAmount = (int)(warehouseStorage.limit - warehouseStorage.stored);
							}
						}
					}
					break;
				default:
					// Any other type is treated as a FactoryBuilding whose storages must include
					// this resource type.
					Storage factoryStorage = (target as FactoryBuilding).factoryStorages[resource.type];

					if (factoryStorage != null && !factoryStorage.isFull)
					{
						transferAmount = (long)Mathf.Min(storage.stored, target.CraftingRequiredAmount(resource.type) * 1.5f);
						if (factoryStorage.stored + transferAmount > factoryStorage.limit)
						{
							transferAmount = (int)(factoryStorage.limit - factoryStorage.stored);
						}
					}
					break;
			}

			return transferAmount;
		}

		private void SendDirectTransfer(Building target)
		{
			if (target.mode == BuildingMode.Hold)
			{
				return;
			}

			long transferAmount = DirectTransferAmount(target);

			if (transferAmount > 0)
			{
				// Stock leaves this storage and enters the target through the target's AddResource
				// override.
				storage.RemoveAmount(transferAmount);
				target.AddResource(resource.type, transferAmount);
				if (inScreen)
				{
					GameControl.game.AddDirectMovingCargo(this, target, resource.type, transferAmount);
				}
			}
		}

		public override void UpdateValues()
		{
			// Update cost
			int buyAmount = GameControl.game.GetBuyAmount(baseLevel);
			// The upgrade cost uses baseLevel, so a Level card does not raise it; a DecreaseCost
			// card scales the result by its multiplier.
			updateCost = Values.CalculateValueBulk(resource.baseCost, resource.baseCostMultiplier, buyAmount, baseLevel);

			if (hasCard && card.cardData.boostType == CardBoostType.DecreaseCost)
			{
				updateCost *= card.multiplier;
			}

			management.SetLevel(level);
			// Capacity grows with the boosted level: a base of 100, an increase of 10, level 5 and
			// baseProduction 2 give 100 + 10 × 5 × 2 = 200.
			storage.SetLimit(GameControl.game.values.ExtractorStorageBase + GameControl.game.values.ExtractorStorageIncrease * level * resource.baseProduction);
		}

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = base.Serialize();
			data.Add(Fields.Storage, storage.Serialize());
			return data;
		}

		public override void Deserialize(Dictionary<string, object> data)
		{
			base.Deserialize(data);

			object value;
			object tempObj = null;
			// Only the stored amount is read back from the nested storage data; the limit comes
			// from UpdateValues, not from the save.
			if (data.TryGetValue(Fields.Storage, out tempObj))
			{
				if ((tempObj as Dictionary<string, object>).TryGetValue(Fields.Value, out value))
				{
					storage.stored = System.Convert.ToInt64(value);
				}
			}
		}
	}
}
