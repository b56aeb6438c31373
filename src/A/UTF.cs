/*
 * Converts a T into an NXF through JOF.DA and writes it with the wrapped writer, returning that
 * writer's result.
 */
namespace A
{
	//	BSON = Binary JSON

	public sealed class UTF<T> : CUF<T>
	{
		private readonly CUF<NXF> inner;

		public UTF(CUF<NXF> inner)
		{
			this.inner = inner;
		}

		public int Z(byte[] buffer, int offset, T value)
		{
			return this.inner.Z(buffer, offset, JOF.DA(value, null));
		}
	}
}
