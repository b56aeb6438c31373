/*
 * Property attribute naming a field to display and one to sort by; the one-argument form sorts by
 * the display field.
 */
using UnityEngine;

namespace A
{
	public sealed class UVN : PropertyAttribute
	{
		public string NameField;
		public string SortByField;

		public UVN(string nameField)
		{
			NameField = nameField;
			SortByField = nameField;
		}

		public UVN(string nameField, string sortByField)
		{
			NameField = nameField;
			SortByField = sortByField;
		}
	}
}
