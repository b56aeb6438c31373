namespace Support
{
	/// <summary>
	/// Shared helpers of the game logic.
	/// </summary>
	public static class Utility
	{
		/// <summary>
		/// True when both are the same object, or both are null; never calls an Equals override.
		/// </summary>
		public static new bool Equals(object a, object b)
		{
			return ReferenceEquals(a, b);
		}
	}
}
