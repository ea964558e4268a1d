/*
 * Hands out one sprite per resource type. Each sprite is made on first request and cached, so
 * later calls return the same object.
 */
using System.Collections.Generic;
using UnityEngine;
using meldenex.data;

namespace meldenex.assets.values {
	public class ResourceIcons : MonoBehaviour {
		// Placeholder art: one blank sprite per resource type
		private Dictionary<ResourceType, Sprite> icons = new Dictionary<ResourceType, Sprite>();

		public Sprite ResolveType(ResourceType type) {
			if (!icons.ContainsKey(type)) {
				icons[type] = new Sprite { name = type.ToString() };
			}
			return icons[type];
		}
	}
}
