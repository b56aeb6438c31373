/*
 * Turns a text/event-stream response body into messages. After the response is checked, a
 * background thread reads the body, either chunked or raw, and passes each block of bytes to AR.
 * AR splits the bytes into lines, keeping a partial line across calls, and ParseLine builds one
 * message from field lines and queues it when a blank line arrives. XI empties that queue under
 * frameLock, calls the message handler for each message, and once the reader thread has set
 * IsClosed, calls the close handler one time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace A
{
  internal sealed class AHV : CV, GV
  {
    public Action<AHV, IHV> AN;
    public Action<AHV> PN;
    private int lineBufferPos;
    private bool skipNextLF;
    private IHV lastMessage;
    private object frameLock;
    private byte[] lineBuffer;
    private List<IHV> completedMessages;
    internal AHV(ZV request, Stream stream, bool chunked, bool keepAlive) : base(request, stream, chunked, keepAlive)
    {
      this.frameLock = new object();
      this.lineBuffer = new byte[1024];
      this.completedMessages = new List<IHV>();
      this.IsClosedManually = true;
    }

    void GV.XI()
    {
      lock (this.frameLock)
      {
        if (this.completedMessages.Count > 0)
        {
          // The delegate is copied to a local so the null check and every call in the loop use the
          // same handler.
          Action<AHV, IHV> onMessage = this.AN;
          if (onMessage != null)
          {
            for (int index = 0; index < this.completedMessages.Count; ++index)
            {
              try
              {
                onMessage(this, this.completedMessages[index]);
              }
              catch (Exception ex)
              {
                HV.VN.RV("EventSourceMessage", "HandleEvents - OnMessage", ex);
              }
            }
          }
          // If no handler is set, queued messages are cleared here without being delivered.
          this.completedMessages.Clear();
        }
      }
      if (!this.IsClosed)
        return;
      this.completedMessages.Clear();
      Action<AHV> onClosed = this.PN;
      if (onClosed == null)
        return;
      try
      {
        onClosed(this);
      }
      catch (Exception ex)
      {
        HV.VN.RV("EventSourceMessage", "HandleEvents - OnClosed", ex);
      }
      finally
      {
        // Clearing the handler in finally stops it from running on later calls, even when it
        // threw.
        this.PN = null;
      }
    }

    public bool IsClosed { get; private set; }

    internal override bool MI(int abortAfter = -1, bool sendResponse = true)
    {
      bool received = base.MI(abortAfter, false);
      // The base call passes sendResponse as false. A stream is upgraded only when a response was
      // received, the status is 200 and UP accepts the content-type pair.
      this.IsUpgraded = received && this.StatusCode == 200 && this.UP("content-type", "text/event-stream");
      if (!this.IsUpgraded)
        this.ZP(abortAfter);
      return received;
    }

    internal void VR()
    {
      if (!this.IsUpgraded)
        return;
      // This does nothing unless the response was upgraded, so a non-stream response starts no
      // reader thread.
      new Thread(new ParameterizedThreadStart(this.ReceiveThreadFunc)).Start();
    }

    private void ReceiveThreadFunc(object state)
    {
      try
      {
        if (this.UP("transfer-encoding", "chunked"))
          this.ReadChunked(this.AV);
        else
          this.ReadRaw(this.AV, -1);
      }
      catch (ThreadAbortException)
      {
        this.FV.State = XV.Aborted;
      }
      catch (Exception ex)
      {
        if (TV.IsCreated)
        {
          this.FV.Exception = ex;
          this.FV.State = XV.Error;
        }
        else
          this.FV.State = XV.Aborted;
      }
      finally
      {
        // IsClosed is set on every exit path, normal end or exception, so a later XI call runs the
        // close handler.
        this.IsClosed = true;
      }
    }

    private void ReadChunked(Stream input)
    {
      int chunkLength = this.FE(input);
      byte[] buffer = new byte[chunkLength];
      // A zero-length chunk ends the loop. The buffer only grows, so one buffer serves every
      // chunk.
      for (; chunkLength != 0; chunkLength = this.FE(input))
      {
        if (buffer.Length < chunkLength)
          Array.Resize<byte>(ref buffer, chunkLength);
        int readCount = 0;
        do
        {
          int bytes = input.Read(buffer, readCount, chunkLength - readCount);
          // A read of zero bytes before the chunk is complete means the stream ended partway
          // through a chunk.
          if (bytes == 0)
            throw new Exception("The remote server closed the connection unexpectedly!");
          readCount += bytes;
        }
        while (readCount < chunkLength);
        this.AR(buffer, readCount);
        CV.VE(input, (byte) 10);
      }
      this.GP(input);
    }

    private void ReadRaw(Stream input, int limit)
    {
      byte[] buffer = new byte[1024];
      int readCount;
      do
      {
        readCount = input.Read(buffer, 0, buffer.Length);
        this.AR(buffer, readCount);
      }
      while (readCount > 0);
    }

    /// <summary>
    /// A line ends at CR, LF or CRLF, and passing -1 as length means the whole buffer.
    /// </summary>
    public void AR(byte[] buffer, int length)
    {
      if (length == -1)
        length = buffer.Length;
      if (length == 0)
        return;
      int startPos = 0;
      // A CR that ended the previous block leaves skipNextLF set, so an LF at the start of this
      // block counts as the second half of CRLF and not as an empty line. For example, "a\r" then
      // "\nb" gives the line "a" and then continues from "b".
      if (this.skipNextLF && buffer[0] == 10)
        startPos = 1;
      this.skipNextLF = false;
      int newLineIndex;
      do
      {
        newLineIndex = -1;
        int skipCount = 1;
        for (int i = startPos; i < length && newLineIndex == -1; ++i)
        {
          if (buffer[i] == 13)
          {
            if (i + 1 < length && buffer[i + 1] == 10)
              skipCount = 2;
            else if (i + 1 == length)
              this.skipNextLF = true;
            newLineIndex = i;
          }
          else if (buffer[i] == 10)
            newLineIndex = i;
        }
        int copyEnd = newLineIndex != -1 ? newLineIndex : length;
        // The line buffer grows to exactly the size needed and never shrinks.
        if (this.lineBuffer.Length < this.lineBufferPos + (copyEnd - startPos))
          Array.Resize<byte>(ref this.lineBuffer, this.lineBufferPos + (copyEnd - startPos));
        Array.Copy(buffer, startPos, this.lineBuffer, this.lineBufferPos, copyEnd - startPos);
        this.lineBufferPos += copyEnd - startPos;
        if (newLineIndex == -1)
          break;
        // Two line ends in a row give a length of 0. For example, "data: x\n\n" parses "data: x"
        // and then an empty line, which dispatches the message.
        this.ParseLine(this.lineBuffer, this.lineBufferPos);
        this.lineBufferPos = 0;
        startPos = newLineIndex + skipCount;
      }
      while (newLineIndex != -1 && startPos < length);
    }

    private void ParseLine(byte[] bufer, int length)
    {
      if (length == 0)
      {
        // A blank line with no field lines before it queues nothing.
        if (this.lastMessage == null)
          return;
        lock (this.frameLock)
          this.completedMessages.Add(this.lastMessage);
        this.lastMessage = null;
      }
      else
      {
        // A line that starts with a colon is a comment and is ignored.
        if (bufer[0] == 58)
          return;
        int colonIndex = -1;
        for (int i = 0; i < length && colonIndex == -1; ++i)
        {
          if (bufer[i] == 58)
            colonIndex = i;
        }
        string field;
        string value;
        if (colonIndex != -1)
        {
          field = Encoding.UTF8.GetString(bufer, 0, colonIndex);
          // One space after the colon is removed, so "data: x" gives the value "x".
          if (colonIndex + 1 < length && bufer[colonIndex + 1] == 32)
            ++colonIndex;
          ++colonIndex;
          // When the colon is followed by nothing, as in "data:" or "data: ", the whole line is
          // dropped before any message is created.
          if (colonIndex >= length)
            return;
          value = Encoding.UTF8.GetString(bufer, colonIndex, length - colonIndex);
        }
        else
        {
          // A line with no colon uses the whole line as the field name and an empty value.
          field = Encoding.UTF8.GetString(bufer, 0, length);
          value = string.Empty;
        }
        if (this.lastMessage == null)
          this.lastMessage = new IHV();
        switch (field)
        {
          case "id":
            this.lastMessage.Id = value;
            break;
          case "event":
            this.lastMessage.Event = value;
            break;
          case "data":
            // Each further data line is joined with Environment.NewLine, so "data: a" then "data:
            // b" gives "a", a newline, then "b".
            this.lastMessage.Data = this.lastMessage.Data == null ? value : this.lastMessage.Data + Environment.NewLine + value;
            break;
          case "retry":
            int milliseconds;
            // A retry value that is not an integer is ignored, and so are unknown field names.
            if (int.TryParse(value, out milliseconds))
              this.lastMessage.Retry = TimeSpan.FromMilliseconds(milliseconds);
            break;
        }
      }
    }
  }
}
