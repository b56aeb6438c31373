/*
 * Generic interface exposing size, height, spacing and scale-duration values, plus three methods.
 */
namespace A
{
	public interface OFN<T>
	{
		int MinSize { get; }
		int MaxSize { get; }
		int Height { get; }
		int Spacing { get; }
		float ScaleDuration { get; }
		void YI(T callback);
		void PI(float amount);
		void EI();
	}
}
