/*
 * BouncyCastle TLS client that returns the TlsAuthentication passed in, letting that object accept
 * or reject the server certificate.
 */
using Org.BouncyCastle.Crypto.Tls;

namespace A
{
    internal sealed class PinnedTlsClient : DefaultTlsClient
    {
        private readonly TlsAuthentication _tlsAuthentication;
        
        public PinnedTlsClient( TlsAuthentication tlsAuthentication )
        {
            _tlsAuthentication = tlsAuthentication;
        }

        public override TlsAuthentication GetAuthentication()
        {
            return _tlsAuthentication;
        }
    }
}
