namespace A
{
	/// <summary>
	/// Writes a value into a frame buffer from offset on and returns the number of bytes written.
	/// </summary>
	public interface CUF<T>
	{
		int Z(byte[] buffer, int offset, T value);
	}
}
