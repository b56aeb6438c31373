/*
 * KRV returns OEV values and looks up JA by a string or an MY identifier; APV combines VPV and NPV
 * and adds an FPV property.
 */
using System;

namespace A
{
	public interface KRV
	{
		OEV RV();

		OEV HV();

		[Obsolete("Use version taking a DerObjectIdentifier instead")]
		JA QV(string oid);

		JA QV(MY oid);
	}

	public interface NPV
	{
		Org.BouncyCastle.Math.BigInteger VV { get; }

		int NV { get; }
	}

	public interface APV : VPV, NPV
	{
		FPV YV { get; }
	}
}
