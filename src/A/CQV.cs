namespace A {
    using System;
    using System.Text;

    ///<summary>
    /// A client options.
    ///</summary>
    public sealed class CQV {
        public CQV() {
            Reconnection = true;
            ReconnectionAttempts = int.MaxValue;
            ReconnectionDelay = TimeSpan.FromMilliseconds(1000);
            ReconnectionDelayMax = TimeSpan.FromMilliseconds(5000);
            RandomizationFactor = 0.5f;
            Timeout = TimeSpan.FromMilliseconds(20000);
            AutoConnect = true;
            QueryParamsOnlyForHandshake = true;
        }

        ///<summary>
        /// Gets or sets a value indicating whether the client should reconnect automatically.
        ///</summary>
        ///<value>
        /// True for automatically reconnection, otherwise false.
        ///</value>
        public bool Reconnection { get; set; }

        ///<summary>
        /// Gets or sets the maximum number of automatically reconnection attempts.
        ///</summary>
        ///<value>
        /// The number of reconnection attempts.
        ///</value>
        public int ReconnectionAttempts { get; set; }

        ///<summary>
        /// Gets or sets the delay before attempting the first reconnection.
        ///</summary>
        ///<value>
        /// The reconnection delay.
        ///</value>
        public TimeSpan ReconnectionDelay { get; set; }

        ///<summary>
        /// Gets or sets the maximum delay between two reconnection attempts.
        ///</summary>
        ///<value>
        /// The reconnection delay max.
        ///</value>
        public TimeSpan ReconnectionDelayMax { get; set; }

        ///<summary>
        /// Gets or sets the randomization factor.
        ///</summary>
        ///<value>
        /// The randomization factor range from 0 to 1.
        ///</value>
        public float RandomizationFactor {
            get { return _randomizationFactor; }
            // Clamps to the range 0 to 1, so 1.5 is stored as 1 and -0.2 as 0.
            set { _randomizationFactor = Math.Min(1f, Math.Max(0f, value)); }
        }
        private float _randomizationFactor;

        ///<summary>
        /// Gets or sets the connection timeout.
        ///</summary>
        ///<value>
        /// The connection timeout.
        ///</value>
        public TimeSpan Timeout {
            get { return _timeout; }
            set { _timeout = value; }
        }
        private TimeSpan _timeout;

        ///<summary>
        /// Gets or sets a value indicating whether the client should auto connect automatically.
        ///</summary>
        ///<value>
        /// True for automatically connecting, otherwise false.
        ///</value>
        public bool AutoConnect { get; set; }

        ///<summary>
        /// Gets or sets the query parameters for this client.
        ///</summary>
        ///<value>
        /// Key value pairs of the query parameters.
        ///</value>
        public ObservableDictionary<string, string> Query {
            get { return _query; }
            set {
                // Unsubscribe from the old dictionary first so its later edits stop clearing this
                // cache.
                if (_query != null) {
                    _query.OnChange -= QueryOnChange;
                }

                _query = value;

                // A new dictionary invalidates any string built from the previous one.
                _queryString = null;

                if (value != null) {
                    value.OnChange += QueryOnChange;
                }
            }
        }
        private ObservableDictionary<string, string> _query;

        ///<summary>
        /// Gets or sets a value indicating whether the query should be appended only to the handshake request.
        ///</summary>
        ///<value>
        /// True for appending the query only for the first connection request, false for appending it to every request.
        ///</value>
        public bool QueryParamsOnlyForHandshake { get; set; }

        internal string QueryString() {
            // An absent or empty query yields an empty string and is not cached.
            if (Query == null || Query.Count == 0) {
                return String.Empty;
            }

            // The cache holds until the query is replaced or reports a change.
            if (!String.IsNullOrEmpty(_queryString)) {
                return _queryString;
            }

            var sb = new StringBuilder(Query.Count * 4);
            foreach(var item in Query) {
                // Every pair starts with "&", so {a:"1", b:""} gives "&a=1&b". A key with an empty
                // value is written without "=".
                sb.Append("&");
                sb.Append(item.Key);
                if (!String.IsNullOrEmpty(item.Value)) {
                    sb.Append("=");
                    sb.Append(item.Value);
                }
            }

            // Cache the result so repeated calls reuse it until the query changes.
            return _queryString = sb.ToString();
        }

        #region Internals

        private void QueryOnChange(object sender, DictionaryChangedEventArgs e)
        {
            // Forces the next QueryString call to rebuild from the current entries.
            _queryString = null;
        }

        private string _queryString;

        #endregion

    }
}
