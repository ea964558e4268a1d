/*
 * Actions a train UI event can carry, numbered 0 to 4.
 */
namespace meldenex.ui.building {
    public enum TrainEventType {
        Create,
        DeleteStation,
        Delete,
        Change,
        ViewStation
    }
}
