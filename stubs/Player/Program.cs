// The host program: it plays the Unity player's part for the game on this machine. It boots the scene
// (a GameObject carrying App) on the stand-in engine, then reads commands from standard input, one per
// line, until `quit`, the end of the input, or the game's own Application.Quit.
//   frames N   runs N frames, paced at the frame time (1/60 s) like a running game, so that what the
//              game waits for from outside (the server) can arrive
//   quit       ends the program
// Options: --data DIR (persistentDataPath), --resources DIR (default 001_com/Resources), --seed N.
using System;
using UnityEngine.StandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = null;
        string resources = "001_com/Resources";
        int seed = 0;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--data": data = args[i + 1]; break;
                case "--resources": resources = args[i + 1]; break;
                case "--seed": seed = int.Parse(args[i + 1]); break;
                default:
                    Console.Error.WriteLine("unknown option " + args[i]);
                    return 2;
            }
        }

        var engine = new Engine(data, resources, seed);
        engine.Boot("App", typeof(App));
        string line;
        while (!engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            switch (words[0])
            {
                case "frames":
                    int frames;
                    if (words.Length > 1 && int.TryParse(words[1], out frames)) RunFrames(engine, frames);
                    else Console.Error.WriteLine("usage: frames N");
                    break;
                case "quit":
                    engine.Shutdown();
                    return 0;
                default:
                    Console.Error.WriteLine("unknown command " + words[0]);
                    break;
            }
        }
        engine.Shutdown();
        return 0;
    }

    private static void RunFrames(Engine engine, int frames)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; i < frames && !engine.QuitRequested; i++)
        {
            engine.Step(1);
            var ahead = TimeSpan.FromSeconds((i + 1) * engine.FrameTime) - clock.Elapsed;
            if (ahead > TimeSpan.Zero)
            {
                System.Threading.Thread.Sleep(ahead);
            }
        }
    }
}
