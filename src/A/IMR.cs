/*
 * Enumerates packet types Heartbeat through Noop with explicit codes 0 to 6, so any numeric
 * conversion depends on these exact values.
 */
namespace A {
    public enum IMR {
        Heartbeat = 0,
        Message = 1,
        Json = 2,
        Event = 3,
        Ack = 4,
        Error = 5,
        Noop = 6
    }
}
