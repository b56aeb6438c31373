namespace A
{
    public sealed class LPR
    {    }
}
