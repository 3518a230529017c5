using System;
using System.IO;
using UnityEngine;

// Starts the Framing server stand-in on loopback, then FractioQuest at App/Intro (or the scene named
// as the argument), and reads commands from standard input, one a line
static class Program
{
    static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "App/Intro";
        using (FramingServer framing = new FramingServer(Path.Combine(AppContext.BaseDirectory, "accounts.txt")))
        {
            framing.saved += save => Console.WriteLine("Framing server saved: " + save);
            Host.Start(scene, framing.Url);
            Console.WriteLine("FractioQuest is running. " + Host.Usage);
            string line;
            while (!Engine.quit && (line = Console.ReadLine()) != null)
            {
                string shown = Host.Run(line);
                if (shown != "") Console.WriteLine(shown);
            }
        }
        return 0;
    }
}
