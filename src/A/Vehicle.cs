namespace A
{
    public sealed class Vehicle
    {
    }
}
