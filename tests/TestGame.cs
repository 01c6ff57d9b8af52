using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using DG.DeAudio;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Boots the game through its start as the host does, on a data folder of its own, and keeps what it prints.
internal sealed class TestGame : IDisposable
{
    /// <summary>
    /// Taken on the first boot only and restored before every later one.
    /// </summary>
    private static Dictionary<FieldInfo, object> _firstRunStatics;
    private readonly StringWriter _log = new StringWriter();

    public TestGame(string dataDir = null)
    {
        // Without a folder each game gets a new, empty one; passing one continues that player's
        // data.
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        // The last run's objects go first, with its statics and data folder, as they go when a player quits
        EngineHost.Reset();
        // Set before booting, so the scene-load messages WaitForScene looks for are kept.
        EngineHost.Log = _log;
        // Statics are put back before booting, so the boot reads them as a new process would.
        StartAsNewProcess();
        HostCommands.Boot(DataDir);
    }

    public string DataDir { get; }

    public string Log
    {
        get { return _log.ToString(); }
    }

    public TestGame Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            HostCommands.Run(command);
        }
        return this;
    }

    // A data folder of a player who has finished level 1 (the game then starts on the level select), with more saved progress by setup
    public static string ReturningPlayer(Action setup = null)
    {
        using (var game = new TestGame())
        {
            // The run quits on leaving the block, before the folder is handed back.
            game.Run("wait 1");
            UserDataManager.UserAppData.HasFinishedLevel1 = true;
            setup?.Invoke();
            return game.DataDir;
        }
    }

    // A new run of the game on a returning player's data (more saved progress by setup), on the level select
    public static TestGame LevelSelect(Action setup = null)
    {
        return new TestGame(ReturningPlayer(setup)).Run("wait 3");
    }

    // Saved goals by their ids (1020: a goal of level 1-2)
    public static Action Completed(params int[] goals)
    {
        return () =>
        {
            foreach (int goal in goals)
            {
                // 1020 gives chapter 1020 / 1000 = 1 and level 1020 / 10 % 100 = 2.
                UserDataManager.UpdateUserMissionCompletion(goal / 1000, goal / 10 % 100, new List<int> { goal });
            }
            UserDataManager.SaveUserMissionCompletion();
        };
    }

    // A returning player (with more saved progress by setup) plays a level from the level select, until the player's turn
    public static TestGame PlayLevel(int chapter, int level, Action setup = null)
    {
        var game = LevelSelect(setup);
        // Chapter n is reached with n - 1 presses of Next Chapter; levels likewise with n - 1
        // right keys.
        for (int i = 1; i < chapter; i++)
        {
            game.Run("button Next Chapter", "wait 1");
        }
        for (int i = 1; i < level; i++)
        {
            game.Run("key RightArrow");
        }
        // 6 seconds bring the level to the player's turn.
        return game.Run("key Space", "wait 6");
    }

    public TestGame WaitForScene(string scene)
    {
        while (!Log.Contains("Loaded scene " + scene))
        {
            Run("wait 0.05");
        }
        return this;
    }

    // Each key, then the time its move takes
    public static string[] Moves(params string[] keys)
    {
        // Moves("A", "B") gives "key A", "wait 1.5", "key B", "wait 1.5".
        return keys.SelectMany(k => new[] { "key " + k, "wait 1.5" }).ToArray();
    }

    public static GameManager Manager
    {
        get { return GameObject.Find("Scene Controllers").GetComponent<GameManager>(); }
    }

    public static HeroController Hero
    {
        get { return Manager.HeroController; }
    }

    public static string Label(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    // The sprites of the images under t (goal indicators)
    public static string[] Sprites(Transform t)
    {
        return t.GetComponentsInChildren<Image>().Select(i => i.sprite.name).ToArray();
    }

    public static float Volume(DeAudioGroupId group)
    {
        return DeAudioManager.GetAudioGroup(group).volume;
    }

    public static string[] Playing(DeAudioGroupId group)
    {
        return DeAudioManager.GetAudioGroup(group).sources.Select(s => s.clip.name).ToArray();
    }

    // Each test runs the game as a new process would: its static fields are put back as they were before the first boot
    private static void StartAsNewProcess()
    {
        if (_firstRunStatics == null)
        {
            // Open generic types have no statics to read or set.
            Type[] types = typeof(Main).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToArray();
            foreach (Type type in types)
            {
                // Static constructors run first, so the snapshot holds initialized values rather
                // than defaults.
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            }
            _firstRunStatics = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                                    .Where(f => !f.IsLiteral && !f.IsInitOnly)
                                    .ToDictionary(f => f, f => f.GetValue(null));
        }
        foreach (KeyValuePair<FieldInfo, object> field in _firstRunStatics)
        {
            field.Key.SetValue(null, field.Value);
        }
    }

    public void Dispose()
    {
        // A test that has already quit is not quit a second time.
        if (!HostCommands.HasQuit)
        {
            HostCommands.Run("quit");
        }
    }
}
