/*
 * Generic contract exposing minimum and maximum size, height, spacing and a scale duration, with
 * one call taking an item of type T, one taking a float scale and one taking nothing.
 */
namespace A
{
	public interface GWA<T>
	{
		int MinSize { get; }

		int MaxSize { get; }

		int Height { get; }

		int Spacing { get; }

		float ScaleDuration { get; }

		void LC(T item);

		void NJ(float scale);

		void RJ();
	}
}
