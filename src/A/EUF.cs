using System.IO;

namespace A
{
	/// <summary>
	/// Reads one value of a frame of the given size.
	/// </summary>
	public interface EUF<T>
	{
		T AA(BinaryReader reader, int size);
	}
}
