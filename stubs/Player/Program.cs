// The host program: it plays the Unity player's part for the game on this machine. It boots the scene
// (a GameObject carrying App) on the stand-in engine, then reads commands from standard input, one per
// line, until `quit`, the end of the input, or the game's own Application.Quit.
//   frames N              runs N frames, paced at the frame time (1/60 s) like a running game, so
//                         that what the game waits for from outside (the server) can arrive
//   screen                prints the shown HUDs and overlays of a race and the open dialogs (top last)
//                         with their texts, buttons and inputs
//   call Name.Method args calls a public method of a component (see Commands.cs for names)
//   set Name.member value sets a field or property of a component
//   tap [X Y]             pointer down and up on the top-most object that takes pointer events, with
//                         the pointer at screen point X Y when given (else the screen's centre); one frame
//   press X Y             the pointer goes down at screen point X Y and stays down; one frame
//   release               the held pointer goes up; one frame
//   key KeyCode           the key is pressed for the next frame
//   quit                  ends the program
// Options: --data DIR (persistentDataPath), --resources DIR (default 001_com/Resources), --seed N.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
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
            var words = Words(line);
            if (words.Length == 0) continue;
            switch (words[0])
            {
                case "frames":
                    int frames;
                    if (words.Length > 1 && int.TryParse(words[1], out frames)) RunFrames(engine, frames);
                    else Console.Error.WriteLine("usage: frames N");
                    break;
                case "screen":
                    Commands.Screen();
                    break;
                case "call":
                    if (words.Length > 1) Commands.Call(words[1], words.Skip(2).ToArray());
                    else Console.Error.WriteLine("usage: call Name.Method [args]");
                    break;
                case "set":
                    if (words.Length > 2) Commands.Set(words[1], words[2]);
                    else Console.Error.WriteLine("usage: set Name.member value");
                    break;
                case "tap":
                    UnityEngine.Vector3 tapAt;
                    if (words.Length == 1) engine.Tap();
                    else if (Point(words, out tapAt)) engine.Tap(tapAt);
                    else
                    {
                        Console.Error.WriteLine("usage: tap [X Y]");
                        break;
                    }
                    RunFrames(engine, 1);
                    break;
                case "press":
                    UnityEngine.Vector3 pressAt;
                    if (Point(words, out pressAt))
                    {
                        engine.PressPointer(pressAt);
                        RunFrames(engine, 1);
                    }
                    else Console.Error.WriteLine("usage: press X Y");
                    break;
                case "release":
                    engine.ReleasePointer();
                    RunFrames(engine, 1);
                    break;
                case "key":
                    UnityEngine.KeyCode key;
                    if (words.Length > 1 && Enum.TryParse(words[1], true, out key))
                    {
                        engine.PressKey(key);
                        RunFrames(engine, 1);
                    }
                    else Console.Error.WriteLine("usage: key KeyCode");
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

    /// <summary>The screen point X Y given as the command's two arguments.</summary>
    private static bool Point(string[] words, out UnityEngine.Vector3 point)
    {
        float x = 0f, y = 0f;
        bool ok = words.Length == 3
            && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
        point = new UnityEngine.Vector3(x, y, 0f);
        return ok;
    }

    /// <summary>The words of a command line; "double quotes" keep spaces in one word.</summary>
    private static string[] Words(string line)
    {
        var words = new List<string>();
        var word = new StringBuilder();
        bool quoted = false, any = false;
        foreach (var c in line)
        {
            if (c == '"')
            {
                quoted = !quoted;
                any = true;
            }
            else if (char.IsWhiteSpace(c) && !quoted)
            {
                if (any) words.Add(word.ToString());
                word.Clear();
                any = false;
            }
            else
            {
                word.Append(c);
                any = true;
            }
        }
        if (any) words.Add(word.ToString());
        return words.ToArray();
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
