/*
 * Loads one planet's resource table from CSV at Awake into techValues. Rows with no ingredients
 * become raw materials, and the others become factory products. Which products are offered depends
 * on the tech level, or on having built all of a product's ingredients on the current map. It also
 * seeds tile deposits, picks random raw resources and derives repeatable tile types from a seed.
 * SetBuilding and UpdateUnlocked both pass through ForMap, so the built record empties whenever
 * GameControl.game.map changes. resourceData must be set before Awake runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.resources;

namespace meldenex.assets.values {
	public class MapValues : MonoBehaviour {
		public TextAsset resourceData;
		public TechValues techValues;
		public DrillValues drillValues;
		public List<ResourceType> rawMaterials;
		public List<ResourceType> resourcesAvailable;
		public double TechGoldCost = 1000;
		public double SpecialCashPerRocket = 10;
		public long DepositsPerProduction = 10000;

		/// <summary>
		/// Raw materials of tech level 1, the pool for GetRandomPlainResource.
		/// </summary>
		private List<ResourceType> plainMaterials;
		/// <summary>
		/// Resource types recorded by SetBuilding for the map held in builtOn.
		/// </summary>
		private List<ResourceType> built;
		private Map builtOn;
		private int techLevel;
		private int maxTechLevel;
		private Type enumType = typeof(ResourceType);

		private void Awake() {
			techValues = new TechValues();
			techValues.resources = new Dictionary<ResourceType, Resource>();
			rawMaterials = new List<ResourceType>();
			resourcesAvailable = new List<ResourceType>();
			plainMaterials = new List<ResourceType>();
			built = new List<ResourceType>();

			fgCSVReader.LoadFromString(resourceData.text, ParseResource);
			// With nothing built yet, only products of tech level 1 are offered.
			UpdateUnlocked(1);
		}

		// A product is offered when its tech level is reached or all its ingredients are built on the map
		public void SetBuilding(ResourceType type) {
			ForMap(GameControl.game.map);
			if (!built.Contains(type)) {
				built.Add(type);
				UpdateUnlocked(techLevel);
			}
		}

		public void SetBaseResource(Tile tile, ResourceType type) {
			// The deposit is DepositsPerProduction times the type's base production: 10000 × 3 =
			// 30000.
			tile.BaseResource(type, DepositsPerProduction * techValues.resources[type].baseProduction);
		}

		public void NormalizeTechLevel(int techLevel, out int normalized) {
			// Keeps the level within 1 and the highest level in the table; 0 becomes 1, and 9 with
			// a maximum of 5 becomes 5.
			normalized = Mathf.Clamp(techLevel, 1, maxTechLevel);
		}

		public void UpdateUnlocked(int techLevel) {
			ForMap(GameControl.game.map);
			this.techLevel = techLevel;
			// The list is rebuilt from scratch on each call, following the dictionary's order.
			resourcesAvailable.Clear();
			foreach (Resource resource in techValues.resources.Values) {
				FactoryResource product = resource as FactoryResource;
				// Raw materials never qualify. For a product of tech level 3 needing only one
				// ingredient, it appears at tech level 1 once that ingredient is built.
				// Two-ingredient products need both built.
				if (product != null && (product.techLevel <= techLevel || built.Contains(product.ingredient1.type) && (!product.doubleIngredients || built.Contains(product.ingredient2.type)))) {
					resourcesAvailable.Add(product.type);
				}
			}
		}

		// What is built is recorded for one map at a time: a new map starts with nothing built
		private void ForMap(Map map) {
			if (builtOn != map) {
				builtOn = map;
				built.Clear();
			}
		}

		public void CreateResource(Tile tile) {
			SetBaseResource(tile, rawMaterials[UnityEngine.Random.Range(0, rawMaterials.Count)]);
		}

		public ResourceType GetRandomPlainResource() {
			return plainMaterials[UnityEngine.Random.Range(0, plainMaterials.Count)];
		}

		// Same seed and coordinates give the same type: a landscape per area, a feature per tile
		public TileType RandomAreaTileType(int seed, int row, int col) {
			// Tiles in the same block of AREA_WIDTH rows by AREA_HEIGHT columns share a landscape
			// from 0 to 2, and each tile adds a feature from 0 to 4. Landscape 2 with feature 3
			// gives type 13, so the range is 0 to 14.
			int landscape = Hash(seed, Mathf.FloorToInt((row + StoryMap.AREA_HWIDTH) / (float)StoryMap.AREA_WIDTH), Mathf.FloorToInt((col + StoryMap.AREA_HHEIGHT) / (float)StoryMap.AREA_HEIGHT)) % 3;
			return (TileType)(landscape * 5 + Hash(seed, row, col) % 5);
		}

		private static int Hash(int seed, int row, int col) {
			int h = seed * 73856093 ^ row * 19349663 ^ col * 83492791;
			h ^= h >> 13;
			h *= 1274126177;
			// Clearing the sign bit keeps the result non-negative, so the modulo used by callers
			// never yields a negative type.
			return (h ^ (h >> 16)) & int.MaxValue;
		}

		// type, tech level, base production, base cost, cost multiplier, base value, ingredient1, quantity1, ingredient2, quantity2
		private void ParseResource(int line_index, List<string> line) {
			ResourceType type = (ResourceType)Enum.Parse(enumType, line[0]);
			int production = Convert.ToInt32(line[2]);
			// Invariant culture makes a decimal point parse the same on any machine locale.
			double cost = Convert.ToDouble(line[3], CultureInfo.InvariantCulture);
			double multiplier = Convert.ToDouble(line[4], CultureInfo.InvariantCulture);
			double value = Convert.ToDouble(line[5], CultureInfo.InvariantCulture);

			Resource resource;
			// An empty first ingredient column marks a raw material.
			if (line[6].Length == 0) {
				resource = new Resource(type, production, cost, multiplier, value);
				rawMaterials.Add(type);
			} else {
				FactoryResource product = new FactoryResource(type, production, cost, multiplier, value);
				ResourceType first = (ResourceType)Enum.Parse(enumType, line[6]);
				// An empty second ingredient column gives a single-ingredient product.
				if (line[8].Length == 0) {
					product.SetIngredients(first, Convert.ToInt32(line[7]));
				} else {
					product.SetIngredients(first, Convert.ToInt32(line[7]), (ResourceType)Enum.Parse(enumType, line[8]), Convert.ToInt32(line[9]));
				}
				resource = product;
			}

			resource.techLevel = Convert.ToInt32(line[1]);
			maxTechLevel = Mathf.Max(maxTechLevel, resource.techLevel);
			if (!resource.crafted && resource.techLevel == 1) {
				plainMaterials.Add(type);
			}
			// A repeated type replaces the earlier table entry, though rawMaterials and
			// plainMaterials keep both additions.
			techValues.resources[type] = resource;
		}
	}
}
