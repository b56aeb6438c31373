namespace A {
	using A;

	/// <summary>
	/// Represents a connection to a signalr end point.
	/// </summary>
	public class VSO
	{
		#region Constructor

		/// <summary>
		/// The constructor ignores url and stores nothing.
		/// </summary>
		public VSO(
			TMO url )
		{

		}

		#endregion
	}
}
