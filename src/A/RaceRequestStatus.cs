namespace A
{
    public sealed class RaceRequestStatus
    {
    }
}
