/*
 * A marker interface for building UI that declares no members.
 */
namespace meldenex.ui.building {
    public interface IUIBuilding {
    }
}
