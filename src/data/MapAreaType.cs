/*
 * Two map area kinds: Earth with value 0 and Mars with value 1.
 */
namespace meldenex.data {
    public enum MapAreaType {
        Earth,
        Mars
    }
}
