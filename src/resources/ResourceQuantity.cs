/*
 * An amount of one resource type, as used for a factory ingredient.
 */
using meldenex.data;

namespace meldenex.resources {
    public class ResourceQuantity {
        public ResourceType type;
        public int quantity;

        public ResourceQuantity(ResourceType type, int quantity) {
            this.type = type;
            this.quantity = quantity;
        }
    }
}
