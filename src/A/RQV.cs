namespace A
{
    public enum RQV
    {
        /// <summary>
        /// Minus one sits below zero, so it stays outside the zero-based range of the other
        /// members.
        /// </summary>
        I = -1,
        Z = 0,
        BV = 1,
        VV = 2,
        NV = 3,
        FV = 4,
        AV = 5,
        YV = 6,
    }
}
