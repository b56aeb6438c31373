using System;

namespace A
{
    /// <summary>
    /// Orders names and ids the same way on every device: by character code, not by culture.
    /// </summary>
    public static class ZHI
    {
        public static int I(string first, string second)
        {
            return string.Compare(first, second, StringComparison.Ordinal);
        }
    }
}
