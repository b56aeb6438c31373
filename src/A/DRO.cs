/*
 * Plain value struct: one VRO, six ints, a ulong, then another int and a uint.
 */
using System.Net.Sockets;

namespace A {
	public struct DRO {
		public VRO Z;

		public int I;
		public int CO;
		public int OO;
		public int YO;
		public int ZO;
		public int PO;
		public ulong NO;

		public int AO;
		public uint VO;
	}
}
