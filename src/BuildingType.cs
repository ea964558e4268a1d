/*
 * Kinds of building the game creates and selects, trains included.
 */
namespace meldenex {
    public enum BuildingType {
        Extractor,
        Factory,
        Station,
        Tracks,
        Metropolis,
        LaunchPad,
        Fabricator,
        Warehouse,
        Unlock,
        Train
    }
}
