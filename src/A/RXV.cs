using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// Game configuration: the characters HV and the trails, each keyed by id.
	/// </summary>
	public sealed class RXV
	{
		public readonly Dictionary<string, NXV> HV = new Dictionary<string, NXV>();
		public readonly TrailSet Trails = new TrailSet();

		public sealed class TrailSet : Dictionary<string, Trail>
		{
			/// <summary>
			/// Null for an unknown name.
			/// </summary>
			public Trail Get(string name)
			{
				Trail trail;
				TryGetValue(name, out trail);
				return trail;
			}
		}
	}
}
