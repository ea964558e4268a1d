/*
 * Holds a resource type's base numbers: production, cost, cost multiplier and value, plus two more
 * fields. The constructor sets only its five arguments, so techLevel stays 0 and crafted stays
 * false; FactoryResource sets crafted to true.
 */
using meldenex.data;

namespace meldenex.resources {
    public class Resource {
        public ResourceType type;
        public int techLevel;
        public int baseProduction;
        public double baseCost;
        public double baseCostMultiplier;
        public double baseValue;
        public bool crafted;

        public Resource(ResourceType type, int baseProduction, double baseCost, double baseCostMultiplier, double baseValue) {
            this.type = type;
            this.baseProduction = baseProduction;
            this.baseCost = baseCost;
            this.baseCostMultiplier = baseCostMultiplier;
            this.baseValue = baseValue;
        }
    }
}
