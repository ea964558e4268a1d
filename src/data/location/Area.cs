/*
 * Holds one region of a map: its tiles, an optional city, and the boost that the city's
 * friendliness gives. AddTile links each tile back to the area. AreaUpdated needs a city set by
 * AddMetropolis, because UpdateBoost reads metropolis.friendliness. FriendlinessChanged then
 * recomputes each tile's access and notifies the tile. Serialize writes id, type, coordinates,
 * level, explored and the city, but Deserialize reads back only id, level and explored.
 */
using System;
using System.Collections.Generic;
using meldenex.industry;
using meldenex.serialize;
using meldenex.utils;

namespace meldenex.data.location
{
	public class Area : ISerializable
	{
		/// <summary>
		/// Next id to hand out, shared by every Area; Deserialize raises it above each loaded id,
		/// so later areas do not reuse a loaded id.
		/// </summary>
		public static int IDCOUNT = 0;
		public int id;
		public Map map;
		public bool explored;
		public AreaType type;
		public int level;
		public Coords coords;
		public UnlockBuilding[] unlockBuildings;
		public bool hasMetropolis;
		public Metropolis metropolis;
		public float productionBoost;
		public float boost;
		public List<Tile> tiles;

		public Area(AreaType type, int level, Coords coords)
		{
			id = IDCOUNT++;
			this.type = type;
			this.level = level;
			this.coords = coords;
			tiles = new List<Tile>();
			// Both boosts start at 1, a neutral value that holds until UpdateBoost runs.
			productionBoost = 1;
			boost = 1;
		}

		public void AddTile(Tile tile)
		{
			tiles.Add(tile);
			tile.area = this;
		}

		public void AddMetropolis(Metropolis metropolis)
		{
			this.metropolis = metropolis;
			hasMetropolis = true;
		}

		public void AreaUpdated()
		{
			UpdateBoost();
			FriendlinessChanged();
		}

		// A friendlier city makes its area produce and sell more.
		public void UpdateBoost()
		{
			// For example, friendliness 25 gives 1 + 25 * 0.01 = 1.25.
			productionBoost = 1f + metropolis.friendliness * 0.01f;
			boost = productionBoost;
		}

		// A tile is reachable when its friendliness level is at most its city's friendliness, or when it is next to the city.
		public void FriendlinessChanged()
		{
			for (int i = tiles.Count - 1; i >= 0; i--)
			{
				// Without a city, no tile has access. With a city of friendliness 3, a level 5
				// tile is reachable only if it is at most one step from the city tile.
				tiles[i].hasAccess = hasMetropolis && (tiles[i].friendlinessLevel <= metropolis.friendliness || AStar.Distance(tiles[i], metropolis.tile) <= 1);
				tiles[i].OnTileUpdate();
			}
		}

		public Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add(Fields.Id, id);
			data.Add(Fields.AreaType, (int)type);
			data.Add(Fields.Row, coords.row);
			data.Add(Fields.Col, coords.col);
			data.Add(Fields.Level, level);
			data.Add(Fields.Explored, explored);
			if (hasMetropolis)
			{
				data.Add(Fields.Metropolis, metropolis.Serialize());
			}
			return data;
		}

		public void Deserialize(Dictionary<string, object> data)
		{
			object obj = null;
			// Only keys present in data change a field; type, coordinates and city are not read
			// here.
			if (data.TryGetValue(Fields.Id, out obj))
			{
				id = Convert.ToInt32(obj);
				IDCOUNT = Math.Max(IDCOUNT, id + 1);
			}

			if (data.TryGetValue(Fields.Level, out obj))
			{
				level = Convert.ToInt32(obj);
			}

			if (data.TryGetValue(Fields.Explored, out obj))
			{
				explored = Convert.ToBoolean(obj);
			}
		}
	}
}
