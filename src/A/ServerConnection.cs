/*
 * Keeps two framed TLS connections alive from the frame loop: a main connection that registers or
 * logs in the device, and a chat connection opened only once main is logged in and SetReady has
 * been called. Connect only records a URL; each Update runs UpdateMain, which creates the main
 * connection when none exists, follows "try <url>" redirects and maps failures to reason strings,
 * and then UpdateChat. Received messages go through one MessageRouter per connection, and the
 * request helpers add one-shot handlers and per-frame error callbacks to the main router.
 * Credentials persist in PlayerPrefs and are replaced on registration.
 */
using Networking;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using JetBrains.Annotations;
using Org.BouncyCastle.Crypto.Tls;
using UnityEngine;
using ChatMessages = Networking.Chat;
using MainMessages = Networking.Main;

namespace A
{
	public sealed class ServerConnection : Service
	{
		/// <summary>
		/// One validator instance is shared by every connection this class opens.
		/// </summary>
		private static TlsAuthentication _tlsAuthentication = new TlsCertificateValidator();

		private string _deviceId;

		private string _authToken;

		private bool _isReady;

		private bool _useIPv6;

		[SXF]
		private OWA _localData;

		private QDF _chatServer;

		/// <summary>
		/// Earliest XLF.HA.WA value at which UpdateChat may open chat again; ConnectChat sets it
		/// 30000 ahead and KEJ zeroes it when asked to reconnect now.
		/// </summary>
		private double _nextChatConnectTime;

		public Action<bool> MZA;

		private TcpServerConnection<ChatMessages.ServerToClientMessage, ChatMessages.ClientToServerMessage> _chatConnection;

		private MessageRouter<ChatMessages.ServerToClientMessage> _chatRouter;

		private bool _chatLoggedIn;

		private string _mainServerUrl;

		private bool _isInitialConnect;

		/// <summary>
		/// Redirects followed since NetworkError last reset it; TryRedirect gives up once this
		/// exceeds 3.
		/// </summary>
		private int _redirectCount;

		private TcpServerConnection<MainMessages.ServerToClientMessage, MainMessages.ClientToServerMessage> _mainConnection;

		private MessageRouter<MainMessages.ServerToClientMessage> _mainRouter;

		private bool _mainLoggedIn;

		public Action<bool> YVA;

		private readonly PersistentString _devicePublicId = new PersistentString( "DevicePublicId", null );

		/// <summary>
		/// Error callbacks keyed by request frame name; OnMainError sends a matching error code
		/// here instead of closing the connection, and a later request of the same frame replaces
		/// the entry.
		/// </summary>
		private Dictionary<string, Action<string>> _requestErrorHandlers = new Dictionary<string, Action<string>>();

		public event Action<HNF> SVA;

		public event Action InitialConnectStarted;

		/// <summary>
		/// Returns the stored public id, falling back to the device id when the public id is null
		/// or empty.
		/// </summary>
		public string WJJ
		{
			get
			{
				string publicId = _devicePublicId.Value;
				if ( string.IsNullOrEmpty( publicId ) )
				{
					return _deviceId;
				}
				return publicId;
			}
		}

		/// <summary>
		/// Left-pads WJJ with underscores to at least four characters: "ab" becomes "__ab" and an
		/// empty id becomes "____".
		/// </summary>
		private string CrashlyticsUserId
		{
			get
			{
				string id = WJJ;
				while ( id.Length < 4 )
				{
					id = "_" + id;
				}
				return id;
			}
		}

		private bool IsRegistered
		{
			get { return !string.IsNullOrEmpty( _deviceId ); }
		}

		/// <summary>
		/// True only while a chat connection exists, is not closed and its login has been
		/// acknowledged.
		/// </summary>
		public bool NJJ
		{
			get { return _chatConnection != null && !_chatConnection.Closed && _chatLoggedIn; }
		}

		/// <summary>
		/// Same test for the main connection; it gates opening chat and the main request helpers.
		/// </summary>
		public bool FEJ
		{
			get
			{
				bool isOpen = _mainConnection != null && !_mainConnection.Closed;
				return isOpen && _mainLoggedIn;
			}
		}

		public string PlayerId { get; private set; }

		/// <summary>
		/// Routers must exist before the first Update, since ConnectMain resets and registers on
		/// the main router; Connect here only sets the URL, and the connection itself opens in
		/// UpdateMain.
		/// </summary>
		protected override void Initialize()
		{
			InitChatRouter();
			InitMainRouter();
			LoadCredentials();
			Connect( true );
			base.Initialize();
		}

