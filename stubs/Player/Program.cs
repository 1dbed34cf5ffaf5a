// The console player: does Unity's part (start object, frames) and plays the game from commands on stdin.
using System;
using System.Globalization;
using UnityEngine;

internal static class Program
{
    private static int Main()
    {
        Engine.Reset(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "persistent");
        new GameObject("ApplicationManager").AddComponent<ApplicationManagerComponent>();
        Engine.Run(3);
        Console.Write(Engine.Dump());
        string line;
        while ((line = Console.ReadLine()?.Trim()) != null && line != "quit")
        {
            if (line.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            float seconds = 3;
            try
            {
                if (command == "click" && !Engine.Click(arg))
                {
                    Console.WriteLine("no such control: " + arg);
                }
                else if (command == "set")
                {
                    int last = arg.LastIndexOf(' ');
                    string path = last < 0 ? arg : arg.Substring(0, last);
                    if (last < 0 || !float.TryParse(arg.Substring(last + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float value) || !Engine.Set(path, value))
                    {
                        Console.WriteLine("no such control: " + path);
                    }
                }
                else if (command == "wait")
                {
                    seconds = float.Parse(arg, CultureInfo.InvariantCulture);
                }
                else if (command != "click")
                {
                    Console.WriteLine("commands: click PATH, set PATH VALUE, wait SECONDS, quit");
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Engine.Run(seconds);
            Console.Write(Engine.Dump());
        }
        Engine.Quit();
        return 0;
    }
}
