/*
 * Collects rockets or freighters delivered by direct transfers and tracks when the last launch
 * happened. It takes no part in production: the level, warning, value, production and tick updates
 * are empty overrides. Cards either set launchBoost or move lastLaunch back in time, and
 * SetLaunchDate resets the clock, backdated when a Time card is active.
 */
using System.Collections.Generic;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry.buildings;
using meldenex.industry.cards;
using meldenex.resources;

namespace meldenex.industry
{
	public class LaunchPad : TaskBuilding
	{
		public long rockets;
		public float launchBoost;
		public System.DateTime lastLaunch;

		public LaunchPad(Tile tile) : base(tile, new FactoryResource(ResourceType.NULL, 1, 1, 1, 1))
		{
			type = BuildingType.LaunchPad;
			name = "LaunchPad";

			// The accepted ingredient follows the map, Rocket on Earth and Freighter on Mars, with
			// an unbounded quantity; other areas keep the NULL type.
			switch (tile.area.map.mapArea)
			{
				case MapAreaType.Earth:
					factoryResource.SetIngredients(ResourceType.Rocket, int.MaxValue);
					break;
				case MapAreaType.Mars:
					factoryResource.SetIngredients(ResourceType.Freighter, int.MaxValue);
					break;
			}

			lastLaunch = System.DateTime.Now - System.TimeSpan.FromDays(1);

			launchBoost = 1;
			baseLevel = 1;
			level = 1;
			friendliness = 0;
		}

		public override void ActivateCard(Card card)
		{
			// The card is stored here without calling the base ActivateCard; a Time card moves
			// lastLaunch back by its amount in minutes.
			this.card = card;
			hasCard = true;

			if (card.cardData.boostType == CardBoostType.Colonists)
			{
				launchBoost = card.multiplier;
			}
			else if (card.cardData.boostType == CardBoostType.Time)
			{
				lastLaunch -= System.TimeSpan.FromMinutes(card.cardData.amount);
			}
		}

		public override void DeactivateCard(Card card)
		{
			if (card.cardData.boostType == CardBoostType.Colonists)
			{
				launchBoost = 1;
			}

			this.card = null;
			hasCard = false;
		}

		public void ReduceLaunchTime(int seconds)
		{
			lastLaunch -= System.TimeSpan.FromSeconds(seconds);
		}

		public void SetLaunchDate()
		{
			if (hasCard && card.cardData.boostType == CardBoostType.Time)
			{
				// An amount of 1440 backdates the clock by one day and other amounts by that many
				// minutes; without a Time card the clock starts now.
				if (card.cardData.amount == 1440)
				{
					lastLaunch = System.DateTime.Now - System.TimeSpan.FromDays(1);
				}
				else
				{
					lastLaunch = System.DateTime.Now - System.TimeSpan.FromMinutes(card.cardData.amount);
				}
			}
			else
			{
				lastLaunch = System.DateTime.Now;
			}
		}

		public override void IncreaseLevel(int buyAmount)
		{
			// Can't do it
		}

		public override void SetWarning(WarningType type)
		{
			// Can't do it
		}

		public override void AddResource(ResourceType type, long amount)
		{
			// Both kinds count into one total, whatever the map.
			if (type == ResourceType.Rocket || type == ResourceType.Freighter)
			{
				rockets += amount;
			}
		}

		public override void UpdateValues()
		{
			// Can't do it
		}

		public override void Produce()
		{
			// Can't do it
		}

		public override void TickUpdate()
		{
			// Can't do it
		}

		public override long CraftingRequiredAmount(ResourceType type)
		{
			if (type == ResourceType.Rocket || type == ResourceType.Freighter)
			{
				// The extractor's transfer code sends its whole stock to a LaunchPad without using
				// this amount.
				return long.MaxValue;
			}

			return 0;
		}

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = new Dictionary<string, object>();

			data.Add(Fields.Id, id);
			data.Add(Fields.TileId, tile.id);
			data.Add(Fields.Value, rockets);
			// The timestamp is saved as a tick count in a string and rebuilt with the DateTime
			// tick constructor.
			data.Add(Fields.LastTimeStamp, lastLaunch.Ticks.ToString());

			if (hasCard)
			{
				data.Add(Fields.Card, card.cardData.cardID);
			}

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
				rockets = System.Convert.ToInt64(tempObj);
			}

			if (data.TryGetValue(Fields.Card, out tempObj))
			{
				// The card is activated before the timestamp is read, so the saved lastLaunch
				// replaces any shift a Time card applies during activation.
				GameControl.game.cards.ActivateCard(this, tempObj.ToString());
			}

			if (data.TryGetValue(Fields.LastTimeStamp, out tempObj))
			{
				lastLaunch = new System.DateTime(System.Convert.ToInt64(tempObj));
			}
		}
	}
}
