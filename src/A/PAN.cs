/*
 * Interface exposing a readable and writable UnityEngine TextAnchor, UV; YAN implements it.
 */
using UnityEngine;

namespace A
{
	public interface PAN
	{
		TextAnchor UV {
			get;
			set;
		}
	}
}
