/*
 * Interface exposing an HHV value through XV and a method MV that takes any object.
 */
namespace A
{
	public interface CHV
	{
		HHV XV { get; }
		void MV(object o);
	}
}
