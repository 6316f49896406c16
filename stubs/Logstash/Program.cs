// Stand-in for a logstash server with a tcp input and the json_lines codec (logstash { tcp { port =>
// 23234 codec => json_lines } }, the input the game's LogstashSender writes to), as far as receiving
// goes. What it does: it listens on 127.0.0.1 at the port given with --port (default 23234; 0 takes a
// free one), takes any number of connections at once, and prints every line it receives to standard
// output, as received (the bytes as UTF-8, without the line end), one line at a time; a line that is
// not a JSON object is printed all the same and reported on standard error, as logstash tags such an
// event _jsonparsefailure. Empty lines are skipped. Its own messages (where it listens, connections)
// go to standard error, so standard output holds the received lines only. It runs until the process is
// stopped (Ctrl+C).
// Left out: TLS (the game's sender switches it on for port 443 only), filters, outputs, storing.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public static class Program
{
    private static readonly object OutputLock = new object();

    public static int Main(string[] args)
    {
        int port = 23234;
        for (int i = 0; i < args.Length; i += 2)
        {
            if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port) && port >= 0 && port <= 65535) continue;
            Console.Error.WriteLine("usage: Logstash [--port N]   (default 23234)");
            return 2;
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        var stop = new CancellationTokenSource();
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            stop.Cancel();
        };
        Console.Error.WriteLine("Logstash stand-in listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        try
        {
            AcceptLoop(listener, stop.Token).Wait();
        }
        catch (AggregateException e) when (e.InnerException is OperationCanceledException)
        {
        }
        listener.Stop();
        return 0;
    }

    private static async Task AcceptLoop(TcpListener listener, CancellationToken stop)
    {
        while (true)
        {
            TcpClient client = await listener.AcceptTcpClientAsync(stop);
            _ = Task.Run(() => Receive(client));
        }
    }

    private static void Receive(TcpClient client)
    {
        string peer = client.Client.RemoteEndPoint.ToString();
        Console.Error.WriteLine("connection from " + peer);
        try
        {
            using (client)
            using (var reader = new StreamReader(client.GetStream(), new UTF8Encoding(false)))
            {
                string line;
                while ((line = ReadLine(reader)) != null)
                {
                    if (line.Length == 0) continue;
                    lock (OutputLock)
                    {
                        Console.Out.WriteLine(line);
                        Console.Out.Flush();
                    }
                    if (!IsJsonObject(line)) Console.Error.WriteLine("not a JSON object (_jsonparsefailure): " + line);
                }
            }
            Console.Error.WriteLine("connection from " + peer + " closed");
        }
        catch (IOException e)
        {
            Console.Error.WriteLine("connection from " + peer + " failed: " + e.Message);
        }
    }

    /// <summary>The next line ended by "\n" (a "\r" before it is dropped), or the rest at the end of the stream; null at the end.</summary>
    private static string ReadLine(StreamReader reader)
    {
        var line = new StringBuilder();
        int c;
        while ((c = reader.Read()) >= 0)
        {
            if (c == '\n')
            {
                if (line.Length > 0 && line[line.Length - 1] == '\r') line.Length--;
                return line.ToString();
            }
            line.Append((char)c);
        }
        return line.Length > 0 ? line.ToString() : null;
    }

    private static bool IsJsonObject(string line)
    {
        try
        {
            using (var document = JsonDocument.Parse(line))
            {
                return document.RootElement.ValueKind == JsonValueKind.Object;
            }
        }
        catch (JsonException)
        {
            return false;
        }
    }
}
