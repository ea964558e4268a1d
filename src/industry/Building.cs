/*
 * Base class for tile buildings. It holds the id, level, operating mode, warning state and at most
 * one active card, and leaves ticking, production and crafting to overridable methods. Warnings
 * reach the tile's listeners only when the warning type changes. Deserialize restores the saved
 * fields, reactivates a saved card through the game's card collection, and calls UpdateValues last
 * so subclasses can recompute from the restored state.
 */
using UnityEngine;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry.cards;
using meldenex.serialize;
using meldenex.resources;
using System.Collections.Generic;
using System;

namespace meldenex.industry
{
	public class Building : ITickable, ISerializable, ICardReceiver
	{
		public static int IDCOUNT = 0;
		public int id;
		public Tile tile;
		public BuildingType type { get; set; }
		public string name;

		public BuildingMode mode;
		public WarningType warningType = WarningType.None;
		public bool warning;

		public int baseLevel;
		public int level;
		public double updateCost;

		public Card card { get; set; }
		public bool hasCard { get; set; }

		public Building(Tile tile)
		{
			// Ids come from a static counter that each construction increments. Deserialize may
			// replace the id with a saved one.
			id = IDCOUNT++;
			this.tile = tile;

			baseLevel = 1;
			level = 1;

			hasCard = false;
			warning = false;

			mode = BuildingMode.Store;
		}

		public virtual void ActivateCard(Card card)
		{
			this.card = card;
			hasCard = true;
		}

		public virtual void DeactivateCard(Card card)
		{
			this.card = null;
			hasCard = false;
		}

		/// <summary>
		/// Notifies the tile only when the type changes, so repeated calls with the same warning do
		/// not trigger redraws. The warning flag is true for any type other than None.
		/// </summary>
		public virtual void SetWarning(WarningType type)
		{
			if (warningType != type)
			{
				warning = type != WarningType.None;
				warningType = type;

				if (tile.tileUpdated != null)
					tile.tileUpdated();
			}
		}

		public virtual void TickUpdate()
		{

		}

		public virtual void UpdateValues()
		{

		}

		public virtual ResourceType GetProductionType()
		{
			return ResourceType.NULL;
		}

		public virtual bool HasCraftingRequirement(ResourceType type)
		{
			return false;
		}

		public virtual long CraftingRequiredAmount(ResourceType type)
		{
			return 0L;
		}

		public virtual void AddResource(ResourceType type, long amount)
		{

		}

		/// <summary>
		/// level is reset to baseLevel, so any difference between the two is lost when buying
		/// levels. E.g. baseLevel 3 with buyAmount 2 gives 5 for both.
		/// </summary>
		public virtual void IncreaseLevel(int buyAmount)
		{
			baseLevel += buyAmount;
			level = baseLevel;

			UpdateValues();
		}

		public virtual Dictionary<string, System.Object> Serialize()
		{
			Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();

			data.Add(Fields.Id, id);
			data.Add(Fields.Name, name);
			data.Add(Fields.TileId, tile.id);

			data.Add(Fields.BaseLevel, baseLevel);
			data.Add(Fields.Level, level);
			data.Add(Fields.Mode, (int)mode);

			if (hasCard)
			{
				// Only the card id is saved; the card itself is looked up again on load.
				data.Add(Fields.Card, card.cardData.cardID);
			}

			return data;
		}

		public virtual void Deserialize(Dictionary<string, System.Object> data)
		{
			object obj = null;
			if (data.TryGetValue(Fields.Id, out obj))
			{
				id = Convert.ToInt32(obj);
			}

			if (data.TryGetValue(Fields.Name, out obj))
			{
				name = obj.ToString();
			}

			if (data.TryGetValue(Fields.BaseLevel, out obj))
			{
				// Saved levels below 1 are raised to 1.
				baseLevel = Mathf.Max(1, Convert.ToInt32(obj));
			}

			if (data.TryGetValue(Fields.Level, out obj))
			{
				level = Mathf.Max(1, Convert.ToInt32(obj));
			}

			if (data.TryGetValue(Fields.Mode, out obj))
			{
				mode = (BuildingMode)Convert.ToInt32(obj);
			}

			if (data.TryGetValue(Fields.Card, out obj))
			{
				// Goes through the player's card collection, which only activates the card when it
				// has a free usage and matches this building type.
				GameControl.game.cards.ActivateCard(this, obj.ToString());
			}

			if(mode == BuildingMode.Off)
			{
				SetWarning(WarningType.Off);
			}

			UpdateValues();
		}
	}
}
