using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// Game configuration: the characters HV, the trails and the tiers, each keyed by id, and the
	/// energy settings.
	/// </summary>
	public sealed class RXV
	{
		public readonly Dictionary<string, NXV> HV = new Dictionary<string, NXV>();
		public readonly TrailSet Trails = new TrailSet();
		public readonly Dictionary<string, Tier> Tiers = new Dictionary<string, Tier>();
		public EnergyConfig EnergyConfig = new EnergyConfig();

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
