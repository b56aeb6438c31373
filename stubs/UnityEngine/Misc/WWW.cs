// Stand-in of Unity's WWW download: there is no network here, so a request is done at once with the
// error "no network" and no data.
using System;
using System.Collections;
using System.Net;

namespace UnityEngine
{
    public partial class WWW : IEnumerator, IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
        }

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public string error { get { return "no network"; } }
        public string text { get { return string.Empty; } }
        public byte[] bytes { get { return new byte[0]; } }

        public static string EscapeURL(string s)
        {
            return s == null ? null : WebUtility.UrlEncode(s);
        }

        object IEnumerator.Current { get { return null; } }

        bool IEnumerator.MoveNext()
        {
            return !isDone;
        }

        void IEnumerator.Reset()
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine
{
    public partial class WWW
    {
        // No download ever succeeds here, so there is never a picture.
        public Texture2D texture { get { return null; } }
    }
}
