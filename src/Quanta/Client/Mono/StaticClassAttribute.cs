/*
 * A PropertyAttribute that holds two field names, NameField and SortByField; the one-argument
 * constructor uses the same name for both.
 */
using UnityEngine;

namespace Quanta.Client.Mono
{
    public sealed class StaticClassAttribute : PropertyAttribute
    {
        public string NameField;
        public string SortByField;

        public StaticClassAttribute(string nameField)
        {
            NameField = nameField;
            SortByField = nameField;
        }

        public StaticClassAttribute(string nameField, string sortByField)
        {
            NameField = nameField;
            SortByField = sortByField;
        }
    }
}
