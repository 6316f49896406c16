/*
 * Delivers serialized log messages to a logstash endpoint from a background thread, and stores
 * each message as a file first so unsent messages survive a restart. Send writes the JSON line to
 * the transaction directory and enqueues it, and Startup reloads files left from earlier runs. The
 * sending thread drains the queue over one connection, deleting each file after it is written. The
 * queue and currentStorage are shared with that thread and are changed under the queue lock. On
 * failure the in-flight message is requeued, and the thread waits with a growing delay before it
 * reconnects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace com.torvinex.logger.logstash
{
    public class LogstashSender : ILogstashSender
    {
        const string LogCh = "logstash";
        private readonly Queue<Message> queue = new Queue<Message>();
        /// <summary>
        /// Set after enqueueing to wake the sending thread; as an auto-reset event, it releases one
        /// wait per Set.
        /// </summary>
        private readonly AutoResetEvent queueWaitHandle = new AutoResetEvent(false);
        private LogstashLoggerSettings settings;
        private Thread sendingThread;
        /// <summary>
        /// Bytes of the messages now in the queue: added on enqueue and subtracted in Dequeue.
        /// </summary>
        private long currentStorage;
        private class Message
        {
            internal string key;
            internal byte[] bytes;
        }

        private long nextKeyNumber;

        public LogstashSender(LogstashLoggerSettings settings)
        {
            this.settings = settings;
			// Keys start at the current UTC tick count and rise by one per message, so each file
			// name is numeric and distinct within this instance.
			this.nextKeyNumber = DateTime.UtcNow.Ticks;
        }

        public bool IsSSL
        {
            // SSL is chosen by port 443 alone; any other port uses plain TCP.
            get { return settings.Port == 443; }
        }

        /// <summary>
        /// Called by the LogstashLogger settings constructor. It creates the directory if needed
        /// and enqueues each non-empty file as a message keyed by its file name. The limit is
        /// checked before each file is read, so the file that crosses MaxOfflineStorageBytes is
        /// still loaded, and loading stops after it.
        /// </summary>
        internal void Startup()
        {
            Directory.CreateDirectory(settings.TransactionDirectory);
            var allFiles = Directory.GetFiles(settings.TransactionDirectory);
            lock (queue)
            {
                foreach (string file in allFiles)
                {
                    if (currentStorage > settings.MaxOfflineStorageBytes) break;

                    var bytes = File.ReadAllBytes(file);
                    if (bytes != null && bytes.Length > 0)
                    {
                        var key = Path.GetFileName(file);
                        currentStorage += bytes.LongLength;
                        queue.Enqueue(new Message {key = key, bytes = bytes});
                    }
                }
                // The thread is woken and started only when something was loaded.
                if (queue.Count > 0)
                {
                    queueWaitHandle.Set();
                    EnsureSendTask();
                }
            }
        }

        public void Send(string message, Dictionary<string, object> fields = null)
        {
			// The limit is checked before this message's size is added, so the queue can go over
			// it by one message.
			if (currentStorage > settings.MaxOfflineStorageBytes)
			{
				SystemLog("Dropping message. Offline storage full");
				return;
			}
			var parameters = new Dictionary<string, object>
			{
				{"@message", message}
			};
			if (fields != null) parameters["@fields"] = fields;

			// TrimFields changes the same dictionary already stored under @fields, so trimming
			// here still reaches the serialized output.
			if (fields != null) TrimFields(fields);
			var json = settings.JsonSerializer(parameters);

			// each log needs a newline, as the json lines codec does process the delimiter itself
			var bytes = Encoding.UTF8.GetBytes(json + "\n");

			var key = (nextKeyNumber++).ToString(); // not using GUIDs to ease debugging
			var path = Path.Combine(settings.TransactionDirectory, key);
			// The file is written before the message is queued, so it is on disk if the process
			// ends before sending.
			File.WriteAllBytes(path, bytes);
			SystemLog("Queuing {0} bytes to logstash. Saved at {1}", bytes.Length, path);

			lock (queue)
			{
				currentStorage += bytes.Length;
				queue.Enqueue(new Message { key = key, bytes = bytes });
			}

			queueWaitHandle.Set();
			EnsureSendTask();
        }

    	/// <summary>
    	/// Restarts the sending thread if it has exited, for example after an SSL handshake
    	/// failure.
    	/// </summary>
    	public void Service()
    	{
			EnsureSendTask();
    	}

    	/// <summary>
    	/// Starts a new background thread when none exists or the last one has ended.
    	/// </summary>
    	private void EnsureSendTask()
        {
            if (sendingThread == null || !sendingThread.IsAlive)
            {
                 Logger.InfoCh(LogCh, "Starting logstash sender thread");
                sendingThread = new Thread(SendThread);
                sendingThread.IsBackground = true;
                sendingThread.Start();
            }
        }

        /// <summary>
        /// Loops without end. It takes a message, blocking on the wait handle when the queue is
        /// empty, then opens a new TcpClient and writes messages until none arrives within
        /// LogSendWaitBeforeClosing. It then closes the connection and starts over. A null stream
        /// from GetStream breaks the loop and ends the thread.
        /// </summary>
        private void SendThread()
        {
            var currentReconnectDelay = settings.InitialReconnectDelay;
            while (true)
            {
                Message log = null;
                try
                {
                    log = Dequeue();
                    if (log == null)
                    {
                        SystemLog("Sleeping until something happens");
                        queueWaitHandle.WaitOne();
                        SystemLog("Woke up");
                        log = Dequeue();
                    }
                    var tcpClient = new TcpClient(settings.Host, settings.Port);


                    var sockStream = GetStream(tcpClient);

                    if (sockStream == null)
                    {
                        if (tcpClient.Connected) tcpClient.Close();
                        break;
                    }

                    using (sockStream)
                    {
                        while (log != null)
                        {
                            sockStream.Write(log.bytes, 0, log.bytes.Length);
                            sockStream.Flush();

                            // The file is deleted only after the write and flush succeed, so after
                            // an exception it stays on disk and log still holds the message for
                            // requeueing.
                            File.Delete(Path.Combine(settings.TransactionDirectory, log.key));
                            SystemLog("Sent {0} bytes to logstash, deleted log {1}", log.bytes.Length, log.key);

                            Thread.Sleep(settings.LogSendInterval);

                            log = Dequeue();
                            if (log == null)
                            {
                                // Keeps the connection open for up to LogSendWaitBeforeClosing
                                // while waiting for another message.
                                queueWaitHandle.WaitOne(settings.LogSendWaitBeforeClosing);
                                log = Dequeue();
                            }
                        }

                        tcpClient.Close();
                    }
                    // A completed batch resets the backoff.
                    currentReconnectDelay = settings.InitialReconnectDelay;
                    continue;
                }
                catch (SocketException e)
                {
                    SystemLog("Socket error {0} {1}", e.Message, e.Data);
                }
                catch (Exception e)
                {
                    SystemLog("Failed to send logstash stream: {0}", e.Message);
                }
                // The failed message goes to the back of the queue and is counted in
                // currentStorage again, since its file was not deleted.
                if (log != null)
                {
                    lock (queue)
                    {
                        if (log.bytes != null) currentStorage += log.bytes.Length;
                        queue.Enqueue(log);
                    }
                }
                Thread.Sleep(currentReconnectDelay);

                // The delay grows geometrically: with the defaults it runs 10 s, 12.5 s, about
                // 15.6 s, and so on, capped at 3 minutes.
                currentReconnectDelay = TimeSpan.FromTicks((long)((float)currentReconnectDelay.Ticks * settings.ReconnectDelayIncrease));
                if (currentReconnectDelay > settings.MaximumReconnectDelay)
                {
                    currentReconnectDelay = settings.MaximumReconnectDelay;
                }
            }
        }

        /// <summary>
        /// Returns the raw network stream, or for port 443 an SslStream authenticated as a client
        /// for Host with TLS 1.2 and no revocation check. It returns null on handshake failure,
        /// which makes SendThread exit.
        /// </summary>
        private Stream GetStream(TcpClient sock)
        {
            Stream stream = sock.GetStream();
            if (IsSSL)
            {
                SslStream sslStream = null;
                try
                {
                    sslStream = new SslStream(stream, false, ValidateServerCertificate);
                    sslStream.AuthenticateAsClient(settings.Host, null, SslProtocols.Tls12, false);
                    if (!sslStream.IsAuthenticated)
                    {
                        sslStream.Dispose();
                        Logger.Warn("SSL not authenticated");
                        return null;
                    }
                }
                catch (Exception e)
                {
                    if (sslStream != null) sslStream.Dispose();
                    Logger.Warn("SSL failed with exception " + e.Message + "\n" + e.StackTrace);
                    return null;
                }
                stream = sslStream;
            }
            return stream;
        }

        /// <summary>
        /// Writes a UTC-timestamped, tab-separated line straight to the console.
        /// </summary>
        private static void SystemLog(string format, params object[] pars)
        {
            Console.Write(DateTime.UtcNow.ToString("O"));
            Console.Write("\tLogstashSender\t");
            Console.WriteLine(format, pars);
        }

        /// <summary>
        /// Returns null when the queue is empty, and otherwise subtracts the message's bytes from
        /// currentStorage under the queue lock.
        /// </summary>
        private Message Dequeue()
        {
            Message log = null;
            lock (queue)
            {
                if (queue.Count > 0)
                {
                    log = queue.Dequeue();
                    if (log.bytes != null) currentStorage -= log.bytes.Length;
                }
            }
            return log;
        }

        /// <summary>
        /// Accepts the certificate only when no SSL policy errors are reported.
        /// </summary>
        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

		/// <summary>
		/// Copies the keys first so that values can be replaced while iterating. It recurses into
		/// nested Dictionary&lt;string, object&gt; values and leaves other value types unchanged.
		/// </summary>
		public void TrimFields(Dictionary<string, object> fields)
		{
			var tempKeys = new List<string>(fields.Keys);
			for (var i = 0; i < tempKeys.Count; i++)
			{
				var key = tempKeys[i];
				var value = fields[key];
				var stringValue = value as string;
				if (stringValue != null)
				{
					if (stringValue.Length > settings.MaxFieldLength)
					{
						fields[key] = stringValue.Substring(0, settings.MaxFieldLength);
					}
				}
				else
				{
					var dict = value as Dictionary<string, object>;
					if (dict != null)
					{
						TrimFields(dict);
					}
				}
			}
		}
	}
}
