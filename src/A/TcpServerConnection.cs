/*
 * Runs one framed, optionally TLS-wrapped TCP connection on two background threads while the
 * caller polls from its own thread. The constructor starts a thread that connects, sets up the
 * stream, writes the handshake request and then sends queued frames; that thread starts a second
 * one that reads the handshake reply and then reads frames into a queue. Send, polling and both
 * loops share one lock, and polling also sends keep-alives and enforces the timeout. Close sets a
 * flag both loops check, records the error, closes the socket and wakes the send loop.
 */
using Networking;
using Org.BouncyCastle.Crypto.Tls;
using Org.BouncyCastle.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace A
{
    public sealed class TcpServerConnection<TReceive, TSend>
    {
        private readonly TcpClient _tcpClient;

        private WUF _stream;
        
        private readonly object _lock;

        /// <summary>
        /// Set by Close and never cleared here; the loops and Send follow it directly, while Closed
        /// copies it only on the next poll.
        /// </summary>
        private bool _outgoingConnectionClosed;

        private readonly Queue<TSend> _outgoingMessages;

        private readonly Queue<TReceive> _receivedMessages;

        private readonly CUF<TSend> _serializer;

        private readonly EUF<TReceive> _deserializer;

        /// <summary>
        /// Reused send buffer: a 4-byte length prefix followed by up to MaxFrameOut serialized
        /// bytes.
        /// </summary>
        private readonly byte[] _out;

        private readonly int _maxFrameIn;

        private readonly TlsAuthentication _tlsAuthentication;

        private readonly IProtocolCheckBinding _protocolCheckBinding;

        private long _timeoutTicks;

        /// <summary>
        /// Time of the last send that reset the timeout; both the keep-alive interval and the
        /// timeout count from it.
        /// </summary>
        private long _lastKeepAliveTicks;

        private TSend _keepAliveFrame;

        private long _keepAliveTicks;
        
        private TcpServerConnectionState _state;

        private bool _isClosed;

        private Exception _error;

        public TcpServerConnection(bool IsIPv6, string Host, int Port, CUF<TSend> Serializer, EUF<TReceive> Deserializer, int MaxFrameOut = 4096, int MaxFrameIn = 65536, TlsAuthentication Authentication = null, IProtocolCheckBinding ProtocolCheckBinding = null)
        {
			this._lock = new object();
			this._outgoingMessages = new Queue<TSend>();
			this._receivedMessages = new Queue<TReceive>();
			this._out = new byte[MaxFrameOut + 4];
			this._maxFrameIn = MaxFrameIn;
			this._tlsAuthentication = Authentication;
			AddressFamily addressFamily;
			if (IsIPv6)
			{
				addressFamily = AddressFamily.InterNetworkV6;
			}
			else
			{
				addressFamily = AddressFamily.InterNetwork;
			}
			// Socket buffers match the frame limits, and NoDelay turns off Nagle's algorithm so
			// each small frame goes out at once.
			this._tcpClient = new TcpClient(addressFamily)
			{
				SendBufferSize = MaxFrameOut,
				ReceiveBufferSize = MaxFrameIn,
				NoDelay = true
			};
			this._serializer = Serializer;
			this._deserializer = Deserializer;
			this._protocolCheckBinding = ProtocolCheckBinding;
			this.State = TcpServerConnectionState.Connecting;
			// Connecting runs on its own thread, so the constructor returns in the Connecting
			// state and Send calls made meanwhile are queued.
			Thread thread = new Thread(delegate(object discard)
			{
				this.Connect(Host, Port);
			});
			thread.Start();
        }

        public TcpServerConnectionState State
        {
			get
			{
				return this._state;
			}
			private set
			{
				this._state = value;
			}
        }

        public bool Closed
        {
			get
			{
				return this._isClosed;
			}
			private set
			{
				this._isClosed = value;
			}
        }

        public Exception Error
        {
			get
			{
				return this._error;
			}
			private set
			{
				this._error = value;
			}
        }

        public void SetTimeoutSeconds(int Timeout)
        {
			// DateTime ticks are 100 ns, so 30 seconds becomes 300,000,000 ticks; zero leaves the
			// timeout off.
			this._timeoutTicks = (long)Timeout * 10000000L;
        }

        public void SetKeepAliveSeconds(int Interval, TSend KeepAliveFrame)
        {
            this._keepAliveFrame = KeepAliveFrame;
            // An interval of zero leaves keep-alives off.
            this._keepAliveTicks = (long)Interval * 10000000L;
        }
        
        /// <summary>
        /// Frames sent after Close are dropped silently. ResetTimeout restarts both the keep-alive
        /// interval and the timeout window, and PulseAll wakes the send loop waiting in Connect.
        /// </summary>
        public void Send(TSend Frame, bool ResetTimeout)
        {
            lock (_lock)
            {
                if (_outgoingConnectionClosed)
                {
                    return;
                }
                if (ResetTimeout)
                {
                    _lastKeepAliveTicks = DateTime.UtcNow.Ticks;
                }
                this._outgoingMessages.Enqueue(Frame);
                Monitor.PulseAll(this._lock);
            }
        }

        public TReceive ReceiveFramesSynchronously()
        {
            return this.ReceiveFramesSynchronously(true);
        }

		public void ReceiveFrames()
		{
			this.ReceiveFramesSynchronously(false);
		}

        /// <summary>
        /// Closed turns true only on the first poll after Close, and frames received before a close
        /// can still be dequeued afterwards. While Connecting, only the timeout is checked. Later,
        /// a keep-alive is queued once the interval since the last reset has passed; that Send
        /// resets the clock, so with 90 s keep-alive and 30 s timeout the connection closes if
        /// nothing is read within 30 s after the keep-alive.
        /// </summary>
        private TReceive ReceiveFramesSynchronously(bool DequeueMessage)
        {
			lock (this._lock)
			{
				this.Closed = this._outgoingConnectionClosed;
				long ticks = DateTime.UtcNow.Ticks;
				TcpServerConnectionState state = this.State;
				if (state == TcpServerConnectionState.Connecting)
				{
					if (!this._outgoingConnectionClosed)
					{
						this.CheckTimeout(ticks);
					}
					return default(TReceive);
				}
				if (!this._outgoingConnectionClosed)
				{
					if (this._keepAliveTicks > 0L && ticks > this._lastKeepAliveTicks + this._keepAliveTicks)
					{
						this.Send(this._keepAliveFrame, true);
					}
					this.CheckTimeout(ticks);
				}
				if (DequeueMessage && this._receivedMessages.Count > 0)
				{
					return this._receivedMessages.Dequeue();
				}
				return default(TReceive);
			}
        }

        /// <summary>
        /// Closes with IOException "Network timeout" when nothing has been read since the last
        /// reset, or no stream exists yet, and the timeout has passed since that reset. A Send with
        /// ResetTimeout must come before the first poll, because _lastKeepAliveTicks starts at 0.
        /// </summary>
        private void CheckTimeout( long now )
        {
            if ( this._timeoutTicks > 0L )
            {
                if ( this._stream == null || this._stream.LastReadTicks < this._lastKeepAliveTicks )
                {
                    if ( now > this._lastKeepAliveTicks + this._timeoutTicks )
                    {
                        this.Close( new IOException( "Network timeout" ) );
                    }
                }
            }
        }

        /// <summary>
        /// The error is replaced on every call, even on a closed connection, but only the first
        /// call closes the socket and wakes the send loop; a null error marks a close without a
        /// cause.
        /// </summary>
        public void Close(Exception Error = null)
        {
            lock (this._lock)
            {
                this.Error = Error;
                if (this._outgoingConnectionClosed)
                {
                    return;
                }

                this._outgoingConnectionClosed = true;
                this._tcpClient.Close();
                Monitor.PulseAll(this._lock);
            }
        }

        /// <summary>
        /// Reads the handshake reply before any frame and moves to Connected only if it passes; a
        /// rejected reply throws, and the catch closes the connection with that exception unless
        /// Close already ran. The blocking read happens outside the lock, so Send and polling are
        /// not held up.
        /// </summary>
        private void ReceiveLoop( object discard )
        {
            try
            {
                var binaryReader = new BinaryReader(_stream);
                if (this._protocolCheckBinding != null)
                {
                    this._protocolCheckBinding.Read(binaryReader);
                    this.State = TcpServerConnectionState.Connected;
                }
                while (!this._outgoingConnectionClosed)
                {
                    var item = ReadFrame( binaryReader );
                    lock( this._lock )
                    {
                        _receivedMessages.Enqueue(item);
                    }
                }
            }
            catch (Exception ex)
            {
                if (!this._outgoingConnectionClosed)
                {
                    this.Close(ex);
                }
            }
        }

        /// <summary>
        /// BinaryReader reads the length prefix least significant byte first, matching SendFrame.
        /// </summary>
        private TReceive ReadFrame( BinaryReader reader )
        {
            int num = reader.ReadInt32();
            if (num > this._maxFrameIn)
            {
                throw new FrameFormatInvalidException("Invalid frame size " + num + " (" + this._maxFrameIn + " max)");
            }
            return this._deserializer.AA(reader, num);
        }

        /// <summary>
        /// After the blocking TcpClient.Connect, the close flag is checked again because Close may
        /// have run meanwhile. ConnectionSetup may leave the state at TlsNegotiation before the
        /// handshake request moves it on.
        /// </summary>
        private void Connect(string Host, int Port)
        {
			try
			{
				this._tcpClient.Connect( Host, Port );
				if (this._outgoingConnectionClosed)
				{
					return;
				}
				this._stream = ConnectionSetup();
				var writer = new BinaryWriter(_stream);
				if ( this._protocolCheckBinding != null )
				{
					this.State = TcpServerConnectionState.ProtocolNegotiation;
					this._protocolCheckBinding.Write( writer );
				}
				else
				{
					this.State = TcpServerConnectionState.Connected;
				}
				Thread thread = new Thread( this.ReceiveLoop );
				thread.Start();
				// Waits up to 1000 ms for a frame and sends at most one per pass while holding the
				// lock; the timed wait also rechecks the close flag regularly.
				while ( !this._outgoingConnectionClosed )
				{
					lock ( this._lock )
					{
						if ( this._outgoingMessages.Count == 0 )
						{
							Monitor.Wait( this._lock, 1000 );
						}
						if ( this._outgoingMessages.Count != 0 )
						{
							var item = _outgoingMessages.Dequeue();
							this.SendFrame( writer, item );
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Connect, TLS and write failures close the connection with their exception,
				// keeping the state they happened in for error mapping.
				if (!this._outgoingConnectionClosed)
				{
					this.Close(ex);
				}
			}
        }

        private void SendFrame( BinaryWriter writer, TSend item )
        {
            // Serializes after a 4-byte gap and writes the length there least significant byte
            // first: 300 bytes gives the prefix 44 1 0 0, and 304 bytes are written.
            int num = this._serializer.Z( this._out, 4, item );
            this._out[0] = (byte)num;
            this._out[1] = (byte)(num >> 8);
            this._out[2] = (byte)(num >> 16);
            this._out[3] = (byte)(num >> 24);
            
            writer.Write(_out, 0, num + 4);
            writer.Flush();
        }

        /// <summary>
        /// Without a TlsAuthentication the raw socket stream is used; otherwise a blocking
        /// BouncyCastle TLS handshake runs here, with the certificate check going through
        /// PinnedTlsClient.
        /// </summary>
        private WUF ConnectionSetup()
        {
            Stream stream;

            if (this._tlsAuthentication == null)
            {
                stream = this._tcpClient.GetStream();
            }
            else
            {
                this.State = TcpServerConnectionState.TlsNegotiation;

                TlsClientProtocol tlsClientProtocol = new TlsClientProtocol(this._tcpClient.GetStream(), new SecureRandom());
                tlsClientProtocol.Connect(new PinnedTlsClient(this._tlsAuthentication));

                stream = tlsClientProtocol.Stream;
            }
            
            return new WUF(stream);
        }
    }
}
