/*
 * Race result that SA fills in; PV adds the base coins Z to the bonus BV.
 */
namespace A
{
	public sealed class FCV
	{
		public int I;
		public int Z;
		public bool VV;
		public int NV;
		public int FV;
		public bool AV;
		public bool YV;
		public FCV()
		{
		}


		public int PV
		{
			get { return this.Z + this.BV; }
		}
		public int BV;
	}
}
