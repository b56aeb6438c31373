/*
 * Wraps another stream and forwards every member to it. It records the current UTC ticks when
 * created and after each Read, so callers can measure how long the stream has gone without being
 * read.
 */
using System.IO;

namespace A {

internal sealed class WUF : Stream {
	readonly Stream inner;
	long lastReadTicks;

	public WUF(Stream other) {
		inner = other;
		LastReadTicks = System.DateTime.UtcNow.Ticks;
	}

	public long LastReadTicks {
		get { return lastReadTicks; }
		private set { lastReadTicks = value; }
	}

	public override void Flush() {
		inner.Flush();
	}

	public override long Seek(long offset, SeekOrigin origin) {
		return inner.Seek(offset, origin);
	}

	public override void SetLength(long value) {
		inner.SetLength(value);
	}

	public override int Read(byte[] buffer, int offset, int count) {
		var res = inner.Read(buffer, offset, count);
		// Updated after every Read returns, including one that returns 0 bytes; writes do not
		// update it.
		LastReadTicks = System.DateTime.UtcNow.Ticks;
		return res;
	}

	public override void Write(byte[] buffer, int offset, int count) {
		inner.Write(buffer, offset, count);
	}

	public override bool CanRead {
		get { return inner.CanRead; }
	}

	public override bool CanSeek {
		get { return inner.CanSeek; }
	}

	public override bool CanWrite {
		get { return inner.CanWrite; }
	}

	public override long Length {
		get { return inner.Length; }
	}

	public override long Position {
		get { return inner.Position; }
		set { inner.Position = value; }
	}
}

}