		/// <summary>
		/// On a fresh install both values are empty strings, so IsRegistered is false and
		/// ConnectMain registers instead of logging in.
		/// </summary>
		private void LoadCredentials()
		{
			_deviceId = PlayerPrefs.GetString( "DeviceId" );
			_authToken = PlayerPrefs.GetString( "AuthToken" );
			Fabric.Crashlytics.Crashlytics.SetUserIdentifier( CrashlyticsUserId );
		}

		private void SaveCredentials( string deviceId, string authToken, string publicId )
		{
			_deviceId = deviceId;
			_authToken = authToken;
			PlayerPrefs.SetString( "DeviceId", _deviceId );
			PlayerPrefs.SetString( "AuthToken", _authToken );
			// Stores a null public id as given; WJJ then falls back to the device id.
			_devicePublicId.Value = publicId;
			Fabric.Crashlytics.Crashlytics.SetUserIdentifier( CrashlyticsUserId );
		}

		/// <summary>
		/// Main runs before chat, so a login handled in UpdateMain lets UpdateChat open chat in the
		/// same frame.
		/// </summary>
		[UsedImplicitly]
		private void Update()
		{
			UpdateMain();
			UpdateChat();
		}

		/// <summary>
		/// Maps an exception to a reason: null without an error, "api." plus the message for server
		/// error replies, the bare message for ConnectRedirectException, "maintenance" or "network"
		/// for I/O and socket failures, "network.protocol" for malformed frames, and the raw
		/// message otherwise. A socket failure during TLS negotiation gives "maintenance"; the same
		/// failure once connected gives "network".
		/// </summary>
		private static string GetErrorReason( string connectionName, TcpServerConnectionState connectionState, Exception exception )
		{
			if ( exception == null )
			{
				return null;
			}
			if ( JLA.RDF )
			{
				JLA.GDF( "Error in " + connectionName + " connection", exception );
				SocketException ex = exception as SocketException;
				if ( ex != null )
				{
					Debug.LogError( "The ErrorCode for socket exception: " + ex.ErrorCode + ". SocketErrorCode: " + ex.SocketErrorCode );
				}
			}
			if ( exception is ErrorResponseException )
			{
				return "api." + exception.Message;
			}
			if ( exception is ConnectRedirectException )
			{
				return exception.Message;
			}
			string text = exception.Message;
			Exception baseException = exception.GetBaseException();
			// GetBaseException follows inner exceptions, so a wrapped IOException counts as an I/O
			// failure whatever the outer type is.
			if ( baseException is IOException || baseException is SocketException )
			{
				string text2;
				if ( connectionState == TcpServerConnectionState.TlsNegotiation )
				{
					text2 = "maintenance";
				}
				else
				{
					text2 = "network";
				}
				return text2;
			}
			if ( exception is FrameFormatInvalidException )
			{
				text = "network.protocol";
			}
			// Logs here only when JLA.RDF is false, since the first branch already logged when it
			// is true.
			if ( !JLA.RDF )
			{
				JLA.GDF( "Unexpected error in " + connectionName + " connection", exception );
			}
			return text;
		}

		/// <summary>
		/// Only closes; with no error recorded, a ready main connection reaches NetworkError with a
		/// null reason, which clears main state without retrying or reporting.
		/// </summary>
		public void Disconnect()
		{
			if ( _chatConnection != null )
			{
				_chatConnection.Close( null );
			}
			if ( _mainConnection != null )
			{
				_mainConnection.Close( null );
			}
		}

		/// <summary>
		/// Until this is called, UpdateChat does nothing and UpdateMain polls main without
		/// dequeuing, so received main messages stay queued.
		/// </summary>
		public void SetReady()
		{
			_isReady = true;
		}

		private void InitChatRouter()
		{
			_chatRouter = new MessageRouter<ChatMessages.ServerToClientMessage>()
				.On<ChatMessages.AckResponse>( OnChatAck )
				.On<ChatMessages.ErrorResponse>( OnChatError )
				.On<ChatMessages.PingResponse>( OnChatPing );
		}

		/// <summary>
		/// Needs the router built by Initialize; before that _chatRouter is null.
		/// </summary>
		public void AddChatHandler<T>( Action<T> handler ) where T : ChatMessages.ServerToClientMessage
		{
			_chatRouter.On<T>( handler );
		}

