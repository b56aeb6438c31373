/*
 * Empty property attribute; it carries no data of its own.
 */
using UnityEngine;

namespace A
{
	public sealed class FNN : PropertyAttribute
	{
	}
}
