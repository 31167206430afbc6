// The tests play the game as a player does: a fresh save folder, the start's scene, the start's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    // The exceptions the game logged since the start, as Unity's console shows them.
    public static readonly System.Collections.Generic.List<string> Exceptions = new System.Collections.Generic.List<string>();

    static Game()
    {
        Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) Exceptions.Add(message); };
    }

    // Builds the scene on a save folder of its own; `before` may write PlayerPrefs first, as an earlier run did.
    public static void Start(Action before = null)
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        Debug.enabled = false;
        Exceptions.Clear();
        before?.Invoke();
        GameScene.Build();
    }

    // Runs the start's commands, one a line, and returns what they print.
    public static string Do(params string[] commands)
    {
        return string.Join("\n", commands.Select(Commands.Run).Where(o => !string.IsNullOrEmpty(o)));
    }

    public static GameObject Find(string name) { return Commands.FindActive(name); }
}
