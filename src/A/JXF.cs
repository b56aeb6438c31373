using UnityEngine;

namespace A
{
    /// <summary>
    /// Marks a serialized keyed list: KeyFieldName names the field of each entry that is its key.
    /// </summary>
    public sealed class JXF : PropertyAttribute
    {
        public readonly string KeyFieldName;

        public JXF(string keyFieldName)
        {
            KeyFieldName = keyFieldName;
        }
    }
}
