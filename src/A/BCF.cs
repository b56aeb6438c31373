namespace A
{
    public class BCF
    {
    }
}
