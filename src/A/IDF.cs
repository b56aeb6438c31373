using System;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Marks a TextAnchor field to be edited as an alignment picker.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class IDF : PropertyAttribute
	{
	}
}
