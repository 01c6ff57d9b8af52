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

    public void Dispose()
    {
        if (!HostCommands.HasQuit)
        {
            HostCommands.Run("quit");
        }
    }
}
