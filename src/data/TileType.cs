/*
 * Fifteen tile kinds: three biomes, each with the same five terrain steps, so value / 5 gives the
 * biome and value % 5 the step (SnowHills is 13, giving 2 and 3).
 */
namespace meldenex.data {
    public enum TileType {
        DesertPlain,
        DesertPlants,
        DesertFeatures,
        DesertHills,
        DesertMountain,
        ForestPlain,
        ForestPlants,
        ForestFeatures,
        ForestHills,
        ForestMountain,
        SnowPlain,
        SnowPlants,
        SnowFeatures,
        SnowHills,
        SnowMountain
    }
}
