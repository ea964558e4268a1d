using UnityEngine;
using meldenex.industry;

namespace meldenex.ui.components {
    public class UIBuildingCraftingStorage: MonoBehaviour {
        public void Setup(ExtractorBuilding building) {
            throw new System.NotImplementedException();
        }

        public void TickUpdate(FactoryBuilding building) {
            throw new System.NotImplementedException();
        }
    }
}
