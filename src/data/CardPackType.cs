/*
 * The four kinds of card pack, from a free pack up to legendary.
 */
namespace meldenex.data {
    public enum CardPackType {
        FreePack,
        NormalPack,
        EpicPack,
        LegendaryPack
    }
}
