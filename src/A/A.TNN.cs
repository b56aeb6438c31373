/*
 * Declares an exception type that carries a message and can wrap a cause.
 */
namespace A
{
    public class TNN : System.Exception
    {
        public TNN (string message) : base (message)
        {
        }

        /// <summary>
        /// The cause stays readable through InnerException.
        /// </summary>
        public TNN (string message, System.Exception innerException) : base (message, innerException)
        {
        }
    }
}