		/// <summary>
		/// Drops the message with an error log unless chat is logged in, so nothing sent before the
		/// login ack reaches the server this way.
		/// </summary>
		public void SendChat<T>( T message, bool resetTimeout = false ) where T : ChatMessages.ClientToServerMessage
		{
			if ( !NJJ )
			{
				Debug.LogError( "Not connected to chat service, ignoring " + typeof( T ) );
				return;
			}
			_chatConnection.Send( message, resetTimeout );
		}

		private void UpdateChat()
		{
			if ( !_isReady )
			{
				return;
			}
			if ( _chatConnection == null )
			{
				// Reconnects only while main is logged in and the retry delay has passed.
				if ( FEJ && XLF.HA.WA >= _nextChatConnectTime )
				{
					ConnectChat();
				}
				return;
			}
			// Drains every queued message this frame; each poll also sends keep-alives and applies
			// the timeout.
			while ( true )
			{
				ChatMessages.ServerToClientMessage serverToClientMessage = _chatConnection.ReceiveFramesSynchronously();
				if ( serverToClientMessage == null )
				{
					break;
				}
				_chatRouter.Dispatch( serverToClientMessage );
			}
			// A closed connection, whether from a network error or from OnChatError, goes to KEJ
			// without clearing the retry delay.
			if ( _chatConnection.Closed )
			{
				KEJ( GetErrorReason( "chat", _chatConnection.State, _chatConnection.Error ), false );
			}
		}

		/// <summary>
		/// Sets the retry time first so a failing attempt is not repeated every frame, and
		/// remembers the server so OnLogin can detect an address change. The login request is
		/// queued right away and sent once the connection's send loop starts.
		/// </summary>
		private void ConnectChat()
		{
			_nextChatConnectTime = XLF.HA.WA + 30000L;
			_chatServer = _localData.LA.ChatServer;
			JLA.SDF( "Connecting to chat service at " + _chatServer );
			_chatLoggedIn = false;
			_chatConnection = new TcpServerConnection<ChatMessages.ServerToClientMessage, ChatMessages.ClientToServerMessage>( _useIPv6, _chatServer.Host, _chatServer.Port, new UTF<ChatMessages.ClientToServerMessage>( new GTF() ), new TTF<ChatMessages.ServerToClientMessage>( new HTF() ), 4096, 65536, _tlsAuthentication, new DebugProtocolCheckBinding( "chat/v10c" ) );
			_chatConnection.SetTimeoutSeconds( 30 );
			_chatConnection.SetKeepAliveSeconds( 90, new ChatMessages.PingRequest() );
			_chatConnection.Send( new ChatMessages.LoginRequest
			{
				DeviceId = _deviceId,
				AuthToken = _authToken,
				Language = JQF.VA.ToString()
			}, true );
		}

		/// <summary>
		/// Closes and forgets the chat connection so UpdateChat can open a new one; reconnectNow
		/// clears the retry delay even when no connection exists.
		/// </summary>
		public void KEJ( string reason, bool reconnectNow = false )
		{
			if ( reconnectNow )
			{
				_nextChatConnectTime = 0d;
			}
			if ( _chatConnection == null )
			{
				return;
			}
			JLA.SDF( "Chat service connection closed due to " + reason );
			_chatConnection.Close( null );
			_chatConnection = null;
			GVN.I( MZA, false );
		}

		public void AEJ()
		{
			if ( NJJ )
			{
				_chatConnection.Send( new ChatMessages.RefreshAvatarRequest(), false );
			}
		}

		private void InitMainRouter()
		{
			_mainLoggedIn = false;
			_mainRouter = new MessageRouter<MainMessages.ServerToClientMessage>()
				.On<MainMessages.ErrorResponse>( OnMainError )
				.On<MainMessages.PingResponse>( OnMainPing );
		}

		/// <summary>
		/// Only records the target; the next UpdateMain opens the connection because
		/// _mainConnection is null, and a URL already set by a redirect is kept. The flag travels
		/// in the login request, and InitialConnectStarted is passed to GVN.I only for an initial
		/// connect.
		/// </summary>
		public void Connect( bool isInitialConnect )
		{
			if ( _mainServerUrl == null )
			{
				_mainServerUrl = "empires://game-api.example:8443/";
			}
			_isInitialConnect = isInitialConnect;
			if ( isInitialConnect )
			{
				GVN.I( InitialConnectStarted );
			}
		}

