// Stands in for the Unity player: loads the game's first scene, runs the frame loop and turns typed lines into taps.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        public static readonly string[] Scenes = { "Scene0_Main", "Scene1_World", "Scene2_Battle", "Scene3_Loading" };

        public static int Main(string[] args)
        {
            return Run(Console.In, Console.Out);
        }

        // Reads commands a line each: "click <path>", "drag <path> <dx> <dy>", "type <path> <text>",
        // "wait <seconds>", "show", "pause", "resume", "quit"; a path's "name#n" is the n-th of that name.
        // While no line is waiting, frames run in real time; an end of input counts as quit.
        public static int Run(TextReader input, TextWriter output)
        {
            string dir = AppContext.BaseDirectory;
            // The game's scripts, so the scene files can name their components.
            Assembly.Load("Game");
            Assembly.Load("Plugins");
            EngineLoop.AssetsPath = Path.Combine(dir, "Assets");
            foreach (string scene in Scenes)
            {
                EngineLoop.RegisterScene(scene, Path.Combine(dir, "Scenes", scene + ".scene"));
            }
            SceneManager.LoadScene(Scenes[0]);
            EngineLoop.Step();

            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            float frame = 1f / 30f;
            while (true)
            {
                string line;
                if (!lines.TryTake(out line, (int)(frame * 1000)))
                {
                    if (lines.IsCompleted)
                    {
                        break;
                    }
                    EngineLoop.Step();
                    continue;
                }
                string[] parts = line.Trim().Split(new[] { ' ' }, 2);
                string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
                try
                {
                    if (parts[0] == "quit")
                    {
                        break;
                    }
                    else if (parts[0] == "show")
                    {
                        output.Write(EngineLoop.Show());
                    }
                    else if (parts[0] == "wait")
                    {
                        Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                    }
                    else if (parts[0] == "click")
                    {
                        EngineLoop.Click(arg);
                        EngineLoop.Step();
                    }
                    else if (parts[0] == "drag")
                    {
                        string[] drag = arg.Split(' ');
                        string path = string.Join(" ", drag, 0, drag.Length - 2);
                        EngineLoop.PointerDown(path);
                        EngineLoop.Drag(path, new Vector2(float.Parse(drag[drag.Length - 2], CultureInfo.InvariantCulture), float.Parse(drag[drag.Length - 1], CultureInfo.InvariantCulture)));
                        EngineLoop.PointerUp(path);
                        EngineLoop.Step();
                    }
                    else if (parts[0] == "type")
                    {
                        string[] typed = arg.Split(new[] { ' ' }, 2);
                        EngineLoop.TypeText(typed[0], typed.Length > 1 ? typed[1] : string.Empty);
                        EngineLoop.Step();
                    }
                    else if (parts[0] == "pause" || parts[0] == "resume")
                    {
                        EngineLoop.Pause(parts[0] == "pause");
                        EngineLoop.Step();
                    }
                    else if (parts[0].Length > 0)
                    {
                        output.WriteLine("commands: click <path>, drag <path> <dx> <dy>, type <path> <text>, wait <seconds>, show, pause, resume, quit");
                    }
                }
                catch (Exception e)
                {
                    output.WriteLine("! " + e.Message);
                }
                output.Flush();
            }
            EngineLoop.Pause(true);
            EngineLoop.Quit();
            output.Flush();
            return 0;
        }

        // Frames for that much game time, no faster than the clock on the wall (replies from the
        // server come in real time).
        private static void Wait(float seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            float start = Time.unscaledTime;
            float end = start + seconds - 1e-4f;
            while (Time.unscaledTime < end)
            {
                EngineLoop.Step();
                double ahead = (Time.unscaledTime - start) - clock.Elapsed.TotalSeconds;
                if (ahead > 0)
                {
                    Thread.Sleep((int)(ahead * 1000));
                }
            }
        }
    }
}
