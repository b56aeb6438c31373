namespace A
{
    public enum SHV
    {
        /// <summary>
        /// The seven members run from 0 to 6 with no gaps.
        /// </summary>
        I = 0,
        Z = 1,
        BV = 2,
        VV = 3,
        NV = 4,
        FV = 5,
        AV = 6,
    }
}
