/*
 * Describes a fabricator recipe: the resource it makes, the engineers it needs and two
 * ingredients, each a type with a quantity. The getters expose these parts one by one.
 * HasRequirement says whether a resource type is any of the three inputs.
 */
using meldenex.data;

namespace meldenex.resources {
    public class FabricatorResource {
        public ResourceType type;
        ResourceQuantity engineers;
        ResourceQuantity ingredient1;
        ResourceQuantity ingredient2;

        public FabricatorResource(ResourceType type, ResourceQuantity engineers, ResourceQuantity ingredient1, ResourceQuantity ingredient2) {
            this.type = type;
            this.engineers = engineers;
            this.ingredient1 = ingredient1;
            this.ingredient2 = ingredient2;
        }

        public int GetEngineers() {
            return engineers.quantity;
        }

        public ResourceType GetIngredient1Type() {
            return ingredient1.type;
        }

        public ResourceType GetIngredient2Type() {
            return ingredient2.type;
        }

        public int GetIngredient1Quantity() {
            return ingredient1.quantity;
        }

        public int GetIngredient2Quantity() {
            return ingredient2.quantity;
        }

        /// <summary>
        /// Engineers count as an input, so their type also gives true.
        /// </summary>
        public bool HasRequirement(ResourceType type) {
            return type == engineers.type || type == ingredient1.type || type == ingredient2.type;
        }
    }
}
