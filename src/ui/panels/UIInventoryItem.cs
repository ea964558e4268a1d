/*
 * Fills an inventory row's texts from a building resource; only passengers are handled, showing
 * the city id, and other types leave the texts unchanged.
 */
using meldenex.resources;
using meldenex.data;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace meldenex.ui.panels {
	public class UIInventoryItem: MonoBehaviour {

		public Image icon;
		public TextMeshProUGUI title;
		public TextMeshProUGUI description;

		public void Setup(BuildingResource resource) {
			switch(resource.type) {
				case ResourceType.Passenger:
					title.text = "Passenger";
					description.text = "For City " + resource.id;
					break;
			}
		}
	}
}
