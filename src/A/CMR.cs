/*
 * Reads a text/event-stream HTTP response on its own thread and turns it into JMR messages that
 * are later handed out by a polling call. ZC decides from the status and content type whether the
 * response counts as an event stream, and only then does VU start ReadThread. The reader feeds raw
 * bytes to CU, which cuts them into lines, and ParseLine builds a message per
 * blank-line-terminated block and queues it under the shared lock. SR.XC, called separately,
 * drains that queue into CA and, once reading has ended, fires GA a single time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
namespace A
{
    internal sealed class CMR : HR, SR
    {
        /// <summary>
        /// Called from SR.XC once per completed message, while the lock is held; exceptions it
        /// throws are logged and the loop goes on with the next message.
        /// </summary>
        public Action<CMR, JMR> CA;
        /// <summary>
        /// Invoked from SR.XC after IsClosed is set, then cleared so it runs at most once.
        /// </summary>
        public Action<CMR> GA;
        /// <summary>
        /// Guards completedMessages, which the reader thread fills and SR.XC empties.
        /// </summary>
        private object locker = new object();
        private int lineBufferPos;
        private bool skipNextLF;
        private byte[] lineBuffer = new byte[1024];
        /// <summary>
        /// The message being built from the current block of lines; null between blocks.
        /// </summary>
        private JMR currentMessage;
        /// <summary>
        /// Messages finished by a blank line but not yet handed to CA.
        /// </summary>
        private List<JMR> completedMessages = new List<JMR>();
        internal CMR(ZR request, Stream stream, bool isStreamed, bool isFromCache) : base(request, stream, isStreamed, isFromCache)
        {
            IsClosedManually = true;
        }
        /// <summary>
        /// Queued messages are dropped even when CA is null, because the list is cleared whenever
        /// it is non-empty.
        /// </summary>
        void SR.XC()
        {
            lock (this.locker)
            {
                if (completedMessages.Count > 0)
                {
                    if (this.CA != null)
                    {
                        for (int i = 0; i < completedMessages.Count; i++)
                        {
                            try
                            {
                                this.CA(this, completedMessages[i]);
                            }
                            catch (Exception ex)
                            {
                                DR.AA().UR("EventSourceMessage", "HandleEvents - OnMessage", ex);
                            }
                        }
                    }
                    completedMessages.Clear();
                }
            }
            // IsClosed is set only in ReadThread's finally block, so this branch runs on the first
            // poll after the reader thread ends, for any reason.
            if (IsClosed)
            {
                completedMessages.Clear();
                if (this.GA != null)
                {
                    try
                    {
                        this.GA(this);
                    }
                    catch (Exception ex)
                    {
                        DR.AA().UR("EventSourceMessage", "HandleEvents - OnClosed", ex);
                    }
                    finally
                    {
                        // Cleared in finally so a throwing handler is still not called again on
                        // later polls.
                        this.GA = null;
                    }
                }
            }
        }
        private bool isClosed;
        public bool IsClosed
        {
            get
            {
                return isClosed;
            }
            private set
            {
                isClosed = value;
            }
        }
        /// <summary>
        /// The base read is told not to read the payload, since an event stream's body is consumed
        /// later by ReadThread rather than here.
        /// </summary>
        internal override bool ZC(int contentLength = -1, bool readPayload = true)
        {
            bool received = base.ZC(contentLength, false);
            // IsUpgraded requires all three: a received response, status 200 and a content-type
            // header matching text/event-stream.
            IsUpgraded = (received && StatusCode == 200 && NG("content-type", "text/event-stream"));
            if (!IsUpgraded)
            {
                SO(contentLength);
            }
            return received;
        }
        /// <summary>
        /// Does nothing unless ZC found an event stream; the reading then happens on a new thread
        /// that this method does not wait for.
        /// </summary>
        internal void VU()
        {
            if (IsUpgraded)
            {
                new Thread(ReadThread).Start();
            }
        }
        private void ReadThread(object state)
        {
            try
            {
                // A chunked body is decoded chunk by chunk; any other body is read until the
                // stream returns zero bytes.
                if (NG("transfer-encoding", "chunked"))
                {
                    ReadChunked(WR);
                    return;
                }
                ReadRaw(WR, -1);
            }
            catch (ThreadAbortException)
            {
                this.VR.State = BR.Aborted;
            }
            catch (Exception ex)
            {
                // Depending on KR.IsCreated, a failure is recorded as an error with its exception,
                // or else only as an abort.
                if (KR.IsCreated)
                {
                    this.VR.Exception = ex;
                    this.VR.State = BR.Error;
                    return;
                }
                this.VR.State = BR.Aborted;
            }
            finally
            {
                IsClosed = true;
            }
        }
        private void ReadChunked(Stream stream)
        {
            // CG gives the next chunk's length; a length of zero is the last chunk and ends the
            // loop.
            int chunkLength = CG(stream);
            byte[] buffer = new byte[1024];
            while (chunkLength != 0)
            {
                int remaining = chunkLength;
                while (remaining > 0)
                {
                    // Reads at most what is left of the chunk, so bytes of the next chunk's header
                    // are never passed to CU.
                    int read = stream.Read(buffer, 0, Math.Min(buffer.Length, remaining));
                    if (read == 0)
                    {
                        // A stream that ends inside a chunk is treated as a failure, which
                        // ReadThread records.
                        throw new Exception("The remote server closed the connection unexpectedly!");
                    }
                    CU(buffer, read);
                    remaining -= read;
                }
                // Called after each chunk's data with 10, the LF byte value, before the next
                // length is read.
                HR.VG(stream, 10);
                chunkLength = CG(stream);
            }
            HO(stream);
        }
        private void ReadRaw(Stream stream, int contentLength)
        {
            byte[] buffer = new byte[1024];
            int read;
            do
            {
                // The final zero-byte read reaches CU too, where a count of 0 returns at once.
                read = stream.Read(buffer, 0, buffer.Length);
                CU(buffer, read);
            }
            while (read > 0);
        }
        /// <summary>
        /// Splits incoming bytes on CR, LF or CRLF. A partial line at the end of a buffer is kept
        /// in lineBuffer and completed by the next call, so lines may span reads. A count of -1
        /// means the whole array. A CRLF split across two reads is seen as one line end.
        /// </summary>
        public void CU(byte[] a, int b)
        {
            if (b == -1)
            {
                b = a.Length;
            }
            if (b == 0)
            {
                return;
            }
            int start = 0;
            // Finishes a CRLF whose CR ended the previous buffer. For "ab\r" then "\ncd\n": the
            // first call parses "ab" and sets skipNextLF; the second starts at index 1 and parses
            // "cd".
            if (skipNextLF && a[0] == 10)
            {
                start = 1;
            }
            skipNextLF = false;
            int lineEnd;
            do
            {
                lineEnd = -1;
                int newlineLength = 1;
                for (int i = start; i < b && lineEnd == -1; i++)
                {
                    if (a[i] == 13)
                    {
                        if (i + 1 < b && a[i + 1] == 10)
                        {
                            newlineLength = 2;
                        }
                        else if (i + 1 == b)
                        {
                            skipNextLF = true;
                        }
                        lineEnd = i;
                    }
                    else if (a[i] == 10)
                    {
                        lineEnd = i;
                    }
                }
                int end;
                if (lineEnd != -1)
                {
                    end = lineEnd;
                }
                else
                {
                    end = b;
                }
                int copyEnd = end;
                // lineBuffer grows to exactly the size needed and never shrinks, so one long line
                // keeps the larger array for later lines.
                if (lineBuffer.Length < lineBufferPos + (copyEnd - start))
                {
                    Array.Resize<byte>(ref lineBuffer, lineBufferPos + (copyEnd - start));
                }
                Array.Copy(a, start, lineBuffer, lineBufferPos, copyEnd - start);
                lineBufferPos += copyEnd - start;
                // With no line end in the rest of the buffer, its bytes stay in lineBuffer and
                // lineBufferPos keeps its value for the next call.
                if (lineEnd == -1)
                {
                    break;
                }
                // Two line ends in a row give a zero-length line here, which is what ends a
                // message. For "x\r\n\r\n": "x" is parsed, start becomes 3, and the CRLF at 3
                // yields an empty line.
                ParseLine(lineBuffer, lineBufferPos);
                lineBufferPos = 0;
                start = lineEnd + newlineLength;
            }
            while (lineEnd != -1 && start < b);
        }
        /// <summary>
        /// Handles one line without its line end; the first 'length' bytes of 'line' are valid, and
        /// the array is reused after the call returns.
        /// </summary>
        private void ParseLine(byte[] line, int length)
        {
            // A blank line queues the message built so far; blank lines with no message pending
            // are ignored.
            if (length == 0)
            {
                if (this.currentMessage != null)
                {
                    lock (this.locker)
                    {
                        this.completedMessages.Add(this.currentMessage);
                    }
                    this.currentMessage = null;
                }
                return;
            }
            // Byte 58 is ':'; a line starting with it is a comment and is skipped.
            if (line[0] == 58)
            {
                return;
            }
            int colonIndex = -1;
            for (int i = 0; i < length; i++)
            {
                if (line[i] == 58)
                {
                    colonIndex = i;
                    break;
                }
            }
            string field;
            string value;
            if (colonIndex != -1)
            {
                field = Encoding.UTF8.GetString(line, 0, colonIndex);
                // One space (byte 32) after the colon is dropped from the value. For "data: hi"
                // the field is "data" and the value is "hi".
                if (colonIndex + 1 < length && line[colonIndex + 1] == 32)
                {
                    colonIndex++;
                }
                colonIndex++;
                // A line with nothing after the colon and optional space is dropped without
                // starting or changing a message.
                if (colonIndex >= length)
                {
                    return;
                }
                value = Encoding.UTF8.GetString(line, colonIndex, length - colonIndex);
            }
            else
            {
                // A line with no colon names a field with an empty value.
                field = Encoding.UTF8.GetString(line, 0, length);
                value = string.Empty;
            }
            // Any field line, known or not, creates the message, so a block of only unknown fields
            // is still queued as an empty JMR.
            if (this.currentMessage == null)
            {
                this.currentMessage = new JMR();
            }
            if (field != null)
            {
                // The name-to-index map is built on first use and cached in the static field for
                // all instances.
                Dictionary<string, int> dictionary = CMR.fieldMap;
                if (dictionary == null)
                {
                    Dictionary<string, int> newMap = new Dictionary<string, int>(4);
                    newMap.Add("id", 0);
                    newMap.Add("event", 1);
                    newMap.Add("data", 2);
                    newMap.Add("retry", 3);
                    dictionary = (CMR.fieldMap = newMap);
                }
                int fieldIndex;
                if (dictionary.TryGetValue(field, out fieldIndex))
                {
                    switch (fieldIndex)
                    {
                        case 0:
                            this.currentMessage.Id = value;
                            return;
                        case 1:
                            this.currentMessage.Event = value;
                            return;
                        case 2:
                            // Repeated data lines are joined with Environment.NewLine: "data: a"
                            // then "data: b" give "a" plus a newline plus "b".
                            if (this.currentMessage.Data != null)
                            {
                                this.currentMessage.Data += Environment.NewLine;
                            }
                            this.currentMessage.Data += value;
                            return;
                        case 3:
                            {
                                int retryMs;
                                // A retry value that does not parse as an int is ignored, so Retry
                                // keeps its previous value, TimeSpan.Zero if never set.
                                if (int.TryParse(value, out retryMs))
                                {
                                    this.currentMessage.Retry = TimeSpan.FromMilliseconds((double)retryMs);
                                }
                                return;
                            }
                    }
                }
            }
        }
        private static Dictionary<string, int> fieldMap;
    }
    /// <summary>
    /// One parsed event; its setters are internal, so outside code can only read the values
    /// ParseLine filled in.
    /// </summary>
    public sealed class JMR
    {
        private string id;
        public string Id
        {
            get
            {
                return id;
            }
            internal set
            {
                id = value;
            }
        }
        private string eventName;
        public string Event
        {
            get
            {
                return eventName;
            }
            internal set
            {
                eventName = value;
            }
        }
        private string data;
        public string Data
        {
            get
            {
                return data;
            }
            internal set
            {
                data = value;
            }
        }
        /// <summary>
        /// TimeSpan.Zero unless a retry field with a whole number of milliseconds was seen.
        /// </summary>
        private TimeSpan retry;
        public TimeSpan Retry
        {
            get
            {
                return retry;
            }
            internal set
            {
                retry = value;
            }
        }
        /// <summary>
        /// Shows only Event and Data, each in double quotes; null values format as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("\"{0}\": \"{1}\"", Event, Data);
        }
    }
}
