/*
 * Enumerates six codes, Invalid through UnsupportedVersion, with explicit values 0 to 5.
 */
namespace A {
    public enum VMR {
        Invalid = 0,
        SslRequired = 1,
        BadServiceRequest = 2,
        BadProtocol = 3,
        UnsupportedTransport = 4,
        UnsupportedVersion = 5
    }
}
