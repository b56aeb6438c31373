/*
 * Extends ICollection with object-taking Z, NV and PV, IEnumerable-taking BV and EV, a
 * parameterless VV and three boolean flags.
 */
using System.Collections;
using System.Collections.Generic;

namespace A
{
	public interface OEV : ICollection, IEnumerable
	{
		void Z(object i_Object);

		void BV(IEnumerable i_Collection);

		void VV();

		bool NV(object i_Object);

		bool FV { get; }

		bool AV { get; }

		bool YV { get; }

		void PV(object i_Object);

		void EV(IEnumerable i_Collection);
	}
}
