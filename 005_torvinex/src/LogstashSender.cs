using System;
#if !NETFX_CORE
using System.Net.Security;
#endif
using System.Net.Sockets;
using System.IO;
#if !NETFX_CORE
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
#endif
using System.Text;
using System.Threading;
using System.Collections.Generic;

public class LogstashSender : ILogstashSender
{
    const string LogCh = "logstash";
	com.torvinex.logstash.LogstashLoggerSettings settings;
	Thread sendingThread;

	readonly Queue<Message> queue = new Queue<Message>();

	readonly EventWaitHandle queueWaitHandle = new AutoResetEvent(false);
    long currentStorage;
    long nextKeyNumber;

	public LogstashSender(com.torvinex.logstash.LogstashLoggerSettings settings)
	{
		this.settings = settings;
		nextKeyNumber = DateTime.UtcNow.Ticks;
	}
	
	public bool IsSSL { get { return settings.Port == 443; } }

	internal void Startup()
	{
		Directory.CreateDirectory(settings.TransactionDirectory);
		
		var keys = Directory.GetFiles(settings.TransactionDirectory);

		lock (queue)
		{
			foreach (var key in keys)
			{
				var bytes = File.ReadAllBytes(key);
				if (bytes != null && bytes.Length > 0)
				{
					var actualKey = Path.GetFileName(key);
					currentStorage += bytes.LongLength;
					queue.Enqueue(new Message { key = actualKey, bytes = bytes });
				}
			}
			if (queue.Count > 0)
			{
				queueWaitHandle.Set();
				EnsureSendTask();
			}
		}
	}

	//Truncates string fields longer than MaxFieldLength, also inside nested dictionaries.
	public void TrimFields(Dictionary<string, object> fields)
	{
		var tempKeys = new List<string>(fields.Keys);

		for(int i=0;i<tempKeys.Count;i++)
		{
			var key = tempKeys[i];
			var value = fields[key];
			var asString = value as string;
			if(asString != null)
			{
				if (asString.Length > settings.MaxFieldLength)
				{
					fields[key] = asString.Substring(0, settings.MaxFieldLength);
				}
			}
			else
			{
				var dict = value as Dictionary<string, object>;
				if(dict != null)
				{
					TrimFields(dict);
				}
			}
		}
	}

	public void Send(string message, Dictionary<string, object> fields = null )
	{
		var ls = new Dictionary<string, object>
		{
			{ "@message", message }
		};
			
		if(fields != null)
		{
			ls["@fields"] = fields;
		}

        if (fields != null)
        {
            TrimFields(fields);
        }

		var jsonText = settings.JsonSerializer(ls);
		
		var bytes = Encoding.UTF8.GetBytes(jsonText + "\n");
        var key = (nextKeyNumber++).ToString();
        var file = System.IO.Path.Combine(settings.TransactionDirectory, key);

		File.WriteAllBytes(file, bytes);
        SystemLog("Queuing {0} bytes to logstash. Saved at {1}", bytes.Length, file);            
        lock (queue)
        {
            if (currentStorage < settings.MaxOfflineStorage)
            {
                currentStorage += bytes.Length;
                queue.Enqueue(new Message { key = key, bytes = bytes });
            }
        }
			
        queueWaitHandle.Set();

		EnsureSendTask();
	}
	
	//ensures that sending happens.
	public void Service()
	{
		EnsureSendTask();
	}
	
	void EnsureSendTask()
	{
		if (sendingThread == null || !sendingThread.IsAlive)
        {
            Logger.InfoCh(LogCh, "Starting logstash sender thread");
			sendingThread = new Thread(SendThread);
			sendingThread.IsBackground = true;
			sendingThread.Start();
		}
	}

    void SendThread()
    {
        var waitTimeout = settings.InitialReconnectDelay;
        
		while(true)
		{
			Message current = null;
			try
			{
				current = Dequeue();
				if(current == null)
				{
					SystemLog("Sleeping until something happens");
					queueWaitHandle.WaitOne();
					SystemLog("Woke up");
					current = Dequeue();
				}
				
				var client = new TcpClient(settings.Host, settings.Port);
				var stream = GetStream(client);
				if (stream == null)
				{
					if (client.Connected)
						client.Close();
					break;
				}

				using (stream)
				{
					while (current != null)
					{
						stream.Write(current.bytes, 0, current.bytes.Length);
						stream.Flush();
                        File.Delete(Path.Combine(settings.TransactionDirectory, current.key));
                        SystemLog("Sent {0} bytes to logstash, deleted log {1}", current.bytes.Length, current.key);
						
						Thread.Sleep(settings.LogSendInterval);
						current = Dequeue();
						if(current == null)
						{
							queueWaitHandle.WaitOne(settings.LogSendWaitBeforeClosing);
							current = Dequeue();
						}
					}
					client.Close();
				}
				waitTimeout = settings.InitialReconnectDelay;
				continue;
			}
            catch (SocketException ex)
            {
                SystemLog("Socket error {0} {1}", ex.Message, ex.Data);
            }
            catch (Exception ex)
            {
                SystemLog("Failed to send logstash stream: {0}", ex.Message);
            }
            if (current != null)
            {
                lock (queue)
                {
                    if (current.bytes != null)
                    {
                        currentStorage += current.bytes.LongLength;
                    }
                    queue.Enqueue(current);
                }
            }
            Thread.Sleep(waitTimeout);
            waitTimeout = TimeSpan.FromTicks((long)(waitTimeout.Ticks * settings.ReconnectDelayIncrease));
            if(waitTimeout > settings.MaximumReconnectDelay)
            {
                waitTimeout = settings.MaximumReconnectDelay;
            }
		}
	}
	
	
	Stream GetStream( TcpClient sock )
	{
		Stream stream = sock.GetStream();
		if (IsSSL)
		{
			SslStream ssl = null;
			try
			{
				ssl = new SslStream(stream, false, ValidateServerCertificate );
				ssl.AuthenticateAsClient(settings.Host, null, SslProtocols.Tls12, false);
				if (!ssl.IsAuthenticated)
				{
					ssl.Dispose();
					Logger.Warn("SSL not authenticated");
					return null;
				}
			}
			catch (Exception ex)
			{
				if (ssl != null) ssl.Dispose();
				Logger.Warn("SSL failed with exception " + ex.Message + "\n" + ex.StackTrace );
				return null;
			}
			stream = ssl;
		}
		
		return stream;
	}
	
	static void SystemLog( string format, params object[] pars )
	{
		Console.Write(DateTime.UtcNow.ToString("O"));
		Console.Write("\tLogstashSender\t");
		Console.WriteLine(format, pars);
	}
	
	Message Dequeue()
	{
		Message current = null;
		lock(queue)
		{
			if(queue.Count > 0)
			{
				current = queue.Dequeue();
				if (current.bytes != null)
				{
					currentStorage -= current.bytes.LongLength;
				}
			}
		}
		return current;
	}
	
	class Message
	{
		internal string key;
		internal byte[] bytes;
	}

	static bool ValidateServerCertificate(
		  object sender,
		  X509Certificate certificate,
		  X509Chain chain,
		  System.Net.Security.SslPolicyErrors sslPolicyErrors)
	{
		return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
	}
}
