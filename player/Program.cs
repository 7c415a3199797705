using System;
using System.IO;
using UnityEngine;

/// <summary>dotnet run --project player -- SCENE [--data FOLDER] [--web ADDRESS]: runs the game from that scene, reading input lines;
/// with --web its web requests go to a server at that address.</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "LevelMenu";
        string web = null;
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TrainSet");
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--web" && i + 1 < args.Length) web = args[++i];
            else scene = args[i];
        }
        Host host = new Host(data, false);
        Host.Web(web);
        host.Start(scene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!host.Execute(line)) break;
        }
        return 0;
    }
}
