/*
 * Five card rarities, from Normal up to Mythical.
 */
namespace meldenex.data {
    public enum CardRarityType {
        Normal,
        Rare,
        Epic,
        Legendary,
        Mythical
    }
}
