namespace A
{
    public sealed class BSR
    {    }
}
