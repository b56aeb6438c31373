/*
 * Five colours that together make one card colour scheme, editable in the inspector.
 */
using System;
using UnityEngine;

namespace A
{
	[Serializable]
	[Renamable]
	public sealed class MWV
	{
		public MWV()
		{
		}

		public Color I;

		public Color Z;

		public Color BV;

		public Color VV;

		public Color NV;
	}
}
