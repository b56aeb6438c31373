/*
 * Exception in the CNF family that also records an error code string, readable through ErrorCode.
 */
namespace A
{
    public sealed class RNF : CNF
    {
        public RNF(string message, string errorCode)
            : base(message)
        {
            this.ErrorCode = errorCode;
        }

        private string I;

        public string ErrorCode
        {
            get { return this.I; }
            private set { this.I = value; }
        }
    }
}
