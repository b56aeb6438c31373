// Stand-in of Prime31's REST kit (P31RestKit): certificate check types and a request that never reaches
// a network (it answers as failed, status 0).
using System;
using UnityEngine;

namespace P31RestKit
{
    public partial interface ICertificateVerifyer
    {
        bool IsValid(Uri serverUri, X509CertificateStructure[] certs);
    }

    // A server certificate as the verifier sees it: its subject public key.
    public partial class X509CertificateStructure
    {
        public X509CertificateStructure(byte[] subjectPublicKey)
        {
            SubjectPublicKeyInfo = new SubjectPublicKeyInfo(new DerBitString(subjectPublicKey));
        }

        public SubjectPublicKeyInfo SubjectPublicKeyInfo { get; private set; }
    }

    public partial class SubjectPublicKeyInfo
    {
        public SubjectPublicKeyInfo(DerBitString publicKeyData)
        {
            PublicKeyData = publicKeyData;
        }

        public DerBitString PublicKeyData { get; private set; }
    }

    public partial class DerBitString
    {
        private readonly byte[] data;

        public DerBitString(byte[] data)
        {
            this.data = data ?? new byte[0];
        }

        public byte[] GetBytes()
        {
            return (byte[])data.Clone();
        }
    }

    public partial class RestRequest
    {
        private readonly Action<RestRequest, RestResponse> callback;

        public RestRequest(Uri uri, Action<RestRequest, RestResponse> callback)
        {
            Uri = uri;
            this.callback = callback;
        }

        public Uri Uri { get; private set; }

        public ICertificateVerifyer CustomCertificateVerifyer { get; set; }

        public void Execute()
        {
            if (callback != null)
            {
                callback(this, new RestResponse(0, null));
            }
        }
    }

    public partial class RestResponse
    {
        public RestResponse(int statusCode, Texture2D texture)
        {
            StatusCode = statusCode;
            Texture = texture;
        }

        public int StatusCode { get; private set; }

        public bool IsSuccessful
        {
            get { return StatusCode >= 200 && StatusCode < 300; }
        }

        public Texture2D Texture { get; private set; }
    }
}
