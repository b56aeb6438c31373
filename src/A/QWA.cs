/*
 * Generic contract whose single call, OR, accepts an item of type T.
 */
namespace A
{
	public interface QWA<T>
	{
		void OR(T item);
	}
}
