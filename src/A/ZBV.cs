/*
 * Interface extending PBV whose BV maps an input byte array to an output byte array.
 */
namespace A
{
    public interface ZBV : PBV
    {
        byte[] BV(byte[] data);
    }
}
