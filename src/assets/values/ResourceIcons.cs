using UnityEngine;
using meldenex.data;

namespace meldenex.assets.values {
	public class ResourceIcons : MonoBehaviour {
		public Sprite ResolveType(ResourceType type) {
			throw new System.NotImplementedException();
		}
	}
}