		/// <summary>
		/// Opens the main connection and immediately queues a login when credentials exist or a
		/// registration otherwise, attaching client events taken from ClientEventQueue. A one-shot
		/// handler for the matching response later passes the number of events sent to
		/// ClientEventQueue.Acknowledge.
		/// </summary>
		private void ConnectMain( string url )
		{
			_mainLoggedIn = false;
			_mainRouter.Reset();
			Uri uri = new Uri( url );
			JLA.SDF( "Connecting to main service via " + uri.Host + ":" + uri.Port );
			_mainConnection = new TcpServerConnection<MainMessages.ServerToClientMessage, MainMessages.ClientToServerMessage>( _useIPv6, uri.Host, uri.Port, new UTF<MainMessages.ClientToServerMessage>( new GTF() ), new TTF<MainMessages.ServerToClientMessage>( new WTF() ), 65536, 131072, _tlsAuthentication, new DebugProtocolCheckBinding( "v47a" ) );
			_mainConnection.SetTimeoutSeconds( 30 );
			_mainConnection.SetKeepAliveSeconds( 90, new MainMessages.PingRequest() );
			List<MainMessages.ClientEvent> pendingEvents = ClientEventQueue.Instance.TakePending();
			// Used only to log how long registration took.
			long startTime = XLF.HA.WA;
			if ( IsRegistered )
			{
				_mainRouter.Once<MainMessages.LoginResponse>( response => OnLogin( response, pendingEvents.Count ) );
				MainMessages.LoginRequest loginRequest = new MainMessages.LoginRequest( JQF.VA.ToString(), DeviceIds.AdvertisingId, DeviceIds.IsTrackingEnabled, _deviceId, _authToken, _localData.GA, SystemInfo.deviceModel, SystemInfo.operatingSystem, "1.5.2", "378", _isInitialConnect );
				// An empty event list is sent as null rather than as an empty collection.
				if ( pendingEvents.Count > 0 )
				{
					loginRequest.PreLoginEvents = pendingEvents;
				}
				else
				{
					loginRequest.PreLoginEvents = null;
				}
				_mainConnection.Send( loginRequest, true );
			}
			else
			{
				_mainRouter.Once<MainMessages.RegistrationResponse>( response => OnRegistration( response, startTime, pendingEvents.Count ) );
				MainMessages.RegistrationRequest registrationRequest = new MainMessages.RegistrationRequest( JQF.VA.ToString(), DeviceIds.AdvertisingId, DeviceIds.IsTrackingEnabled, DeviceIds.VendorId, SystemInfo.deviceModel, SystemInfo.operatingSystem, "1.5.2", "378", null );
				if ( pendingEvents.Count > 0 )
				{
					registrationRequest.PreRegistrationEvents = pendingEvents;
				}
				else
				{
					registrationRequest.PreRegistrationEvents = null;
				}
				_mainConnection.Send( registrationRequest, true );
			}
		}

		/// <summary>
		/// Server time sets JRF.PA only while it is still zero, whereas registration always
		/// overwrites it. If the new config names a different chat server than the one last
		/// connected, chat is closed with reconnectNow so the next UpdateChat uses the new address.
		/// </summary>
		private void OnLogin( MainMessages.LoginResponse response, int sentEventCount )
		{
			ClientEventQueue.Instance.Acknowledge( sentEventCount );
			OTF.HA( response.ServerTime );
			if ( JRF.PA == 0L )
			{
				JRF.PA = response.ServerTime;
			}
			if ( response.Config != null )
			{
				_localData.YA( response.Config, false );
				if ( _chatServer != null && !_chatServer.Equals( _localData.LA.ChatServer ) )
				{
					KEJ( "address_change", true );
				}
			}
			_mainLoggedIn = true;
			PlayerId = response.PlayerId;
			GVN.I( YVA, true );
		}

		/// <summary>
		/// Credentials are saved first, so any later connect logs in instead of registering again.
		/// An empty player id is only logged; SVA and YVA are still passed to GVN.I.
		/// </summary>
		private void OnRegistration( MainMessages.RegistrationResponse response, long startTime, int sentEventCount )
		{
			ClientEventQueue.Instance.Acknowledge( sentEventCount );
			float num = ( XLF.HA.WA - startTime ) / 1000f;
			JLA.SDF( "Registration took " + num + " seconds" );
			SaveCredentials( response.DeviceId, response.AuthToken, response.PublicId );
			JRF.PA = response.ServerTime;
			OTF.HA( response.ServerTime );
			if ( response.Config != null )
			{
				_localData.YA( response.Config, false );
			}
			_mainLoggedIn = true;
			PlayerId = response.PlayerId;
			if ( string.IsNullOrEmpty( PlayerId ) )
			{
				Debug.LogError( "Empty player id for device " + WJJ + "!" );
			}
			else
			{
				APSManager.SendPlayerEvent( PlayerId );
			}
			GVN.I( SVA, response.Progress );
			GVN.I( YVA, true );
		}

