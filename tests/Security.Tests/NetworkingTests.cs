/*
 * Tests drive the client's TCP connection against a bare loopback listener and against the
 * in-process game server. In the listener tests a background thread plays the server: it reads the
 * protocol line the client sends first, writes a reply line, then reads or writes frames of a
 * 4-byte little-endian length and a body in the game's binary JSON. Connect builds the client with
 * the same writer and reader types that the thread uses, so both sides agree on the format. The
 * client takes in frames only when the test polls it, so every wait loops on a receive call with a
 * 20-second limit. The router test needs no socket, and the last two tests go through a logged-in
 * client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using A;
using Networking.Main;
using Org.BouncyCastle.Crypto.Tls;
using Xunit;

namespace Security.Tests
{
    // The server connection's transport: the protocol line, frames of a
    // 4-byte little-endian length and the game's binary JSON, and the router the messages go
    // through.
    public class NetworkingTests
    {
        /// <summary>
        /// maxFrameIn is the largest incoming body the client accepts: the oversized case passes
        /// 1024 and announces 1025. pin is null in every test here, and protocol is the line the
        /// client sends before any frame.
        /// </summary>
        private static TcpServerConnection<ServerToClientMessage, ClientToServerMessage> Connect(int port, int maxFrameIn, TlsAuthentication pin, string protocol)
        {
            return new TcpServerConnection<ServerToClientMessage, ClientToServerMessage>(false, "127.0.0.1", port,
                new UTF<ClientToServerMessage>(new GTF()), new TTF<ServerToClientMessage>(new HTF()), 4096, maxFrameIn, pin,
                new DebugProtocolCheckBinding(protocol));
        }

        /// <summary>
        /// Closed only changes while frames are received, so the loop keeps calling ReceiveFrames;
        /// after 20 seconds the assertion fails the test instead of letting it hang.
        /// </summary>
        private static void WaitClosed(TcpServerConnection<ServerToClientMessage, ClientToServerMessage> connection)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(20);
            while (true)
            {
                connection.ReceiveFrames();
                if (connection.Closed)
                {
                    return;
                }
                Assert.True(DateTime.UtcNow < end, "connection still open");
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Reads one byte at a time so nothing past the newline is taken from the stream, leaving
        /// the first frame whole for the BinaryReader. It stops at '\n' or at end of stream (-1),
        /// and a '\r' before the newline stays in the result.
        /// </summary>
        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != '\n' && b != -1)
            {
                line.Append((char)b);
            }
            return line.ToString();
        }

        /// <summary>
        /// The body is written at offset 4 to leave room for the prefix, which is stored low byte
        /// first: a 300-byte body gives 44, 1, 0, 0. The copy keeps length + 4 bytes, so a body
        /// must fit in 4092.
        /// </summary>
        private static byte[] Frame(ServerToClientMessage message)
        {
            var buffer = new byte[4096];
            int length = new GTF().Z(buffer, 4, JOF.DA(message, null));
            buffer[0] = (byte)length;
            buffer[1] = (byte)(length >> 8);
            buffer[2] = (byte)(length >> 16);
            buffer[3] = (byte)(length >> 24);
            var frame = new byte[length + 4];
            Array.Copy(buffer, frame, frame.Length);
            return frame;
        }

        [Fact]
        public void FramesFollowTheProtocolLineWithALittleEndianLength()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string protocolLine = null;
            byte[] prefix = new byte[4];
            ClientToServerMessage received = null;
            var server = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    protocolLine = ReadLine(stream);
                    // The reply ends in "\r\n"; the client still accepts it, since the connection
                    // is still Connected at the end.
                    stream.Write(Encoding.ASCII.GetBytes("ok\r\n"), 0, 4);
                    var reader = new BinaryReader(stream);
                    prefix = reader.ReadBytes(4);
                    // Rebuilds the length the way Frame writes it, low byte first.
                    int length = prefix[0] | prefix[1] << 8 | prefix[2] << 16 | prefix[3] << 24;
                    byte[] body = reader.ReadBytes(length);
                    received = JOF.UA<ClientToServerMessage>(new HTF().AA(new BinaryReader(new MemoryStream(body)), length));
                    // The error is built from the received request, which is why RequestFrame
                    // reads "CheckPlayerNameRequest" below.
                    byte[] reply = Frame(new ErrorResponse("busy", received));
                    stream.Write(reply, 0, reply.Length);
                    // Holds the socket open so the client can read the reply before the close.
                    Thread.Sleep(200);
                }
            });
            server.Start();

            var connection = Connect(((IPEndPoint)listener.LocalEndpoint).Port, 65536, null, "v47a");
            connection.Send(new CheckPlayerNameRequest { Name = "Anna" }, true);
            ServerToClientMessage answer = null;
            DateTime end = DateTime.UtcNow.AddSeconds(20);
            // Receives until a message arrives, pausing 10 ms between tries, for at most 20
            // seconds.
            while (answer == null && DateTime.UtcNow < end)
            {
                answer = connection.ReceiveFramesSynchronously();
                Thread.Sleep(10);
            }
            server.Join();
            listener.Stop();

            Assert.Equal("v47a", protocolLine);
            // A short request has a nonzero low byte and a zero high byte, which holds only when
            // the length is sent little-endian.
            Assert.True(prefix[0] > 0 && prefix[3] == 0);
            Assert.Equal("Anna", Assert.IsType<CheckPlayerNameRequest>(received).Name);
            var error = Assert.IsType<ErrorResponse>(answer);
            Assert.Equal("busy", error.Code);
            Assert.Equal("CheckPlayerNameRequest", error.RequestFrame);
            Assert.Equal(TcpServerConnectionState.Connected, connection.State);
            connection.Close();
        }

        /// <summary>
        /// The first case answers the protocol line with something other than ok; the second
        /// answers ok and then announces a frame larger than the limit.
        /// </summary>
        [Theory]
        [InlineData("try empires://game-api2.example:8443/", false)]
        [InlineData("ok", true)]
        public void AReplyOtherThanOkOrAnOversizedFrameClosesTheConnection(string handshakeReply, bool thenOversizedFrame)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    ReadLine(stream);
                    byte[] line = Encoding.ASCII.GetBytes(handshakeReply + "\n");
                    stream.Write(line, 0, line.Length);
                    if (thenOversizedFrame)
                    {
                        // 1025 bytes announced against a 1024-byte limit.
                        stream.Write(new byte[] { 1, 4, 0, 0 }, 0, 4);
                    }
                    Thread.Sleep(500);
                }
            });
            server.Start();

            var connection = Connect(((IPEndPoint)listener.LocalEndpoint).Port, 1024, null, "chat/v10c");
            WaitClosed(connection);
            server.Join();
            listener.Stop();

            if (thenOversizedFrame)
            {
                // The announced length alone is enough to close the connection; no body is sent.
                Assert.IsType<FrameFormatInvalidException>(connection.Error);
            }
            else
            {
                // The reply is kept whole: "try <url>" is what the redirect reads.
                Assert.Equal(handshakeReply, Assert.IsType<ErrorResponseException>(connection.Error).Message);
            }
        }

        [Fact]
        public void TheRouterRunsOnceHandlersOnceAndKeepsOtherHandlersAcrossReset()
        {
            var router = new MessageRouter<ServerToClientMessage>();
            int errors = 0, logins = 0;
            Action<ErrorResponse> onError = response => errors++;
            // The same delegate is registered twice, yet one ErrorResponse raises errors by only
            // one.
            router.On(onError).On(onError);
            router.Once<LoginResponse>(response => logins++);
            Assert.True(router.HasOnceHandlers);

            // Only the first login reaches the once handler: logins stays 1 and HasOnceHandlers
            // turns false.
            router.Dispatch(new LoginResponse(1L, "p1"));
            router.Dispatch(new LoginResponse(2L, "p1"));
            router.Dispatch(new ErrorResponse("x"));
            Assert.Equal(1, logins);
            Assert.Equal(1, errors);
            Assert.False(router.HasOnceHandlers);

            router.Once<LoginResponse>(response => logins++);
            // Reset drops the pending once handler but keeps onError, so the third login counts
            // nothing while the second error makes errors 2.
            router.Reset();
            router.Dispatch(new LoginResponse(3L, "p1"));
            router.Dispatch(new ErrorResponse("y"));
            Assert.Equal(1, logins);
            Assert.Equal(2, errors);
        }

        // Logged in with the chat up and its preview hidden, the player's next login
        // brings a configuration that names another chat server: the chat link closes and the
        // login still completes.
        [Fact]
        public void ALoginThatMovesTheChatServerStillCompletes()
        {
            DDF served = GameServerTests.Config();
            using (var server = new GameServer.Server(0, served, false))
            {
                server.Start();
                try
                {
                    ServerConnection connection = AllianceTests.LogIn(server);
                    AllianceTests.RunUntil(() => connection.NJJ);
                    TZA preview = AllianceScreenTests.Field<TZA>(UnityEngine.Object.FindObjectOfType<UXA>().MHF, "OKA");
                    AllianceScreenTests.Tap((CGA)AllianceScreenTests.Field<XHA>(preview, "_CANVASSCROLLRECT"));
                    Assert.False(preview.gameObject.activeSelf);
                    // Raising ConfigId makes the next login receive a configuration other than the
                    // one this client already holds.
                    served.ConfigId++;

                    // The main link is closed and the test waits for FEJ to drop before calling
                    // Connect, then points the connection at the same server again.
                    connection.CloseMain();
                    AllianceTests.RunUntil(() => !connection.FEJ);
                    connection.Connect(false);
                    AllianceTests.PointAt(connection, server);
                    AllianceTests.RunUntil(() => connection.FEJ);
                    // NJJ, true before the configuration change, is false after the new login.
                    Assert.False(connection.NJJ);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // Logged in, the client checks two player names in turn: each answer reaches only the
        // check that asked for it.
        [Fact]
        public void EachNameCheckGetsOnlyItsOwnAnswer()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    ServerConnection connection = AllianceTests.LogIn(server);
                    var answers = new List<string>();
                    // The second check is sent only after the first answer arrives, so a wrong
                    // routing would show as "first Bert" or as a third entry.
                    connection.LEJ("Anna", response => answers.Add("first " + response.Name));
                    AllianceTests.RunUntil(() => answers.Count == 1);
                    connection.LEJ("Bert", response => answers.Add("second " + response.Name));
                    AllianceTests.RunUntil(() => answers.Contains("second Bert"));
                    Assert.Equal(new[] { "first Anna", "second Bert" }, answers);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
