using meldenex.data;

namespace meldenex.resources {
    public class Resource {
        public ResourceType type;
        public int baseProduction;
        public double baseCost;
        public double baseCostMultiplier;
        public double baseValue;
        public bool crafted;
    }
}
