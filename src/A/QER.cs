/*
 * Enumerates Handshake, BadHandshake and GotHandshake as 0 to 2; Basic, Completable and Dialog
 * have no explicit values and continue as 3, 4 and 5.
 */
namespace A {
    [Renamable]
    public enum QER {
        Handshake = 0,
        BadHandshake = 1,
        GotHandshake = 2,
        Basic,
        Completable,
        Dialog
    }
}
