namespace A
{
    /// <summary>
    /// Push notifications: whether the player wants them is kept in the local settings.
    /// </summary>
    public sealed class POF : Service
    {
        public void DRJ(bool enabled)
        {
            JRF.DA = enabled;
        }
    }
}
