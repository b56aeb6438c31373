/*
 * Interface whose three methods each write to an output stream and return an int.
 */
namespace A
{
    public interface ZEV
    {
        /// <summary>
        /// VV and NV take a slice of buffer given by offset and length, while FV takes a string
        /// instead.
        /// </summary>
        int VV(byte[] buffer, int offset, int length, System.IO.Stream output);

        int NV(byte[] buffer, int offset, int length, System.IO.Stream output);

        int FV(string text, System.IO.Stream output);
    }
}
