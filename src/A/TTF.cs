/*
 * Decodes a frame into an NXF with the wrapped reader, then converts it to T through JOF.UA.
 */
using System.IO;

namespace A
{
	public sealed class TTF<T> : EUF<T>
	{
		private readonly EUF<NXF> inner;

		public TTF(EUF<NXF> inner)
		{
			this.inner = inner;
		}

		public T AA(BinaryReader reader, int size)
		{
			return JOF.UA<T>(this.inner.AA(reader, size));
		}
	}
}
