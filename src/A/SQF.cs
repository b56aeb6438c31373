using UnityEngine;

namespace A
{
    /// <summary>
    /// One cell of a YQF grid: its key, its data and its view once made (null before).
    /// </summary>
    public sealed class SQF<T, V>
    {
        public readonly string I;

        public readonly T Z;

        public V KA;

        public RectTransform AA;

        public SQF(string key, T data)
        {
            I = key;
            Z = data;
        }
    }
}
