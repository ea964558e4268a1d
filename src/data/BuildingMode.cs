/*
 * Four building modes numbered 0 to 3, with Off as the last.
 */
namespace meldenex.data {
    public enum BuildingMode {
        Store,
        Sell,
        Hold,
        Off
    }
}
