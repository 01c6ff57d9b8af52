/*
 * Boots the game through TestGame and checks the boot log and the level count of each chapter. It
 * also checks that a second run given the first run's data folder reads back what quitting saved.
 */
using System.Linq;
using System.IO;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootLoadsTheArtAndTheGoalLists()
    {
        using (var game = new TestGame())
        {
            game.Run("wait 3");

            Assert.Contains("Loaded hd variant", game.Log);
            Assert.DoesNotContain("Can't read", game.Log);
            // Chapter 1 holds five levels and chapters 2 to 4 one each.
            Assert.Equal(new[] { 5, 1, 1, 1 }, new[] { 1, 2, 3, 4 }.Select(UserDataManager.GetNumberOfLevelsInChapter));
        }
    }

    [Fact]
    public void QuitSavesAndTheNextRunReadsItBack()
    {
        string dataDir;
        using (var game = new TestGame())
        {
            dataDir = game.DataDir;
            game.Run("wait 3");
            UserDataManager.UserAppData.HasFinishedLevel1 = true;
            game.Run("quit");
            Assert.True(File.Exists(Path.Combine(dataDir, "UserAppData.bin")));
        }

        // Reusing dataDir makes this run read the saved file; with level 1 finished, boot goes to
        // the level select instead of straight into a level.
        using (var game = new TestGame(dataDir))
        {
            game.Run("wait 3");
            Assert.Contains("LevelSelectScene", game.Log);
        }
    }
}
