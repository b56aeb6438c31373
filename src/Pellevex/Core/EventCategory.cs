namespace Pellevex.Core
{
    public enum EventCategory
    {
        Ads
    }
}
