/*
 * Holds the state of one map cell: its type, coordinates, owning area, building and flags, base
 * and crafting resources, and friendliness. Building changes and warnings reach listeners through
 * the tileUpdated delegate. Ids come from a static counter that each constructor call increments,
 * and Deserialize can overwrite a tile's id with a saved one.
 */
using System;
using System.Collections.Generic;
using meldenex.data;
using UnityEngine;
using meldenex.control;
using meldenex.industry;
using meldenex.serialize;
using meldenex.resources;

namespace meldenex.data.location
{
	public class Tile : ISerializable
	{
		public delegate void TileUpdated();
		public TileUpdated tileUpdated;

		public delegate void BuildingUpgraded();
		public BuildingUpgraded buildingUpgraded;

		public static int IDCOUNT = 0;
		public int id;
		public Area area;

		public Building building;
		public bool hasAccess;
		public bool hasBuilding;
		public bool hasProduction;
		public bool hasCrafting;
		public bool modified;
		public TileResource baseResource;
		public TileResource craftingResource;

		public TileType type;
		public Coords coords;
		public int graphicVariation;

		public int friendlinessLevel;

		public Tile(TileType type, Coords coords, TileResource manualResource = null)
		{
			this.type = type;
			this.coords = coords;
			id = IDCOUNT++;

			hasAccess = false;
			hasBuilding = false;
			hasProduction = false;
			hasCrafting = false;
			modified = false;
			// Random.Range with int arguments excludes the maximum, so this is 1 or 2.
			graphicVariation = UnityEngine.Random.Range(1, 3);

			baseResource = manualResource;
		}

		/// <summary>
		/// A tile whose building is a FactoryBuilding reports its crafting resource; every other
		/// tile reports its base resource.
		/// </summary>
		public TileResource resource
		{
			get
			{
				return hasCrafting ? craftingResource : baseResource;
			}
		}

		public void AddBuilding(Building building)
		{
			this.building = building;
			hasBuilding = true;
			modified = true;
			// The production and crafting flags follow the building's class. The modified flag is
			// set here and is not cleared by DeleteBuilding.
			hasProduction = building is ExtractorBuilding;
			hasCrafting = building is FactoryBuilding;

			OnTileUpdate();
		}

		public void DeleteBuilding()
		{
			building = null;
			hasBuilding = false;
			hasProduction = false;
			hasCrafting = false;

			OnTileUpdate();
		}

		public void BaseResource(ResourceType type, long deposits)
		{
			baseResource = new TileResource(type, deposits);
		}

		public void CraftingResource(ResourceType type)
		{
			// Crafting resources are created with deposits of -1.
			craftingResource = new TileResource(type, -1);
		}

		public void ReplenishDepletedResource()
		{
			// Needs area, area.map and mapValues to be set. The resource type is read through the
			// resource property, which is the crafting resource when hasCrafting is true.
			area.map.mapValues.SetBaseResource(this, resource.type);
			resource.depleted = false;
		}

		/// <summary>
		/// Returns whether the resource counts as depleted after the amount is taken off.
		/// </summary>
		public bool DepleteResource(int amount)
		{
			resource.DepleteResource(amount);
			return resource.depleted;
		}

		public void OnTileUpdate()
		{
			if (tileUpdated != null)
				tileUpdated();
		}

		public void OnBuildingUpgrade()
		{
			if (buildingUpgraded != null)
				buildingUpgraded();
		}

		public Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add(Fields.Id, id);
			// The owning area's id is written under the AreaType key, and the base resource under
			// Type. This throws when area or baseResource is null.
			data.Add(Fields.AreaType, area.id);
			data.Add(Fields.Type, baseResource.Serialize());
			data.Add(Fields.TileType, (int)type);
			data.Add(Fields.Row, coords.row);
			data.Add(Fields.Col, coords.col);
			data.Add(Fields.Value, graphicVariation);

			data.Add(Fields.Value2, hasAccess);
			data.Add(Fields.IsFull, modified);

			data.Add(Fields.Friendliness, friendlinessLevel);

			return data;
		}

		/// <summary>
		/// Restores only id, graphic variation, access, modified and friendliness. Type and
		/// coordinates are taken from the constructor.
		/// </summary>
		public void Deserialize(Dictionary<string, object> data)
		{
			object obj = null;
			if (data.TryGetValue(Fields.Id, out obj))
			{
				id = Convert.ToInt32(obj);
			}

			if (data.TryGetValue(Fields.Value, out obj))
			{
				graphicVariation = Convert.ToInt32(obj);
			}

			if (data.TryGetValue(Fields.Value2, out obj))
			{
				hasAccess = Convert.ToBoolean(obj);
			}

			if (data.TryGetValue(Fields.IsFull, out obj))
			{
				modified = Convert.ToBoolean(obj);
			}

			if (data.TryGetValue(Fields.Friendliness, out obj))
			{
				friendlinessLevel = Convert.ToInt32(obj);
			}
		}
	}
}
