/*
 * The two kinds of map area: a start area and a metropolis.
 */
namespace meldenex.data {
    public enum AreaType {
        StartArea,
        MetropolisArea
    }
}
