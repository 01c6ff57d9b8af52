using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Boots the game through its start as the host does, on a data folder of its own, and keeps what it prints.
internal sealed class TestGame : IDisposable
{
    private readonly StringWriter _log = new StringWriter();

    public TestGame(string dataDir = null)
    {
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        EngineHost.Log = _log;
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
            game.Run("wait 1");
            UserDataManager.UserAppData.HasFinishedLevel1 = true;
            setup?.Invoke();
            return game.DataDir;
        }
    }

    // A returning player plays a level from the level select, until the player's turn
    public static TestGame PlayLevel(int chapter, int level)
    {
        UserDataManager.CurrentLevel = 1; // a static: what the previous test left
        var game = new TestGame(ReturningPlayer()).Run("wait 3");
        for (int i = 1; i < chapter; i++)
        {
            game.Run("button Next Chapter", "wait 1");
        }
        for (int i = 1; i < level; i++)
        {
            game.Run("key RightArrow");
        }
        return game.Run("key Space", "wait 6");
    }

    public void Dispose()
    {
        if (!HostCommands.HasQuit)
        {
            HostCommands.Run("quit");
        }
    }
}
