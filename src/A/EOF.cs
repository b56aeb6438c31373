namespace A
{
    /// <summary>
    /// Told when the player has finished the onboarding tutorial.
    /// </summary>
    public sealed class EOF : Service
    {
        public void BEJ()
        {
            JLA.YDF("Onboarding completed");
        }
    }
}
