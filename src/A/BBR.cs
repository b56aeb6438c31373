namespace A
{
    public sealed class BBR
    {    }
}
