/*
 * Enumerates seven error kinds with explicit values 0 to 6, from unknown transport and unknown
 * session id up to internal, user and custom errors.
 */
namespace A
{
    public enum IDR
    {
        UnknownTransport = 0,
        UnknownSid = 1,
        BadHandshakeMethod = 2,
        BadRequest = 3,
        Internal = 4,
        User = 5,
        Custom = 6
    }
}
