/*
 * Enumerates Connecting, Opening, Open, Closed and Paused with explicit values 0 to 4.
 */
namespace A {
    public enum WIR {
        Connecting = 0,
        Opening = 1,
        Open = 2,
        Closed = 3,
        Paused = 4
    }
}
