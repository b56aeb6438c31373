namespace GameLogic.Characters.StatusEffects
{
	/// <summary>
	/// Per-mil values as the percentages the status effect descriptions show.
	/// </summary>
	public static class FormatUtils
	{
		/// <summary>
		/// An amount added to a stat: 140 gives "14%".
		/// </summary>
		public static string ConvertMillimilsToPercentageString(int perMil)
		{
			return (perMil / 10).ToString("D") + "%";
		}

		/// <summary>
		/// A change with its sign: 250 gives "+25%", -50 gives "-5%".
		/// </summary>
		public static string ConvertMillimilsToSignedPercentageString(int perMil)
		{
			return (perMil >= 0 ? "+" : "-") + ConvertMillimilsToPercentageString(System.Math.Abs(perMil));
		}

		/// <summary>
		/// A multiplier where 1000 leaves the stat unchanged, as the change it makes: 1300 gives
		/// "+30%", 800 gives "-20%".
		/// </summary>
		public static string ConvertMultiplierToPercentageString(int multiplierPerMil)
		{
			return ConvertMillimilsToSignedPercentageString(multiplierPerMil - 1000);
		}
	}
}
