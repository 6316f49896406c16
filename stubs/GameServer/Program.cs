// Starts the game server stand-in (Server.cs) on 127.0.0.1 and the port given with --port
// (default 7777), and keeps it running until the process is stopped.
using System;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        int port = 7777;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else
            {
                Console.Error.WriteLine("unknown option " + args[i]);
                return 2;
            }
        }
        var stop = new ManualResetEvent(false);
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            stop.Set();
        };
        using (var server = new GameServer.Server(port, Console.Out))
        {
            Console.WriteLine("Game server stand-in listening on 127.0.0.1:" + server.Port);
            stop.WaitOne();
        }
        return 0;
    }
}
