/*
 * Flags enumeration stored in a byte, where I, Z and BV are the single bits 1, 2 and 4.
 */
namespace A
{
    [System.Flags]
    public enum YOV : byte
    {
        I = 1,
        Z = 2,
        BV = 4,
        /// <summary>
        /// VV sets all eight bits, so it contains every other member of the enumeration.
        /// </summary>
        VV = 255,
    }
}
