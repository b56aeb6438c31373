namespace Support
{
	/// <summary>
	/// Kinds of the server's notices.
	/// </summary>
	public enum SGNotificationType
	{
		I,
		Z,
	}
}
