// The tests play the game as a player does: a fresh save folder, the start's scene, the start's commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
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

    // Builds the scene on a save folder of its own, as a new launch of the game: a player who has seen the intro and the
    // tutorial, unless firstRun; `before` may write PlayerPrefs first, as an earlier run did.
    public static void Start(Action before = null, bool firstRun = false)
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        Debug.enabled = false;
        Exceptions.Clear();
        FreshLaunch();
        if (!firstRun)
        {
            PlayerPrefs.SetInt("CinematicsDone", 1);
            PlayerPrefs.SetInt("TutorialDone", 1);
        }
        before?.Invoke();
        GameScene.Build();
    }

    // The game's static state as a new process has it (the tests run in one process).
    static void FreshLaunch()
    {
        PathFinder.path.Clear();
        GlobalMissionsManager.MainMissionActive = false;
        GlobalMissionsManager.LockChangeObjective = false;
        MissionStarter.MissionTriggered = -1;
        Garage.FinishMissionOnClear = false;
        InputController.LockAllAxis = false;
        QualitySettings.SetQualityLevel(2);
        PoliceBehaviour.ForcedSpawnedCops.Clear();
        PoliceBehaviour.CopStates.Clear();
        PoliceBehaviour.Alerted = false;
        typeof(PoliceBehaviour).GetField("PlayerHealth", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        AIPoliceCar.ForcedSpawnedCopCars.Clear();
        AIPoliceCar.PoliceCarStMachines.Clear();
        PoliceTank.ForcedSpawnedTank = null;
        NotorietyManager.ActivePoliceCars = 0;
        GlobalMissionsManager.AllMissionsCompleted = false;
    }

    // Runs the start's commands, one a line, and returns what they print.
    public static string Do(params string[] commands)
    {
        return string.Join("\n", commands.Select(Commands.Run).Where(o => !string.IsNullOrEmpty(o)));
    }

    public static GameObject Find(string name) { return Commands.FindActive(name); }
}
