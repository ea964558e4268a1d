/*
 * A crafted resource whose recipe has one or two ingredients. The single-ingredient SetIngredients
 * clears doubleIngredients but leaves any earlier ingredient2 in place, so readers must check
 * doubleIngredients before using ingredient2. The two-ingredient form sets the first ingredient,
 * then adds the second and sets the flag.
 */
using meldenex.data;

namespace meldenex.resources {
    public class FactoryResource: Resource {
        public ResourceQuantity ingredient1;
        public ResourceQuantity ingredient2;
        public bool doubleIngredients;

        public FactoryResource(ResourceType type, int baseProduction, double baseCost, double baseCostMultiplier, double baseValue) : base(type, baseProduction, baseCost, baseCostMultiplier, baseValue) {
            crafted = true;
        }

        public void SetIngredients(ResourceType type, int quantity) {
            ingredient1 = new ResourceQuantity(type, quantity);
            doubleIngredients = false;
        }

        public void SetIngredients(ResourceType type1, int quantity1, ResourceType type2, int quantity2) {
            SetIngredients(type1, quantity1);
            ingredient2 = new ResourceQuantity(type2, quantity2);
            doubleIngredients = true;
        }
    }
}
