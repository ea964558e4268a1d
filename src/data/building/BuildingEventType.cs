/*
 * Three kinds of building event, numbered 0 to 2.
 */
namespace meldenex.data.building {
    public enum BuildingEventType {
        UpdateBuilding,
        Produce,
        UpdateMode
    }
}
