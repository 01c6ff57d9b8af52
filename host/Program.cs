using System;
using System.IO;

// The example host: boots the game as the Unity player would and feeds it commands read from standard input.
internal static class Program
{
    public static int Main(string[] args)
    {
        string dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".swimming-pool-puzzle");
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
            {
                dataDir = args[++i];
            }
            else
            {
                Console.Error.WriteLine("usage: host [--data DIR]");
                return 2;
            }
        }

        HostCommands.Boot(dataDir);
        string line;
        while (!HostCommands.HasQuit && (line = Console.ReadLine()) != null)
        {
            HostCommands.Run(line);
        }
        if (!HostCommands.HasQuit)
        {
            HostCommands.Run("quit");
        }
        return 0;
    }
}
