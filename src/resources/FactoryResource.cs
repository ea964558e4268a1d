using meldenex.data;

namespace meldenex.resources {
    public class FactoryResource: Resource {
        public ResourceQuantity ingredient1;
        public ResourceQuantity ingredient2;
        public bool doubleIngredients;

        public FactoryResource(ResourceType type, int a, int b, int c, int d) {
            throw new System.NotImplementedException();
        }

        public void SetIngredients(ResourceType type, int quantity) {
            throw new System.NotImplementedException();
        }
    }
}
