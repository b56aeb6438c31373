/*
 * Pins the server by its certificate's public key. NotifyServerCertificate runs the subject public
 * key bytes of the first certificate in the chain through PublicKeyHash.Compute and compares the
 * first 16 bytes of the result, in order, against a fixed sequence. An empty chain or the first
 * mismatching byte throws TlsFatalAlert with alert code 90, which makes the TLS handshake in
 * ConnectionSetup throw. Bytes after the sixteenth are not compared, and no client certificate is
 * offered.
 */
using System.Net.Security;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Tls;

namespace A
{
    public sealed class TlsCertificateValidator : TlsAuthentication
    {
        public TlsCertificateValidator()
        {
            
        }

        public void NotifyServerCertificate(Certificate serverCertificate)
        {
            X509CertificateStructure[] certificateList = serverCertificate.GetCertificateList();
            if (certificateList.Length == 0)
            {
                throw new TlsFatalAlert(90);
            }
            
            // Only the first certificate in the list is checked.
            X509CertificateStructure certificateAt = certificateList[0];
            byte[] encoded = PublicKeyHash.Compute(certificateAt.SubjectPublicKeyInfo.PublicKeyData.GetBytes());
            int num = 0;
            if (encoded[num++] != 143)
                throw new TlsFatalAlert(90);
            if (encoded[num++] != 19)
                throw new TlsFatalAlert(90);
            if (encoded[num++] != 120)
                throw new TlsFatalAlert(90);
            if (encoded[num++] != 227)
                throw new TlsFatalAlert(90);
            if (encoded[num++] != 29)
                throw new TlsFatalAlert(90);
            if (encoded[num++] != 71)
                throw new TlsFatalAlert(90);
            if (encoded[num++] != 47)
                throw new TlsFatalAlert(90);
            if (encoded[num++] != 253)
                throw new TlsFatalAlert(90);
            if (encoded[num++] != 204)
                throw new TlsFatalAlert(90);
            if (encoded[num++] != 139)
                throw new TlsFatalAlert(90);
            if (encoded[num++] != 168)
                throw new TlsFatalAlert(90);
            if (encoded[num++] != 248)
                throw new TlsFatalAlert(90);
            if (encoded[num++] != 208)
                throw new TlsFatalAlert(90);
            if (encoded[num++] != 87)
                throw new TlsFatalAlert(90);
            if (encoded[num++] != 253)
                throw new TlsFatalAlert(90);
            if (encoded[num++] != 163)
                throw new TlsFatalAlert(90);
        }

        /// <summary>
        /// Returning null offers no client certificate when the server asks for one.
        /// </summary>
        public TlsCredentials GetClientCredentials(CertificateRequest certificateRequest)
        {
            return null;
        }
    }
}
