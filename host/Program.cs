// The start: loads a scene and runs the frame loop in real time, printing the log.
//   dotnet run --project host -- [scene] [seconds] [lobby choices]
// scene: 0 boot (default), 1 lobby, 2 four-token game, 3 two-token game. seconds: how long to run (default: until
// Ctrl+C). Lobby choices: room=1234 color=0 public|private players=4 fee=10 tokens=4 token=<auth key> rejoin, and
// firstload (scene 0 holds FirstLoad in place of Splash). Keys while running: Esc, M, N, A as the game reads them;
// P pauses and resumes.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        int scene = args.Length > 0 && int.TryParse(args[0], out int s) ? s : 0;
        double seconds = args.Length > 1 && double.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double d)
            ? d : double.PositiveInfinity;
        string[] choices = args.Skip(2).ToArray();

        Scenes.Register();
        // Splash turns Unity's log off, so the host reports each scene load itself.
        Engine.SceneLoaded += index => Console.WriteLine($"[host] scene {index} loaded at {Time.time:0.00} s");
        try
        {
            if (scene == 0)
            {
                Scenes.Choose(0, choices);
                SceneManager.LoadScene(0);
            }
            else
            {
                Scenes.StartScene(scene, choices);
            }
        }
        catch (Exception ex) when (ex is ArgumentException || ex is FormatException)
        {
            Console.Error.WriteLine(ex.Message);
            Console.Error.WriteLine("usage: [scene] [seconds] [room=1234 color=0 public|private players=4 fee=10 tokens=4 token=key rejoin firstload]");
            return 2;
        }

        const float frame = 0.02f;
        bool paused = false;
        double stepped = 0;
        Stopwatch clock = Stopwatch.StartNew();
        while (stepped < seconds)
        {
            while (!Console.IsInputRedirected && Console.KeyAvailable)
            {
                ConsoleKey key = Console.ReadKey(true).Key;
                if (key == ConsoleKey.P)
                {
                    paused = !paused;
                    Engine.Broadcast("OnApplicationFocus", !paused);
                    Engine.Broadcast("OnApplicationPause", paused);
                }
                else if (Enum.TryParse(key == ConsoleKey.Escape ? "Escape" : key.ToString(), out KeyCode code))
                {
                    Input.SimulateKeyDown(code);
                    Input.SimulateKeyUp(code);
                }
            }
            try
            {
                Engine.Step(frame);
            }
            catch (Exception ex)
            {
                // A scene builder that throws leaves a half-built scene: stop there.
                Console.Error.WriteLine(ex);
                return 1;
            }
            stepped += frame;
            double ahead = stepped - clock.Elapsed.TotalSeconds;
            if (ahead > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
        }
        Console.WriteLine($"[host] stopped at {Time.time:0.00} s in scene {SceneManager.GetActiveScene().buildIndex}, {Engine.Exceptions.Count} script exceptions");
        return 0;
    }
}
