namespace A
{
    public interface VOV
    {
        System.Collections.Generic.List<object> I(string text);

        string Z(System.Collections.Generic.List<object> values);
    }
}
