namespace A
{
	/// <summary>
	/// An arena, known by its id I.
	/// </summary>
	public sealed class IMV
	{
		public string I;
	}
}
