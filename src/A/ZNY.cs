/*
 * Property contract implemented by YNY: text, two flags, size and spacing values.
 */
using UnityEngine;

namespace A
{
	using A;
	using UnityEngine.UI;

	public interface ZNY
	{
		string AY { get; set; }
		bool VY { get; set; }

		int CY { get; set; }

		int LY { get; set; }

		int RY { get; set; }

		bool HY { get; set; }
	}
}
