/*
 * Holds the resource table, keyed by type, that MapValues fills.
 */
using System.Collections.Generic;
using meldenex.data;
using meldenex.resources;

namespace meldenex.assets.values {
	public class TechValues {
		public Dictionary<ResourceType, Resource> resources;
	}
}
