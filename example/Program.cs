using System;
using UnityEngine;

// Starts FractioQuest at App/Intro (or the scene named as the argument) and reads commands from
// standard input, one a line
static class Program
{
    static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "App/Intro";
        Host.Start(scene, "");
        Console.WriteLine("FractioQuest is running. " + Host.Usage);
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            string shown = Host.Run(line);
            if (shown != "") Console.WriteLine(shown);
        }
        return 0;
    }
}
