// The start: stands in for the Unity player. It builds the game's one scene (GameScene), plays it and reads a
// player's commands from standard input, one a line; see Commands.cs.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0) Application.persistentDataPath = args[0];
        GameScene.Build();
        Console.WriteLine("ready: type help for the commands");
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string output = Commands.Run(line);
            if (output == null) break;
            if (output.Length > 0) Console.WriteLine(output);
        }
        Engine.Quit();
    }
}
