/*
 * Generic interface with one method, PV, taking a value of T.
 */
namespace A
{
	public interface MFN<T>
	{
		void PV(T packet);
	}
}
