/*
 * Interface extending PBV that turns one byte array into another through VV and exposes an XJ.
 */
namespace A
{
    public interface SVV : PBV
    {
        byte[] VV(byte[] data);

        XJ NV { get; }
    }
}
