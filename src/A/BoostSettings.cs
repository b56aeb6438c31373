namespace A
{
    public sealed class BoostSettings
    {
        /// <summary>
        /// Seconds a boost lasts.
        /// </summary>
        public int Duration;
    }
}
