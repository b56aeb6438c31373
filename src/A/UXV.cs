namespace A
{
	/// <summary>
	/// A player's result in a tournament: the time VV, 0 before the race, and the flag RV.
	/// </summary>
	public sealed class UXV
	{
		public float VV;
		public bool RV;
	}
}
