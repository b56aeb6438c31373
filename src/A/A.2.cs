/*
 * Shared contracts for the rest of the program, holding only enums, interfaces, delegates and one
 * struct, with no method bodies. They cover a networking stack (WebSocket, connections, polling
 * transports, Socket.IO-style sockets, server-sent event sources), TLS handshake pieces,
 * elliptic-curve and finite-field arithmetic over BouncyCastle BigInteger, an in-app store, app
 * event logging and Unity UI helpers. Implementers and callers share these types, so changing a
 * member signature or an enum value changes every user at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Org.BouncyCastle.Math;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Values are WebSocket close status codes. The closed-event delegate passes the code as a
    /// ushort, so it must be cast to this uint enum, and a code with no named member becomes an
    /// unnamed enum value rather than an error.
    /// </summary>
    public enum WebSocketStatusCodes : uint
    {
        NormalClosure = 1000u,
        GoingAway = 1001u,
        ProtocolError = 1002u,
        WrongDataType = 1003u,
        Reserved = 1004u,
        NoStatusCode = 1005u,
        ClosedAbnormally = 1006u,
        DataError = 1007u,
        PolicyError = 1008u,
        TooBigMessage = 1009u,
        ExtensionExpected = 1010u,
        WrongRequest = 1011u,
        TLSHandshakeError = 1015u,
    }

    /// <summary>
    /// Passed to IConnection.BuildUri and PrepareRequest and to
    /// IAuthenticationProvider.PrepareRequest, so each kind of request can get its own URI and its
    /// own request setup.
    /// </summary>
    public enum RequestTypes : int
    {
        Negotiate = 0,
        Connect = 1,
        Start = 2,
        Poll = 3,
        Send = 4,
        Reconnect = 5,
        Abort = 6,
        Ping = 7,
    }

    [Renamable]
    public enum StateLevel : int
    {
        Low = 0,
        Medium = 1,
        High = 2,
    }

    /// <summary>
    /// Init receives the ITlsContext, which supplies random generators, security parameters and
    /// versions. Steps that exchange data come either as stream methods, which read input or write
    /// output in place, or as methods returning byte arrays.
    /// </summary>
    public interface ITlsKeyExchange
    {
        void Init(ITlsContext context);
        void SkipServerCredentials();
        void ProcessServerCredentials(ACO serverCredentials);
        void ProcessServerCertificate(LB serverCertificate);
        bool RequiresServerKeyExchange { get; }
        byte[] GenerateServerKeyExchange();
        void SkipServerKeyExchange();
        void ProcessServerKeyExchange(Stream input);
        void ValidateCertificateRequest(RB certificateRequest);
        void SkipClientCredentials();
        void ProcessClientCredentials(ACO clientCredentials);
        void ProcessClientCertificate(LB clientCertificate);
        void GenerateClientKeyExchange(Stream output);
        void ProcessClientKeyExchange(Stream input);
        /// <summary>
        /// Returns the premaster secret as a fresh byte array; this interface puts no limit on its
        /// length.
        /// </summary>
        byte[] GeneratePremasterSecret();
    }

    public delegate void OnConnectedDelegate(VSO connection);

    public delegate void OnMethodResultDelegate(KSO hub, USO originalMessage, CLO result);

    /// <summary>
    /// One context is handed to both key exchange and handshake hash through their Init methods, so
    /// they read the same security parameters and random sources.
    /// </summary>
    public interface ITlsContext
    {
        PM NonceRandomGenerator { get; }
        QVO SecureRandom { get; }
        VI SecurityParameters { get; }
        bool IsServer { get; }
        NI ClientVersion { get; }
        NI ServerVersion { get; }
        GOO ResumableSession { get; }
        object UserObject { get; set; }
        /// <summary>
        /// Derives length bytes of keying material from an ASCII label and an optional context
        /// value.
        /// </summary>
        byte[] ExportKeyingMaterial(string asciiLabel, byte[] contextValue, int length);
    }

    /// <summary>
    /// BuildUri has two overloads, one of which also takes a transport, so the URI can differ per
    /// transport as well as per request type.
    /// </summary>
    public interface IConnection
    {
        ASO Protocol { get; }
        HSO NegotiationResult { get; }
        FSO JsonEncoder { get; set; }
        void OnMessage(IServerMessage message);
        void TransportStarted();
        void TransportReconnected();
        void TransportAborted();
        void Error(string reason);
        Uri BuildUri(RequestTypes type);
        Uri BuildUri(RequestTypes type, ALO transport);
        UO PrepareRequest(UO request, RequestTypes type);
        /// <summary>
        /// Takes the raw response text and returns a string, letting implementations change the
        /// body before other code uses it.
        /// </summary>
        string ParseResponse(string responseStr);
    }

    public delegate void OnAuthenticationSucceededDelegate(IAuthenticationProvider provider);

    public interface IAsn1Convertible
    {
        CGO ToAsn1Object();
    }

    public interface IStoreCallback
    {
        void OnProductsRetrieved(IEnumerable<CJO> products);
        void OnPurchaseSucceeded(string productId, string receipt, string transactionId);
        /// <summary>
        /// isCancelled defaults to false, so callers that leave it out report an ordinary failure.
        /// </summary>
        void OnPurchaseFailed(string productId, string reason, string message, bool isCancelled = false);
    }

    public enum TransportTypes : int
    {
        Polling = 0,
        WebSocket = 1,
    }

    /// <summary>
    /// OnStateChangedDelegate passes both old and new values, so handlers can react to a specific
    /// transition such as Open to Retrying.
    /// </summary>
    public enum EventSourceStates : int
    {
        Initial = 0,
        Connecting = 1,
        Open = 2,
        Retrying = 3,
        Closing = 4,
        Closed = 5,
    }

    public interface IFiniteField
    {
        BigInteger Characteristic { get; }
        int Dimension { get; }
    }

    public interface IEnableable
    {
        bool Enabled { get; set; }
    }

    public delegate void OnMethodCallDelegate(KSO hub, ISO methodCall);

    public interface ITlsCompression
    {
        Stream Compress(Stream output);
        Stream Decompress(Stream output);
    }

    /// <summary>
    /// NotifyPrfDetermined and StopTracking return an ITlsHandshakeHash, so callers must keep the
    /// returned instance instead of assuming the original object stays valid.
    /// </summary>
    public interface ITlsHandshakeHash : SW
    {
        void Init(ITlsContext context);
        ITlsHandshakeHash NotifyPrfDetermined();
        void TrackHashAlgorithm(byte hashAlgorithm);
        void SealHashAlgorithms();
        ITlsHandshakeHash StopTracking();
        SW ForkPrfHash();
        /// <summary>
        /// The hash algorithm is named by a byte identifier, the same form used by
        /// TrackHashAlgorithm.
        /// </summary>
        byte[] GetFinalHash(byte hashAlgorithm);
    }

    public delegate void OnNonHubMessageDelegate(VSO connection, object data);

    public interface IHubMessage
    {
        ulong InvocationId { get; }
    }

    public interface IECMultiplier
    {
        /// <summary>
        /// Scalar multiplication: returns point multiplied by the BigInteger k.
        /// </summary>
        OYO Multiply(OYO point, BigInteger k);
    }

    public delegate void OnWebSocketMessageDelegate(GRO webSocket, string message);

    /// <summary>
    /// A struct, so copying an entry copies both fields; because Sprite is a reference type, the
    /// copies still share one sprite.
    /// </summary>
    public struct SpriteEntry
    {
        public Sprite Sprite;
        public TUO Info;
    }

    internal delegate void ConnectionRecycledDelegate(VY conn);

    public interface ITlsSignerCredentials : ACO
    {
        byte[] GenerateCertificateSignature(byte[] hash);
        WI SignatureAndHashAlgorithm { get; }
    }

    /// <summary>
    /// AddNegotiation changes the outgoing upgrade request, and ParseNegotiation reports through
    /// its bool whether the response accepted the extension.
    /// </summary>
    public interface IWebSocketExtension
    {
        void AddNegotiation(UO request);
        bool ParseNegotiation(SRO response);
        /// <summary>
        /// Takes the current header flag byte and returns the byte to write, so an extension can
        /// set its own bits in the frame header.
        /// </summary>
        byte GetFrameHeader(WRO writer, byte inFlag);
        byte[] Encode(WRO writer);
        byte[] Decode(byte header, byte[] data);
    }

    /// <summary>
    /// Connection lifecycle, from Initial through Authenticating and Negotiating to Connected, with
    /// Reconnecting and Closed after it.
    /// </summary>
    public enum ConnectionStates : int
    {
        Initial = 0,
        Authenticating = 1,
        Negotiating = 2,
        Connecting = 3,
        Connected = 4,
        Reconnecting = 5,
        Closed = 6,
    }

    /// <summary>
    /// Extra event values arrive through params, so a handler gets an empty array when none are
    /// sent.
    /// </summary>
    public delegate void SocketIOCallback(XLO socket, JLO packet, params object[] args);

    public enum SocketIOErrors : int
    {
        UnknownTransport = 0,
        UnknownSid = 1,
        BadHandshakeMethod = 2,
        BadRequest = 3,
        Internal = 4,
        User = 5,
        Custom = 6,
    }

    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);

    /// <summary>
    /// Tracks the transport inside a connection, separate from ConnectionStates, which tracks the
    /// connection itself.
    /// </summary>
    public enum ConnectionTransportStates : int
    {
        Initial = 0,
        Connecting = 1,
        Reconnecting = 2,
        Starting = 3,
        Started = 4,
        Closing = 5,
        Closed = 6,
    }

    [Renamable]
    public enum SizeOption : int
    {
        Small = 0,
        Medium = 1,
        Large = 2,
    }

    public delegate void OnStateChangedDelegate(YSO eventSource, EventSourceStates oldState, EventSourceStates newState);

    public interface IActionDispatcher
    {
        /// <summary>
        /// Hands an Action to an implementation that decides where and when it runs.
        /// </summary>
        void Dispatch(Action action);
    }

    public interface IServerMessage
    {
        GSO Type { get; }
        void Parse(object data);
    }

    public delegate void OnEventSourceMessageDelegate(YSO eventSource, PSO message);

    public interface IECEndomorphism
    {
        IECPointMap PointMap { get; }
        bool HasEfficientPointMap { get; }
    }

    public delegate void OnMethodProgressDelegate(KSO hub, USO originialMessage, YLO progress);

    public delegate void OnDownloadProgressDelegate(UO originalRequest, int downloaded, int downloadLength);

    /// <summary>
    /// Bit flags to combine with |; for example WebSocket | LongPolling is 5. All is 255, which
    /// sets every bit, including bits that no named member uses.
    /// </summary>
    [Flags]
    public enum TransportFlags : byte
    {
        WebSocket = 1,
        ServerSentEvents = 2,
        LongPolling = 4,
        All = 255,
    }

    public interface IECPointMap
    {
        OYO Map(OYO point);
    }

    public delegate void OnWebSocketClosedDelegate(GRO webSocket, ushort code, string message);

    /// <summary>
    /// EmitEvent has two overloads, one naming the event by a typed value and one by a string.
    /// </summary>
    internal interface ISocket
    {
        void Open();
        void Disconnect(bool remove);
        void OnPacket(JLO packet);
        void EmitEvent(GLO type, params object[] args);
        void EmitEvent(string eventName, params object[] args);
        void EmitError(SocketIOErrors errorCode, string message);
    }

    public delegate void CustomEventHandler(object sender, JP e);

    public interface ITextSource
    {
        string GetText();
    }

    /// <summary>
    /// Success and failure come back as events rather than return values, so handlers must be
    /// attached before StartAuthentication is called.
    /// </summary>
    public interface IAuthenticationProvider
    {
        event OnAuthenticationSucceededDelegate OnAuthenticationSucceeded;
        event OnAuthenticationFailedDelegate OnAuthenticationFailed;
        bool IsPreAuthRequired { get; }
        void StartAuthentication();
        void PrepareRequest(UO request, RequestTypes type);
    }

    public delegate void OnWebSocketFrameDelegate(GRO webSocket, KRO frame);

    /// <summary>
    /// Extension lookups have one overload that takes a string OID, marked Obsolete, and one that
    /// takes a typed OID.
    /// </summary>
    public interface IX509Extension
    {
        LDO GetCriticalExtensionOids();
        LDO GetNonCriticalExtensionOids();
        [Obsolete("Use version taking a DerObjectIdentifier instead")]
        YN GetExtensionValue(string oid);
        YN GetExtensionValue(UA oid);
    }

    public delegate void OnEventSourceErrorDelegate(YSO eventSource, string error);

    public interface IEncodedElement
    {
        JRO Kind { get; }
        byte[] GetEncoded();
    }

    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);

    /// <summary>
    /// Only RetrieveProducts takes a callback; this interface gives Purchase no way to report its
    /// result directly.
    /// </summary>
    public interface IStore
    {
        void RetrieveProducts(IEnumerable<string> productIds, IStoreCallback callback);
        void Purchase(string productId);
        void FinishTransaction(string transactionId);
        void Consume(string productId);
    }

    public enum TransportStates : int
    {
        Connecting = 0,
        Opening = 1,
        Open = 2,
        Closed = 3,
        Paused = 4,
    }

    public interface IPolynomial
    {
        int Degree { get; }
        int[] GetExponentsPresent();
    }

    public delegate void OnMethodCallCallbackDelegate(KSO hub, string method, params object[] args);

    /// <summary>
    /// Nullable parameters let callers leave out a value, and every method also takes a dictionary
    /// of extra parameters.
    /// </summary>
    internal interface IAppEventLogger
    {
        void LogCompletedTutorial(string contentId, bool? success, Dictionary<string, object> parameters);
        void LogSearched(string searchString, bool? success, Dictionary<string, object> parameters);
        void LogAddedToWishlist(string contentType, string contentId, string currency, string description, Dictionary<string, object> parameters);
        void LogAchievedLevel(string level, Dictionary<string, object> parameters);
        void LogCompletedRegistration(string registrationMethod, Dictionary<string, object> parameters);
        void LogRated(string contentId, double? rating, bool? success, Dictionary<string, object> parameters);
        void LogInitiatedCheckout(decimal? price, string currency, bool? paymentInfoAvailable, string contentType, string contentId, string description, Dictionary<string, object> parameters);
        void LogAddedToCart(decimal? price, string currency, string contentType, string contentId, string description, Dictionary<string, object> parameters);
        void LogPurchased(decimal? amount, string currency, int? numItems, Dictionary<string, object> parameters);
        void LogSpentCredits(int? credits, string contentType, string contentId, string description, Dictionary<string, object> parameters);
        void LogViewedContent(string contentType, string contentId, string currency, Dictionary<string, object> parameters);
        void LogUnlockedAchievement(string description, Dictionary<string, object> parameters);
        void LogCustomEvent(string eventName, Dictionary<string, object> parameters);
    }

    public interface IAlignable
    {
        TextAnchor Alignment { get; set; }
    }

    /// <summary>
    /// Send takes one packet or a list of packets; IsRequestInProgress and IsPollingInProgress are
    /// reported separately.
    /// </summary>
    public interface ITransport
    {
        TransportTypes Type { get; }
        TransportStates State { get; }
        ULO Manager { get; }
        bool IsRequestInProgress { get; }
        bool IsPollingInProgress { get; }
        void Open();
        void Poll();
        void Send(JLO packet);
        void Send(List<JLO> packets);
        void Close();
    }

    /// <summary>
    /// Combines the base interface with IFiniteField and adds the minimal polynomial that defines
    /// the extension.
    /// </summary>
    public interface IPolynomialExtensionField : CVO, IFiniteField
    {
        IPolynomial MinimalPolynomial { get; }
    }
}
