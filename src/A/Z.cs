namespace A
{
	/// <summary>
	/// The build of the game: the version shown to the player and sent at login.
	/// </summary>
	public static class Z
	{
		public const string FA = "1.5.2";
	}
}
