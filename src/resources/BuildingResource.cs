/*
 * Pairs a resource type with an integer id.
 */
using meldenex.data;

namespace meldenex.resources {
    public class BuildingResource {
        public ResourceType type;
        public int id;
    }
}
