/*
 * Six enums: ILV, KWV and ITV carry the Renamable attribute, HOV is uint-backed starting at 1000,
 * and PHV is byte-backed.
 */
namespace A
{
	[Renamable]
	public enum ILV
	{
		I = 0,
		Z = 1,
		BV = 2,
	}
	[Renamable]
	public enum KWV
	{
		I = 0,
		Z = 1,
		BV = 2,
		VV = 3,
	}
	[Renamable]
	public enum ITV
	{
		I = 0,
		Z = 1,
	}

	public enum HOV : uint
	{
		I = 1000u,
		Z = 1001u,
		BV = 1002u,
		VV = 1003u,
		NV = 1004u,
		FV = 1005u,
		AV = 1006u,
		YV = 1007u,
		PV = 1008u,
		EV = 1009u,
		RV = 1010u,
		HV = 1011u,
		QV = 1015u,
	}

	public enum NHV
	{
		I = 0,
		Z = 1,
		BV = 2,
		VV = 3,
		NV = 4,
		FV = 5,
	}

	public enum PHV : byte
	{
		I = 0,
		Z = 1,
		BV = 2,
	}
}
