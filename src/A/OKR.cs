/*
 * Enumerates Disconnect, Failure, Error and Terminate with explicit values 0 to 3.
 */
namespace A {
    [Renamable]
    public enum OKR {
        Disconnect = 0,
        Failure = 1,
        Error = 2,
        Terminate = 3
    }
}
