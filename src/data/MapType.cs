/*
 * Two map kinds: Story with value 0 and Unlimited with value 1.
 */
namespace meldenex.data {
    public enum MapType {
        Story,
        Unlimited
    }
}
