// The start: plays Unity's part headless. It registers the scene builders, loads build index 0
// (or the scene named on the command line, as the editor's Play does) and plays typed commands.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        var host = GameHost.Start(args.Length > 0 ? args[0] : null);
        string line;
        while ((line = Console.ReadLine()) != null) host.Execute(line);
    }
}
