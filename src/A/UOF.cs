using System.Collections.Generic;
using Fabric.Answers;

namespace A
{
	/// <summary>
	/// Analytics: reports screens, battles and milestones of the player's progress.
	/// </summary>
	public sealed class UOF : Service
	{
		public void TCJ(string screen)
		{
			Answers.LogCustom("Screen", new Dictionary<string, object> { { "Name", screen } });
		}

		/// <summary>
		/// A battle starts; the second argument tells a battle against another player.
		/// </summary>
		public void XCJ(string level, bool pvp)
		{
			Answers.LogLevelStart(level, new Dictionary<string, object> { { "PvP", pvp } });
		}

		public void LCJ(string level, bool won, bool pvp)
		{
			Answers.LogLevelEnd(level, null, won, new Dictionary<string, object> { { "PvP", pvp } });
		}

		public void ZCJ()
		{
			Answers.LogCustom("Mystic Vision Completed");
		}

		public void VCJ(string playerId)
		{
			Answers.LogCustom("Onboarding Completed", new Dictionary<string, object> { { "PlayerId", playerId } });
		}
	}
}
