// Stand-in for the input stream of an RFCOMM Bluetooth socket (Mono.Android): a blocking pipe fed by the shell's `scan`.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Android.Bluetooth
{
    internal sealed class ScannerStream : Stream
    {
        readonly object gate = new object();
        readonly Queue<byte> data = new Queue<byte>();
        bool closed;
        bool everRead;
        // The thread that got data from the last Read and has not come back to Read yet.
        Thread busyReader;

        public bool IsClosed { get { lock (gate) return closed; } }

        public void Feed(byte[] bytes)
        {
            lock (gate)
            {
                if (closed)
                    return;
                foreach (byte b in bytes)
                    data.Enqueue(b);
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Idle when all that came has been read and its reader waits in Read again (or died).</summary>
        public bool IsIdle
        {
            get
            {
                lock (gate)
                {
                    if (closed)
                        return true;
                    // Bytes that arrive before any Read has ever been called do not count as
                    // pending, so a stream nobody reads yet reports idle.
                    bool drained = data.Count == 0 || !everRead;
                    return drained && (busyReader == null || !busyReader.IsAlive);
                }
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (gate)
            {
                busyReader = null;
                everRead = true;
                while (data.Count == 0 && !closed)
                    Monitor.Wait(gate);
                if (closed)
                    throw new Java.IO.IOException("bt socket closed, read return: -1");
                int n = Math.Min(count, data.Count);
                for (int i = 0; i < n; i++)
                    buffer[offset + i] = data.Dequeue();
                busyReader = Thread.CurrentThread;
                return n;
            }
        }

        protected override void Dispose(bool disposing)
        {
            lock (gate)
            {
                closed = true;
                busyReader = null;
                data.Clear();
                Monitor.PulseAll(gate);
            }
            base.Dispose(disposing);
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
