/*
 * FPV exposes an int and an int array; IBV maps an input stream and an output stream to streams.
 */
using System.IO;

namespace A
{
	public interface FPV
	{
		int Z { get; }

		int[] BV();
	}
	public interface IBV
	{
		Stream AV(Stream i_Input);

		Stream YV(Stream i_Output);
	}
}
