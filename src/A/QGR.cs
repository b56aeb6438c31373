/*
 * Untyped collection contract over ICollection that adds calls taking a single object or an
 * IEnumerable of items, a parameterless call, a bool-returning item check and three bool flags.
 */
using System.Collections;
namespace A
{
	public interface QGR : ICollection, IEnumerable
	{
		void Z(object item);

		void NR(IEnumerable items);

		void RR();

		bool AR(object item);

		bool VR { get; }

        bool WR { get; }

        bool JR { get; }

        void OR(object item);

		void GR(IEnumerable items);
	}
}
