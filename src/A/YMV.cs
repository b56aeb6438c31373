using System.Collections.Generic;
using Backtrace.Unity.Model.JsonData;

namespace A
{
	/// <summary>
	/// A friendly tournament: its id I, its results RV, the server times in seconds when it ends
	/// (YV) and expires (PV), and the flag Z. HV stands for a tournament that is not known.
	/// </summary>
	public sealed class YMV
	{
		public static readonly YMV HV = new YMV();

		public string I;
		public List<UXV> RV = new List<UXV>();
		public long YV;
		public long PV;
		public bool Z;

		/// <summary>
		/// The hash of the tournament's values; trackRecord keeps the values too.
		/// </summary>
		public JsonHash VN(bool trackRecord)
		{
			var results = new JsonHash(JsonHash.HashType.Array, trackRecord);
			foreach (UXV result in RV)
			{
				results.Add(result.VV);
				results.Add(result.RV);
			}
			var hash = new JsonHash(JsonHash.HashType.Object, trackRecord);
			hash.Add("I", I);
			hash.Add("YV", YV);
			hash.Add("PV", PV);
			hash.Add("Z", Z);
			hash.Add("RV", results);
			return hash;
		}
	}
}
