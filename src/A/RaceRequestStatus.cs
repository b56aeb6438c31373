namespace A
{
    /// <summary>
    /// Whether the player can pay a tier's entry and has energy for the race.
    /// </summary>
    public sealed class RaceRequestStatus
    {
        public bool HasEnoughFunds;
        public bool HasEnoughEnergy;
    }
}
