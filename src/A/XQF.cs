namespace A
{
    /// <summary>
    /// One row of an OQF list: its key, its data and the view bound to it while the row is in sight
    /// (null otherwise).
    /// </summary>
    public sealed class XQF<T, V>
    {
        public readonly string Key;

        public T Z;

        public V FA;

        public XQF(string key, T data)
        {
            Key = key;
            Z = data;
        }
    }
}
