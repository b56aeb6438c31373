namespace A
{
    public enum EventCategory
    {
        GlobalTournaments,
        FriendlyTournaments,
        Facebook
    }
}