		private void UpdateMain()
		{
			// A null URL means NetworkError gave up; nothing happens until Connect sets a URL
			// again.
			if ( _mainServerUrl == null )
			{
				return;
			}
			if ( _mainConnection == null )
			{
				try
				{
					ConnectMain( _mainServerUrl );
				}
				catch ( Exception exception )
				{
					// Failures raised while building the connection or queueing its first request
					// are reported as Connecting-state errors.
					NetworkError( TcpServerConnectionState.Connecting, exception );
				}
				return;
			}
			// Before SetReady, frames are polled but left queued, and a close is acted on only
			// when it carries a redirect.
			if ( !_isReady )
			{
				_mainConnection.ReceiveFrames();
				if ( _mainConnection.Closed )
				{
					TryRedirect();
				}
				return;
			}
			while ( true )
			{
				MainMessages.ServerToClientMessage serverToClientMessage = _mainConnection.ReceiveFramesSynchronously();
				if ( serverToClientMessage == null )
				{
					break;
				}
				_mainRouter.Dispatch( serverToClientMessage );
			}
			if ( !_mainConnection.Closed )
			{
				return;
			}
			// The state reached when the connection closed lets GetErrorReason tell maintenance
			// from network failures.
			NetworkError( _mainConnection.State, _mainConnection.Error );
		}

		/// <summary>
		/// Follows a redirect if the close carried one; otherwise clears the URL, connection,
		/// redirect count and login flag so UpdateMain stops until Connect runs. A null reason ends
		/// there silently. A "network" reason after reaching Connected, with
		/// _mainRouter.HasOnceHandlers false, reconnects at once; any other reason turns IPv6 off
		/// and is passed to QXA.KXF. The null check covers a ConnectMain that threw before
		/// assigning the connection.
		/// </summary>
		private void NetworkError( TcpServerConnectionState connectionState, Exception exception )
		{
			if ( _mainConnection != null && TryRedirect() )
			{
				return;
			}
			string text3 = GetErrorReason( "main", connectionState, exception );
			GVN.I( YVA, false );
			_mainServerUrl = null;
			_mainConnection = null;
			_redirectCount = 0;
			_mainLoggedIn = false;
			if ( text3 == null )
			{
				return;
			}
			if ( text3 == "network" && connectionState == TcpServerConnectionState.Connected && !_mainRouter.HasOnceHandlers )
			{
				JLA.SDF( "Main connection closed due to network error, retrying" );
				Connect( _isInitialConnect );
				return;
			}
			_useIPv6 = false;
			Debug.LogError( "Main connection closed due to " + text3 + ". Giving up." );
			QXA.KXF( text3 );
		}

		/// <summary>
		/// A redirect is an ErrorResponseException whose message is "try " followed by a URL, such
		/// as a handshake reply; the URL is the text after those four characters. Three redirects
		/// are allowed; on the fourth the connection's error is replaced with
		/// "api.TooManyRedirects" and false is returned. Clearing _mainConnection makes the next
		/// UpdateMain connect to the new URL.
		/// </summary>
		private bool TryRedirect()
		{
			if ( !( _mainConnection.Error is ErrorResponseException ) )
			{
				return false;
			}
			string message = _mainConnection.Error.Message;
			if ( !message.StartsWith( "try " ) )
			{
				return false;
			}
			string url = message.Substring( "try ".Length );
			if ( ++_redirectCount > 3 )
			{
				Debug.LogError( "Circular redirection to " + url );
				_mainConnection.Close( new ConnectRedirectException( "api.TooManyRedirects" ) );
				return false;
			}
			JLA.SDF( "Redirected to " + url );
			_mainConnection = null;
			_mainServerUrl = url;
			return true;
		}

		public void CloseMain()
		{
			if ( _mainConnection != null )
			{
				_mainConnection.Close( null );
			}
		}

		/// <summary>
		/// When main is not logged in, onError gets "offline"; without a callback, QXA.KXF gets
		/// "network.unexpected." plus the frame name.
		/// </summary>
		private bool CheckMainConnected( MainMessages.ClientToServerMessage message, Action<string> onError )
		{
			if ( FEJ )
			{
				return true;
			}
			if ( onError != null )
			{
				GVN.I( onError, "offline" );
			}
			else
			{
				QXA.KXF( "network.unexpected." + message.Frame );
			}
			return false;
		}

