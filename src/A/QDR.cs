/*
 * Holds a pair of an IDR code and a message, both fixed at construction, and renders them as one
 * line.
 */
namespace A
{
    public sealed class QDR
    {
        private IDR code;
        public IDR Code
        {
            get
            {
                return this.code;
            }
            private set
            {
                this.code = value;
            }
        }
        private string message;
        public string Message
        {
            get
            {
                return this.message;
            }
            private set
            {
                this.message = value;
            }
        }

        public QDR(IDR code, string message)
        {
            this.Code = code;
            this.Message = message;
        }
        public override string ToString()
        {
            // The message is wrapped in quotes, so an empty message still shows as a visible pair
            // of quotes.
            return string.Format("Code: {0} Message: \"{1}\"", Code.ToString(), Message);
        }
    }
}
