/*
 * Four ad reward kinds, numbered 0 to 3 in declaration order.
 */
namespace meldenex.data {
    public enum AdRewardType {
        Drill,
        ResumePlay,
        TVBoost,
        Zeppelin
    }
}
