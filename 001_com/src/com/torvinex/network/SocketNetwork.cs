/*
 * Messages are written as single length-prefixed frames on one stream and read back by a
 * background thread that only parses frames and queues them. Send takes a fresh token, files the
 * call in pending with a deadline and writes under a lock. Update, on the game's thread, drains
 * the queue, completes the matching call or raises the push event for token 0, then fails calls
 * past their deadline or cut off by a closed connection. Connect must succeed before Send, or
 * every call fails at once.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using com.torvinex.network.proto;
using raksha;

namespace com.torvinex.network
{
    /// <summary>
    /// The connection to the server: one TCP connection (TLS when asked for) carrying frames of
    /// [4-byte big-endian length][varint header length][routing header][payload]. Answers are
    /// matched to their message by token; a message with token 0 is one the server pushes. Messages
    /// arrive on a reader thread and are handed on from Update, on the game's thread.
    /// </summary>
    public class SocketNetwork : INetwork
    {
        /// <summary>
        /// Used when Send gets a timeout of zero or less: such a call fails at the first Update
        /// more than 15 seconds after it was sent.
        /// </summary>
        public const int DefaultTimeoutMs = 15000;

        /// <summary>
        /// One message still awaiting its answer, kept in pending under its token until Update
        /// completes or fails it.
        /// </summary>
        private class PendingCall
        {
            public NetworkCall Call;
            public Action<NetworkResponse> Callback;
            public DateTime Deadline;
        }

        /// <summary>
        /// Filled by the reader thread while Update drains it on the game's thread, hence a
        /// concurrent queue.
        /// </summary>
        private readonly ConcurrentQueue<NetworkResponse> received = new ConcurrentQueue<NetworkResponse>();
        /// <summary>
        /// Read and changed only by Send and Update, without a lock.
        /// </summary>
        private readonly Dictionary<long, PendingCall> pending = new Dictionary<long, PendingCall>();
        private readonly object writeLock = new object();
        private TcpClient client;
        private Stream stream;
        /// <summary>
        /// Volatile because the reader thread sets it through MarkClosed while the game's thread
        /// reads it; true until Connect succeeds.
        /// </summary>
        private volatile bool closed = true;
        /// <summary>
        /// Pre-incremented in Send, so the first token is 1 and none is ever 0, the token of a
        /// pushed message.
        /// </summary>
        private long nextToken;

        public event Action<NetworkResponse> OnPushMessageReceived;
        public event Action<DateTime> OnNetworkConnectedAfterRetry;

        public bool IsConnected
        {
            get { return !closed; }
        }

        /// <summary>When the connection was last lost (UTC).</summary>
        public DateTime LostAt { get; private set; }

        /// <summary>Opens the connection; a refused or failed connection throws SocketException.</summary>
        public void Connect(string host, int port, bool useSsl)
        {
            // Drops any earlier connection first; if that one was open, this also records LostAt.
            Close();
            var tcp = new TcpClient();
            Stream s;
            try
            {
                tcp.Connect(host, port);
                s = tcp.GetStream();
                if (useSsl)
                {
                    var ssl = new SslStream(s, false);
                    ssl.AuthenticateAsClient(host);
                    s = ssl;
                }
                client = tcp;
                stream = s;
            }
            catch (Exception e)
            {
                // Any failure, a failed TLS handshake included, disposes the socket and surfaces
                // as SocketException, so callers need catch only that type.
                tcp.Dispose();
                if (e is SocketException) throw;
                throw new SocketException((int)SocketError.ConnectionRefused);
            }
            // Marked open only once the stream is ready; the reader gets the local stream so it
            // can later tell whether it still reads the current connection.
            closed = false;
            // A background thread, so it does not keep the process alive.
            var reader = new Thread(() => ReadLoop(s)) { IsBackground = true, Name = "SocketNetwork reader" };
            reader.Start();
        }

        public void Close()
        {
            if (client != null)
            {
                client.Dispose();
                client = null;
                stream = null;
            }
            MarkClosed();
        }

        /// <summary>
        /// LostAt is set only on the change from open to closed, so repeated closes keep the time
        /// of the first loss.
        /// </summary>
        private void MarkClosed()
        {
            if (!closed)
            {
                closed = true;
                LostAt = DateTime.UtcNow;
            }
        }

        /// <summary>Tells the listeners that the connection is back, after the loss at LostAt.</summary>
        public void RaiseConnectedAfterRetry()
        {
            if (OnNetworkConnectedAfterRetry != null)
            {
                OnNetworkConnectedAfterRetry(LostAt);
            }
        }

        public INetworkCall Send(ClientServerMessageHeader header, byte[] payload, Action<NetworkResponse> callback, int timeoutMs)
        {
            var call = new NetworkCall { Status = NetworkCallStatus.Pending };
            // The token is taken even when the call fails just below, so tokens never repeat.
            header.tokenid = ++nextToken;
            if (closed)
            {
                // A closed connection fails the call at once; its callback is never called.
                call.Status = NetworkCallStatus.Failed;
                return call;
            }
            // A timeout of zero or less falls back to DefaultTimeoutMs.
            pending[header.tokenid] = new PendingCall
            {
                Call = call,
                Callback = callback,
                Deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs > 0 ? timeoutMs : DefaultTimeoutMs)
            };
            try
            {
                // Keeps frames from different callers from interleaving on the stream.
                lock (writeLock)
                {
                    WriteFrame(stream, header, payload);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // A failed write only marks the connection closed; the call stays in pending and
                // the next Update fails it.
                MarkClosed();
            }
            return call;
        }

        /// <summary>Hands on the answers and pushed messages that arrived; fails calls that timed out or were cut off.</summary>
        public void Update()
        {
            NetworkResponse response;
            while (received.TryDequeue(out response))
            {
                PendingCall call;
                // An answer whose call already timed out is no longer in pending and is dropped.
                if (response.header.tokenid != 0 && pending.TryGetValue(response.header.tokenid, out call))
                {
                    pending.Remove(response.header.tokenid);
                    call.Call.Status = NetworkCallStatus.Complete;
                    if (call.Callback != null) call.Callback(response);
                }
                else if (response.header.tokenid == 0 && OnPushMessageReceived != null)
                {
                    OnPushMessageReceived(response);
                }
            }
            var now = DateTime.UtcNow;
            // Walks a copy so entries can be removed from pending inside the loop.
            foreach (var entry in new List<KeyValuePair<long, PendingCall>>(pending))
            {
                // Once closed, every call still pending fails whatever its deadline; answers
                // dequeued above are handled first, so those that arrived before the loss still
                // complete.
                if (closed || entry.Value.Deadline < now)
                {
                    entry.Value.Call.Status = NetworkCallStatus.Failed;
                    pending.Remove(entry.Key);
                }
            }
        }

        /// <summary>
        /// Runs on the reader thread until the stream ends or fails.
        /// </summary>
        private void ReadLoop(Stream from)
        {
            try
            {
                while (true)
                {
                    byte[] header, payload;
                    if (!ReadFrame(from, out header, out payload))
                    {
                        break;
                    }
                    received.Enqueue(new NetworkResponse
                    {
                        header = ProtoItem.FromBytes<ServerClientMessageHeader>(header),
                        payload = payload
                    });
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is FormatException)
            {
            }
            // A reader left over from an earlier connection must not mark the current one closed,
            // so only the reader of the current stream does.
            if (from == stream)
            {
                MarkClosed();
            }
        }

        /// <summary>Writes one frame: the routing header and the payload.</summary>
        public static void WriteFrame(Stream to, ProtoItem header, byte[] payload)
        {
            var headerBytes = header.ToBytes();
            var lengthBytes = new List<byte>();
            // Seven bits per byte, lowest first, high bit set while more follow: a 300-byte header
            // gives 0xAC then 0x02, and a 0-byte header a single 0.
            for (uint n = (uint)headerBytes.Length; ; n >>= 7)
            {
                lengthBytes.Add((byte)(n >= 0x80 ? (n & 0x7f) | 0x80 : n));
                if (n < 0x80) break;
            }
            payload = payload ?? new byte[0];
            // The 4-byte prefix does not count itself: a 300-byte header and 1000-byte payload
            // give size 2 + 300 + 1000 = 1302 in a 1306-byte frame.
            int size = lengthBytes.Count + headerBytes.Length + payload.Length;
            var frame = new byte[4 + size];
            BinaryPrimitives.WriteInt32BigEndian(frame, size);
            lengthBytes.CopyTo(frame, 4);
            Array.Copy(headerBytes, 0, frame, 4 + lengthBytes.Count, headerBytes.Length);
            Array.Copy(payload, 0, frame, 4 + lengthBytes.Count + headerBytes.Length, payload.Length);
            to.Write(frame, 0, frame.Length);
            to.Flush();
        }

        /// <summary>Reads one frame; false at the end of the stream.</summary>
        public static bool ReadFrame(Stream from, out byte[] header, out byte[] payload)
        {
            header = payload = null;
            var sizeBytes = new byte[4];
            // With throwOnEndOfStream false, a stream that ends early returns a short count, which
            // ends reading instead of throwing.
            if (from.ReadAtLeast(sizeBytes, sizeBytes.Length, false) < sizeBytes.Length)
            {
                return false;
            }
            int size = BinaryPrimitives.ReadInt32BigEndian(sizeBytes);
            // Over 64 MiB (67108864 bytes) or negative throws FormatException, which ReadLoop
            // catches to stop reading.
            if (size < 0 || size > 64 * 1024 * 1024)
            {
                throw new FormatException("Bad frame length " + size);
            }
            var frame = new byte[size];
            if (from.ReadAtLeast(frame, size, false) < size)
            {
                return false;
            }
            int position = 0, headerLength = 0;
            // At most five bytes (shift up to 28) and never past the frame; 0xAC, 0x02 decodes to
            // 44 + (2 << 7) = 300.
            for (int shift = 0; ; shift += 7)
            {
                if (position >= size || shift > 28) throw new FormatException("Bad header length");
                byte b = frame[position++];
                headerLength |= (b & 0x7f) << shift;
                if ((b & 0x80) == 0) break;
            }
            // The header must fit in what is left; whatever follows it is the payload.
            if (headerLength > size - position) throw new FormatException("Bad header length");
            header = new byte[headerLength];
            Array.Copy(frame, position, header, 0, headerLength);
            payload = new byte[size - position - headerLength];
            Array.Copy(frame, position + headerLength, payload, 0, payload.Length);
            return true;
        }
    }
}
