/*
 * Enumerates payload formats Text, Binary and Json as the codes 0, 1 and 2.
 */
namespace A {
    public enum MMR {
        Text = 0,
        Binary = 1,
        Json = 2
    }
}
