using meldenex.data;

namespace meldenex.assets.values {
	public struct CardEntry {
		public string cardID;
		public BuildingType buildingType;
		public CardBoostType boostType;
		public int amount;
		public CardRarityType rarity;

		// description, prevType and nextType are not read by any caller, so they are not kept
		public CardEntry(string cardID, BuildingType buildingType, CardBoostType boostType, string description, int amount, CardRarityType rarity, ResourceType prevType, ResourceType nextType) {
			this.cardID = cardID;
			this.buildingType = buildingType;
			this.boostType = boostType;
			this.amount = amount;
			this.rarity = rarity;
		}
	}
}
