// The start: does the host's part for the scripts and no more (DESIGN.md "The start"). It registers
// one builder per scene, loads the first scene, runs frames until the scene's end or --seconds N,
// then prints the screen: the text of every active text component, by object path.
//   dotnet run --project play -- [Splash|Simulator] [--offline] [--seconds N] [--players N] [--turns N]
using System;
using System.Collections.Generic;
using Simulator;
using TMPro;
using UnityEngine;

namespace Play
{
    public class Arguments
    {
        public string Scene = "Splash";
        public bool Offline;
        public double Seconds = 1e9;
        public int? Players;
        public int? Turns;

        public static Arguments Parse(string[] args)
        {
            var a = new Arguments();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--offline": a.Offline = true; break;
                    case "--seconds": a.Seconds = double.Parse(args[++i]); break;
                    case "--players": a.Players = int.Parse(args[++i]); break;
                    case "--turns": a.Turns = int.Parse(args[++i]); break;
                    default:
                        if (args[i].StartsWith("--"))
                            throw new ArgumentException("Unknown option " + args[i]);
                        a.Scene = args[i];
                        break;
                }
            }
            return a;
        }
    }

    public static class Program
    {
        // Each scene's end; a scene without one runs until --seconds.
        static readonly Dictionary<string, Func<bool>> s_ends = new Dictionary<string, Func<bool>>();

        public static int Main(string[] args)
        {
            foreach (KeyValuePair<string, string> text in Run(Arguments.Parse(args)))
                Console.WriteLine(text.Key + ": " + text.Value.Replace("\n", "\n    "));
            return 0;
        }

        // Loads the first scene and runs frames until its end or the time limit; answers the screen.
        public static List<KeyValuePair<string, string>> Run(Arguments args)
        {
            RegisterScenes(args);
            Host.LoadFirstScene(args.Scene);
            s_ends.TryGetValue(args.Scene, out Func<bool> end);
            Host.RunUntil(end, args.Seconds);
            return Host.TextsOnScreen();
        }

        public static void RegisterScenes(Arguments args)
        {
            s_ends.Clear();
            Host.RegisterScene("Splash", () => BuildSplash(args));
            Host.RegisterScene("Main", () => BuildMain(args));
            Host.RegisterScene("Simulator", () => BuildSimulator(args));
        }

        // Splash: the persistent objects and InitializationProgress, which starts everything
        // (EnvironmentSettings.NoNetwork from --offline). Not yet written.
        public static void BuildSplash(Arguments args)
        {
            Console.WriteLine("The Splash scene is not yet available.");
            s_ends["Splash"] = () => true;
        }

        // Main: the roots of the main scene. Not yet written.
        public static void BuildMain(Arguments args)
        {
        }

        // Simulator: GameData and the Runner with its two texts; the Runner keeps its class
        // defaults unless --players or --turns set them. The run ends when the Runner reports it.
        public static void BuildSimulator(Arguments args)
        {
            new GameObject("GameData").AddComponent<GameData>();
            var runner = new GameObject("Runner").AddComponent<Runner>();
            runner.StatusText = Text(runner.transform, "StatusText");
            runner.DetailText = Text(runner.transform, "DetailText");
            if (args.Players.HasValue)
                runner.Players = args.Players.Value;
            if (args.Turns.HasValue)
                runner.Turns = args.Turns.Value;
            s_ends["Simulator"] = () => runner.StatusText.text.StartsWith("Completed in");
        }

        static TextMeshProUGUI Text(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.AddComponent<TextMeshProUGUI>();
        }
    }
}
