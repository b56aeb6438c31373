namespace A
{
    public interface ZHV
    {
        string I(object value);

        System.Collections.Generic.IDictionary<string, object> Z(string json);
    }
}
