namespace A
{
    /// <summary>
    /// One entry of a tournament room: the player, their car and best time (0 while none).
    /// </summary>
    public sealed class GBR
    {
        public string I;
        public string IR;
        public string AR;
        public bool QR;
        public float RR;
        public bool MR;
        public bool ER;
    }
}
