/*
 * Shows a factory's one or two ingredients. Setup picks the icons and hides the second slot for
 * single-ingredient recipes. TickUpdate copies the stored amount and limit from the matching
 * ingredient storages. Setup must run first so that slot2 matches doubleIngredients.
 */
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.industry;
using meldenex.industry.buildings;
using meldenex.resources;

namespace meldenex.ui.components {
    // The ingredient storages of a factory.
    public class UIBuildingCraftingStorage: MonoBehaviour {
        public Image icon1;
        public UIResourceStorage storage1;
        public GameObject slot2;
        public Image icon2;
        public UIResourceStorage storage2;

        public void Setup(ExtractorBuilding building) {
            // The cast gives null for an extractor that is not a FactoryBuilding, and reading
            // factoryResource then throws.
            FactoryResource resource = (building as FactoryBuilding).factoryResource;
            icon1.sprite = GameControl.game.values.resourceIcons.ResolveType(resource.ingredient1.type);
            slot2.SetActive(resource.doubleIngredients);
            if (resource.doubleIngredients) {
                icon2.sprite = GameControl.game.values.resourceIcons.ResolveType(resource.ingredient2.type);
            }
        }

        public void TickUpdate(FactoryBuilding building) {
            // Storages are looked up by ingredient type, so factoryStorages must already hold an
            // entry for each ingredient.
            Storage storage = building.factoryStorages[building.factoryResource.ingredient1.type];
            storage1.SetStorage(storage.stored, storage.limit);
            if (building.factoryResource.doubleIngredients) {
                storage = building.factoryStorages[building.factoryResource.ingredient2.type];
                storage2.SetStorage(storage.stored, storage.limit);
            }
        }
    }
}
