/*
 * Warning levels None, Yellow and Red, plus Off, numbered 0 to 3.
 */
namespace meldenex.data {
    public enum WarningType {
        None,
        Yellow,
        Red,
        Off
    }
}
