/*
 * Parses a CSV text asset in Awake into one FabricatorResource per resource type. Each entry lists
 * an engineer count and two further resource costs. GetEntry looks up that table and returns null
 * for resource types that have no row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldenex.assets.values {
	using data;
	using resources;

	public class DrillValues : MonoBehaviour {
		public TextAsset drillData;

		/// <summary>
		/// Keyed by the resource in column 0. A repeated resource replaces the earlier row.
		/// </summary>
		Dictionary<ResourceType, FabricatorResource> fabricatorResources;
		Type enumType = typeof(ResourceType);

		private void Awake() {
			Debug.Log("Creating Drill values");
			fabricatorResources = new Dictionary<ResourceType, FabricatorResource>();

			fgCSVReader.LoadFromString(drillData.text, ParseResource);
		}

		/// <summary>
		/// Returns null rather than throwing when the type has no row, so callers must check the
		/// result.
		/// </summary>
		public FabricatorResource GetEntry(ResourceType type) {
			return fabricatorResources.ContainsKey(type) ? fabricatorResources[type] : null;
		}

		/// <summary>
		/// The row layout is: resource, engineers, second resource, its amount, third resource, its
		/// amount. For example, a row such as Coal,2,Water,5,IronOre,3 maps Coal to 2 Engineers, 5
		/// Water and 3 IronOre. There is no try block, so a bad name or number throws out of this
		/// method.
		/// </summary>
		private void ParseResource(int line_index, List<string> line) {
			Nullable<ResourceType> first = (ResourceType)Enum.Parse(enumType, line[0]);
			Nullable<ResourceType> second = (ResourceType)Enum.Parse(enumType, line[2]);
			Nullable<ResourceType> third = (ResourceType)Enum.Parse(enumType, line[4]);

			if (first.HasValue && second.HasValue && third.HasValue) {
				ResourceType firstType = first.Value;
				ResourceType secondType = second.Value;
				ResourceType thirdType = third.Value;

				
				fabricatorResources[firstType] = new FabricatorResource(firstType, 
					new ResourceQuantity(ResourceType.Engineer, int.Parse(line[1])), 
					new ResourceQuantity(secondType, int.Parse(line[3])), 
					new ResourceQuantity(thirdType, int.Parse(line[5])));
			}
		}
	}
}