		public void TEJ<T>( Action<T> handler ) where T : MainMessages.ServerToClientMessage
		{
			_mainRouter.On<T>( handler );
		}

		public void UEJ<T>( T message, bool resetTimeout = false ) where T : MainMessages.ClientToServerMessage
		{
			if ( !CheckMainConnected( message, null ) )
			{
				return;
			}
			_mainConnection.Send( message, resetTimeout );
		}

		public void OEJ<TRequest, TResponse>( TRequest request, Action<TResponse> onResponse, Action<string> onError = null ) where TRequest : MainMessages.ClientToServerMessage where TResponse : MainMessages.ServerToClientMessage
		{
			if ( !CheckMainConnected( request, onError ) )
			{
				return;
			}
			// Each response handler takes itself off on the first response of its type, so it runs
			// once and earlier requests' handlers do not pile up.
			Action<TResponse> handler = null;
			handler = response =>
			{
				_mainRouter.Off( handler );
				onResponse( response );
			};
			_mainRouter.On<TResponse>( handler );
			// Callbacks are keyed by frame name, so pending requests of the same frame share the
			// latest one.
			if ( onError != null )
			{
				_requestErrorHandlers[request.Frame] = onError;
			}
			_mainConnection.Send( request, true );
		}

		public void XEJ( bool friendsOnly, Action<MainMessages.LeaderboardResponse> onResponse, Action<string> onError )
		{
			OEJ<MainMessages.GetLeaderboardRequest, MainMessages.LeaderboardResponse>( new MainMessages.GetLeaderboardRequest { FriendsOnly = friendsOnly }, response =>
			{
				// Drops a leaderboard response of the other kind, since every handler waiting for a
				// leaderboard gets the next one.
				if ( response.FriendsOnly == friendsOnly )
				{
					onResponse( response );
				}
			}, onError );
		}

		/// <summary>
		/// Names under 3 or over 24 characters are answered locally with "too_short" or "too_long"
		/// and never sent; "ab" gives "too_short". No error callback is registered, so a server
		/// error for this request closes main unless a callback is already stored for its frame.
		/// </summary>
		public void LEJ( string name, Action<MainMessages.CheckPlayerNameResponse> onResponse )
		{
			if ( name.Length < 3 )
			{
				GVN.I( onResponse, new MainMessages.CheckPlayerNameResponse( name, "too_short" ) );
				return;
			}
			if ( name.Length > 24 )
			{
				GVN.I( onResponse, new MainMessages.CheckPlayerNameResponse( name, "too_long" ) );
				return;
			}
			OEJ<MainMessages.CheckPlayerNameRequest, MainMessages.CheckPlayerNameResponse>( new MainMessages.CheckPlayerNameRequest { Name = name }, onResponse, null );
		}

		/// <summary>
		/// Only an ack referencing the login frame marks chat as logged in; other acks are ignored.
		/// </summary>
		private void OnChatAck( ChatMessages.AckResponse response )
		{
			if ( response.Ref == ChatMessages.LoginRequest.FrameId )
			{
				JLA.SDF( "Connected to chat service" );
				_chatLoggedIn = true;
				GVN.I( MZA, true );
			}
		}

		/// <summary>
		/// The error code becomes the close message, which GetErrorReason returns unchanged and
		/// UpdateChat passes to KEJ.
		/// </summary>
		private void OnChatError( ChatMessages.ErrorResponse response )
		{
			_chatConnection.Close( new ConnectRedirectException( response.Code ) );
		}

		private static void OnChatPing( ChatMessages.PingResponse response )
		{
		}

		/// <summary>
		/// An error whose request frame has a stored callback goes to that callback and leaves the
		/// connection open; any other error closes main, and NetworkError later reports the bare
		/// code.
		/// </summary>
		private void OnMainError( MainMessages.ErrorResponse response )
		{
			Action<string> onError;
			if ( !string.IsNullOrEmpty( response.RequestFrame ) && _requestErrorHandlers.TryGetValue( response.RequestFrame, out onError ) )
			{
				onError( response.Code );
			}
			else
			{
				_mainConnection.Close( new ConnectRedirectException( response.Code ) );
			}
		}

		private static void OnMainPing( MainMessages.PingResponse response )
		{
		}
	}
}
