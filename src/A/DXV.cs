using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// The race the server started for the player: its session, tier VV, arena, starting grid and
	/// opponents FV.
	/// </summary>
	public sealed class DXV
	{
		public string PlayerSessionId;
		public Tier VV;
		public string ArenaId;
		public StartGrid Grid = new StartGrid();
		public List<Racer> FV = new List<Racer>();

		public sealed class StartGrid
		{
			public float Spacing;
		}

		/// <summary>
		/// An opponent: name YV, level QV, character NV at upgrade level OV.
		/// </summary>
		public sealed class Racer
		{
			public string YV;
			public int QV;
			public string NV;
			public int OV;
		}
	}
}
