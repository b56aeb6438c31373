/*
 * Generic contract with min and max size, height, spacing, scale duration, and EN, IN and CA
 * operations.
 */
using UnityEngine;

namespace A
{
	public interface DPY<A>
	{
		int MinSize  { get; }
		int MaxSize { get; }

		int Height { get; }
		int Spacing { get; }
		float ScaleDuration { get; }
		
		void EN( A item );

		void IN( float a );

		void CA();
	}
}
