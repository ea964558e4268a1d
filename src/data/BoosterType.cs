/*
 * One booster kind, InstaReplenish, which has the underlying value 0.
 */
namespace meldenex.data {
    public enum BoosterType {
        InstaReplenish
    }
}
