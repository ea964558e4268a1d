/*
 * Builds a story-mode map out of 13×13-tile areas laid on an area grid, where area (r, c) is
 * centred on tile (13r, 13c). InitMap creates the start area at (0, 0) and explores it. Exploring
 * fills in the area's missing tiles, puts a Metropolis on its centre tile, and adds the four
 * neighbour areas. Each unexplored neighbour gets unlock buildings on its edge tiles that face
 * explored areas. Areas are kept both in the row/column grid and in idAreas by id, and SetArea
 * keeps the two in step. Save data is read in two passes around base.Deserialize, so that areas
 * exist before tiles are attached to them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldenex.control;
using meldenex.data;
using meldenex.resources;
using meldenex.serialize;
using meldenex.industry;

namespace meldenex.data.location
{
	public class StoryMap : Map
	{
		/// <summary>
		/// Size of one area in tiles; the half sizes below come to 6, so an area spans its centre
		/// tile ±6 on each axis.
		/// </summary>
		public const short AREA_WIDTH = 13;
		public const short AREA_HEIGHT = 13;
		public static short AREA_HWIDTH = (short)Mathf.FloorToInt(AREA_WIDTH / 2);
		public static short AREA_HHEIGHT = (short)Mathf.FloorToInt(AREA_HEIGHT / 2);

		/// <summary>
		/// Picks the value table for Earth or Mars; any other area type is not matched by this
		/// switch. The special limit is then derived from that table, e.g. a TechGoldCost of 5
		/// gives 5000.
		/// </summary>
		public StoryMap(int seed, MapAreaType mapArea) : base(seed, mapArea)
		{
			switch (mapArea)
			{
				case MapAreaType.Earth:
					mapValues = GameControl.game.values.earthValues;
					break;
				case MapAreaType.Mars:
					mapValues = GameControl.game.values.marsValues;
					break;
			}

			lastSpecialLimit = mapValues.TechGoldCost * 1000;
		}

		public override void InitMap()
		{
			// The start area is level 1. Exploring it below creates its level-2 neighbours, so the
			// first area must exist before ExploreArea is called.
			AddArea(AreaType.StartArea, 1, 0, 0);
			ExploreArea(GetArea(0, 0));
		}

		/// <summary>
		/// Exploring is one-way and runs at most once per area because of the flag check. It clears
		/// the area's unlock buildings, creates tiles, adds the metropolis, spawns the neighbours
		/// and raises the levels of areas that share this level.
		/// </summary>
		public void ExploreArea(Area area)
		{
			if (area.explored)
			{
				return;
			}

			area.explored = true;

			if (area.unlockBuildings != null)
			{
				// The four slots are west, east, north and south, in the order SetUnlockBuildings
				// fills them. Only the tiles' buildings are removed; the array entries stay as
				// they were.
				for (int l = 0; l < 4; l++)
				{
					UnlockBuilding u = area.unlockBuildings[l];
					if (u != null)
					{
						u.tile.DeleteBuilding();
					}
				}
			}

			// Example: area (1, 0) has its centre at tile (13, 0) and covers rows 7 to 19 and
			// columns -6 to 6. The max bounds are exclusive, hence the +1.
			int startRow = area.coords.row * AREA_WIDTH, startCol = area.coords.col * AREA_HEIGHT;

			int rowMin = startRow - AREA_HWIDTH;
			int rowMax = startRow + AREA_HWIDTH + 1;
			int colMin = startCol - AREA_HHEIGHT;
			int colMax = startCol + AREA_HHEIGHT + 1;

			for (int i = rowMin; i < rowMax; ++i)
			{
				for (int j = colMin; j < colMax; ++j)
				{
					Dictionary<int, Tile> row = GetRow(i);
					// Tiles that already exist, such as edge tiles made for unlock buildings, are
					// kept as they are and are not added to this area a second time.
					if (!row.ContainsKey(j))
					{
						TileType type = GetTileType(i, j);
						Tile tile;
						if (area.type == AreaType.StartArea)
						{
							// Only start-area tiles get a random plain resource at creation. Tiles
							// in other areas are created without a manual resource.
							ResourceType resourceType = mapValues.GetRandomPlainResource();
							tile = CreateTile(type, new Coords(i, j), new TileResource(resourceType));
							mapValues.SetBaseResource(tile, resourceType);
						}
						else
						{
							tile = CreateTile(type, new Coords(i, j));
						}
						area.AddTile(tile);
						SetTile(tile);
					}
				}
			}

			//metropolis center
			int rowMetropolis = area.coords.row * AREA_WIDTH, colMetropolis = area.coords.col * AREA_HEIGHT;
			Tile tileMetropolis = GetTile(rowMetropolis, colMetropolis);
			// Guards against a second metropolis, for example when the area already received one
			// from save data. The centre tile's friendliness is forced to 0, overriding the random
			// 1 to 5 from CreateTile.
			if (!area.hasMetropolis)
			{
				area.AddMetropolis(new Metropolis(tileMetropolis));
				area.metropolis.LoadTask();
				tileMetropolis.friendlinessLevel = 0;
				AddBuilding(tileMetropolis, area.metropolis);
			}

			switch (area.type)
			{
				case AreaType.StartArea:
					// Neighbours of the start area are always level 2. Every other area gives its
					// neighbours its own level + 1. AddArea ignores neighbours that already exist,
					// apart from refreshing their unlock buildings.
					AddArea(AreaType.MetropolisArea, 2, area.coords.row, area.coords.col - 1);
					AddArea(AreaType.MetropolisArea, 2, area.coords.row, area.coords.col + 1);
					AddArea(AreaType.MetropolisArea, 2, area.coords.row - 1, area.coords.col);
					AddArea(AreaType.MetropolisArea, 2, area.coords.row + 1, area.coords.col);
					area.metropolis.friendliness = 2;
					break;

				default:
					AddArea(AreaType.MetropolisArea, area.level + 1, area.coords.row, area.coords.col - 1);
					AddArea(AreaType.MetropolisArea, area.level + 1, area.coords.row, area.coords.col + 1);
					AddArea(AreaType.MetropolisArea, area.level + 1, area.coords.row - 1, area.coords.col);
					AddArea(AreaType.MetropolisArea, area.level + 1, area.coords.row + 1, area.coords.col);
					break;
			}

			// Every other area sitting at the explored area's level is pushed one level up. This
			// keeps that level unique to areas explored so far.
			foreach (var item in idAreas)
			{
				if (item.Value == area)
				{
					continue;
				}

				if (item.Value.level == area.level)
				{
					item.Value.level = area.level + 1;
				}
			}

			area.AreaUpdated();
		}

		public override void SetArea(Area area)
		{
			// GetAreaRow creates the row dictionary on demand. Setting an area with the same id or
			// coordinates replaces the earlier entry.
			GetAreaRow(area.coords.row)[area.coords.col] = area;
			idAreas[area.id] = area;
			area.map = this;
		}

		/// <summary>
		/// Places up to four UnlockBuilding objects on this area's edge tiles, one per explored
		/// neighbour. Slot 0 is west at (centre row, colMin), 1 is east at colMax, 2 is north at
		/// rowMin and 3 is south at rowMax. The max bounds here are inclusive edges, e.g. 13 + 6 =
		/// 19. A missing edge tile is created and added to the area. A tile that already holds an
		/// UnlockBuilding is reused, so repeated calls do not stack buildings.
		/// </summary>
		public void SetUnlockBuildings(Area area)
		{
			if (area.unlockBuildings == null)
			{
				area.unlockBuildings = new UnlockBuilding[4];
			}

			int rowMetropolis = area.coords.row * AREA_WIDTH, colMetropolis = area.coords.col * AREA_HEIGHT;
			int rowMin = rowMetropolis - AREA_HWIDTH;
			int rowMax = rowMetropolis + AREA_HWIDTH;
			int colMin = colMetropolis - AREA_HHEIGHT;
			int colMax = colMetropolis + AREA_HHEIGHT;

			Tile t;

			Area area0 = GetArea(area.coords.row, area.coords.col - 1);
			if (area0 != null && area0.explored)
			{
				t = GetTile(rowMetropolis, colMin);
				if (t == null)
				{
					TileType type = GetTileType(rowMetropolis, colMin);
					t = CreateTile(type, new Coords(rowMetropolis, colMin));
					SetTile(t);
					area.AddTile(t);
				}

				if (t.hasBuilding && t.building is UnlockBuilding)
				{
					area.unlockBuildings[0] = t.building as UnlockBuilding;
				}
				else
				{
					area.unlockBuildings[0] = new UnlockBuilding(t);
					AddBuilding(t, area.unlockBuildings[0], true);
				}
			}

			Area area1 = GetArea(area.coords.row, area.coords.col + 1);
			if (area1 != null && area1.explored)
			{
				t = GetTile(rowMetropolis, colMax);
				if (t == null)
				{
					TileType type = GetTileType(rowMetropolis, colMax);
					t = CreateTile(type, new Coords(rowMetropolis, colMax));
					SetTile(t);
					area.AddTile(t);
				}

				if (t.hasBuilding && t.building is UnlockBuilding)
				{
					area.unlockBuildings[1] = t.building as UnlockBuilding;
				}
				else
				{
					area.unlockBuildings[1] = new UnlockBuilding(t);
					AddBuilding(t, area.unlockBuildings[1], true);
				}
			}

			Area area2 = GetArea(area.coords.row - 1, area.coords.col);
			if (area2 != null && area2.explored)
			{
				t = GetTile(rowMin, colMetropolis);
				if (t == null)
				{
					TileType type = GetTileType(rowMin, colMetropolis);
					t = CreateTile(type, new Coords(rowMin, colMetropolis));
					SetTile(t);
					area.AddTile(t);
				}

				if (t.hasBuilding && t.building is UnlockBuilding)
				{
					area.unlockBuildings[2] = t.building as UnlockBuilding;
				}
				else
				{
					area.unlockBuildings[2] = new UnlockBuilding(t);
					AddBuilding(t, area.unlockBuildings[2], true);
				}
			}

			Area area3 = GetArea(area.coords.row + 1, area.coords.col);
			if (area3 != null && area3.explored)
			{
				t = GetTile(rowMax, colMetropolis);
				if (t == null)
				{
					TileType type = GetTileType(rowMax, colMetropolis);
					t = CreateTile(type, new Coords(rowMax, colMetropolis));
					SetTile(t);
					area.AddTile(t);
				}

				if (t.hasBuilding && t.building is UnlockBuilding)
				{
					area.unlockBuildings[3] = t.building as UnlockBuilding;
				}
				else
				{
					area.unlockBuildings[3] = new UnlockBuilding(t);
					AddBuilding(t, area.unlockBuildings[3], true);
				}
			}
		}

		public override Area GetArea(int row, int col)
		{
			// Looking up a row that has no entry leaves an empty row dictionary behind as a side
			// effect.
			Dictionary<int, Area> areaRow = GetAreaRow(row);
			if (!areaRow.ContainsKey(col))
			{
				return null;
			}

			return GetAreaRow(row)[col];
		}

		public override Area GetAreaById(int aid)
		{
			// Throws KeyNotFoundException when no area has this id.
			return idAreas[aid];
		}

		/// <summary>
		/// Returns the first area with the given level in dictionary enumeration order, or null
		/// when none has it.
		/// </summary>
		public override Area GetAreaByLevel(int level)
		{
			foreach (var item in idAreas)
			{
				Area area = item.Value;
				if (area.level == level)
				{
					return area;
				}
			}
			return null;
		}

		/// <summary>
		/// When an unexplored area already sits at these coordinates, its unlock buildings are
		/// recomputed, because a neighbour may just have been explored. An explored area is left
		/// alone. A new area is registered before its unlock buildings are placed, so it can be
		/// found in the grid.
		/// </summary>
		public void AddArea(AreaType type, int level, int row, int col)
		{
			Area area = GetArea(row, col);
			if (area != null)
			{
				if (!area.explored)
				{
					SetUnlockBuildings(area);
				}

				return;
			}
			area = new Area(type, level, new Coords(row, col));
			SetArea(area);
			SetUnlockBuildings(area);
		}

		public override Tile CreateTile(TileType type, Coords coords, TileResource manualResource = null)
		{
			Tile tile = base.CreateTile(type, coords, manualResource);
			// Random.Range with int arguments excludes the maximum, so friendliness is 1 to 5.
			tile.friendlinessLevel = UnityEngine.Random.Range(1, 6);
			return tile;
		}

		TileType GetTileType(int row, int col)
		{
			return mapValues.RandomAreaTileType(seed, row, col);
		}

		protected Dictionary<int, Area> GetAreaRow(int row)
		{
			if (!areas.ContainsKey(row))
			{
				areas[row] = new Dictionary<int, Area>();
			}

			return areas[row];
		}

		/// <summary>
		/// The first pass creates areas with level 0, letting area.Deserialize fill in the saved
		/// state, so they exist before base.Deserialize loads tiles. The second pass runs after
		/// tiles are available in idTiles. It gives every unexplored area the level unlockedAreas +
		/// 1, re-places its unlock buildings, and rebuilds saved metropolises on their saved tiles,
		/// registering them in idBuildings. DeserializeFinalize runs last.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> data)
		{
			object obj = null;
			if (data.TryGetValue(Fields.Areas, out obj))
			{
				List<object> list = obj as List<object>;
				int count = list.Count;
				for (int i = 0; i < count; i++)
				{
					Dictionary<string, object> areaData = list[i] as Dictionary<string, object>;
					AreaType type = (AreaType)Convert.ToInt32(areaData[Fields.AreaType]);
					int row = Convert.ToInt32(areaData[Fields.Row]);
					int col = Convert.ToInt32(areaData[Fields.Col]);

					Area area = new Area(type, 0, new Coords(row, col));
					area.Deserialize(areaData);
					SetArea(area);
				}
			}

			base.Deserialize(data);
			Tile tile;
			if (data.TryGetValue(Fields.Areas, out obj))
			{
				List<object> list = obj as List<object>;
				int areaLevel = unlockedAreas + 1;
				int count = list.Count;
				for (int i = 0; i < count; i++)
				{
					Dictionary<string, object> areaData = list[i] as Dictionary<string, object>;
					Area area = GetAreaById(Convert.ToInt32(areaData[Fields.Id]));

					if (!area.explored)
					{
						area.level = areaLevel;
						SetUnlockBuildings(area);
					}

					if (areaData.TryGetValue(Fields.Metropolis, out obj))
					{
						Dictionary<string, object> metroData = obj as Dictionary<string, object>;
						// Throws if the saved tile id was not loaded by base.Deserialize.
						tile = idTiles[Convert.ToInt32(metroData[Fields.TileId])];

						Metropolis metropolis = new Metropolis(tile);
						metropolis.Deserialize(metroData);
						area.AddMetropolis(metropolis);
						metropolis.LoadTask(false);
						AddBuilding(tile, metropolis, true);
						area.UpdateBoost();
						idBuildings[metropolis.id] = metropolis;
					}

					area.FriendlinessChanged();
				}
			}

			DeserializeFinalize(data);
		}

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = base.Serialize();

			// Writes every area under Fields.Areas, the key that both passes of Deserialize read
			// back.
			List<object> areas = new List<object>();
			foreach (var item in idAreas)
			{
				areas.Add(item.Value.Serialize());
			}
			data[Fields.Areas] = areas;

			return data;
		}
	}
}
