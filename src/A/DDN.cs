/*
 * Exception type that carries a message and can wrap a causing exception.
 */
namespace A
{
	public class DDN : System.Exception
	{
		public DDN (string message) : base (message)
		{
		}

		/// <summary>
		/// The wrapped cause stays reachable through the base InnerException property.
		/// </summary>
		public DDN (string message, System.Exception innerException) : base (message, innerException)
		{
		}
	}
}
