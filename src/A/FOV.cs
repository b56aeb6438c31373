/*
 * Request interface exposing its NOV state, GQV manager and in-progress flag, with RV taking one
 * packet or a list.
 */
using System.Collections.Generic;

namespace A
{
	public interface FOV
	{
		NOV State { get; }

		GQV Manager { get; }

		bool IsRequestInProgress { get; }

		void PV();

		void EV();

		void RV(MQV packet);

		void RV(List<MQV> packets);

		void HV();
	}
}
