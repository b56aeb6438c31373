/*
 * Interface exposing a DOV through FV and returning a byte array from AV.
 */
namespace A
{
    public interface XOV
    {
        DOV FV { get; }

        byte[] AV();
    }
}
